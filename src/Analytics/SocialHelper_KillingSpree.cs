using UnityEngine;
using Zenmetor.Plugins.ASocial;

/// <summary>
/// Killing spree (endless) scores to the Play Games leaderboards, when signed in.
/// </summary>
public static class SocialHelper_KillingSpree
{
    public static void ScoreChanged()
    {
        if (!PlayGameServices.IsPlayServicesSupportedOnDevice() || !PlayGameServices.IsSignedIn)
        {
            return;
        }
        Player player = Singleton.Player;
        Debug.Log("PlayGameServices: submit best scores Ground " + player.GetBestScore(EndLessMissionType.Ground)
            + ", Sniper " + player.GetBestScore(EndLessMissionType.Sniper)
            + ", Combined " + player.GetBestScore(EndLessMissionType.Combined));
    }
}
