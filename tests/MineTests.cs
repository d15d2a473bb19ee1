/*
 * Plays mine scenarios through scripted clicks. The first test uses the default level's gold mine:
 * it clears the rocks, builds the mine for 60 credits, fills and trims its worker list, then waits
 * for the mine to run empty and the workers to come back. MetalAndQuartzMines builds a piece with
 * a broken metal mine and an unbuilt quartz mine, giving their parts an effect prefab and
 * animators. The second test repairs the first and builds the second, checking costs, animation
 * flags and the resources produced.
 */
using UnityEngine;
using Xunit;

public class MineTests
{
    [Fact]
    public void AMineIsBuiltForItsCostWorkersInvitedMineUntilItRunsOutAndGoHome()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            Mine mine = GameObject.Find("GoldMine").GetComponent<Mine>();
            play.Do("click Rocks", "wait 0.3", "click doSome", "wait 15", "click GoldMine", "wait 0.3", "hover build", "wait 0.3");
            string look = play.Do("look");
            Assert.Contains("hint/text: Построить шахту", look);
            Assert.Contains("scroll/nums1: 60", look);
            // Waits until every dropped resource is picked up, so pickups during the build cannot
            // change the credits read next.
            Assert.True(play.Until(() => System.Array.TrueForAll(Object.FindObjectsOfType<DropResource>(), d => d.pickedUp)));
            int credits = Res.instance.Amount(Res.credits);
            play.Do("click build", "wait 0.3");
            Assert.Equal(credits - 60, Res.instance.Amount(Res.credits));
            play.Do("wait 12");
            Assert.False(mine.needToBuild);
            // Once the build finishes, all 3 workers are free again.
            Assert.Equal(3, AgentService.instance.freeWorkersNum);

            play.Do("click GoldMine", "wait 0.3", "click invite", "wait 0.2", "click invite", "wait 0.2", "hover invite", "wait 0.3");
            // After two invites, the hover tooltip says no more workers can be invited. Dismissing
            // one leaves a single entry in waitList.
            Assert.Contains("hint/text: Нельзя пригласить рабочего", play.Do("look"));
            play.Do("click dismiss", "wait 0.3");
            Assert.Equal(1, mine.waitList.count);
            Assert.True(play.Until(() => mine.capacity < 40));
            // Once capacity drops below 40, a drop of 10 must lie within 6 units of the mine.
            Assert.Contains(Object.FindObjectsOfType<DropResource>(), d => d.amount == 10 && Vector3.Distance(d.transform.position, mine.transform.position) < 6f);
            float start = Time.time;
            Assert.True(play.Until(() => mine.empty));
            // The time from there until the mine is empty must fall between 14.9 and 15.2 seconds.
            Assert.InRange(Time.time - start, 14.9f, 15.2f);
            // An empty mine turns off its collider, frees its workers, shows closeBorder and
            // counts toward the mineGold achievement.
            Assert.False(mine.GetComponent<Collider>().enabled);
            play.Do("wait 3");
            Assert.Equal(3, AgentService.instance.freeWorkersNum);
            Assert.True(mine.closeBorder.activeSelf);
            Assert.Equal(1, Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.mineGold).amount);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // A level with a broken metal mine and a quartz mine still to build on the near stretch of road.
    private static void MetalAndQuartzMines(int level)
    {
        Mine metal = Level.Mine<MetalMineParts>("MetalMine", new Vector3(0f, 0f, 1f), Res.metal);
        metal.broken = true;
        MetalMineParts foundry = (MetalMineParts)metal.parts;
        foundry.psPrefab = Build.Prefab<Transform>("FoundryEffects", false).gameObject;
        // The sparks particle system and its Play clip go onto the effect prefab inside
        // Engine.BuildAssets; the foundry animator gets Down and Up clips.
        Engine.BuildAssets(() => Build.Animator(Build.Add<ParticleSystem>("Sparks", foundry.psPrefab.transform).gameObject, Build.Anim("Play", 1f)));
        foundry.foundry = Build.Animator(Build.Obj("foundry", metal.transform), Build.Anim("Down", 1f), Build.Anim("Up", 1f));
        Mine quartz = Level.Mine<QuartzMineParts>("QuartzMine", new Vector3(3f, 0f, 1f), Res.quartz);
        quartz.needToBuild = true;
        ((QuartzMineParts)quartz.parts).mine = quartz;
    }

    [Fact]
    public void ABrokenMetalMineIsRepairedAndAQuartzMineCostsQuartz()
    {
        using (Play play = new Play())
        {
            play.Piece(MetalAndQuartzMines);
            play.StartLevel();
            Mine metal = GameObject.Find("MetalMine").GetComponent<Mine>();
            play.Do("click MetalMine", "wait 0.3", "hover repair", "wait 0.3");
            string look = play.Do("look");
            Assert.Contains("buildingInfo/title: Рудник", look);
            Assert.Contains("scroll/nums1: 30", look);
            play.Do("click repair", "wait 12");
            Assert.False(metal.broken);
            // Repair shows a cost of 30 on the tooltip, and credits are checked within a range
            // after 12 seconds.
            Assert.InRange(Res.instance.Amount(Res.credits), 170, 190);
            play.Do("click MetalMine", "wait 0.3", "click invite", "wait 12");
            // Once a worker is invited, the repaired mine shows its smoke and metal climbs above
            // 50.
            Assert.True(((MetalMineParts)metal.parts).smoke.activeSelf);
            Assert.True(Res.instance.Amount(Res.metal) > 50);

            Mine quartz = GameObject.Find("QuartzMine").GetComponent<Mine>();
            play.Do("click QuartzMine", "wait 0.3", "hover build", "wait 0.3");
            Assert.Contains("scroll/nums1: 30", play.Do("look"));
            play.Do("click build", "wait 12");
            Assert.False(quartz.needToBuild);
            // The quartz mine also shows 30 on its tooltip. After building, quartz stands at 20,
            // and the mining checked below must raise it past that.
            Assert.Equal(20, Res.instance.Amount(Res.quartz));
            play.Do("click QuartzMine", "wait 0.3", "click invite", "wait 4");
            // Four seconds after the invite, the laser animator's working flag is on.
            Assert.True(((QuartzMineParts)quartz.parts).laser.GetBool(AnimHash.workingParam));
            play.Do("wait 8");
            Assert.True(Res.instance.Amount(Res.quartz) > 20);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
