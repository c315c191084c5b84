/*
 * Checks the named loggers' bracketed prefixes, that Debuger drops messages until debug mode is
 * on, the Android activity calls, and ManualTimer's counting and finish reports.
 */
using UnityEngine;
using Xunit;

/// <summary>The named loggers, the debug log switch, the Android activity call and ManualTimer.</summary>
public class UtilitiesTests : GameTest
{
    [Fact]
    public void LoggersUseTheirNamesDebugLogsOnlyInDebugModeAndTheActivityIsCalled()
    {
        AILogger.Instance.Log("alert");
        StoreFrontLogger.Instance.Log("shown");
        Assert.True(LogHas("[AI] alert"));
        Assert.True(LogHas("[Package.StoreFront] shown"));

        Debuger.Log("hidden");
        Debuger.isDebugMode = true;
        Debuger.Log("shown in debug");
        Assert.False(LogHas("hidden"));
        Assert.True(LogHas("shown in debug"));

        Singleton.Instance.GetType();
        // The recorded calls must include SetGameVolume and ShowToast with its argument, both on
        // the current activity.
        CallAndroidUtil.CallAndroid("ShowToast", "hi");
        Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.SetGameVolume()", AndroidJavaObject.Calls);
        Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.ShowToast(hi)", AndroidJavaObject.Calls);
    }

    [Fact]
    public void ManualTimerCountsUpFinishesOnceAtItsTotalAndStopAlsoReports()
    {
        ManualTimer timer = new ManualTimer();
        int finished = 0;
        timer.OnTimerFinished = () => finished++;
        // An update before Start must not report.
        timer.Update(1f);
        Assert.Equal(0, finished);

        timer.Start(2f);
        // 0.5 of 2 seconds gives progress 0.25 with 1.5 remaining. Reaching 2 reports once and
        // resets TotalTime to 0, later updates stay silent, and Stop reports again.
        timer.Update(0.5f);
        Assert.Equal(0.25f, timer.GetProgress());
        Assert.Equal(1.5f, timer.RemainTime);
        timer.Update(1.5f);
        Assert.Equal(1, finished);
        Assert.Equal(0f, timer.TotalTime);
        timer.Update(5f);
        Assert.Equal(1, finished);

        timer.Stop();
        Assert.Equal(2, finished);
    }
}
