/*
 * Checks the path from the main menu through the map into a level. A profile with finished levels
 * is created and the game restarted, and pressing Play must open scene 3 as level 3. That level
 * shows its starting credits, workers and task texts, with the game not yet started and the load
 * screen hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelStartTests
{
    [Fact]
    public void PlayOnTheMapStartsTheLevelScene()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            play.Finished(2, 3);

            play.Restart();
            play.Do("wait 3", "click ClickToStart", "wait 2", "click storyButton", "wait 2");
            play.Do("click PlayButton", "wait 1");
            string look = play.Do("look");

            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(3, SceneSetup.instance.level);
            Assert.Contains("Gui/resGui/credits: 200", look);
            Assert.Contains("Gui/resGui/workers: 3/3", look);
            Assert.Contains("text: Собрать 300 кредитов", look);
            Assert.Contains("text: Собрать 20 кристаллов", look);
            Assert.Equal(3, AgentService.instance.allWorkersNum);
            Assert.False(Game.Started);
            Assert.False(LoadScreen.Instance.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
