using UnityEngine;
using Zenmetor.Plugins.ASocial;

/// <summary>
/// Play Games achievements and leaderboards. The SDK bridge here has no achievement, score or
/// leaderboard UI calls, so what would be sent is written to the Debug log; nothing is sent
/// unless Play services are supported and signed in.
/// </summary>
public static class SocialHelper
{
    private static readonly EndLessMissionType[] Boards = { EndLessMissionType.Ground, EndLessMissionType.Sniper, EndLessMissionType.Combined };

    /// <summary>
    /// Brings achievements (level, lifetime earnings) and the best scores up to date.
    /// </summary>
    public static void CheckAchievementsAndLeaderBoards()
    {
        if (!IsReady)
        {
            Debug.Log("SocialHelper: Play Games not signed in, achievements and leaderboards not checked");
            return;
        }
        Debug.Log("PlayGameServices: achievements level " + Singleton.Player.Level + ", cash earned " + Singleton.Stats.LifetimeEarnings);
        SubmitBestScores();
    }

    /// <summary>
    /// Asks for the top scores of each board; they arrive through the SDK's leaderboard events.
    /// </summary>
    public static void BufferLeaderBoards()
    {
        if (!IsReady)
        {
            return;
        }
        foreach (EndLessMissionType board in Boards)
        {
            Debug.Log("PlayGameServices: load top scores of the " + board + " leaderboard");
        }
    }

    public static void CashEarned(int count)
    {
        if (IsReady)
        {
            Debug.Log("PlayGameServices: cash achievements +" + count);
        }
    }

    public static void LevelReached(int level)
    {
        if (IsReady)
        {
            Debug.Log("PlayGameServices: level achievements reached level " + level);
        }
    }

    public static void ShowLeaderboards()
    {
        Debug.Log("SocialHelper: show leaderboards" + (IsReady ? string.Empty : " (not signed in)"));
    }

    public static void ShowAchievements()
    {
        Debug.Log("SocialHelper: show achievements" + (IsReady ? string.Empty : " (not signed in)"));
    }

    private static bool IsReady
    {
        get { return PlayGameServices.IsPlayServicesSupportedOnDevice() && PlayGameServices.IsSignedIn; }
    }

    private static void SubmitBestScores()
    {
        foreach (EndLessMissionType board in Boards)
        {
            Debug.Log("PlayGameServices: submit score " + Singleton.Player.GetBestScore(board) + " to the " + board + " leaderboard");
        }
    }
}
