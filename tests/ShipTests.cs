/*
 * Tests that drive a scripted play session of pointer moves, clicks and waits, then assert on
 * scene state, timers, task counts and achievements. Flight builds a side-view space level: a
 * hover plane, a ship whose child container carries 30 life and a collider, and an asteroid field
 * of two waves sharing one rock prefab that deals 10 damage. The first two tests fly that level,
 * and the second does it twice through the replay button. ShipParts instead links one hammer task
 * to a camera trigger. Each test ends by checking that the play log holds no "Exception".
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Build;
using static Play;

public class ShipTests
{
    /// <summary>
    /// Each behaviour spawns one straight-line rock with no delay, and height goes into
    /// simplPointOffset; Flight uses 0.5 for the first wave and 0.9 for the second.
    /// </summary>
    private static AsteroidBehaviour Row(float height)
    {
        return new AsteroidBehaviour { type = TypeAsteroid.Normal, move = AsteroidMove.Line, timeMultipler = 1f, spawnDelay = new[] { 0f }, simplePoint = true, simplPointOffset = height };
    }

    // Space seen from the side: the ship flies over a plane on layer 10; a rock comes at mid height, then one above.
    private static void Flight(int level)
    {
        // holdOnLonger is given here because the first test expects TaskService to count it once
        // after the flight.
        Tasks(Task.holdOnLonger);
        GameObject.Find("MusicPlayer").GetComponent<MusicPlayer>().manualStart = true;
        Transform view = GameObject.Find("Main Camera").transform;
        // The camera sits 60 units along +x and is yawed -90 degrees, so it looks along -x
        // straight at the plane at x=0 with the same y and z.
        view.position = new Vector3(60f, 96f, 65f);
        view.rotation = Quaternion.Euler(0f, -90f, 0f);
        GameObject space = Obj("Space");
        space.layer = 10;
        space.transform.position = new Vector3(0f, 96f, 65f);
        // The box is 0.2 deep, so the face toward the camera is at x=0.1, which is where the first
        // test expects the ship after hovering Space.
        space.AddComponent<BoxCollider>().size = new Vector3(0.2f, 300f, 300f);

        ShipMoving ship = Add<ShipMoving>("Ship");
        ship.speed = 5f;
        ship.starSpeedB = 1f;
        ship.starSpeedS = 2f;
        ship.starSpeedF = 3f;
        // The container is a child of Ship and holds the collider, Rigidbody and life, so hits
        // land on it rather than on the moving ship.
        ShipLive live = Add<ShipLive>("ShipContainer", ship.transform);
        ship.shipContainer = live.gameObject;
        live.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
        live.gameObject.AddComponent<Rigidbody>();
        live.live = 30f;
        live.game = GameObject.Find("EntryPoint").GetComponent<Game>();

        // The chained assignment makes the same AsteroidCreate both the field set up below and the
        // link ShipLive holds.
        AsteroidCreate field = live.asteroidCreat = Add<AsteroidCreate>("Asteroids");
        Asteroid rock = Prefab<Asteroid>("Asteroid", false);
        Engine.BuildAssets(() =>
        {
            rock.gameObject.layer = 12;
            rock.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        });
        rock.damage = 10f;
        // The small and big lists both hold the single rock, so either list yields the same
        // 10-damage prefab.
        field.asteroid = field.asteroidBig = new List<Asteroid> { rock };
        field.behaviour = new List<AsteroidBehaviour> { Row(0.5f), Row(0.9f) };
        // Two waves at speed 20, the first with time 3 and patern 0, the second with time 1 and
        // patern 1.
        field.wave = new List<TimeAndPatern> { new TimeAndPatern { time = 3f, patern = 0, speed = 20f }, new TimeAndPatern { time = 1f, patern = 1, speed = 20f } };
    }

    [Fact]
    public void TheShipFollowsThePointerTakesHitsAsDamageAndHoldsOnThroughTheAsteroids()
    {
        using (Play play = new Play())
        {
            play.Piece(Flight);
            play.StartLevel();
            // With timerAsHp on, the timer reads damage taken: 0 before any rock arrives, then 10
            // after one hit of the rock's damage 10.
            Assert.True(Game.instance.timerAsHp);
            Assert.True(MusicPlayer.instance.aSource.isPlaying);
            Transform ship = GameObject.Find("Ship").transform;
            play.Do("hover Space", "wait 2");
            Assert.True(Vector3.Distance(new Vector3(0.1f, 96f, 65f), ship.position) < 0.5f);
            Assert.Equal(0f, Game.instance.timer.timer);

            play.Do("wait 4");
            Assert.Equal(10f, Game.instance.timer.timer);
            play.Do("wait 6");
            Assert.Equal(1, TaskService.Count(Task.holdOnLonger));
            // throughAsteroids counts once for getting through, while fullHP stays at 0 because
            // the ship took a hit.
            Assert.Equal(1, Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.throughAsteroids).amount);
            Assert.Equal(0, Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.fullHP).amount);
            // Clicking Gui and waiting brings up the victory window, whose text shows damage 10
            // both as this run and as the least so far.
            play.Do("wait 3", "click Gui", "wait 4");
            string look = play.Do("look");
            Assert.Contains("victoryWindow/time: Повреждение: 10", look);
            Assert.Contains("victoryWindow/bestTime: Слабое повреждение: 10", look);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void AReplayWithTheSameDamageShowsItAsTheLeastDamage()
    {
        using (Play play = new Play())
        {
            play.Piece(Flight);
            play.StartLevel();
            // The first flight ends on the victory window and replayButton restarts the level.
            play.Do("hover Space", "wait 15", "click Gui", "wait 4", "click replayButton", "wait 3");
            // Three spaced Gui clicks come before the second flight, which again takes 10 damage;
            // the best line then still reads 10, since an equal result counts as the least damage.
            play.Do("click Gui", "wait 0.5", "click Gui", "wait 0.5", "click Gui", "wait 0.5", "hover Space", "wait 15", "click Gui", "wait 4");
            string look = play.Do("look");
            Assert.Contains("victoryWindow/time: Повреждение: 10", look);
            Assert.Contains("victoryWindow/bestTime: Слабое повреждение: 10", look);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // A part of the ship to put together by the road; the camera turns to the ship once every part is done.
    private static void ShipParts(int level)
    {
        DoSomething part = Action<DoSomething>("ShipPart", -10f, 10f);
        part.task = Task.shipPart;
        part.tool = Agent.Tool.hammer;
        // The trigger watches the single part and, once it is done, moves the camera to
        // targetPoint using the given degree and speed.
        CameraTriger turn = GameObject.Find("Main Camera").AddComponent<CameraTriger>();
        turn.shipPart = new[] { part };
        turn.targetPoint = new Vector3(-10f, 30f, -4f);
        turn.degree = 90f;
        turn.speed = 45f;
    }

    [Fact]
    public void TheCameraTurnsToTheShipWhenItsPartsAreDone()
    {
        using (Play play = new Play())
        {
            play.Piece(ShipParts);
            play.StartLevel();
            Transform view = GameObject.Find("Main Camera").transform;
            Vector3 start = view.position;
            play.Do("click ShipPart", "wait 0.3", "click doSome", "wait 1");
            // One second after work starts the camera has not moved, since the part is not yet
            // finished.
            Assert.Equal(start, view.position);
            play.Do("wait 10");
            Assert.Equal(1, TaskService.Count(Task.shipPart));
            // After ten more seconds the shipPart task is counted once and the camera stands
            // exactly at the trigger's target point.
            Assert.Equal(new Vector3(-10f, 30f, -4f), view.position);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
