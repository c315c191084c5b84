/*
 * Runs after gameplay and builds the chain of result popups: the daily bonus, the endless
 * special-event results, the club card for earned stars, the club level-up and one popup per
 * completed challenge. Every popup made here raises a shared counter when created and lowers it
 * through its close delegate. When the counter falls to zero, RemovePopupCounter picks what comes
 * next: a pending level-up popup, continuing endless gameplay, retrying the special event, or
 * loading the GUI scene. Start creates the popups first, then passes pairs of them to
 * ExchagnePopups and chains the stars window to the first challenge or bonus popup with deferred
 * opening and closing. SetMusic is public and stands apart from this flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.AssetBundles;
using Zenmetor.Localization; //--zenmetor-localization-ignore

public class PostGameplayEvents : MonoBehaviour 
{
    /// <summary>
    /// Current club level-up popup. ShowSpecialOfferWindow replaces it with a new one, and the OK
    /// and buy handlers close whichever one is stored at that moment.
    /// </summary>
    private PopupWindow _fkcLevelupPopup;
	public AudioClip OnBuySound;
    /// <summary>
    /// Set at the end of Start and cleared by ShowLevelUp. While true, the next drop of the counter
    /// to zero shows the level-up popup instead of leaving the screen.
    /// </summary>
    private bool _shouldShowLevelUp;
    /// <summary>
    /// Count of open popups created by this component. Each creator adds one before it hooks the
    /// matching decrement to the popup's close delegate.
    /// </summary>
    private int _popupCounter;
    /// <summary>
    /// Root of the endless special-event results; Results1 holds the rewards list and the Next
    /// button, and Results2 holds the next and grand prizes.
    /// </summary>
    private GameObject _specialResults;
    private Transform _specialResultsSet1;
    private Transform _specialResultsSet2;

    private void AddPopupCounter()
    {
        ++_popupCounter;
    }

    /// <summary>
    /// Branches are tested in priority order. The level-up branch opens another counted popup,
    /// which raises the counter back to 1, so the choice of exit waits until that popup closes too.
    /// Example: two popups are open with level-up pending; the first close gives 1, and the second
    /// gives 0 and shows level-up. Closing level-up then gives 0 again with the flag cleared, so
    /// the endless, retry or GUI branch runs.
    /// </summary>
    private void RemovePopupCounter()
    {
        --_popupCounter;

        if (_popupCounter <= 0)
        {
            if (_shouldShowLevelUp)
            {
                ShowLevelUp();
            }
            else if (Singleton.ShouldContinueEndlessGameplay)
            {
                Singleton.ContinueEndlessGameplay();
            }
            else if (Singleton.ShouldTryAgainSpecialEvent)
            {
                Singleton.StartSpecialEvent();
            }
            else
            {
                Loading.Load("GUI");
            }
        }
    }

    /// <summary>
    /// Unity calls this once. All popups are created before any pairing so that every reference is
    /// known when ExchagnePopups and the deferred delegates are set up.
    /// </summary>
    private void Start()
    {
        List<PopupWindow> dailyBonusPopUps = null;

        // The daily bonus is checked only when neither a mission objective result nor an endless
        // mission type was recorded for the last mission.
        if (MissionScreen.MissionResult.None == Singleton.MissionManager.LastMissionObjectiveResult && EndLessMissionType.None == Singleton.MissionManager.LastMissionEndlessType)
        {
            dailyBonusPopUps = DailyBonusManager.CheckToGetDailyBonus();
        }

        PopupWindow dailyBonusWnd = null;
        PopupWindow starsWnd = null;

        // Entry 0 is used as the bonus window, and a second entry is taken as the stars window
        // only when exactly two come back. Every returned popup is counted and hooked, including
        // any beyond two.
        if (null != dailyBonusPopUps && 0 < dailyBonusPopUps.Count)
        {            
            dailyBonusWnd = dailyBonusPopUps[0];

            if (2 == dailyBonusPopUps.Count)
            {
                starsWnd = dailyBonusPopUps[1];
            }

            foreach (PopupWindow popup in dailyBonusPopUps)
            {
                AddPopupCounter();
                popup.AddOnCloseDelegate(() => RemovePopupCounter());
            }
        }

        // The endless results popup is created independently of the bonus popups and counts toward
        // the same counter.
        if (GUIUtils.ShouldShowEndlessSpecial())
        {
            SpecialAnalyticsKontagent.LogComplete();
            ShowEndlessSpecial();
        }

        // A club card is built only when the daily bonus did not already supply a stars window.
        if (null == starsWnd && GUIUtils.WasStarsEarnedInGameplay())
        {
            starsWnd = ShowFrequentKillerClubCard();
			
			// Open the Challenges dialog if the user completes any mission except for the TUTORIAL.
			// Should happen after FKC Card dialog have been shown.
			string missionId = string.Empty;
			if (null != Singleton.MissionManager.LastCompletedMissionId)
			{
				missionId = Singleton.MissionManager.LastCompletedMissionId;
			}
			
			// This check is made on top of the same check inside ShowFrequentKillerClubCard, so
			// the challenges screen action is assigned under identical conditions in both places.
			if (false == missionId.Equals("1") 
 				&& false == TutorialSequence.TutorialInProgress)
			{
				Singleton.GUIInitializationAction = new Action(ChallengesScreen.InitializationDelegate);
			}
        }

        PopupWindow levelUpPopup = null;

        if (GUIUtils.ShouldShowFrequentKillerClubLevelUp())
        {
            levelUpPopup = ShowFrequentKillerClubLevelUpWindow();
        }

        List<PopupWindow> challengesPopups = null;

        if (GUIUtils.WasChallengesCompletedInGameplay())
        {
            challengesPopups = ShowCompletedChallenges();
        }
        // The last challenge in the completed list is stored, or null when the list is null or
        // empty; ShowFrequentKillerClubCard writes the same value.
        var completedChallenges = World.GetChallengesCompletedInGameplay();
        if (null != completedChallenges && 0 < completedChallenges.Count)
        {
            ChallengesScreen.LastCompleteChallenge = completedChallenges[completedChallenges.Count - 1];
        }
        else 
        {
            ChallengesScreen.LastCompleteChallenge = null;
        }

        // The level-up popup is paired first with the stars window and then with the bonus window.
        // The bonus window is then paired with the stars window and each challenge popup, and the
        // stars window with each challenge popup and the bonus window.
        if (null != levelUpPopup)
        {
            if (null != starsWnd)
            {
                PopupWindow.ExchagnePopups(levelUpPopup, starsWnd);
            }

            if (null != dailyBonusWnd)
            {
                PopupWindow.ExchagnePopups(levelUpPopup, dailyBonusWnd);
            }
        }

        if (null != dailyBonusWnd)
        {
            if (null != starsWnd)
            {
                PopupWindow.ExchagnePopups(dailyBonusWnd, starsWnd);
            }

            if (null != challengesPopups)
            {
                for (int i = 0; i < challengesPopups.Count; ++i)
                {
                    PopupWindow.ExchagnePopups(dailyBonusWnd, challengesPopups[i]);
                }
            }
        }

        if (null != starsWnd)
        {
            if (null != challengesPopups)
            {
                for (int i = 0; i < challengesPopups.Count; ++i)
                {
                    PopupWindow.ExchagnePopups(starsWnd, challengesPopups[i]);
                }
            }

            if (null != dailyBonusWnd)
            {
                PopupWindow.ExchagnePopups(starsWnd, dailyBonusWnd);
            }
        }

        // The popup that gates the stars window is the first challenge popup if any exist, and
        // otherwise the bonus window, which may itself be null.
        PopupWindow tmpPopup = null;

        if (null != challengesPopups && 0 < challengesPopups.Count)
        {
            tmpPopup = challengesPopups[0];
        }
        else
        {
            tmpPopup = dailyBonusWnd;
        }
        
        // starsWnd is tested through Unity's object truth conversion, which is false for null or
        // destroyed objects. The gating popup's closing is deferred until that test turns false,
        // and the stars window opens, sliding right to left, once the gating popup is waiting to
        // close.
        if (null != tmpPopup && starsWnd)
        {
            tmpPopup.SetDefferedClosing(delegate()
                                            {
                                                    return !starsWnd;
                                            });

            starsWnd.SetDefferedOpening(delegate()
                                            {
                                                return tmpPopup.IsAwaitsToClose();
                                            }, PopupWindow.MoveingType.RightToLeft);
        }

        _shouldShowLevelUp = GUIUtils.ShouldShowLevelUpScreen();
        // A counter of 0 means no popup close will ever call RemovePopupCounter, so the level-up
        // popup is shown directly here; otherwise it waits for the last close.
        if (_shouldShowLevelUp && _popupCounter == 0)
        {
            ShowLevelUp();
        }
    }

    /// <summary>
    /// Builds and counts the level-up popup and links its animator to it. It hides the Next button,
    /// makes OK close the popup, and fills the content with the reward prefab showing the club's
    /// last reward. The popup is returned and also kept in _fkcLevelupPopup.
    /// </summary>
    private PopupWindow ShowFrequentKillerClubLevelUpWindow()
    {
        GameObject fkcLevelUpWindowObject = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/FrequentKillerClub/FKCLevelupWindow.prefab");

        _fkcLevelupPopup = PopupsManager.CreatePopupWindow(Strings.GetString("IDS_CONGRATULATIONS"), fkcLevelUpWindowObject, false);
        AddPopupCounter();
        _fkcLevelupPopup.AddOnCloseDelegate(() => RemovePopupCounter());
        _fkcLevelupPopup.SetTitle(string.Empty);
        _fkcLevelupPopup.RemoveCloseButton();

        var fkcLevelUpWindow = Utils.FindComponent<FKCLevelUpWindow>(_fkcLevelupPopup.transform, "FKCLevelupWindow(Clone)");
        var fkcLevelUpWindowAnimator = Utils.FindComponent<FKCLevelUpScreenAnimator>(_fkcLevelupPopup.transform, "FKCLevelupWindow(Clone)");
        fkcLevelUpWindowAnimator.ParentPopUpWindow = _fkcLevelupPopup;
        fkcLevelUpWindow.SetNextButtonVisible(false);

        // The title is raised by 8 world units only when a sibling child named Title exists next
        // to the window's transform.
        Transform titleTransform = fkcLevelUpWindow.transform.parent.FindChild("Title");
        if (null != titleTransform)
        {
            Vector3 titlePosition = titleTransform.position;
            titlePosition.y += 8.0f;
            titleTransform.position = titlePosition;
        }

        fkcLevelUpWindow.AddOkButtonAction(ShowSpecialOfferWindowPatchForCanada);

        GameObject levelUpReward = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/FrequentKillerClub/FKCLevelUpReward.prefab");
        var levelUpRewardComp = Utils.FindComponent<FKCLevelUpReward>(levelUpReward, "FKCLevelUpReward(Clone)");
        levelUpRewardComp.SetReward(Singleton.FrequentKillerClub.LastReward);
        fkcLevelUpWindow.SetContent(levelUpReward);
        return _fkcLevelupPopup;
    }

    /// <summary>
    /// The card's own component gets wnd.Close as its callback, so the card closes its popup
    /// itself, since the close button is removed. It also updates LastCompleteChallenge and the
    /// challenges initialization action, using the same rules as Start.
    /// </summary>
    private PopupWindow ShowFrequentKillerClubCard()
    {
        GameObject fkc = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/FrequentKillerClub/FrequentKillerClub.prefab");

        PopupWindow wnd = PopupsManager.CreatePopupWindow(string.Empty, fkc, true);
        AddPopupCounter();
        wnd.AddOnCloseDelegate(() => RemovePopupCounter());
        wnd.RemoveCloseButton();

        FrequentKillerClubPopup fkcPopup = fkc.GetComponent<FrequentKillerClubPopup>();
        fkcPopup.Init(wnd.Close);
        
        List<Challenge> completedChallenges = World.GetChallengesCompletedInGameplay();
        if(null != completedChallenges && 0 < completedChallenges.Count)
        {
            ChallengesScreen.LastCompleteChallenge = completedChallenges[completedChallenges.Count - 1];
        }
        else 
        {
            ChallengesScreen.LastCompleteChallenge = null;
        }
        
        string missionId = string.Empty;
        if (null != Singleton.MissionManager.LastCompletedMissionId)
        {
            missionId = Singleton.MissionManager.LastCompletedMissionId;
        }
        
        if (false == missionId.Equals("1")
            && false == TutorialSequence.TutorialInProgress)
        {
            Singleton.GUIInitializationAction = new Action(ChallengesScreen.InitializationDelegate);
        }
        
        return wnd;
    }

    /// <summary>
    /// Plays the victory sound, shows the event score, loads the shop config and then chooses
    /// between the two result panels. The choice depends on whether rewards were obtained and
    /// whether the grand reward is still unclaimed.
    /// </summary>
    private void ShowEndlessSpecial()
    {
        AudioClip victorySound = AssetBundles.Load("Assets/Sounds/Player/endless_victory.wav") as AudioClip;
        Singleton.Sound.Play(victorySound);

        _specialResults = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Endless/SpecialEventResults.prefab");
		
        PopupWindow popup = PopupsManager.CreatePopupWindow( string.Empty, _specialResults, false);
        AddPopupCounter();
        popup.AddOnCloseDelegate(RemovePopupCounter);
        popup.RemoveCloseButton();

        EndLessMissionTemplateManager endlessManager = Singleton.MissionManager.EndLessManager;

        AlignedParent iconAligned = Utils.FindComponent<AlignedParent>(_specialResults, "Score");
        LocalizationComponent scoreOutput = Utils.FindComponent<LocalizationComponent>(iconAligned.transform, "ScoreNumber");
        scoreOutput.SetStringFormat(scoreOutput.Id, Utils.SplitWithCommas(endlessManager.EndlessSpecialScore));

        iconAligned.UpdateChildren();

        // The shop config is loaded before the reward and prize lists below are filled.
        Singleton.Instance.LoadShopConfig();
        Singleton.Instance.RequiredAfterShopConfigLoading();

        _specialResultsSet1 = _specialResults.transform.FindChild("Results1");
        _specialResultsSet2 = _specialResults.transform.FindChild("Results2");

        bool isRewardExist = endlessManager.ObtainedRewards != null && endlessManager.ObtainedRewards.Count > 0;
        // This is true while the grand reward is not yet obtained, meaning there is still a prize
        // to show on panel 2.
        bool isGrandRewardExist = !endlessManager.SpecialEvent.GrandReward.Obtained;
 
        if (isRewardExist)
        {
            endlessManager.SpecialEvent.ShowRewardsList(_specialResultsSet1.transform, true, true);
        }

        UIButton nextButtonSet1 = Utils.FindComponent<UIButton>(_specialResultsSet1, "NextButton");

        if (isGrandRewardExist)
        {
            Singleton.MissionManager.EndLessManager.SpecialEvent.ShowNextAndGrandPrizes(this._specialResultsSet2, true);

            UIButton tryAgainButtonSet2 = Utils.FindComponent<UIButton>(this._specialResultsSet2, "TryAgainButton");
            GUIUtils.HookButton(tryAgainButtonSet2, () =>
            {
                popup.Close();
                Singleton.ShouldTryAgainSpecialEvent = true;
            });
            UIButton okButtonSet2 = Utils.FindComponent<UIButton>(this._specialResultsSet2, "OkButton");
            GUIUtils.HookButton(okButtonSet2, () => popup.Close());
        }

        // Panel 2 starts hidden in every case; only OnSpecialNextTapped makes it visible.
        GUIUtils.MakeInvisible(this._specialResultsSet2);

        // Four cases. With rewards and an unclaimed grand prize, Next swaps to panel 2. With
        // rewards only, the button is relabelled OK and closes the popup. With a grand prize only,
        // panel 2 is shown at once. With neither, panel 1 is hidden, the button becomes a visible
        // OK, and the score moves to y 0.
        if (isRewardExist)
        {
            if (isGrandRewardExist)
            {
                GUIUtils.HookButton(nextButtonSet1, OnSpecialNextTapped);
            }
            else
            {
                CompositeButton buttonSet1 = nextButtonSet1.GetComponent<CompositeButton>();
                buttonSet1.SetCaptionText("OK");
                GUIUtils.HookButton(nextButtonSet1, () => popup.Close());
            }
        }
        else if (isGrandRewardExist)
        {
            OnSpecialNextTapped();
        }
        else
        {
            GUIUtils.MakeInvisible(this._specialResultsSet1);
            // The button is looked up under panel 1, so it is made visible again after that panel
            // is hidden.
            GUIUtils.MakeVisible(nextButtonSet1);
            CompositeButton buttonSet1 = nextButtonSet1.GetComponent<CompositeButton>();
            buttonSet1.SetCaptionText("OK");
            GUIUtils.HookButton(nextButtonSet1, () => popup.Close());

            Transform scoreTransform = Utils.FindTransform(this._specialResults.transform, "Score");
            Vector3 localPosition = scoreTransform.localPosition;
            localPosition.y = 0.0f;
            scoreTransform.localPosition = localPosition;
        }
    }

    /// <summary>
    /// Swaps the result panels: panel 2 is shown and panel 1 is hidden.
    /// </summary>
    private void OnSpecialNextTapped()
    {
        GUIUtils.MakeVisible(this._specialResultsSet2);
        GUIUtils.MakeInvisible(this._specialResultsSet1);
    }

    /// <summary>
    /// Creates one counted OK popup per challenge completed in gameplay and returns them in the
    /// same order as the challenges.
    /// </summary>
    private List<PopupWindow> ShowCompletedChallenges()
    {
        List<Challenge> challenges = World.GetChallengesCompletedInGameplay();
        List<PopupWindow> challengesPopups = new List<PopupWindow>();

        foreach (Challenge challengeItem in challenges)
        {
            GameObject dialog = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Challenges/ChallengeCompleteDialog.prefab");
            ChallengeCompleteDialog challengeScreenComponent = dialog.GetComponent<ChallengeCompleteDialog>();
            challengeScreenComponent.SetData(challengeItem);
            
            PopupWindow popup = PopupsManager.CreateOKPopupWindow(Strings.GetString("IDS_CONGRATULATIONS"), dialog);
            AddPopupCounter();
            popup.AddOnCloseDelegate(() => RemovePopupCounter());

            challengesPopups.Add(popup);
        }

        return challengesPopups;
    }

    private void ShowLevelUp()
    {
        PopupWindow popup = PopupsManager.ShowLevelUpPopup();
        Singleton.GlobalSound.Play("Assets/Sounds/Player/level_up.wav");
        // Counting this popup means its close re-enters RemovePopupCounter, which then moves on to
        // the remaining exit branches.
        AddPopupCounter();
        popup.AddOnCloseDelegate(() => RemovePopupCounter());

        // after showing level up screen set the flag to false so we don't auto-show it
        // the next time a wnd closes.
        _shouldShowLevelUp = false;
    }

    /// <summary>
    /// The volume is 0 when disabled and the menu music option's volume otherwise. It is applied to
    /// track index 0 of the Music component over the given timeout.
    /// </summary>
    public void SetMusic(bool enable, float timeout)
    {
        var musicVolume = 0.0f;
        if (enable)
        {
            musicVolume = Singleton.GameOptions.MenuMusicVolume.Get();
        }

        gameObject.GetComponent<Music>().SetMusic(0, musicVolume, timeout);
    }
    
    
    private void ShowSpecialOfferWindowPatchForCanada()
    {
        _fkcLevelupPopup.Close();
    }

    /// <summary>
    /// Logs the redemption and closes the current level-up popup. It returns if no offer exists;
    /// otherwise it builds a new counted popup with the offer, and because _fkcLevelupPopup now
    /// points at that popup, later OK or buy presses close it.
    /// </summary>
    private void ShowSpecialOfferWindow()
    {
        Analytics.ChallengeCardRedeemed();
        _fkcLevelupPopup.Close();

        InventoryShopItem item = Singleton.FrequentKillerClub.GetOffer();
        if(null == item)
        {
            return;
        }

        GameObject fkcLevelUpWindowObject = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/FrequentKillerClub/FKCLevelupWindow.prefab");

        _fkcLevelupPopup = PopupsManager.CreatePopupWindow(Strings.GetString("IDS_CONGRATULATIONS"), fkcLevelUpWindowObject, false);
        AddPopupCounter();
        _fkcLevelupPopup.AddOnCloseDelegate(() => RemovePopupCounter());
        _fkcLevelupPopup.RemoveCloseButton();

        var fkcLevelUpWindow = Utils.FindComponent<FKCLevelUpWindow>(_fkcLevelupPopup.transform, "FKCLevelupWindow(Clone)");
        fkcLevelUpWindow.SetNextButtonVisible(false);
        fkcLevelUpWindow.AddOkButtonAction(OnOfferBuyOKButtonPressed);

        GameObject offer = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/FrequentKillerClub/FKCWeaponOffer.prefab");
        FKCOffer offerComp = offer.GetComponent<FKCOffer>();
		// The price is cast to int before it is logged, so any fractional part is dropped.
		offerComp.SetOfferItem(item, () => OnOfferBuyButtonPressed(item.NameId, (int)item.price));

        fkcLevelUpWindow.SetContent(offer);
    }

    private void OnOfferBuyOKButtonPressed()
    {
        _fkcLevelupPopup.Close();
    }
    
    private void OnOfferBuyButtonPressed(string itemName, int price)
    {
        Analytics.ChallengeCardOffer(itemName, price);
        _fkcLevelupPopup.Close();
    }
}
