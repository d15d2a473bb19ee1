/*
 * Starts the game fresh and checks the start path. The splash scene shows first. Three seconds
 * later the main menu is up with its texts, the load screen is hidden and there is no profile.
 * Clicking the start prompt opens name entry.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsSplashThenMainMenuWhichAsksForAName()
    {
        using (Play play = new Play())
        {
            Assert.Equal("SplashScreen", SceneManager.GetActiveScene().name);
            play.Do("wait 3");
            string look = play.Do("look");

            Assert.Contains("Scene: MainMenu", look);
            Assert.Contains("Canvas/MenuButtons/storyButtonText: Начать", look);
            Assert.Contains("Canvas/ClickToStart/text: Нажмите, чтобы начать", look);
            Assert.False(LoadScreen.Instance.gameObject.activeSelf);
            Assert.True(Persistent.Instance.noProfile);

            play.Do("click ClickToStart", "wait 1");
            Assert.True(EnterUserName.instance.gameObject.activeInHierarchy);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
