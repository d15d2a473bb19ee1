/*
 * Walks the main menu's map and the two comic scenes. The first test prepares a profile with
 * finished levels and checks the location name, token states and visibility. It then moves between
 * locations and checks that leaving the map releases the background render texture. The other
 * tests check that a new player's story starts with the welcome comic, which advances per click
 * and skips into level 1. They also check that the last scene in the build settings is the goodbye
 * comic, which returns to the main menu once its frames run out.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests
{
    [Fact]
    public void MapShowsTheLocationAndItsTokensAndSwitchesLocations()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            play.Finished(8, 2);
            play.Restart();
            play.Do("wait 3", "click ClickToStart", "wait 2", "click storyButton", "wait 2");

            Assert.True(Map.instance.onMap);
            UnityEngine.Texture render = MainMenu.instance.BGRender.texture;
            // render != null uses Unity's overloaded comparison, so the same reference compares
            // equal to null after Escape once the texture is destroyed.
            Assert.True(render != null);
            Assert.Contains("Canvas/Map/planetName: Кларк", play.Do("look"));
            Token[] tokens = Map.instance.tokenConteiner.tokens;
            Assert.Equal(66, tokens.Length);
            // Token 7 is a finished level. Token 8 is still empty, and its level 9 is the selected
            // one, so a token's index is its level minus one.
            Assert.Equal(Token.TokenState.normalSilver, tokens[7].tokenState);
            Assert.Equal(Token.TokenState.empty, tokens[8].tokenState);
            Assert.Equal(9, Map.instance.tokenConteiner.selectedToken.lvl);
            Assert.True(tokens[8].gameObject.activeSelf);
            // Only the current location's tokens are active; token 0 becomes active after moving
            // back two locations.
            Assert.False(tokens[0].gameObject.activeSelf);

            play.Do("click NextLocationButton", "wait 1.5");
            Assert.Contains("Canvas/Map/planetName: Ефремов", play.Do("look"));
            play.Do("click PrevLocationButton", "wait 1.5", "click PrevLocationButton", "wait 1.5");
            Assert.Contains("Canvas/Map/planetName: Земля", play.Do("look"));
            Assert.True(tokens[0].gameObject.activeSelf);

            play.Do("key Escape", "wait 2");
            Assert.False(Map.instance.onMap);
            Assert.True(MenuButtons.instance.showing);
            Assert.True(render == null);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void FirstLevelStartsWithTheWelcomeComicWhichAdvancesPerClickAndCanBeSkipped()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            play.Do("click storyButton", "wait 4");
            Assert.Equal("WelcomeComix", SceneManager.GetActiveScene().name);
            // Each click advances the comic, so two clicks bring up frame 3's text.
            play.Do("click Canvas", "wait 1.1", "click Canvas", "wait 1.1");
            Assert.Contains("Frame3/Cloud1/cloud/text: Земля больше не может нас прокормить.", play.Do("look"));

            play.Do("hover skipButton", "click skipButton", "wait 1");
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(1, SceneSetup.instance.level);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void GoodbyeComicPlaysToItsEndAndReturnsToTheMainMenu()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            // The goodbye comic is the last scene in the build settings.
            play.Restart(SceneManager.sceneCountInBuildSettings - 1);
            Assert.Equal("GoodbyeComix", SceneManager.GetActiveScene().name);
            play.Do("wait 0.5", "click Canvas", "wait 2");
            Assert.Contains("Frame1/Cloud1/cloud/text: Мы нашли новый дом.", play.Do("look"));
            // Twenty-two more clicks, 1.1 s apart, take the comic to its end, after which it loads
            // the main menu.
            for (int i = 0; i < 22; i++)
            {
                play.Do("click Canvas", "wait 1.1");
            }
            play.Do("wait 1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
