/*
 * Plays whole levels through the Play harness and checks what follows from each. Winning saves
 * stars and time to the profiles file and shows on the map. The medal timer runs only after the
 * first action and not while paused. Expert mode is lost on time. The escape menu pauses, restarts
 * and quits. Relax help grants credits. Changing difficulty mid-level either keeps the run or
 * restarts it. Saved results are read back as XML from play.ProfilesFile.
 */
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelPlayTests
{
    [Fact]
    public void DoneTasksWinTheLevelSaveTheResultAndTheMapShowsIt()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            // Clicking the crystals is enough to complete every task of this level within 10
            // seconds.
            play.Do("click Crystals", "wait 10");
            Assert.All(Gui.instance.taskPanel.items, view => Assert.True(view.complete));
            Assert.Contains("leftDialog/root/content: Отличная работа, колония растёт!", play.Do("look"));
            // Reads entry index 2 of the saved progress items, the same level the map later shows
            // as tokens[2].
            XElement level = XDocument.Load(play.ProfilesFile).Root.Element("list").Element("Profile").Element("progress").Element("items").Elements().ElementAt(2);
            Assert.Equal("3", level.Element("stars").Value);
            Assert.Equal("true", level.Element("normal").Value);
            // bestTime is parsed with the invariant culture so the check does not depend on the
            // machine's decimal separator.
            Assert.True(float.Parse(level.Element("bestTime").Value, System.Globalization.CultureInfo.InvariantCulture) > 0);

            play.Do("click Gui", "wait 4");
            string look = play.Do("look");
            Assert.Contains("victoryWindow/time: Время: 0:0", look);
            Assert.Contains("victoryWindow/bestTime: Лучшее время: 0:0", look);
            // The third medal is drawn white, matching the 3 stars saved above.
            Assert.Equal(Color.white, Gui.instance.victoryWindow.medals[2].color);

            play.Do("click continuePlayButton", "wait 3");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.True(Map.instance.onMap);
            play.Do("wait 5");
            // After 5 seconds on the map, the token for the same level shows the saved result.
            Assert.Equal(Token.TokenState.normalGold, Map.instance.tokenConteiner.tokens[2].tokenState);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void MedalTimerStartsWithTheFirstActionAndStopsWhilePaused()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            play.Do("wait 2");
            // Two seconds with no action leave the game unstarted and the timer at exactly zero.
            Assert.False(Game.Started);
            Assert.Equal(0f, Game.instance.timer.timer);

            play.Do("click Crystals", "wait 3");
            Assert.True(Game.Started);
            float elapsed = Game.instance.timer.timer;
            // Allows ±0.1 s around the 3 seconds waited after the click that started the timer.
            Assert.InRange(elapsed, 2.9f, 3.1f);
            Assert.True(Gui.instance.timeGui.flask.gameObject.activeSelf);

            play.Do("key Escape", "wait 2");
            // Escape pauses the game, so 2 seconds later the timer must still equal elapsed to one
            // decimal place.
            Assert.Equal(elapsed, Game.instance.timer.timer, 1);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void ExpertLosesWhenTheGoldTimePassesAndGoesToTheMap()
    {
        using (Play play = new Play())
        {
            play.StartLevel("expert");
            // Waits 121 seconds after hiring. The test expects this to exceed the expert limit:
            // the lose window opens, expertLife is earned, the music stops and the game pauses.
            play.Do("click MainHouse", "click hireWorker", "wait 121");
            Assert.True(Gui.instance.loseWindow.gameObject.activeSelf);
            Assert.True(Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.expertLife).isEarned);
            Assert.False(MusicPlayer.instance.aSource.isPlaying);
            Assert.True(Game.Paused);

            play.Do("wait 2", "click toMap", "wait 3");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            // Back on the map, the selected token is level 3, the one just lost.
            Assert.Equal(3, Map.instance.tokenConteiner.selectedToken.lvl);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void EscMenuPausesResumesRestartsAndQuits()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            play.Do("key Escape", "wait 1");
            // The pause works through Time.timeScale: 0 while the menu is open, 1 after resuming.
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("escMenu/ResumeText: Продолжить", play.Do("look"));
            play.Do("click ResumeButton", "wait 1");
            Assert.Equal(1f, Time.timeScale);

            play.Do("key Escape", "wait 1", "click RestartButton", "wait 1");
            // questionPanel is rewritten to QuestionPanel before matching, so the check passes
            // with either spelling in the look output.
            Assert.Contains("QuestionPanel/QuestionText: Начать уровень заново?", play.Do("look").Replace("questionPanel", "QuestionPanel"));
            play.Do("click questionPanel/okButton", "wait 2");
            // Confirming reloads build index 3 and leaves time running.
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(1f, Time.timeScale);

            play.Do("key Escape", "wait 1", "click ExitButton", "wait 1", "click questionPanel/okButton");
            // Engine.quit is checked instead of the application actually exiting.
            Assert.True(Engine.quit);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void RelaxHelpGivesCredits()
    {
        using (Play play = new Play())
        {
            play.StartLevel("relax");
            play.Do("wait 2");
            PlayerHelp help = Gui.instance.playerHelp;
            // After 2 seconds of relax play, the help button must sit within 1 unit of its shown
            // position.
            Assert.True(Vector3.Distance(help.showPosButton, help.helpButton.transform.localPosition) < 1f);
            play.Do("click helpButton", "wait 1");
            Assert.True(Game.Paused);
            play.Do("click addButton", "click playerHelp/okButton", "wait 1");
            Assert.False(Game.Paused);
            // Confirming the help unpauses the game, and the credits display reads 300.
            Assert.Contains("resGui/credits: 300", play.Do("look"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void HarderModeInALevelAsksAndRestartsEasierKeepsTheTime()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            play.Do("click Crystals", "wait 2", "key Escape", "wait 1", "click OptionsButton", "wait 1", "click difficultyButton", "wait 1",
                "click relaxToggle", "click DifficultyChoice/okButton", "wait 1");
            // Switching to relax inside a level applies at once without a restart; the timer keeps
            // its 2 seconds of play.
            Assert.Equal(GameMode.relax, Persistent.activeProfile.mode);
            Assert.InRange(Game.instance.timer.timer, 1.9f, 2.1f);

            play.Do("click difficultyButton", "wait 1", "click expertToggle", "click DifficultyChoice/okButton", "wait 1");
            // Switching to expert asks for confirmation and restarts. The mode is then written to
            // the profiles file, and the new level has not started.
            Assert.Contains("questionPanel/QuestionText: Сменить сложность и начать уровень заново?", play.Do("look"));
            play.Do("click questionPanel/okButton", "wait 2");
            Assert.Equal(GameMode.expert, Persistent.activeProfile.mode);
            Assert.Contains("<mode>expert</mode>", System.IO.File.ReadAllText(play.ProfilesFile));
            Assert.False(Game.Started);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
