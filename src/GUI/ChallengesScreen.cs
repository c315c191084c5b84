using System.Collections.Generic;
using Zenmetor.Localization;

/// <summary>
/// The challenges list. Challenges completed in gameplay count as new until the screen is shown.
/// </summary>
public class ChallengesScreen : ScreenBase
{
    private static readonly List<Challenge> _seenChallenges = new List<Challenge>();

    public static Challenge LastCompleteChallenge { get; set; }

    public override string Name
    {
        get { return Strings.GetString("CHALLENGES"); }
    }

    /// <summary>Opens this screen when the menus start after a mission.</summary>
    public static void InitializationDelegate()
    {
        ScreensManager.Instance.SwitchScreen<ChallengesScreen>(null);
    }

    public static List<Challenge> GetNewChallenges()
    {
        List<Challenge> challenges = new List<Challenge>();
        foreach (Challenge challenge in World.GetChallengesCompletedInGameplay())
        {
            if (!_seenChallenges.Contains(challenge))
            {
                challenges.Add(challenge);
            }
        }
        return challenges;
    }

    protected override void OnShow()
    {
        _seenChallenges.AddRange(GetNewChallenges());
        SafehouseScreen.ResetNewIcons();
    }
}
