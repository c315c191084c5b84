using System.Collections.Generic;

/// <summary>
/// The endless missions (one per type; the special one exists once CreateSpecialMission ran), the
/// special event on offer and what the last special run obtained.
/// </summary>
public class EndLessMissionTemplateManager
{
    private const string BEST_SCORE_KEY = "EndlessSpecialEvent_BestScore";

    private const string REWARD_OBTAINED_KEY = "EndlessSpecialEvent_IsRewardObtained_";

    private readonly MissionManager _owner;

    private readonly Dictionary<EndLessMissionType, MissionManager.Mission> _missions = new Dictionary<EndLessMissionType, MissionManager.Mission>();

    public EndLessMissionTemplateManager(MissionManager owner)
    {
        _owner = owner;
        AddMission(EndLessMissionType.Ground);
        AddMission(EndLessMissionType.Sniper);
        AddMission(EndLessMissionType.Combined);
    }

    public EndlessSpecial SpecialEvent { get; set; }

    /// <summary>The best score of the running special event, as saved under "EndlessSpecialEvent_BestScore".</summary>
    public int EndlessSpecialScore
    {
        get { return StorageHelper.ReadInt(BEST_SCORE_KEY, 0); }
    }

    /// <summary>The rewards the last special run obtained; null before the first one ends.</summary>
    public List<EndlessSpecial.Reward> ObtainedRewards { get; private set; }

    public void CreateSpecialMission()
    {
        AddMission(EndLessMissionType.Special);
        ObtainedRewards = null;
    }

    public void SetMissionAsActive(EndLessMissionType type)
    {
        _owner.ActiveMission = _missions[type];
    }

    /// <summary>
    /// Every reward of the event whose score the best score reaches and that was not obtained yet
    /// is given now and saved as obtained.
    /// </summary>
    internal void OnSpecialMissionEnded()
    {
        ObtainedRewards = new List<EndlessSpecial.Reward>();
        int score = EndlessSpecialScore;
        foreach (EndlessSpecial.Reward reward in SpecialEvent.StepsRewards)
        {
            Obtain(reward, score);
        }
        Obtain(SpecialEvent.GrandReward, score);
    }

    internal void DropSpecialMissionWithoutEvent()
    {
        if (SpecialEvent == null)
        {
            _missions.Remove(EndLessMissionType.Special);
        }
    }

    internal static bool IsRewardSavedObtained(EndlessSpecial.Reward reward)
    {
        return StorageHelper.ReadBool(REWARD_OBTAINED_KEY + reward.Id, false);
    }

    private void Obtain(EndlessSpecial.Reward reward, int score)
    {
        if (reward.Obtained || reward.Score > score)
        {
            return;
        }
        reward.Obtained = true;
        StorageManagerCached.WriteCached(REWARD_OBTAINED_KEY + reward.Id, true);
        reward.Give();
        ObtainedRewards.Add(reward);
    }

    private void AddMission(EndLessMissionType type)
    {
        string id = "Endless" + type;
        _missions[type] = new MissionManager.Mission(id, id, type, false);
    }
}
