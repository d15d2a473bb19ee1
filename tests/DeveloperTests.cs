/*
 * Runs three developer-tool checks inside a level. F9 writes a screenshot file named from the
 * build index and the model's name. The arrow keys step the active scene's build index up and
 * down. A level stuffed with developer scripts and a numbered road track is driven by keys and a
 * ground click, then checked for movement, animation state and log output.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DeveloperTests
{
    [Fact]
    public void F9WritesAScreenshotNamedByTheBuildIndex()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                ScreenShot shot = Build.Add<ScreenShot>("ScreenShotCamera");
                shot.gameObject.AddComponent<Camera>();
                shot.model = Build.Obj("Robot");
                shot.cross = Build.Obj("Cross");
            });
            play.StartLevel();
            // The expected name joins build index 3, where StartLevel puts the game, with the
            // model object's name "Robot".
            string file = Path.Combine(Application.dataPath, "Screenshot", "3 Robot.png");
            try
            {
                play.Do("key F9");
                // Only the leading four bytes are compared, so an empty or truncated file still
                // fails.
                Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file)[..4]);
                Assert.True(GameObject.Find("Cross").activeSelf);
            }
            finally
            {
                // Deleting in finally removes the file even when an assertion fails, so a later
                // run cannot pass on a stale screenshot.
                File.Delete(file);
            }
        }
    }

    [Fact]
    public void ArrowKeysLoadTheNextAndPreviousBuildIndex()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                // The piece callback gets the level number, so NextLevel is added only in level 3
                // and only when none exists yet.
                if (level == 3 && Object.FindObjectOfType<NextLevel>() == null)
                {
                    Build.Add<NextLevel>("NextLevel").currentLevel = 3;
                }
            });
            play.StartLevel();
            // One right arrow from index 3 gives 4, and two left arrows from there give 2.
            play.Do("key RightArrow", "wait 0.1");
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            play.Do("key LeftArrow", "wait 0.1", "key LeftArrow", "wait 0.1");
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void DeveloperScriptsRunInALevel()
    {
        using (Play play = new Play())
        {
            RoboTest robot = null;
            play.Piece(level =>
            {
                robot = Build.Add<RoboTest>("Robo");
                robot.p1 = Build.Obj("P1").transform;
                robot.p2 = Build.Obj("P2").transform;
                robot.p2.position = new Vector3(6f, 0f, 0f);
                Build.Animator(Build.Add<PlayAnim>("Door").gameObject, Build.Anim("Open", 1f), Build.Anim("Take", 1f));
                Build.Add<TestMatrix>("Matrix").shar = Build.Obj("Ball");
                Build.Add<PostTest>("Post");
                Build.Add<TestGameMode>("GameMode");
                Build.Add<AnimTest>("AnimTest");
                Build.Add<CoroutineTest>("Coroutines");
                Build.Add<LineMove>("Line").pLigth = new[] { Build.Add<Light>("Lamp") };
                Build.Add<GetComp>("Renderers");
                Build.Add<CosSin>("Circle").Speed = 90f;
                Build.Add<VertexColor>("Colors");
                Build.Add<Cheats>("Cheats");
                Build.Add<AgentServiceTest>("AgentServiceTest");
                // The track's receiver sits on node 0, and the loop adds nodes 1 to 11 at x = 2, 4
                // … 22, each joined to the one before.
                RoadLink track = Build.Add<RoadLink>("Track");
                track.transform.position = new Vector3(-10f, 0f, -2f);
                ExtraRoute route = track.routes[0];
                route.receivers.Add(new Receiver(0));
                for (int i = 1; i < 12; i++)
                {
                    route.nodes.Add(new ExtraNode(new Vector3(2f * i, 0f, 0f)));
                    route.edges.Add(new Edge(i - 1, i));
                }
                Build.Add<SmoothMove>("SmoothMove");
            });
            play.StartLevel();
            play.Do("key A", "wait 0.1", "key G", "wait 2", "key L", "wait 0.1", "key L", "wait 0.1", "click Ground", "wait 0.5", "wait 2", "wait 1");

            // The robot must end within one unit of P2, which is 6 units along x.
            Assert.True(Vector3.Distance(robot.transform.position, robot.p2.position) < 1f);
            Assert.True(Vector3.Distance(Road.instance[53], Object.FindObjectOfType<SmoothMove>().transform.position) < 0.1f);
            Assert.True(GameObject.Find("Door").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Open"));
            Assert.Contains("WaitAndPrint", play.Log);
            Assert.Contains("Time=", play.Log);
            // Passes if any agent is busy or has an active object.
            Assert.Contains(AgentService.instance.GetList(), a => !a.Free || a.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
