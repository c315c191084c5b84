using UnityEngine;

/// <summary>Shows the reward the club gave for the new rank.</summary>
public class FKCLevelUpReward : MonoBehaviour
{
    public void SetReward(object reward)
    {
        Popup.MakeText(transform, "RewardText").Text = reward.ToString();
    }
}
