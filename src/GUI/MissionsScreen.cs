using System.Collections.Generic;
using Zenmetor.Localization;

/// <summary>
/// The missions list. A mission completed since the screen was last shown unlocks a new one, which
/// the hub's badge counts.
/// </summary>
public class MissionsScreen : MissionScreen
{
    private static string _seenCompletedMissionId;

    public override string Name
    {
        get { return Strings.GetString("MISSIONS"); }
    }

    /// <summary>The last completed mission's id while the screen has not been shown since.</summary>
    public static List<string> GetNewMissions()
    {
        List<string> missions = new List<string>();
        string completed = Singleton.MissionManager.LastCompletedMissionId;
        if (completed != null && completed != _seenCompletedMissionId)
        {
            missions.Add(completed);
        }
        return missions;
    }

    protected override void OnShow()
    {
        _seenCompletedMissionId = Singleton.MissionManager.LastCompletedMissionId;
        SafehouseScreen.ResetNewIcons();
    }
}
