using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class SaveLoad
{
    public static List<Game> savedGames = new List<Game> ();

    public static void Save()
    {
        // Appends the current game and rewrites the whole file, so the file holds every save so
        // far. Saving twice stores it twice.
        savedGames.Add (Game.current);
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(UnityEngine.Application.persistentDataPath + "/savedGames.gd"); //you can call it anything you want
        bf.Serialize(file, savedGames);
        file.Close();
    }

    public static void Load()
    {
        // With no file, savedGames stays as it is.
        if(File.Exists(UnityEngine.Application.persistentDataPath + "/savedGames.gd"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SavedGamesBinder();
            using (FileStream file = File.Open(UnityEngine.Application.persistentDataPath + "/savedGames.gd",FileMode.Open))
            {
                savedGames = (List<Game>)bf.Deserialize(file);
            }
        }
    } 

    /// <summary>
    /// The save file is read back only as the types it is written with; any other type in it stops
    /// the load.
    /// </summary>
    class SavedGamesBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // Matches by full type name only; the assembly name is ignored.
            foreach (System.Type type in new[] { typeof(List<Game>), typeof(Game), typeof(Character) })
            {
                if (type.FullName == typeName)
                {
                    return type;
                }
            }
            throw new SerializationException("Not a saved game: " + typeName);
        }
    }
}
