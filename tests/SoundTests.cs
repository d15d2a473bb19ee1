using UnityEngine;
using Xunit;

public class SoundTests
{
    private static T Player<T>(string entity) where T : SoundPlayerEntity
    {
        return GameObject.Find(entity).GetComponent<T>();
    }

    // Waits in steps of a tenth of a second until the condition holds, at most the seconds given.
    private static bool Until(Play play, System.Func<bool> condition, float seconds = 15f)
    {
        for (float t = 0f; t < seconds && !condition(); t += 0.1f)
        {
            play.Do("wait 0.1");
        }
        return condition();
    }

    [Fact]
    public void ButtonsAndIdleBuildingsSoundUnderThePointer()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            AudioSource samples = SamplePlayer.Instance.aSource;
            play.Do("wait 2");
            Assert.False(samples.isPlaying);
            play.Do("key Escape", "wait 1", "hover ResumeButton", "wait 0.1");
            Assert.True(samples.isPlaying);
            play.Do("click ResumeButton", "wait 2", "click FreePlace", "wait 0.3", "click chooseHouse", "wait 2", "hover spaceMansion", "wait 0.1");
            Assert.False(samples.isPlaying);
            play.Do("hover planetaryHotel", "wait 0.1");
            Assert.True(samples.isPlaying);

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
            AudioSource hire = Player<SPMainHouse>("MainHouse").aSource;
            play.Do("click MainHouse", "wait 0.3", "click hireWorker", "wait 0.1");
            Assert.True(hire.isPlaying);
            Assert.Equal(0.8f, hire.volume, 2);
            play.Do("hover Crystals", "wait 0.1");
            float nearer = hire.volume;
            Assert.InRange(nearer, 0.2f, 0.7f);
            play.Do("hover GoldMine", "wait 0.1");
            Assert.InRange(hire.volume, 0.8f * SoundPlayerEntity.MinSoundDelta, nearer - 0.1f);
            play.Do("wait 3");
            Assert.False(hire.isPlaying);

            AudioSource build = Player<SPPlace>("FreePlace").aSourceBuild;
            play.Do("click FreePlace", "wait 0.3", "click chooseHouse", "wait 0.3", "click researcherTent");
            Assert.True(Until(play, () => build.isPlaying));
            play.Do("wait 0.1");
            Assert.Equal(0.8f, build.volume, 2);
            Assert.True(Until(play, () => !build.isPlaying));
            Assert.Equal(Place.Type.house1, GameObject.Find("FreePlace").GetComponent<Place>().currentBuild);

            AudioSource gather = Player<SPGatherEntity>("Crystals").aSource;
            play.Do("click Crystals");
            Assert.True(Until(play, () => gather.isPlaying));
            play.Do("wait 0.1");
            Assert.Equal(0.8f, gather.volume, 2);
            Assert.True(Until(play, () => !gather.isPlaying));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void FactoryObstacleAndMineSoundWhileWorkedAndGoQuietWhenStopped()
    {
        using (Play play = new Play())
        {
            play.StartLevel();
            AudioSource factory = Player<SPSpecial>("Factory").aSource;
            play.Do("click Factory", "wait 0.3", "click invite");
            Assert.True(Until(play, () => factory.isPlaying));
            play.Do("wait 0.1");
            Assert.Equal(0.8f, factory.volume, 2);
            play.Do("click dismiss", "wait 0.3");
            Assert.False(factory.isPlaying);

            AudioSource rocks = Player<SPDoSomething>("Rocks").aSource;
            play.Do("click Rocks", "wait 0.3", "click doSome");
            Assert.True(Until(play, () => rocks.isPlaying));
            Assert.Equal("onActionSound", rocks.clip.name);
            Assert.True(Until(play, () => rocks.clip.name == "compliteSound"));

            AudioSource mine = Player<SPMine>("GoldMine").aSource;
            play.Do("wait 2", "click GoldMine", "wait 0.3", "click build");
            Assert.True(Until(play, () => mine.isPlaying));
            Assert.Equal("buildSound", mine.clip.name);
            Assert.True(Until(play, () => !mine.isPlaying, 20f));
            play.Do("click GoldMine", "wait 0.3", "click invite");
            Assert.True(Until(play, () => mine.isPlaying));
            Assert.Equal("workSound", mine.clip.name);
            play.Do("click dismiss", "wait 0.3");
            Assert.False(mine.isPlaying);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
