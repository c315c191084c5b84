using System;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>The club card: the player's rank and an "OKButton" that closes it.</summary>
public class FrequentKillerClubPopup : MonoBehaviour
{
    public void Init(Action close)
    {
        Popup.MakeText(transform, "RankName").Text = Singleton.FrequentKillerClub.GetCurrentRankName();
        Popup.MakeButton(transform, "OKButton", Strings.GetString("OK"), close);
    }
}
