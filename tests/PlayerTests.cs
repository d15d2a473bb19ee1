/*
 * Checks creating, switching, deleting and reloading players through the main menu, reading the
 * saved Profiles.xml after each step. Each test gets its own new persistent-data folder from Play,
 * so it begins with no profile saved.
 */
using System.IO;
using System.Xml.Linq;
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// The Profile elements of the saved list, in file order.
    /// </summary>
    private static XElement[] Profiles(Play play)
    {
        return XDocument.Load(play.ProfilesFile).Root.Element("list").Elements("Profile").ToArray();
    }

    [Fact]
    public void NewPlayerNeedsANameOfThreeToTenLettersAndIsSavedWithTheChosenMode()
    {
        using (Play play = new Play())
        {
            // A two-letter name leaves OK disabled, and clicking it anyway keeps the name window
            // open without reaching the mode choice.
            play.Do("wait 3", "click ClickToStart", "wait 1", "type inputName ab", "wait 0.1");
            Assert.False(EnterUserName.instance.okButton.interactable);
            play.Do("click EnterUserName/okButton", "wait 1");
            Assert.True(EnterUserName.instance.gameObject.activeSelf);
            Assert.False(DifficultyChoice.instance.gameObject.activeSelf);

            play.Do("type inputName Вася", "wait 0.1", "click EnterUserName/okButton", "wait 1");
            string look = play.Do("look");
            Assert.Contains("DifficultyChoice/expertMode: Эксперт", look);
            Assert.Contains("DifficultyChoice/relaxDescription: Без ограничения времени", look);
            play.Do("click expertToggle", "click DifficultyChoice/okButton", "wait 1");

            XElement profile = Profiles(play).Single();
            Assert.Equal("Вася", profile.Element("name").Value);
            Assert.Equal("expert", profile.Element("mode").Value);
            // A new profile is saved with 66 progress items and one element for each achievement
            // of the live profile.
            Assert.Equal(66, profile.Element("progress").Element("items").Elements().Count());
            Assert.Equal(Persistent.activeProfile.achieve.achieves.Length, profile.Element("achieve").Element("achieves").Elements().Count());
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void PlayersAreAddedChangedAndDeletedInChangePlayer()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            play.Do("click changePlayerButton", "wait 2", "click Player2/createButton", "wait 1",
                "type inputName Петя", "wait 0.1", "click EnterUserName/okButton", "wait 1", "click DifficultyChoice/okButton", "wait 1");
            // The new player is added after the first and becomes the active one.
            Assert.Equal(new[] { "Вася", "Петя" }, Profiles(play).Select(p => p.Element("name").Value));
            Assert.Equal("Петя", MainMenu.instance.GetNameActive());

            play.Do("click Player1", "click ChangePlayer/okButton", "wait 1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal("Вася", MainMenu.instance.GetNameActive());
            // The active entry stores the index of the chosen profile in the list, 0 for the
            // first.
            Assert.Equal("0", XDocument.Load(play.ProfilesFile).Root.Element("active").Value);

            play.Do("wait 1", "click changePlayerButton", "wait 2", "click Player2/deleteButton", "wait 1");
            // Deleting asks for confirmation first; only OK removes the profile from the file.
            Assert.Contains("QuestionPanel/QuestionText: Удалить игрока Петя?", play.Do("look"));
            play.Do("click QuestionPanel/okButton", "wait 1");
            Assert.Equal(new[] { "Вася" }, Profiles(play).Select(p => p.Element("name").Value));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void SecondStartReadsTheSavedPlayer()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            play.Restart();
            play.Do("wait 3", "click ClickToStart", "wait 2");
            // Because a profile was saved, the name window stays shut on the second start.
            Assert.False(EnterUserName.instance.gameObject.activeSelf);
            Assert.False(Persistent.Instance.noProfile);

            play.Do("click changePlayerButton", "wait 2");
            Assert.Contains("ChangePlayer/Player1/playerName: Вася", play.Do("look"));
            Assert.True(ChangePlayer.instance.playerList[0].selectBG.activeSelf);

            // Cutting the file to its first 300 characters leaves unreadable XML; the next start
            // keeps it as Profiles.xml.bak and begins again with no player, so a new one can be
            // created and is the only one saved.
            string broken = File.ReadAllText(play.ProfilesFile).Substring(0, 300);
            File.WriteAllText(play.ProfilesFile, broken);
            play.Restart();
            play.CreatePlayer("Петя");
            Assert.Equal(broken, File.ReadAllText(play.ProfilesFile + ".bak"));
            Assert.Equal("Петя", Profiles(play).Single().Element("name").Value);
        }
    }
}
