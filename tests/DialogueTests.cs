/*
 * Opens a level and walks through its intro dialogue. The first line shows on the left panel with
 * its speaker's name, portrait and skip label, while the game is paused and the mouse is blocked.
 * A click hides the left panel and brings the second speaker's line on the right. Skip then ends
 * the dialogues, unblocks the mouse and leaves the level's first hint on the left panel.
 */
using Xunit;

public class DialogueTests
{
    [Fact]
    public void IntroLinesShowTheirSpeakersPauseAClickAdvancesAndSkipStartsTheLevel()
    {
        using (Play play = new Play())
        {
            play.OpenLevel();
            play.Do("wait 1");
            string look = play.Do("look");
            Assert.Contains("leftDialog/root/content: Добро пожаловать на новую планету!", look);
            Assert.Contains("leftDialog/root/charName: Финн Хенсон", look);
            Assert.Contains("leftDialog/root/skip/skipText: Пропустить", look);
            Assert.Equal("Henson", Gui.instance.leftDialog.character.sprite.name);
            Assert.True(Game.Paused);
            Assert.True(Gui.instance.MouseBlocked);

            // Clicking anywhere on the Gui advances the dialogue.
            play.Do("click Gui", "wait 0.5");
            look = play.Do("look");
            Assert.False(Gui.instance.leftDialog.Showed);
            Assert.Contains("rightDialog/root/charName: Виктория Пратт", look);
            Assert.Contains("rightDialog/root/content: Соберите кредиты и кристаллы.", look);
            Assert.Equal("Pratt", Gui.instance.rightDialog.character.sprite.name);

            // Skip ends every dialogue at once rather than advancing one line.
            play.Do("click rightDialog/root/skip", "wait 0.5");
            Assert.True(Gui.instance.dialogues.ended);
            Assert.False(Gui.instance.MouseBlocked);
            Assert.False(Gui.instance.rightDialog.Showed);
            Assert.Contains("leftDialog/root/content: Нажмите на здание, чтобы выбрать его.", play.Do("look"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
