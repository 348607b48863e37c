/*
 * Drives the game through a Play harness and checks movement, level completion, scoring, gun
 * settings, the rating prompt and the best-score panel against fixed expected values. Each test
 * opens a Play in a using block, feeds it scripted input strings through Run, and reads the scene
 * through the static helpers Shown, Text, Named, Field and Until. Calling Launch again inside the
 * same block restarts the game with its saved progress in place, which is how the level, coin and
 * prompt checks after a restart work. Tests that expect exact positions, scores or damage seed
 * Unity's random generator first, so those numbers are tied to that seed.
 */
using System.Linq;
using EventFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    [Fact]
    public void ALevelIsPlayedToCompletionAndSaved()
    {
        using (Play play = new Play().Launch())
        {
            // Seeding with 7 fixes the random sequence, so the position, score and coin counts
            // asserted below are only expected for this seed.
            UnityEngine.Random.InitState(7);
            // Starts the game, touches, then drags right, which moves the car sideways.
            play.Run("click GameManager.StarGame", "touch 540 300", "drag 700 300");
            // The third argument is a precision, so the car's x is compared with 0.83 rounded to
            // two decimal places.
            Assert.Equal(0.83f, PlayerController.Instance.transform.position.x, 2);
            play.Run("drag 540 300", "wait 3");
            // Passes if at least one item's label reads its own index, that is, the label follows
            // the index field.
            Assert.Contains(Object.FindObjectsOfType<ItemController>(), item => item.GetComponentInChildren<Text>().text == item.index.ToString());
            // Until returns whether the condition became true within the given limit, so firing
            // must start soon after the drag.
            Assert.True(Play.Until(() => Object.FindObjectsOfType<Bullet>().Length > 0, 1));
            // A "+1" coin popup appears once a bullet has earned a coin.
            Assert.True(Play.Until(() => GameObject.FindGameObjectsWithTag("TextAddCoin").Any(t => t.GetComponentInChildren<Text>().text == "+1"), 30));
            Assert.True(Play.Until(() => Play.Shown("panelComplete"), 30));
            Assert.Equal("Level 1 Clear", Play.Text("textLevelComplete"));
            Assert.Equal("15", Play.Text("textScoreComplete"));
            Assert.Equal("3", Play.Text("textCoin"));
            // A full slider value of 1 marks the level's progress as complete.
            Assert.Equal(1f, Play.Named("sliderGameLevel").GetComponent<Slider>().value);
            Assert.Equal(GameState.GameComplete, GameManager.Instance.gameState);
            // After the restart the level has moved on to 2 and the 3 coins are still there.
            play.Launch();
            Assert.Equal(new[] { "2", "3" }, new[] { Play.Text("textLevel"), Play.Text("textCoin") });
            // Output collects what the game printed, so any logged exception fails the test.
            Assert.DoesNotContain("Exception", play.Output);
        }
    }

    [Fact]
    public void ABallReachingTheCarEndsTheGame()
    {
        using (Play play = new Play().Launch())
        {
            // Seed 4 gives a layout in which a ball gets through to the car.
            UnityEngine.Random.InitState(4);
            play.Run("click GameManager.StarGame", "touch 540 300");
            Assert.True(Play.Until(() => Play.Shown("panelGameOver"), 30));
            Assert.Equal(GameState.GameOver, GameManager.Instance.gameState);
            Assert.Equal(Play.Text("textScore"), Play.Text("textScoreOver"));
            // Half the level's points were cleared when the ball arrived, so the panel reads 50%.
            Assert.Equal("50%", Play.Text("textPercentScoreOver"));
            Assert.True(Play.Shown("panelHand"));
            Assert.False(Gun.Instance.isFiring);
            Assert.Contains("plays GameOver", play.Output);
            // Losing does not move the saved level past its default of 1.
            Assert.Equal(1, PlayerPrefs.GetInt("Level", 1));
        }
    }

    [Fact]
    public void TheLastSizesOfALevelAddUpToWhatIsLeft()
    {
        using (new Play().Launch())
        {
            // Pool slot 5 holds a ball, used here only to turn size indices into point counts.
            ItemController item = ObjectPools.Instance.GetPooledObject(5, Vector3.zero, Quaternion.identity).GetComponent<ItemController>();
            // For each amount still left from 1 to 7, the end-of-level sizes must sum exactly to
            // it, for example 1 left must give sizes worth 1 in total.
            for (int left = 1; left < 8; left++)
            {
                LevelController.Instance.GetItemEnd(left);
                Assert.Equal(left, ObjectGenerator.Instance.listIndexScaleItemEnd.Sum(size => { item.indexScale = size; return item.GetNumberScale(); }));
            }
        }
    }

    [Fact]
    public void TheBallColourFollowsThePointsLeft()
    {
        using (new Play().Launch())
        {
            ItemController item = ObjectPools.Instance.GetPooledObject(5, Vector3.zero, Quaternion.identity).GetComponent<ItemController>();
            // Reads the private sprite table so the chosen sprite can be turned back into its band
            // number.
            Sprite[] sprites = Play.Field<Sprite[]>(item, "spriteItem");
            // Sets the ball's starting points, then the points left, and returns which sprite band
            // GetSpriteItem picks.
            int Band(int start, int left)
            {
                item.GetIndexItem(start);
                item.index = left;
                return System.Array.IndexOf(sprites, item.GetSpriteItem(item));
            }
            // With 20 at the start, 20 left is band 5 and 1 left is band 0; a negative count still
            // falls into band 0.
            Assert.Equal(new[] { 5, 4, 3, 2, 1, 0, 0 }, new[] { 20, 15, 10, 6, 3, 1, -2 }.Select(left => Band(20, left)));
            // The bands scale with the start value: with 42, 30 left is band 4, as 15 left is with
            // 20.
            Assert.Equal(new[] { 5, 4, 3, 2, 1, 0 }, new[] { 31, 30, 20, 12, 6, 2 }.Select(left => Band(42, left)));
        }
    }

    [Fact]
    public void TheGunFollowsSpeedAndDamage()
    {
        using (new Play().Launch())
        {
            Gun gun = Gun.Instance;
            // Speed 20 gives a 0.05 delay between shots, no chance of an extra bullet and one
            // bullet per shot.
            GameManager.Instance.paramSpeed = 20;
            gun.GetParamBullet();
            Assert.Equal(new[] { 0.05f, 0 }, new[] { gun.delayFiring, gun.percenNumberBulletNext });
            Assert.Equal(1, Play.Field<int>(gun, "numberBulletDefault"));
            // Speed 50 with damage 230 gives a 0.1 delay, a 0.5 chance of a further bullet, two
            // bullets, base damage 2 and a 30 percent damage figure.
            GameManager.Instance.paramSpeed = 50;
            GameManager.Instance.paramDamage = 230;
            gun.GetParamBullet();
            Assert.Equal(new[] { 0.1f, 0.5f }, new[] { gun.delayFiring, gun.percenNumberBulletNext });
            Assert.Equal(new[] { 2, 2, 30 }, new[] { Play.Field<int>(gun, "numberBulletDefault"), gun.damageDefault, gun.percentDamage });
            // Seed 1 fixes which shots get the damage bonus, giving 3, 3, 2, 2.
            UnityEngine.Random.InitState(1);
            // Compares the bullets before and after one call, so Single fails unless exactly one
            // new bullet appears.
            int Fire()
            {
                Bullet[] before = Object.FindObjectsOfType<Bullet>();
                gun.GetGeneratorBullet(Vector3.zero);
                return Object.FindObjectsOfType<Bullet>().Except(before).Single().damage;
            }
            Assert.Equal(new[] { 3, 3, 2, 2 }, Enumerable.Range(0, 4).Select(i => Fire()));
        }
    }

    [Fact]
    public void TheRatingPromptComesOnTheFourthGameOverOnceADay()
    {
        using (Play play = new Play().Launch())
        {
            // The prompt must stay hidden for the first three game overs and show on the fourth.
            for (int i = 1; i <= 4; i++)
            {
                GameManager.Instance.GameOver();
                Assert.Equal(i == 4, Play.Shown("panelRate"));
            }
            // Rating opens the store link.
            play.Run("click GameManager.Rate_GameOver");
            Assert.Contains("OpenURL " + Config.LINK_APP, play.Output);
            // After the restart, four more game overs do not bring the prompt back.
            play.Launch();
            for (int i = 1; i <= 4; i++)
            {
                GameManager.Instance.GameOver();
            }
            Assert.False(Play.Shown("panelRate"));
        }
    }

    [Fact]
    public void TheBestScorePanelIsSkippedOnTheFirstScoreEver()
    {
        using (Play play = new Play().Launch())
        {
            // Each OnSetScore event adds one point, so the score is 1 here.
            EventDispatcher.Instance.PostEvent(EventID.OnSetScore, null);
            GameManager.Instance.GameOver();
            // A first score with no best yet is stored as the best without showing the panel.
            Assert.False(Play.Shown("panelBestScore") || Play.Shown("textBestScoreOver"));
            Assert.Equal(1, PlayerPrefs.GetInt("BestScore"));
            play.Launch();
            // Two events give 2, which beats the stored best of 1 and shows the panel.
            EventDispatcher.Instance.PostEvent(EventID.OnSetScore, null);
            EventDispatcher.Instance.PostEvent(EventID.OnSetScore, null);
            GameManager.Instance.GameOver();
            Assert.True(Play.Shown("panelBestScore"));
            Assert.Equal("2", Play.Text("textBestScore_BestScore"));
            // A new best is also submitted to the leaderboard.
            Assert.Contains("SubmitScore(2, " + Config.LEADER_ID + ")", play.Output);
            play.Run("click GameManager.HidePanelBestScore");
            Assert.False(Play.Shown("panelBestScore"));
        }
    }
}
