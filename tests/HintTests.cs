/*
 * Drives the game through the Play harness with scripted commands to check tutorial hints: when
 * each one appears, where its arrow points and which event ends it. Line and Hint<T> build hint
 * components inside a level piece before the level opens. Every hint built there gets the same
 * cooldown and the same two-entry arrow table, which the assertions read back through Arrow. Each
 * test follows one hint through its dialog steps, checks pause and dialog visibility along the
 * way, and finishes by asserting that the log holds no exception.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Build;

public class HintTests
{
    /// <summary>
    /// Builds one right-side dialog step for character 1. The arrows string picks an entry of the
    /// hint's arrowInfo table; the tests pass "0" or "1", matching its two entries. The gather test
    /// shows that a step with no arrows leaves the arrow hidden.
    /// </summary>
    private static DialoguesSetup Line(string key, string arrows = null)
    {
        return new DialoguesSetup { side = DialoguesSetup.Side.right, textKey = key, characterIndx = 1, arrows = arrows };
    }

    private static T Hint<T>(GameEvent termination, params DialoguesSetup[] dialogs) where T : Hint
    {
        // Add comes from the static Build import and names the new object after the hint type. The
        // fields below are then set directly on the component.
        T hint = Add<T>(typeof(T).Name);
        hint.cdTimer = 0.5f;
        hint.terminationEvent = termination;
        hint.dialogs = dialogs;
        // Entry 0 is a fixed UI point with a 90 degree rotation, and entry 1 is a second point
        // with the default angle. The selectable and build tests assert these exact values
        // whenever a step uses a fixed arrow instead of aiming at an entity.
        hint.arrowInfo = new[] { new ArrowInfo { pos = new Vector2(300f, -200f), angle = 90f }, new ArrowInfo { pos = new Vector2(-300f, 100f) } };
        return hint;
    }

    /// <summary>
    /// Whatever arrowInfo entry a step picks is shown on Gui arrow 0. For example, step "1" in the
    /// build test puts arrow 0 at (-300, 100). So the tests only ever read index 0, through its
    /// anchored position and its active flag.
    /// </summary>
    private static TutorArrow Arrow(int i)
    {
        return Gui.instance.arrows[i];
    }

    [Fact]
    public void TheFirstHintStartsAfterTheIntroPausesAndEndsWhenAnEntityIsSelected()
    {
        using (Play play = new Play())
        {
            play.OpenLevel();
            // Waits out the intro and clicks twice to advance it. The level's own first hint must
            // then be on the left dialog, with the game paused.
            play.Do("wait 1", "click Gui", "wait 0.5", "click Gui", "wait 0.5");
            Assert.Contains("leftDialog/root/content: Нажмите на здание, чтобы выбрать его.", play.Do("look"));
            Assert.True(Game.Paused);
            // Selecting the main house ends this hint. Within 0.3 seconds it must be done, the
            // game unpaused and the left dialog closed.
            play.Do("click MainHouse", "wait 0.3");
            Assert.True(Object.FindObjectOfType<SimpleHint>().Done);
            Assert.False(Game.Paused);
            Assert.False(Gui.instance.leftDialog.Showed);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void TheTipsOptionOffShowsNoHints()
    {
        using (Play play = new Play())
        {
            play.CreatePlayer("Вася");
            // Tips are switched off in the options window before Restart reloads at scene 3, so
            // the new level starts with the setting already applied.
            play.Do("click optionsButton", "wait 2", "set disableTipsToggle true", "click Options/okButton", "wait 2");
            play.Finished(2, 3);
            play.Restart(3);
            play.Do("wait 1", "click Gui", "wait 0.5", "click Gui", "wait 1");
            Assert.DoesNotContain("Нажмите на здание", play.Do("look"));
            Assert.False(Game.Paused);
            // The hint object exists but never ran: it is not done, and the game was never paused.
            Assert.False(Object.FindObjectOfType<SimpleHint>().Done);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void ASelectableHintWaitsForTheFirstAimsAtItsEntityThenAtTheButtonAndEndsWithTheHire()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                // Step 0 names arrowInfo[1], but the assertions show its arrow at the aimed point
                // over the house, because autoAiming is on. Step 1 uses the fixed entry 0.
                HireWorkerHint hint = Hint<HireWorkerHint>(GameEvent.hireWorker, Line("H_HOUSE", "1"), Line("H_HIRE", "0"));
                hint.entities = new List<SelectableEntity> { Object.FindObjectOfType<MainHouse>() };
                hint.autoAiming = true;
                hint.aimOffset = new Vector2(0f, 40f);
            });
            play.OpenLevel();
            play.Do("wait 1", "click Gui", "wait 0.5", "click Gui", "wait 1");
            Assert.Contains("Нажмите на здание", play.Do("look"));

            // The level's own first hint is showing at this point; one more click gets past it,
            // and only then does the added hint start.
            play.Do("click Gui", "wait 1");
            Assert.Contains("rightDialog/root/content: Выберите главный дом.", play.Do("look"));
            Assert.True(Game.Paused);
            // The expected point is the house projected into UI space and shifted by the same (0,
            // 40) offset set as aimOffset.
            Vector2 aim = Gui.instance.WorldToUIPoint(GameObject.Find("MainHouse").transform.position, new Vector2(0f, 40f));
            Assert.True(Arrow(0).gameObject.activeSelf);
            Assert.Equal(aim, ((RectTransform)Arrow(0).transform).anchoredPosition);

            play.Do("click MainHouse", "wait 0.3");
            Assert.Contains("rightDialog/root/content: Наймите рабочего.", play.Do("look"));
            // After the house is selected, the second step uses the fixed arrowInfo[0]: position
            // (300, -200) and a 90 degree z rotation, compared to 3 decimal places.
            Assert.Equal(new Vector2(300f, -200f), ((RectTransform)Arrow(0).transform).anchoredPosition);
            Assert.Equal(90f, Arrow(0).transform.localEulerAngles.z, 3);
            // Hovering the target button hides arrow 0.
            play.Do("hover hireWorker", "wait 0.1");
            Assert.False(Arrow(0).gameObject.activeSelf);

            play.Do("click hireWorker", "wait 0.3");
            Assert.True(Object.FindObjectOfType<HireWorkerHint>().Done);
            Assert.False(Game.Paused);
            Assert.False(Gui.instance.rightDialog.Showed);
            play.Do("wait 4");
            // The worker count is read 4 seconds after the hint finished, so the hire made by the
            // clicking through the hint must have gone through.
            Assert.Equal(4, AgentService.instance.allWorkersNum);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Theory]
    [InlineData(Place.Type.house1, GameEvent.sendToBuildHouse1, "researcherTent")]
    [InlineData(Place.Type.house2, GameEvent.sendToBuildHouse2, "touristHouse")]
    public void ABuildHintFollowsThePlaceMenusToTheHouseButton(Place.Type type, GameEvent built, string button)
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                // The asserts show step 0 before the place is clicked, step 1 in the
                // house-or-store menu, step 3 after opening the stores, and step 2 back in the
                // house menu. Which step shows follows the open menu, not list order.
                BuildPlaceHint hint = Hint<BuildPlaceHint>(built, Line("H_PLACE", "0"), Line("H_HOUSE_OR_STORE", "1"), Line("H_TENT", "0"), Line("H_STORES", "1"));
                hint.places = new List<Place> { GameObject.Find("FreePlace").GetComponent<Place>() };
                hint.buildType = type;
            });
            play.StartLevel();
            play.Do("wait 1");
            Assert.Contains("content: Выберите свободное место.", play.Do("look"));
            // This test sets no aimOffset, yet it expects the arrow over the place to be shifted
            // by (2, 35).
            Vector2 aim = Gui.instance.WorldToUIPoint(GameObject.Find("FreePlace").transform.position, new Vector2(2f, 35f));
            Assert.Equal(aim, ((RectTransform)Arrow(0).transform).anchoredPosition);

            play.Do("click FreePlace", "wait 0.3");
            Assert.Contains("content: Дом или склад?", play.Do("look"));
            Assert.Equal(new Vector2(-300f, 100f), ((RectTransform)Arrow(0).transform).anchoredPosition);
            play.Do("click chooseFactories", "wait 0.3");
            Assert.Contains("content: Это склады, вернитесь к домам.", play.Do("look"));
            play.Do("click back", "wait 0.3", "click chooseHouse", "wait 0.3");
            Assert.Contains("content: Постройте палатку.", play.Do("look"));

            // Hovering the house button hides the arrow. Clicking it finishes the hint and closes
            // the dialog before construction begins.
            play.Do("hover " + button, "wait 0.1");
            Assert.False(Arrow(0).gameObject.activeSelf);
            play.Do("click " + button, "wait 0.3");
            Assert.True(Object.FindObjectOfType<BuildPlaceHint>().Done);
            Assert.False(Gui.instance.rightDialog.Showed);
            play.Do("wait 12");
            // After 12 seconds the place's currentBuild must equal the requested house type.
            Assert.Equal(type, GameObject.Find("FreePlace").GetComponent<Place>().currentBuild);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void AGatherHintWaitsForATapThenForTheGatherAndSaysWhatFollows()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                // introDialog 1 and finalDialog 2 index into dialogs. The hint opens on step 1
                // with no arrow, then step 0 points at the crystals, and step 2 shows once the
                // gather event fires.
                GatherHint hint = Hint<GatherHint>(GameEvent.sendToGather, Line("H_GATHER", "0"), Line("H_GATHER_INTRO"), Line("H_GATHER_DONE"));
                hint.entities = new List<GatherEntity> { Object.FindObjectOfType<GatherEntity>() };
                hint.introDialog = 1;
                hint.finalDialog = 2;
            });
            play.StartLevel();
            play.Do("wait 1");
            Assert.Contains("content: Здесь растут кристаллы.", play.Do("look"));
            Assert.False(Arrow(0).gameObject.activeSelf);
            play.Do("click Gui", "wait 0.3");
            Assert.Contains("content: Отправьте рабочего за кристаллами.", play.Do("look"));
            Assert.True(Arrow(0).gameObject.activeSelf);

            play.Do("click Crystals", "wait 0.3");
            Assert.Contains("content: Кристаллы скоро будут.", play.Do("look"));
            // The game already runs while the final step is still on screen, and one click closes
            // it.
            Assert.False(Game.Paused);
            play.Do("click Gui", "wait 0.3");
            Assert.False(Gui.instance.rightDialog.Showed);
            play.Do("wait 8");
            // 20 crystals after 8 seconds shows that the gather ordered during the hint was
            // carried out.
            Assert.Equal(20, Res.instance.Amount(Res.crystal));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void ATrashHintWaitsForTheTruckAndPointsAtTheHeap()
    {
        using (Play play = new Play())
        {
            // The hint piece below looks up Recycling and TrashHeap by name, which the Trash piece
            // creates, so Trash is added first.
            play.Piece(GatherVariantTests.Trash);
            play.Piece(level =>
            {
                RemoveTrashHint hint = Hint<RemoveTrashHint>(GameEvent.removeTrash, Line("H_TRASH", "0"));
                hint.truck = GameObject.Find("Recycling").GetComponent<WasteRecycling>();
                hint.entities = new List<TrashContainer> { GameObject.Find("TrashHeap").GetComponent<TrashContainer>() };
            });
            play.StartLevel();
            Assert.False(Gui.instance.rightDialog.Showed);
            // The dialog starts hidden and must appear within 10 seconds, by which point the
            // recycling truck reports done.
            Assert.True(play.Until(() => Gui.instance.rightDialog.Showed, 10f));
            Assert.True(Object.FindObjectOfType<WasteRecycling>().done);
            Assert.Contains("content: Уберите мусор.", play.Do("look"));
            // Here the offset is added after projection: the heap's UI point plus (-20, 50).
            Vector2 aim = Gui.instance.WorldToUIPoint(GameObject.Find("TrashHeap").transform.position, Vector2.zero) + new Vector2(-20f, 50f);
            Assert.Equal(aim, ((RectTransform)Arrow(0).transform).anchoredPosition);

            play.Do("click TrashHeap", "wait 0.3");
            Assert.True(Object.FindObjectOfType<RemoveTrashHint>().Done);
            Assert.False(Gui.instance.rightDialog.Showed);
            Assert.False(Game.Paused);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
