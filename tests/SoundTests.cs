/*
 * Tests for the sound players on interface samples, buildings, gathering spots and ambient points,
 * checking within play sessions whether each AudioSource plays, which clip it holds and how its
 * volume changes with the pointer. A source under the pointer is expected at volume 0.8 and
 * quieter as the pointer moves to farther objects, with SoundPlayerEntity.MinSoundDelta bounding
 * the lower end in one test. Play.Until is asserted true to wait for a source to start or stop,
 * and one case gives it a 20-second limit. Some tests reuse level pieces from GatherVariantTests
 * and SpecialVariantTests and attach players with Level.Sounds.
 */
using UnityEngine;
using Xunit;
using static Build;
using static Play;

public class SoundTests
{
    [Fact]
    public void ButtonsAndIdleBuildingsSoundUnderThePointer()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            AudioSource samples = SamplePlayer.Instance.aSource;
            // After two idle seconds the sample source is silent, so the later checks measure only
            // what hovering starts.
            play.Do("wait 2");
            Assert.False(samples.isPlaying);
            // Pausing with Escape and hovering ResumeButton starts a sample.
            play.Do("key Escape", "wait 1", "hover ResumeButton", "wait 0.1");
            Assert.True(samples.isPlaying);
            // In the build menu, hovering spaceMansion leaves the sample source silent while
            // planetaryHotel starts it, so the test expects these two entries to behave
            // differently.
            play.Do("click ResumeButton", "wait 2", "click FreePlace", "wait 0.3", "click chooseHouse", "wait 2", "hover spaceMansion", "wait 0.1");
            Assert.False(samples.isPlaying);
            play.Do("hover planetaryHotel", "wait 0.1");
            Assert.True(samples.isPlaying);

            // An idle building such as Factory also plays a sample when hovered.
            play.Do("wait 2", "hover Factory", "wait 0.1");
            Assert.True(samples.isPlaying);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void HiringBuildingAndGatheringSoundLouderNearThePointerAndStopWhenDone()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            AudioSource hire = Find<SPMainHouse>("MainHouse").aSource;
            play.Do("click MainHouse", "wait 0.3", "click hireWorker", "wait 0.1");
            Assert.True(hire.isPlaying);
            // The pointer is still over MainHouse after the click, so the hiring sound starts at
            // the full 0.8.
            Assert.Equal(0.8f, hire.volume, 2);
            play.Do("hover Crystals", "wait 0.1");
            float nearer = hire.volume;
            Assert.InRange(nearer, 0.2f, 0.7f);
            play.Do("hover GoldMine", "wait 0.1");
            // The GoldMine reading must sit at least 0.1 below the Crystals reading and not under
            // 0.8 times MinSoundDelta; for example, if Crystals gave 0.5, GoldMine must fall
            // between 0.8*MinSoundDelta and 0.4.
            Assert.InRange(hire.volume, 0.8f * SoundPlayerEntity.MinSoundDelta, nearer - 0.1f);
            play.Do("wait 3");
            // The hiring sound ends on its own within three seconds.
            Assert.False(hire.isPlaying);

            AudioSource build = Find<SPPlace>("FreePlace").aSourceBuild;
            play.Do("click FreePlace", "wait 0.3", "click chooseHouse", "wait 0.3", "click researcherTent");
            Assert.True(play.Until(() => build.isPlaying));
            play.Do("wait 0.1");
            Assert.Equal(0.8f, build.volume, 2);
            Assert.True(play.Until(() => !build.isPlaying));
            // The build sound runs from start to end, and the place then reports house1 as built.
            Assert.Equal(Place.Type.house1, GameObject.Find("FreePlace").GetComponent<Place>().currentBuild);

