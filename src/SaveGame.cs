/*
 * Serializable save data: a static current Game holding three Character slots, each created with
 * an empty name.
 */
using UnityEngine;

[System.Serializable]
public class Game
{
    public static Game current;
    public Character knight;
    public Character rogue;
    public Character wizard;
    public Game()
    {
        knight = new Character();
        rogue = new Character();
        wizard = new Character();
    }
}

[System.Serializable]
public class Character 
{
    public string name;
    public Character()
    {
        name = string.Empty;
    }
}
