/*
 * Reports tutorial progress, and the first button presses after the tutorial, to analytics. Each
 * step method calls Step with a fixed number and name, and Step logs a step only the first time by
 * keeping a per-name flag in storage. HookButtonsAfterTutorialFinished subscribes to every
 * CompositeButton press, logs the first three and then unsubscribes. WeaponBought and
 * UpgradeBought log purchase events with the current currency amounts.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TutorialAnalytics
{
    /// <summary>
    /// Index into HOOK_BUTTON_EVENT_NAMES; reset to 0 when the hook is installed.
    /// </summary>
    static int _buttonPressCounter;
    static readonly string[] HOOK_BUTTON_EVENT_NAMES = { 
		"FIRST_CLICK_AFTER_TUTORIAL" ,
		"SECOND_CLICK_AFTER_TUTORIAL" ,
		"THIRD_CLICK_AFTER_TUTORIAL"
	};

    public static void FirstMissionStart()
    {
        Step(1, "First mission start");
    }

    public static void FirstEnemyKilled()
    {
        Step(2, "First enemy killed");
    }

    public static void EntireWaveOfEnemiesKilled()
    {
        Step(3, "Entire wave of enemies killed");
    }

    public static void FirstMissionEnds()
    {
        Step(4, "First mission ends");
    }

    public static void SecondMIssionStarts()
    {
        Step(5, "Second mission starts");
    }

    public static void MedkitBoughtAndUsed()
    {
        Step(6, "Med kit bought and used");
    }

    public static void EnemyKilledWithThrowingKnide()
    {
        Step(7, "Enemy killed with throwing knife");
    }

    public static void EnemyKilledWithMeleeWeapon()
    {
        Step(8, "Enemy killed with melee weapon");
    }

    public static void EntireWaveKilled()
    {
        Step(9, "Entire wave killed");
    }

    public static void SecondMissionEnds()
    {
        Step(10, "Second mission ends");
    }

    public static void EnteredStore()
    {
        Step(11, "Entered store");
    }

    public static void BronsonBought()
    {
        Step(12, "Bronson bought");
    }

    public static void EnteredWeaponKit()
    {
        Step(13, "Entered Weapon kit");
    }

    public static void EnteredUpgradeMenu()
    {
        Step(14, "Entered upgrade menu");
    }

    public static void ScopeBoughtAndEquipped()
    {
        Step(15, "Scope bought and equipped");
    }

    public static void TutorialFinished()
    {
        Step(16, "Tutorial finished");
    }

    public static void HookButtonsAfterTutorialFinished()
    {
        _buttonPressCounter = 0;
        CompositeButton.OnPressEvent += OnButtonPressed;
    }

    /// <summary>
    /// Presses one to three each log the matching event with the button's name. The fourth press
    /// logs nothing and removes the handler.
    /// </summary>
    private static void OnButtonPressed(CompositeButton button)
    {
        if (_buttonPressCounter < HOOK_BUTTON_EVENT_NAMES.Length) {
            string eventName = HOOK_BUTTON_EVENT_NAMES[_buttonPressCounter];
            var parameters = new Dictionary<string, object>();
            parameters.Add("info", button.name);
            AnalyticsFlurry.LogEvent(eventName, parameters);
            _buttonPressCounter++;
        }
        else {
            CompositeButton.OnPressEvent -= OnButtonPressed;
        }
    }

    private static void Step(int stepID, string stepName)
    {
        // The key uses the step name, not its number, so renaming a step makes it log again for
        // players who already passed it.
        string key = "TutorialAnalytics." + stepName;

        if (StorageHelper.ReadBool(key, false) == true) {
            return;
        }

        // The flag is written before logging, so the step counts as done even if a logging call
        // throws.
        StorageManagerCached.WriteCached(key, true);
        AnalyticsFlurry.LogTutorialStep(stepName);
        // The number is zero-padded to two digits and put before the name; for example, step 7
        // becomes "07Enemy killed with throwing knife".
        AnalyticsKontagent.LogTutorialStep(stepID.ToString("00") + stepName);
    }

    public static void WeaponBought(WeaponShopItem item, int hc, int sc)
    {
        string eventName = "TUTORIAL_WEAPON_PURCHASE";
        var parameters = new Dictionary<string, object>();
        parameters.Add("Weapon", AnalyticsUtils.GetWeaponStringImpl(item.Weapon));
        parameters.Add("Current Hard currency", hc.ToString());
        parameters.Add("Current Soft currency", sc.ToString());
        AnalyticsFlurry.LogEvent(eventName, parameters);
    }

    public static void UpgradeBought(Weapon weapon, WeaponUpgradeShopItem scopeItem, int hc, int sc)
    {
        string eventName = "TUTORIAL_UPGRADE_PURCHASE";
        var parameters = new Dictionary<string, object>();
        parameters.Add("Weapon", AnalyticsUtils.GetWeaponStringImpl(weapon));
        parameters.Add("Scope name", scopeItem.NameId);
        parameters.Add("Current Hard currency", hc.ToString());
        parameters.Add("Current Soft currency", sc.ToString());
        AnalyticsFlurry.LogEvent(eventName, parameters);
    }
}
