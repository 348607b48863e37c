using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class SaveLoad
{
    public static List<Game> savedGames = new List<Game> ();

    public static void Save()
    {
        savedGames.Add (Game.current);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(UnityEngine.Application.persistentDataPath + "/savedGames.gd"); //you can call it anything you want
        bf.Serialize(file, savedGames);
        file.Close();
    }

    public static void Load()
    {
        if(File.Exists(UnityEngine.Application.persistentDataPath + "/savedGames.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(UnityEngine.Application.persistentDataPath + "/savedGames.gd",FileMode.Open);
            savedGames = (List<Game>)bf.Deserialize(file);
            file.Close();
        }
    } 
}
