/*
 * Checks audio volumes and clip lookup, and the save file written by SaveLoad. Volumes set through
 * AudioManager survive a restart and apply to the click sound, and clips are found whatever the
 * case of the name. The save test writes three named characters, reads them back, and then expects
 * Load to throw a SerializationException once the file holds a list of strings.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SoundAndSaveTests
{
    [Fact]
    public void VolumesAreSavedAndClipsPlayByAnyCaseOfTheirName()
    {
        using (Play play = new Play().Launch())
        {
            // The defaults are 0.4 for music and 1 for effects.
            Assert.Equal(new[] { 0.4f, 1 }, new[] { AudioManager.Instance.musicSource.volume, AudioManager.Instance.audioSources[0].volume });
            AudioManager.Instance.SetMusicVolume(0.25f);
            AudioManager.Instance.SetEffectVolume(0.5f);
            play.Launch();
            Assert.Equal(new[] { 0.25f, 0.5f }, new[] { AudioManager.Instance.musicSource.volume, AudioManager.Instance.audioSources[0].volume });
            // The click sound plays at the saved effect volume.
            Assert.Contains("plays ClickButton at volume 0.5", play.Printed("click GameManager.ShowShop"));
            AudioManager.Instance.Play("gAMEoVER");
            Assert.Equal("GameOver", AudioManager.Instance.audioSources[0].clip.name);
        }
    }

    [Fact]
    public void SavedGamesComeBackWithTheirNames()
    {
        // Launch is not called, since only the data folder is needed.
        using (Play play = new Play())
        {
            Game.current = new Game();
            Game.current.knight.name = "Ana";
            Game.current.rogue.name = "Bo";
            Game.current.wizard.name = "Cy";
            SaveLoad.Save();
            Assert.True(File.Exists(Path.Combine(play.Data, "savedGames.gd")));
            // Clearing the list means the names checked next can only come from the file.
            SaveLoad.savedGames = new System.Collections.Generic.List<Game>();
            SaveLoad.Load();
            // Load adds to the list, so the loaded game is its last entry.
            Game loaded = SaveLoad.savedGames[SaveLoad.savedGames.Count - 1];
            Assert.Equal(new[] { "Ana", "Bo", "Cy" }, new[] { loaded.knight.name, loaded.rogue.name, loaded.wizard.name });
            using (FileStream file = File.Create(Path.Combine(play.Data, "savedGames.gd")))
            {
                new BinaryFormatter().Serialize(file, new List<string> { "Ana" });
            }
            Assert.Throws<SerializationException>(SaveLoad.Load);
        }
    }
}