            AudioSource gather = Find<SPGatherEntity>("Crystals").aSource;
            play.Do("click Crystals");
            // Clicking Crystals starts gathering; its sound plays at 0.8 under the pointer and
            // then stops when gathering ends.
            Assert.True(play.Until(() => gather.isPlaying));
            play.Do("wait 0.1");
            Assert.Equal(0.8f, gather.volume, 2);
            Assert.True(play.Until(() => !gather.isPlaying));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void FactoryObstacleAndMineSoundWhileWorkedAndGoQuietWhenStopped()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            AudioSource factory = Find<SPSpecial>("Factory").aSource;
            play.Do("click Factory", "wait 0.3", "click invite");
            Assert.True(play.Until(() => factory.isPlaying));
            play.Do("wait 0.1");
            Assert.Equal(0.8f, factory.volume, 2);
            play.Do("click dismiss", "wait 0.3");
            // Dismissing the worker stops the factory sound at once, with no wait for Until.
            Assert.False(factory.isPlaying);

            AudioSource rocks = Find<SPDoSomething>("Rocks").aSource;
            play.Do("click Rocks", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => rocks.isPlaying));
            // The rocks clip starts as onActionSound and is later swapped for compliteSound when
            // the work completes.
            Assert.Equal("onActionSound", rocks.clip.name);
            Assert.True(play.Until(() => rocks.clip.name == "compliteSound"));

            AudioSource mine = Find<SPMine>("GoldMine").aSource;
            play.Do("wait 2", "click GoldMine", "wait 0.3", "click build");
            Assert.True(play.Until(() => mine.isPlaying));
            Assert.Equal("buildSound", mine.clip.name);
            // Building the mine plays buildSound and is given a 20-second limit to finish;
            // inviting a worker then plays workSound, which dismissing stops.
            Assert.True(play.Until(() => !mine.isPlaying, 20f));
            play.Do("click GoldMine", "wait 0.3", "click invite");
            Assert.True(play.Until(() => mine.isPlaying));
            Assert.Equal("workSound", mine.clip.name);
            play.Do("click dismiss", "wait 0.3");
            Assert.False(mine.isPlaying);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void TheTruckDrivesInAudiblyAndTheTrashHeapSoundsWhileCleared()
    {
        using (Play play = new Play())
        {
            play.Piece(GatherVariantTests.Trash);
            // The second piece attaches the truck and heap sound players to objects built by the
            // reused Trash piece.
            play.Piece(level =>
            {
                Level.Sounds<SPTrashFactory>(GameObject.Find("Recycling").GetComponent<WasteRecycling>());
                Level.Sounds<SPTrash>(GameObject.Find("TrashHeap").GetComponent<TrashContainer>());
            });
            play.StartLevel();
            AudioSource truck = Find<SPTrashFactory>("Recycling").aSource;
            // The truck sound loops onMoveSound from level start.
            Assert.True(truck.isPlaying && truck.loop);
            Assert.Equal("onMoveSound", truck.clip.name);

            AudioSource heap = Find<SPTrash>("TrashHeap").aSource;
            Assert.True(play.Until(() => GameObject.Find("Recycling").GetComponent<WasteRecycling>().done, 10f));
            // Even after the truck is done, the heap stays silent until it is clicked.
            Assert.False(heap.isPlaying);
            play.Do("click TrashHeap");
            Assert.True(play.Until(() => heap.isPlaying));
            play.Do("wait 0.1");
            Assert.Equal(0.8f, heap.volume, 2);
            play.Do("hover GoldMine", "wait 0.1");
            // Moving the pointer to GoldMine drops the heap's volume below half of its 0.8
            // under-pointer level.
            Assert.True(heap.volume < 0.4f);
            Assert.True(play.Until(() => !heap.isPlaying));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void APlatformClosesALaunchPadsTerminalsAndALeverSoundAsTheyWork()
    {
        using (Play play = new Play())
        {
            play.Piece(SpecialVariantTests.Platform);
            play.Piece(level =>
            {
                Level.Sounds<SPRobotPlatform>(GameObject.Find("RobotPlatform").GetComponent<RobotPlatform>());
                SPShipStart pad = Level.Sounds<SPShipStart>(Action<DoSomething>("LaunchPad", 4f, 1f));
                // The pad gets two terminal points, and the second is moved 8 units along local x
                // so hovering it is distinct from hovering the pad.
                pad.terminalPos = new[] { Obj("Terminal1", pad.transform).transform, Obj("Terminal2", pad.transform).transform };
                pad.terminalPos[1].localPosition = new Vector3(8f, 0f, 0f);
                Level.Sounds<SPSwitch>(Action<DoSomething>("Lever", -2f, 1f));
            });
            play.StartLevel();
            AudioSource platform = Find<SPRobotPlatform>("RobotPlatform").aSource;
            // Two invites are clicked before the platform plays onCloseSound.
            play.Do("click RobotPlatform", "wait 0.3", "click invite", "wait 0.2", "click invite");
            Assert.True(play.Until(() => platform.isPlaying));
            Assert.Equal("onCloseSound", platform.clip.name);
            play.Do("wait 0.1");
            Assert.Equal(0.8f, platform.volume, 2);

            SPShipStart pad = Find<SPShipStart>("LaunchPad");
            play.Do("wait 2", "click LaunchPad", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => pad.terminalSource.isPlaying));
            play.Do("hover Terminal2", "wait 0.1");
            // Hovering Terminal2 gives the terminal source its full 0.8, so its volume follows the
            // terminal point being hovered, and the pad's own clip is compliteSound once the
            // terminal sound ends.
            Assert.Equal(0.8f, pad.terminalSource.volume, 2);
            Assert.True(play.Until(() => !pad.terminalSource.isPlaying));
            Assert.Equal("compliteSound", pad.aSource.clip.name);

            AudioSource lever = Find<SPSwitch>("Lever").aSource;
            play.Do("click Lever", "wait 0.3", "click doSome");
            Assert.True(play.Until(() => lever.isPlaying));
            Assert.True(play.Until(() => GameObject.Find("Lever").GetComponent<DoSomething>().done));
            // By the time the lever's task reports done, its sound has already stopped.
            Assert.False(lever.isPlaying);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void AnAmbientSoundFollowsThePointerAndAFuelCanTellsOfItselfUnderIt()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                // The waterfall is a looping ambient point at volume 0.5 with maxDistance 4 and
                // minVolumeZero set.
                SPSimplePoint waterfall = Add<AudioSource>("Waterfall").gameObject.AddComponent<SPSimplePoint>();
                waterfall.transform.position = new Vector3(-10f, 0f, 8f);
                waterfall.GetComponent<AudioSource>().maxDistance = 4f;
                waterfall.sound = Sound("Waterfall", 0.5f, true);
                waterfall.minVolumeZero = true;
                GatherEntity can = Level.Entity<GatherEntity>("FuelCan", new Vector3(4f, 0f, 1f), "W1");
                can.duration = 2f;
                Level.Sounds<SPShipmentFuel>(can);
            });
            play.StartLevel();
            AudioSource waterfall = GameObject.Find("Waterfall").GetComponent<AudioSource>();
            Assert.True(waterfall.isPlaying && waterfall.loop);
            play.Do("hover Waterfall", "wait 0.1");
            Assert.Equal(0.5f, waterfall.volume, 2);
            play.Do("hover GoldMine", "wait 0.1");
            // At full 0.5 under the pointer and 0 with the pointer on GoldMine, the test expects
            // the ambient sound to fall fully silent once the pointer is away from it.
            Assert.Equal(0f, waterfall.volume, 2);

            AudioSource samples = SamplePlayer.Instance.aSource;
            play.Do("wait 2");
            Assert.False(samples.isPlaying);
            // After two silent seconds, hovering the fuel can starts a sample on the shared
            // player.
            play.Do("hover FuelCan", "wait 0.1");
            Assert.True(samples.isPlaying);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
