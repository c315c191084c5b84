using UnityEngine;
using Zenmetor.Localization;

/// <summary>Content of the popup telling that a challenge was completed.</summary>
public class ChallengeCompleteDialog : MonoBehaviour
{
    public void SetData(Challenge challenge)
    {
        Popup.MakeText(transform, "Header").Text = Strings.GetString("CHALLENGE COMPLETED");
        Popup.MakeText(transform, "Challenge").Text = challenge.ToString();
    }
}
