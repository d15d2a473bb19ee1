/*
 * Drives the options window and the music player through the host as a player would, then checks
 * the saved profiles file, the audio mixers, the screen and the cursor. Each test opens its own
 * Play and disposes it at the end, so saved profiles and game state do not carry over from one
 * test to the next.
 */
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// Reads an exposed mixer parameter from the music mixer for MusicValue and from the effects
    /// mixer for any other name; the assertion fails the test if the parameter is not found.
    /// </summary>
    private static float Mixer(AudioControler audio, string name)
    {
        float value;
        Assert.True((name == "MusicValue" ? audio.music : audio.SVX).GetFloat(name, out value));
        return value;
    }

    [Fact]
    public void OkAppliesAndSavesTheOptionsCancelKeepsThem()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            // Clicking the special cursor toggle flips it, which is why the profile below holds
            // false for cursor; the other toggles are set outright.
            play.Do("click optionsButton", "wait 2", "set musicSlider 0.3", "set effectsSlider 0.5", "set fullScreenToggle false",
                "click specialCursorToggle", "set disableTipsToggle true", "click Options/okButton", "wait 2");

            XElement options = XDocument.Load(play.ProfilesFile).Root.Element("list").Element("Profile").Element("options");
            Assert.Equal("0.3", options.Element("music").Value);
            Assert.Equal("0.5", options.Element("effects").Value);
            Assert.Equal("false", options.Element("fullscreen").Value);
            Assert.Equal("false", options.Element("cursor").Value);
            Assert.Equal("true", options.Element("disableTips").Value);
            AudioControler audio = Options.instance.audioControler;
            // The mixer holds decibels, 20·log10 of the slider value: 0.3 gives about -10.458 and
            // 0.5 about -6.021, compared to three decimals.
            Assert.Equal(Mathf.Log10(0.3f) * 20, Mixer(audio, "MusicValue"), 3);
            Assert.Equal(Mathf.Log10(0.5f) * 20, Mixer(audio, "SFXValue"), 3);
            Assert.False(Screen.fullScreen);
            Assert.Null(Cursor.current);

            // Cancel must drop the 0.9 edit, so both the profile and the music mixer are checked
            // against the 0.3 confirmed with OK.
            play.Do("click optionsButton", "wait 2", "set musicSlider 0.9", "click Options/cancelButton", "wait 2");
            Assert.Equal(0.3f, Persistent.activeProfile.options.music);
            Assert.Equal(Mathf.Log10(0.3f) * 20, Mixer(audio, "MusicValue"), 3);

            play.Restart();
            play.Do("wait 3");
            // After a fresh start the mixer is already at the saved level before the title screen
            // is clicked.
            Assert.Equal(Mathf.Log10(0.3f) * 20, Mixer(Options.instance.audioControler, "MusicValue"), 3);
            play.Do("click ClickToStart", "wait 2", "click optionsButton", "wait 2");
            Assert.Equal(0.3f, Options.instance.musicSlider.value);
            Assert.False(Options.instance.specialCursorToggle.isOn);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void MusicPlaysItsPlaylistTrackAfterTrack()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            MusicPlayer music = MusicPlayer.instance;
            AudioClip first = music.aSource.clip;
            Assert.True(music.aSource.isPlaying);
            Assert.Contains(music.music, track => track.clip == first);

            // Invariant culture keeps a dot as the decimal separator in the wait command on any
            // locale; the extra 0.1 s carries play past the end of the first clip.
            play.Do("wait " + (first.length + 0.1f).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Assert.NotSame(first, music.aSource.clip);
            Assert.True(music.aSource.isPlaying);
        }
    }

    [Fact]
    public void CursorFollowsTheEntityUnderThePointerWhenTheSpecialCursorIsOn()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            play.Restart(3);
            play.Do("wait 1", "hover GoldMine");
            Assert.Same(CursorSetting.instance.NoWay, Cursor.current);
            play.Do("hover HousePlace");
            Assert.Same(CursorSetting.instance.Normal, Cursor.current);

            // The option is changed on the in-memory profile without saving, and the next hover
            // already shows the system cursor.
            Persistent.activeProfile.options.cursor = false;
            play.Do("hover GoldMine");
            Assert.Null(Cursor.current);
        }
    }
}
