/*
 * Plays level 3 through the host and checks what a player does with its places and entities:
 * selection, building, repair, upgrade, defence, demolition, rent, the store, hiring and clearing
 * a road. Each test starts from StartLevel, so the level opens with its intro already clicked
 * through, and the amounts checked follow from the level's starting stock of 200 credits and,
 * going by the store test, 50 metal. Every test ends by checking that no exception reached the
 * game's log.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class PlaceTests
{
    [Fact]
    public void ClickSelectsAnEntityGroundClearsItLockedButtonsOnlyExplain()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            play.Do("click HousePlace", "wait 0.3");
            // A click on an entity makes it the selection, opens the place panel and turns on its
            // outline; a click on Ground undoes all three.
            Assert.Same(Find<Place>("HousePlace"), Gui.instance.selected);
            Assert.True(Gui.instance.placeUI.gameObject.activeSelf);
            Assert.Contains("buildingInfo/title: Палатка исследователя", play.Do("look"));
            Assert.True(Find<Place>("HousePlace").GetComponent<OnOutLine>().selectObject[0].enabled);

            play.Do("click Ground", "wait 0.3");
            Assert.Null(Gui.instance.selected);
            Assert.False(Gui.instance.placeUI.gameObject.activeSelf);
            Assert.False(Find<Place>("HousePlace").GetComponent<OnOutLine>().selectObject[0].enabled);

            play.Do("click FreePlace", "wait 0.3", "click chooseHouse", "wait 0.3", "hover spaceMansion", "wait 0.3");
            Assert.Contains("hint/text: Этот дом пока недоступен", play.Do("look"));
            play.Do("click spaceMansion", "wait 0.3");
            // Clicking a locked house only shows the hint: nothing is built and the 200 credits
            // stay.
            Assert.Equal(Place.Type.free, Find<Place>("FreePlace").currentBuild);
            Assert.Equal(200, Res.instance.Amount(Res.credits));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void BuildingOnAFreePlaceSpendsSendsWorkersAndCountsTheHouse()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            // The hotel button is not interactable when resources fall short, yet hovering over it
            // still gives the reason.
            play.Do("click FreePlace", "wait 0.3", "click chooseHouse", "wait 0.3", "hover planetaryHotel", "wait 0.3");
            Assert.False(Gui.instance.placeUI.planetaryHotel.Interactable);
            Assert.Contains("hint/text: Не хватает ресурсов", play.Do("look"));

            play.Do("click researcherTent", "wait 1");
            // The tent costs 40 credits, taken as soon as the build starts: 200 - 40 = 160.
            Assert.Equal(160, Res.instance.Amount(Res.credits));
            // Single also checks that exactly one worker was sent.
            Agent worker = AgentService.instance.GetList().Single(a => !a.Free);
            Assert.Contains(worker.body.Tool, new[] { Agent.Tool.hammer, Agent.Tool.pick });
            Assert.True(worker.gameObject.activeSelf);

            // Twelve seconds cover the walk and the build; afterwards the place is no longer busy.
            play.Do("wait 12");
            Place place = Find<Place>("FreePlace");
            Assert.Equal(Place.Type.house1, place.currentBuild);
            Assert.False(place.Doing);
            // The house task counts two, so it includes a house that already stood on the level
            // besides the new one.
            Assert.Equal(2, TaskService.Count(Task.house1));
            Assert.Equal(1, Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.houses).amount);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void AStoreIsBuiltOnAFreePlaceByItsTwoWorkers()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            play.Do("click FreePlace", "wait 0.3", "click chooseFactories", "wait 0.3", "click storeMetal", "wait 1");
            // A store takes two workers, where the tent took one.
            Assert.Equal(2, AgentService.instance.GetList().Count(a => !a.Free));
            play.Do("wait 15");
            Assert.Equal(Place.Type.storeMetal, Find<Place>("FreePlace").currentBuild);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void HousesAreRepairedUpgradedDefendedDestroyedAndPayRent()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            // Each stage gets twelve seconds to finish before the next click on the same place.
            play.Do("click BrokenPlace", "wait 0.3", "click repair", "wait 12");
            Assert.False(Find<Place>("BrokenPlace").active.broken);

            play.Do("click HousePlace", "wait 0.3", "click upgrade", "wait 12", "click HousePlace", "wait 0.3", "click defence", "wait 12");
            House house = Find<Place>("HousePlace").currentHouse;
            Assert.True(house.upgrade);
            Assert.True(house.defence);
            play.Do("click HousePlace", "wait 0.3", "hover defence", "wait 0.3");
            Assert.Contains("hint/text: Уже защищено", play.Do("look"));

            int credits = Res.instance.Amount(Res.credits);
            // Zeroing the rent timer makes rent come due at once; the check uses >= because more
            // than one payment may land in the 14 seconds.
            house.rentaTimer = 0;
            play.Do("click Ground", "wait 14");
            Assert.True(Res.instance.Amount(Res.credits) >= credits + 10);

            play.Do("click HousePlace", "wait 0.3", "click destroy", "wait 12");
            Assert.Equal(Place.Type.free, Find<Place>("HousePlace").currentBuild);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void StoreExchangesCreditsForMetalByTheMarketPolicy()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            // Do returns what all its commands printed, so the look at the end of the same call
            // yields the hint.
            Assert.Contains("hint/text: Обменять кредиты на 10 металла", play.Do("click StorePlace", "wait 0.3", "hover metalButtons0", "wait 0.3", "look"));
            play.Do("click metalButtons0", "wait 1");
            // The metal costs 40 credits, 200 - 40 = 160, and the 10 metal arrive later: 50 + 10 =
            // 60.
            Assert.Equal(160, Res.instance.Amount(Res.credits));
            play.Do("wait 10");
            Assert.Equal(60, Res.instance.Amount(Res.metal));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void MainHouseHiresAWorkerAndCancelRefunds()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            play.Do("click MainHouse", "wait 0.3", "click hireWorker", "wait 0.3");
            // A hire takes 50 credits up front, 200 - 50 = 150, and cancel gives all of them back.
            Assert.Equal(150, Res.instance.Amount(Res.credits));
            // While the hire runs, the hire button is hidden and takes no click.
            play.Do("click hireWorker", "wait 0.3");
            Assert.Equal(150, Res.instance.Amount(Res.credits));
            play.Do("click cancel", "wait 0.3");
            Assert.Equal(200, Res.instance.Amount(Res.credits));

            play.Do("click hireWorker", "wait 4");
            // Three workers at the start become four, and the workers task and the resource panel
            // both show the new total.
            Assert.Equal(4, AgentService.instance.allWorkersNum);
            Assert.Equal(4, TaskService.Count(Task.workers));
            Assert.Equal(1, Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.worker).amount);
            Assert.Contains("resGui/workers: 4/4", play.Do("look"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void WorkersWalkTheRoadsAndAnObstacleHidesWhatLiesBehindUntilCleared()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            Mine mine = GameObject.Find("GoldMine").GetComponent<Mine>();
            // The mine starts cut off by the rocks; its panel warns of this, and an info icon and
            // a blocked marker appear.
            Assert.False(mine.ExistWay);
            play.Do("click GoldMine", "wait 0.3");
            Assert.Contains("warning/warningText: Нет пути", play.Do("look"));
            Assert.True(mine.buildGui.infoIconMesh.gameObject.activeSelf);
            Assert.True(play.Until(() => GameObject.Find("blockedPrefab(Clone)") != null, 2f));

            play.Do("click Rocks", "wait 0.3", "click doSome", "wait 0.2");
            Agent worker = AgentService.instance.GetList().Single(a => !a.Free);
            Vector3 start = worker.transform.position;
            Doors doors = GameObject.Find("Doors").GetComponent<Doors>();
            bool opened = false;
            // Samples the door animator every 0.1 s for two seconds and keeps whether it was open
            // at any sample, since the doors may open and close again while the worker walks
            // through.
            for (int i = 0; i < 20; i++)
            {
                play.Do("wait 0.1");
                opened |= doors.anim.GetBool("Opened");
            }
            Assert.True(opened);
            Assert.NotEqual(start, worker.transform.position);
            Assert.Equal(Agent.Tool.pick, worker.body.Tool);

            // Once the rocks are cleared, the road reaches the mine, the task is counted, the
            // worker is back at base and the doors are shut.
            play.Do("wait 15");
            Assert.True(mine.ExistWay);
            Assert.Equal(1, TaskService.Count(Task.clearAllRoads));
            Assert.Equal(Agent.State.atBase, worker.state);
            Assert.False(doors.anim.GetBool("Opened"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
