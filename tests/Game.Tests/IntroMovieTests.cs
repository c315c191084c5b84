using UnityEngine;
using Xunit;
using Zenmetor.Plugins.AZalvodor;

/// <summary>The intro movie scene plays its movie and goes on to the tutorial.</summary>
public class IntroMovieTests : GameTest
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

        // On the channel SDK with its sound off, no movie plays and the step is complete at once.
        ZalvodorChannelType channel = AZalvodorTools.Settings.Channel;
        bool sound = AZalvodorTools.IAP.SdkSoundEnabled;
        AZalvodorTools.Settings.Channel = ZalvodorChannelType.kSDK;
        AZalvodorTools.IAP.SdkSoundEnabled = false;
        try
        {
            Engine.Log.Clear();
            scene.SetData(new SkypeData { MovieFilename = "Intro.mov" }, true);
            Assert.False(LogHas("Handheld.PlayFullScreenMovie"));
            Assert.True(scene.IsComplete());
        }
        finally
        {
            AZalvodorTools.Settings.Channel = channel;
            AZalvodorTools.IAP.SdkSoundEnabled = sound;
        }
    }
}
