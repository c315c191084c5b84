using UnityEngine;
using Xunit;

/// <summary>J24: the intro movie scene plays its movie and goes on to the tutorial.</summary>
public class J24IntroMovieTests : GameTest
{
    [Fact]
    public void SetDataPlaysTheMovieAndReportsCompleteAndStartGoesOnToTheTutorialSequence()
    {
        SkypeScene scene = new GameObject("Movie").AddComponent<SkypeMovie>();
        Assert.False(scene.IsComplete());
        scene.SetData(new SkypeData { MovieFilename = "Intro.mov" }, true);
        Assert.True(LogHas("Handheld.PlayFullScreenMovie(Intro.mov, CancelOnInput, AspectFit)"));
        Assert.True(scene.IsComplete());

        Run(1);
        Assert.Equal("TutorialSequence", Application.loadedLevelName);
    }
}
