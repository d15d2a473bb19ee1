/*
 * Opens each Extras screen from the main menu for a new player. These are the achievements list,
 * the credits plate, the music player, the wallpaper viewer, and the logbook with its characters.
 * Each test checks what the screen shows and any file it writes, deleting saved files in finally
 * so reruns start clean. Every test ends by checking the log for exceptions.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
    [Fact]
    public void AchievementsWindowListsTheProfilesAchievementsAndOkMarksThemSeen()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            // Marking one achievement as unseen gives the OK button something to clear.
            Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.gold).needToSee = true;
            play.Do("click achievementsButton", "wait 2");

            // The window lists one item per achievement in the profile.
            Assert.Equal(Persistent.activeProfile.achieve.achieves.Length, AchievementPlate.instance.achieveItems.Count);
            string look = play.Do("look");
            Assert.Contains("achieveName: Золотоискатель", look);
            Assert.Contains("description: Добыть 10000 кредитов", look);

            play.Do("click AchievementPlate/okButton", "wait 2");
            Assert.False(AchievementPlate.instance.gameObject.activeSelf);
            Assert.All(Persistent.activeProfile.achieve.achieves, a => Assert.False(a.needToSee));
            // OK also saves the profiles file, which then holds no unseen flag.
            Assert.DoesNotContain("<needToSee>true</needToSee>", File.ReadAllText(play.ProfilesFile));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void CreditsOpenFromTheExtrasAndCloseWithOkOrEscape()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            // The Extras menu opens first, and then the credits button inside it.
            play.Do("click creatorsButtons", "wait 2", "click ExtraButtons/creatorsButtons", "wait 2");
            Assert.True(AuthorsPlate.instance.gameObject.activeSelf);
            play.Do("click AuthorsPlate/okButton", "wait 2");
            Assert.False(AuthorsPlate.instance.gameObject.activeSelf);

            play.Do("click ExtraButtons/creatorsButtons", "wait 2");
            Assert.True(AuthorsPlate.instance.gameObject.activeSelf);
            // Escape closes the plate just as OK does.
            play.Do("key Escape", "wait 2");
            Assert.False(AuthorsPlate.instance.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void MusicPlayerPlaysSeeksAndSavesAClipAsWav()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            play.Do("click creatorsButtons", "wait 2", "click musicButton", "wait 2");
            MusicPlayerPlate plate = MusicPlayerPlate.instance;
            Assert.Contains("musicName: Faraway Planets", play.Do("look"));

            play.Do("click MusicPlayerPlate/playButton", "wait 0.5");
            Assert.True(plate.audioSource.isPlaying);
            // After half a second of play, the seek slider reads about 0.5, compared to one
            // decimal.
            Assert.Equal(0.5f, plate.musicShift.value, 1);
            play.Do("click MusicPlayerPlate/playButton");
            Assert.False(plate.audioSource.isPlaying);
            // Setting the slider while paused moves the audio time to 1.5 seconds.
            play.Do("set musicShift 1.5");
            Assert.Equal(1.5f, plate.audioSource.time, 2);
            // From 1.5 seconds, two more seconds of play are expected to carry on into the next
            // track.
            play.Do("click MusicPlayerPlate/playButton", "wait 2");
            Assert.Contains("musicName: Space Walk", play.Do("look"));
            Assert.True(plate.audioSource.isPlaying);
            play.Do("click MusicPlayerPlate/playButton");

            play.Do("hover MusicItem(Clone)/saveButton");
            Assert.Contains("descText: Сохранить мелодию в папку Music", play.Do("look"));
            play.Do("click MusicItem(Clone)/saveButton");
            string file = Path.Combine(MusicPlayerPlate.musicPath, "Faraway Planets.wav");
            try
            {
                byte[] wav = File.ReadAllBytes(file);
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
                Assert.Equal("WAVE", System.Text.Encoding.ASCII.GetString(wav, 8, 4));
                // The expected size is 44 + 3 × 8000 × 2 = 48044 bytes, the 44-byte WAV header
                // plus the data.
                Assert.Equal(44 + 3 * 8000 * 2, wav.Length);
            }
            finally
            {
                File.Delete(file);
            }
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void WallpaperIsViewedFullScreenAndSavedAsPng()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            play.Do("click creatorsButtons", "wait 2", "click wallpaperButton", "wait 2", "click WallpaperItem(Clone)/showButton", "wait 1");
            Assert.True(WallpaperViewer.instance.image.enabled);
            Assert.Equal("Wallpaper1", WallpaperViewer.instance.image.sprite.name);
            play.Do("click buttonCloseWallpaper", "wait 1");
            Assert.False(WallpaperViewer.instance.image.enabled);

            play.Do("click WallpaperItem(Clone)/saveButton");
            string file = Path.Combine(WallpaperPlate.instance.wallpaperPath, "Wallpaper1.png");
            try
            {
                byte[] png = File.ReadAllBytes(file);
                // The first eight bytes are compared against a fixed header.
                Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
            }
            finally
            {
                File.Delete(file);
            }
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void LogbookAndCharactersOpenTheEntriesMetByTheLevelProgress()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            // Recording progress and restarting makes the menu reload with entries unlocked, while
            // entries not yet met show "???".
            play.Finished(2, 3);
            play.Restart();
            play.Do("wait 3", "click ClickToStart", "wait 2", "click creatorsButtons", "wait 2", "click logbookButton", "wait 2");
            string look = play.Do("look");
            Assert.Contains("nameObject: Корабль", look);
            Assert.Contains("description: Земля, уровень 1", look);
            Assert.Contains("nameObject: ???", look);
            Vector3 area = LogbookPlate.instance.logArea.transform.localPosition;
            // Moving the left slider to 50 mirrors it on the right slider and raises the log area
            // by 50 in local y.
            play.Do("set sliderLeft 50");
            Assert.Equal(50f, LogbookPlate.instance.sliderRight.value);
            Assert.Equal(area.y + 50f, LogbookPlate.instance.logArea.transform.localPosition.y);

            play.Do("click charactersButton", "wait 1");
            look = play.Do("look");
            Assert.Contains("FINN_HENSON/nameChar: Финн Хенсон", look);
            Assert.Contains("JIM_OLUM/nameChar: ???", look);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
