/*
 * Keeps the player's persistent profile: currencies, XP and level, endless-mode scores, equipped
 * weapons and armor, grenades, melee weapons and consumables, plus shop metadata. Init loads
 * default values from the "Player" XML config. It then calls LoadSave, which replaces those
 * defaults with stored values, moves data from older save keys and parses the "Miscellaneous"
 * config. Most mutators follow one pattern: change the in-memory value, clamp it at zero where
 * needed, write it through StorageManagerCached, then invoke the Action registered through the
 * matching Add/Remove pair. Equipment is held as ids and resolved through the Singleton managers
 * on every access. Reactix mode slows Time.timeScale while Update counts its time down, and
 * StopUsingReactix restores normal speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

using Zenmetor.RuntimeDataProtection;

public partial class Player : MonoBehaviour
{
    /// <summary>
    /// Tells AddHardCurrency and AddSoftCurrency where currency came from. For hard currency, only
    /// FrequentKillerClub changes the code path, switching the save to WriteCached. For soft
    /// currency, the value is passed on to Analytics.
    /// </summary>
    public enum CurrencySource
    {
        IAP,
        LevelUpReward,
        FrequentKillerClub,
        Cheats,
        DailyBonus,
        Tutorial,
        Facebook,
        RateTheGame,
        MeleeKill,
        Challenge,
        MissionReward,
        KillingSpree,
        VideoAds,
    }  

    /// <summary>
    /// Storage keys for the per-id armor and grenade dictionaries and for the equipped armor and
    /// grenade ids. Each key is used by both the load path and the save path, so renaming one
    /// orphans existing saves.
    /// </summary>
    const string ARMORS_SAVE_FILENAME = "Player.ArmorsCount";
    const string CURRENT_ARMOR_SAVE_FILENAME = "Player.CurrentArmorId";
    const string GRENADES_SAVE_FILENAME = "Player.Grenades";
    const string CURRENT_GRENADE_SAVE_FILENAME = "Player.CurrentGrenadeID";

    /// <summary>
    /// Equipped items are stored as ids rather than objects, and the properties below resolve them
    /// through the managers on each read. An id with no matching item yields whatever the manager
    /// returns for it.
    /// </summary>
    private string _previousMeleeKillWeaponId = "";
    private string _currMeleeKillWeaponId = "";
    private string _currentArmorId = "";
    private string _currentGrenadeID = "";

    /// <summary>
    /// Per-id counts keyed by item id. They stay null until LoadSave runs, and LoadSave replaces a
    /// missing save with an empty dictionary, so every accessor below depends on Init having been
    /// called.
    /// </summary>
    XmlDictionary<string, int> _meleeKillWeaponsCount;
    XmlDictionary<string, int> _armorsCount;
    XmlDictionary<string, int> _grenades;


    public delegate void OnLevelChangedDelegate(int delta, int newCount);
    const int MAX_HP = 100;

	public 	List<ShopGroup> ShopGroups;
	public	List <ConsumableInfo> ConsumableInfos;
	public	List<CurrencyInfo> CurrencyInfos;
	public	List<WkRedirectInfo> WkRedirectInfos;
	public	List<BundleInfo> BundleInfos;
	
    public Action<string> OnGrenadeEquipStateChanged;

    public MeleeKillWeapon CurrMeleeKillWeapon { get { return Singleton.WeaponManager.GetMeleeWeaponById( _currMeleeKillWeaponId ); } }
    public MeleeKillWeapon PrevMeleeKillWeapon { get { return Singleton.WeaponManager.GetMeleeWeaponById( _previousMeleeKillWeaponId ); } }
    public Armor CurrArmor { get { return Singleton.ArmorManager.GetArmorById( _currentArmorId ); } }

    public GrenadeType CurrentGrenade
    {
        get
        {
            return Singleton.GrenadesManager.GetGrenadeTypeByID(_currentGrenadeID);
        }
    }


    /// <summary>
    /// Held in Encrypted wrappers but read and written as plain int and float through implicit
    /// conversions. These initial values are overwritten first by Init from config and then by
    /// LoadSave from storage.
    /// </summary>
    Encrypted<int> _hardCurrency = 0;
    Encrypted<int> _softCurrency = 0;
    Encrypted<int> _xp = 0;
    Encrypted<int> _level = 1;
    Encrypted<int> _scoreGround = 0;
    Encrypted<int> _scoreSniper = 0;
    Encrypted<int> _scoreCombined = 0;
    Encrypted<int> _bestScoreGround = 0;
    Encrypted<int> _bestScoreSniper = 0;
    Encrypted<int> _bestScoreCombined = 0;
    Encrypted<int> _throwingKnifeCount = 1;
    Encrypted<float> _hp;
    /// <summary>
    /// Plain ints used as fallback ids when the save has no entry. Start resolves the two weapon
    /// ids into Weapon objects.
    /// </summary>
    int _secondaryWeaponId = 1;
    Encrypted<int> _specialSoftCurrencyProduct = 1;
    Encrypted<int> _specialHardCurrencyProduct = 1;
    Encrypted<int> _supportKitProduct = 1;
    int _reactixCount;
    int _primaryWeaponId;
    int _medkitsCount;
    
    public EMeleeKillMode MeleeKillMode;

    public DurabilityItemEquipChangedDelegate OnArmorEquipStateChanged;
    public DurabilityItemEquipChangedDelegate OnMeleeEquipStateChanged;

    Action _onArmorCountChangedDelegate;
    Action _onStopUsingReactixDelegate;
    Action _onGrenadesAmountChanged;
    Action _onThrowingKnivesAmountChanged;
    Action _onMedkitsAmountChanged;
    Action _onReactixAmountChanged;
    Action _onCurrencyChanged;

    OnLevelChangedDelegate OnLevelChanged;

    /// <summary>
    /// Returned and set through OldLevel only. It keeps -1 until a caller assigns it, and AddXp
    /// never touches it.
    /// </summary>
    int _oldLevel = -1;

    Weapon _primaryWeapon;
    public Weapon _secondaryWeapon;

    /// <summary>
    /// Reactix state. _reactixTime counts down the remaining effect in unscaled seconds, and
    /// _isUsingReactix gates the countdown in Update.
    /// </summary>
    bool _isUsingReactix = false;
    float _reactixTime = 0f;

    public Action OnPrimaryWeaponChanged;
    public Action OnSecondaryWeaponChanged;
    public Action OnMeleeWeaponChanged;

    public float HP
    {
        get { return _hp; }
        set{ _hp = value; }
    }

    /// <summary>
    /// Fraction of MAX_HP: HP 50 gives 0.5, and the value of 10 set by SetDangerousHP gives 0.1.
    /// </summary>
    public float HPNormalized => _hp / MAX_HP;

    public void RestoreHP()
    {
        HP = MAX_HP;
    }

    public void SetDangerousHP()
    {
        HP = 10;
    }

    public int HardCurrency
    {
        get { return _hardCurrency; }
    }

	public int SoftCurrency
    {
        get { return _softCurrency; }
    }

    public int XP
    {
        get { return _xp; }
    }

    public int Level
    {
        get { return _level; }
    }

    public int OldLevel
    {
        get { return _oldLevel; }
        set { _oldLevel = value; }
    }

    public int SpecialSoftCurrencyProduct
    {
        get { return _specialSoftCurrencyProduct; }
    }

    public int SpecialHardCurrencyProduct
    {
        get { return _specialHardCurrencyProduct; }
    }

    public int SupportKitProduct
    {
        get { return _supportKitProduct; }
    }

    /// <summary>
    /// Zeroes XP, then calls AddXp(0) so the level is recomputed from zero XP and both values are
    /// saved and broadcast. Only current scores are reset; best scores stay.
    /// </summary>
    public void ResetProgress()
    {
        _xp = 0;
        AddXp( 0 );
        ResetScore( EndLessMissionType.Ground );
        ResetScore( EndLessMissionType.Sniper );
        ResetScore( EndLessMissionType.Combined );
    }

	/// <summary>
	/// The Add/Remove pairs below combine handlers with += and -=. Removing a handler that was
	/// never added has no effect, and adding one twice makes it fire twice.
	/// </summary>
	public void AddOnArmorCountChangeDelegate(Action func)
	{
		_onArmorCountChangedDelegate += func;
	}
	
	public void RemoveOnArmorCountChangedDelegate(Action func)
	{
		_onArmorCountChangedDelegate -= func;
	}

	public void AddOnStopUsingReactixDelegate(Action func)
	{
		_onStopUsingReactixDelegate += func;
	}
	
	public void RemoveOnStopUsingReactixDelegate(Action func)
	{
        _onStopUsingReactixDelegate -= func;
	}

	public void AddGrenadesAmountChangedDelegate(Action func)
	{
		_onGrenadesAmountChanged += func;
	}
	
	public void RemoveGrenadesAmountChangedDelegate(Action func)
	{
		_onGrenadesAmountChanged -= func;
	}


    public void AddThrowingKnivesAmountChangedDelegate(Action func)
    {
        _onThrowingKnivesAmountChanged += func;
    }

    public void RemoveThrowingKnivesAmountChangedDelegate(Action func)
    {
        _onThrowingKnivesAmountChanged -= func;
    }

	public void AddMedkitsAmountChangeDelegate(Action func)
	{
		_onMedkitsAmountChanged += func;
	}
	
	public void RemoveMedkitsAmountChangedDelegate(Action func)
	{
		_onMedkitsAmountChanged -= func;
	}

	public void AddReactixAmountChangedDelegate(Action func)
	{
		_onReactixAmountChanged += func;
	}
	
	public void RemoveReactixAmountChangedDelegate(Action func)
	{
		_onReactixAmountChanged -= func;
	}

    public void AddCurrencyChangedDelegate(Action deleg)
    {
        _onCurrencyChanged += deleg;
    }

    public void RemoveCurrencyChangedDelegate( Action deleg )
    {
        _onCurrencyChanged -= deleg;
    }
	
	/// <summary>
	/// Turns the stored weapon ids into Weapon objects through the setters, so each weapon is
	/// marked equipped and its id is saved again. If Init has not run, the field defaults (primary
	/// 0, secondary 1) are used.
	/// </summary>
	public void Start()
	{
        PrimaryWeapon = Singleton.WeaponManager.GetWeaponById(_primaryWeaponId);
        SecondaryWeapon = Singleton.WeaponManager.GetWeaponById(_secondaryWeaponId);
	}
	
	/// <summary>
	/// Reads every saved value, using the config defaults already loaded by Init as fallbacks. The
	/// order matters: grenades and reactix may write migrated data, and ParseMiscellaneous comes
	/// last to fill the shop lists.
	/// </summary>
	void LoadSave()
	{
		_hardCurrency = StorageHelper.ReadInt("Player.HardCurrency", _hardCurrency);
		_softCurrency = StorageHelper.ReadInt("Player.SoftCurrency", _softCurrency);
		// Raises lifetime earnings to at least the current balance, so the stats never report less
		// earned than is held.
		if(Singleton.Stats.LifetimeEarnings < (int)_softCurrency)
			Singleton.Stats.LifetimeEarnings = (int)_softCurrency;
		_xp = StorageHelper.ReadInt("Player.XP", 0);
		_level = StorageHelper.ReadInt("Player.Level", 1);
        _scoreGround = StorageHelper.ReadInt( "Player.ScoreGround", 0 );
        _scoreSniper = StorageHelper.ReadInt( "Player.ScoreSniper", 0 );
        _scoreCombined = StorageHelper.ReadInt( "Player.ScoreCombined", 0 );
        // When no best score is saved, it falls back to the current score just loaded, so a best
        // score is never lower than the current one after loading.
        _bestScoreGround = StorageHelper.ReadInt( "Player.BestScoreGround", _scoreGround );
        _bestScoreSniper = StorageHelper.ReadInt( "Player.BestScoreSniper", _scoreSniper );
        _bestScoreCombined = StorageHelper.ReadInt( "Player.BestScoreCombined", _scoreCombined );
        _primaryWeaponId = StorageHelper.ReadInt( "Player.PrimaryWeaponId", _primaryWeaponId );
        // The saved primary weapon is purchased if it isn't already, so an equipped weapon is
        // always owned. The secondary weapon below gets the same treatment.
        Weapon primWeapon = Singleton.WeaponManager.GetWeaponById( _primaryWeaponId );
        if ( primWeapon != null && primWeapon.Purchased == false )
        {
            primWeapon.Purchase();
        }
        _secondaryWeaponId = StorageHelper.ReadInt("Player.SecondaryWeaponId", _secondaryWeaponId);
        Weapon secondWeapon = Singleton.WeaponManager.GetWeaponById( _secondaryWeaponId );
        if ( secondWeapon != null && secondWeapon.Purchased == false )
        {
            secondWeapon.Purchase();
        }
        _specialSoftCurrencyProduct = StorageHelper.ReadInt("Player.SpecialSoftCurrencyProduct", _specialSoftCurrencyProduct);
        _specialHardCurrencyProduct = StorageHelper.ReadInt("Player.SpecialHardCurrencyProduct", _specialHardCurrencyProduct);
        _supportKitProduct = StorageHelper.ReadInt("Player.SupportKitProduct", _supportKitProduct);

        _throwingKnifeCount = StorageHelper.ReadInt("Player.ThrowingKnivesAmount", _throwingKnifeCount);
        _medkitsCount = StorageHelper.ReadInt("Player.MedkitsAmount", _medkitsCount);

        // With no saved melee id, the first melee kill weapon from the weapon manager is used.
        _currMeleeKillWeaponId = StorageHelper.ReadString("Player.MeleeKillWeaponId", Singleton.WeaponManager.FirstMeleeKillWeapon().Id );
        _meleeKillWeaponsCount = StorageHelper.ReadXml<XmlDictionary<string, int>>("Player.MeleeWeaponsCount" );
        if ( _meleeKillWeaponsCount == null ) _meleeKillWeaponsCount = new XmlDictionary<string, int>();

        _armorsCount = StorageHelper.ReadXml<XmlDictionary<string, int>>(ARMORS_SAVE_FILENAME);
        if (_armorsCount == null)
            _armorsCount = new XmlDictionary<string, int>();

        _currentArmorId = StorageHelper.ReadString(CURRENT_ARMOR_SAVE_FILENAME, "");
        // Saved armor whose durability has run out is unequipped on load.
        if (CurrArmor != null && CurrArmor.Durability <= 0)
            _currentArmorId = "";
        
        LoadGrenades();
        
        // Moves reactix from the older "Player.ReactixAmount" dictionary when the newer count is
        // 0. The entry under key 10 is added through ChangeReactixCount, and an empty dictionary
        // is written back so the move happens only once.
        _reactixCount = StorageHelper.ReadInt("Player.ReactixCount", 0);
        if (_reactixCount == 0)
        {
            XmlDictionary<int, int> reactixDictionary = StorageHelper.ReadXml<XmlDictionary<int, int>>("Player.ReactixAmount");
            if (reactixDictionary != null && reactixDictionary.ContainsKey(10))
            {
                ChangeReactixCount(reactixDictionary[10]);
                StorageManagerCached.WriteCached("Player.ReactixAmount", new XmlDictionary<int, int>());
            }
        }
        
        ParseMiscellaneous();
    }

    /// <summary>
    /// Fills the five shop lists from child elements of the "miscellaneous" root. Each list comes
    /// from the generic ParseMiscellaneous overload, given the container element and the item tag.
    /// </summary>
    void ParseMiscellaneous()
    {
        XmlDocument doc = Utils.LoadXMLConfigFromAssetBundleAsXML("Miscellaneous");
        XmlNode root = doc["miscellaneous"];
        this.ShopGroups = this.ParseMiscellaneous<ShopGroup>( root["shopGroups"], "shopGroup" );
        this.ConsumableInfos = this.ParseMiscellaneous<ConsumableInfo>( root["consumables"], "consumable" );
        this.CurrencyInfos = this.ParseMiscellaneous<CurrencyInfo>( root["currency"], "currency" );
        this.WkRedirectInfos = this.ParseMiscellaneous<WkRedirectInfo>( root["wkRedirect"], "wkRedirect" );
        this.BundleInfos = this.ParseMiscellaneous<BundleInfo>( root["bundles"], "bundle" );
    }

    /// <summary>
    /// Matching is by substring: an item matches when the passed id contains its Id. The first
    /// match in config order wins, so with groups "rifle" and "rifle_gold", the id
    /// "rifle_gold_pack" returns "rifle" if that is listed first. The next three finders work the
    /// same way.
    /// </summary>
    public ShopGroup FindShopGroup( string id )
    {
        foreach (var shopGroup in ShopGroups)
        {
            if ( id.Contains( shopGroup.Id ) )
            {
                return shopGroup;
            }
        }
        return null;
    }
    public ConsumableInfo FindConsumableInfo( string id )
    {
        foreach (var item in ConsumableInfos)
        {
            if ( id.Contains( item.Id ) )
            {
                return item;
            }
        }
        return null;
    }
    public CurrencyInfo FindCurrencyInfo( string id )
    {
        foreach (var item in CurrencyInfos)
        {
            if ( id.Contains( item.Id ) )
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Matches when fromSlot contains the item's FromSlot, and returns the first such entry.
    /// </summary>
    public WkRedirectInfo FindWkRedirectInfo( string fromSlot )
    {
        foreach (var item in WkRedirectInfos)
        {
            if ( fromSlot.Contains( item.FromSlot ) )
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Unlike the other finders, this one needs an exact Id match.
    /// </summary>
    public BundleInfo FindBundleInfo( string id )
    {
        foreach (var item in BundleInfos)
        {
            if ( id == item.Id )
            {
                return item;
            }
        }
        return null;
    }


    /// <summary>
    /// Adds without clamping, so a negative count lowers the balance and can take it below zero.
    /// Listeners are notified after the value is saved. The type, desc and sender parameters are
    /// not used here.
    /// </summary>
    public void AddHardCurrency(int count, CurrencySource currencySource, string type = "", string desc = "", object sender = null)
    {
        _hardCurrency += count;

        // FrequentKillerClub credits go through WriteCached, and every other source goes through
        // Write.
        if (currencySource == CurrencySource.FrequentKillerClub)
            StorageManagerCached.WriteCached("Player.HardCurrency", (int) _hardCurrency);
        else
            StorageManagerCached.Write("Player.HardCurrency", (int) _hardCurrency);

        if (_onCurrencyChanged != null)
            _onCurrencyChanged();
    }

    /// <summary>
    /// Marks the special soft product as gone by writing 0. The next two methods do the same for
    /// their own keys.
    /// </summary>
    public void RemoveSpcialSoftProduct()
    {
        _specialSoftCurrencyProduct = 0;
        StorageManagerCached.Write("Player.SpecialSoftCurrencyProduct", 0);
    }

    public void RemoveSpcialHardProduct()
    {
        _specialHardCurrencyProduct = 0;
        StorageManagerCached.Write("Player.SpecialHardCurrencyProduct", 0);
    }

    public void RemoveSupportKitProduct()
    {
        _supportKitProduct = 0;
        StorageManagerCached.Write("Player.SupportKitProduct", 0);
    }
    
    /// <summary>
    /// Subtracts and clamps at zero, so 30 minus 50 leaves 0 rather than -20. No funds check is
    /// made here; HaveFunds is the check callers can use first.
    /// </summary>
    public void ReduceHardCurrency(int count, string desc = "", string type = "DEBIT_IN_APP_PURCHASE")
    {
        _hardCurrency -= count;
        
        if (_hardCurrency < 0)
        {
            _hardCurrency = 0;
        }
        
        StorageManagerCached.Write("Player.HardCurrency", (int) _hardCurrency);

        if (_onCurrencyChanged != null)
            _onCurrencyChanged();
    }
	
	/// <summary>
	/// Adds without clamping. It reports to analytics, the social helper and stats in that order,
	/// and notifies listeners last.
	/// </summary>
	public void AddSoftCurrency(int count, CurrencySource currencySource, string desc = "", string type = "CREDIT_SC", object sender = null)
	{
		_softCurrency += count;
		
		Analytics.LogSoftCurrencyAdded(currencySource, count, sender);
		SocialHelper.CashEarned(count);
		StorageManagerCached.WriteCached("Player.SoftCurrency", (int) _softCurrency);
        
        Singleton.Stats.RegisterCashAdding(count);

        if (_onCurrencyChanged != null)
            _onCurrencyChanged();
	}
	
	/// <summary>
	/// Clamps at zero like ReduceHardCurrency, but saves through WriteCached and reports to no
	/// analytics.
	/// </summary>
	public void ReduceSoftCurrency(int count, string desc = "", string type = "DEBIT_SC")
	{
		_softCurrency -= count;
		
		if (_softCurrency < 0)
		{
			_softCurrency = 0;
		}
		
		StorageManagerCached.WriteCached("Player.SoftCurrency", (int) _softCurrency);

        if (_onCurrencyChanged != null)
            _onCurrencyChanged();
	}

	
	/// <summary>
	/// Recomputes the level from total XP through Progress and caps it at the level count. With 5
	/// levels and XP that maps to 7, the level becomes 5.
	/// </summary>
	public void AddXp(int count)
	{
        var oldLevel = Level;
		
		_xp += count;


        _level = Singleton.Progress.GetLevelForXP(_xp);

		if (_level > Singleton.Progress.GetLevelCount())
		{
			_level = Singleton.Progress.GetLevelCount();
		}

		// Runs on any change of level, including a drop after a reset. Reaching exactly one of the
		// endless unlock levels clears the flag for having seen that unlock.
		if (_level != oldLevel)
		{
		    if (_level == DynamicConfig.EndlessGroundLevelLock || _level == DynamicConfig.EndlessSniperLevelLock || _level == DynamicConfig.EndlessCombinedLevelLock)
		        StorageManagerCached.WriteCached( "Endless.HasSeenEndlessOnUnlockLevel", false );

            SocialHelper.LevelReached(Level);
            Analytics.LogLevelAchieved();
        }

        StorageManagerCached.WriteCached("Player.XP", (int) _xp);
		StorageManagerCached.WriteCached("Player.Level", (int) _level);
		// Fires on every call, even when the level is unchanged. Its first argument is the XP
		// added, not a level delta.
		if(OnLevelChanged != null)
		    OnLevelChanged( count, _level );
	}

    public Action OnCurrencyChanged
    {
        get { return _onCurrencyChanged; }
    }

    /// <summary>
    /// Special and unknown types have no score and return 0. GetBestScore follows the same scheme.
    /// </summary>
    public int GetScore( EndLessMissionType type )
    {
        switch( type )
        {
            case EndLessMissionType.Ground:
                return _scoreGround;

            case EndLessMissionType.Sniper:
                return _scoreSniper;

            case EndLessMissionType.Combined:
                return _scoreCombined;

            case EndLessMissionType.Special:
                return 0;

            default:
                return 0;
        }
    }

    public void GetScores( ref int ground, ref int sniper, ref int combined )
    {
        ground = _scoreGround;
        sniper = _scoreSniper;
        combined = _scoreCombined;
    }

    public int GetBestScore( EndLessMissionType type )
    {
        switch( type )
        {
            case EndLessMissionType.Ground:
                return _bestScoreGround;

            case EndLessMissionType.Sniper:
                return _bestScoreSniper;

            case EndLessMissionType.Combined:
                return _bestScoreCombined;

            case EndLessMissionType.Special:
                return 0;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Highest best score across the three endless modes.
    /// </summary>
    public int GetTheBestScore()
    {
        return Mathf.Max(Mathf.Max(_bestScoreGround, _bestScoreSniper), _bestScoreCombined);
    }

    /// <summary>
    /// Adds to the current score and raises the best score when it is exceeded. With best 500 and
    /// current 450, adding 100 makes both 550. SaveScore runs for every type, including Special,
    /// which changes nothing.
    /// </summary>
    public void AddScore( EndLessMissionType type, int score )
    {
        switch (type)
        {
            case EndLessMissionType.Ground:
                _scoreGround += score;

                if ( _scoreGround > _bestScoreGround )
                    _bestScoreGround = _scoreGround;
                break;

            case EndLessMissionType.Sniper:
                _scoreSniper += score;

                if (_scoreSniper > _bestScoreSniper)
                    _bestScoreSniper = _scoreSniper;
                break;

            case EndLessMissionType.Combined:
                _scoreCombined += score;

                if (_scoreCombined > _bestScoreCombined)
                    _bestScoreCombined = _scoreCombined;
                break;

            case EndLessMissionType.Special:
                break;

            default:
                break;
        }

        SaveScore();
    }

    /// <summary>
    /// Only the current score is zeroed; the best score for the mode is kept.
    /// </summary>
    public void ResetScore( EndLessMissionType type )
    {
        switch (type)
        {
            case EndLessMissionType.Ground:
                _scoreGround = 0;
                break;

            case EndLessMissionType.Sniper:
                _scoreSniper = 0;
                break;

            case EndLessMissionType.Combined:
                _scoreCombined = 0;
                break;

            case EndLessMissionType.Special:
                break;

            default:
                break;
        }

        SaveScore();
    }

    /// <summary>
    /// Writes all six score values regardless of which mode changed, then notifies the
    /// killing-spree social helper.
    /// </summary>
    void SaveScore()
    {
        StorageManagerCached.WriteCached("Player.ScoreGround", (int) _scoreGround);
        StorageManagerCached.WriteCached("Player.ScoreSniper", (int) _scoreSniper);
        StorageManagerCached.WriteCached("Player.ScoreCombined", (int) _scoreCombined);

        StorageManagerCached.WriteCached("Player.BestScoreGround", (int) _bestScoreGround);
        StorageManagerCached.WriteCached("Player.BestScoreSniper", (int) _bestScoreSniper);
        StorageManagerCached.WriteCached("Player.BestScoreCombined", (int) _bestScoreCombined);

        SocialHelper_KillingSpree.ScoreChanged();
    }

	public void AddLevelChangedDelegate(OnLevelChangedDelegate deleg)
	{
		OnLevelChanged += deleg;
	}
	
	public void RemoveLevelChangedDelegate(OnLevelChangedDelegate deleg)
	{
		OnLevelChanged -= deleg;
	}

    public int PrimaryWeaponId { get { return _primaryWeaponId; } }
    /// <summary>
    /// The setter calls SetEquiped on value, so value must not be null. It unequips the old weapon,
    /// equips the new one, records its id and notifies listeners before saving.
    /// </summary>
    public Weapon PrimaryWeapon
    {
        get { return _primaryWeapon; }
        set
        {
            if( _primaryWeapon != null )
            {
                _primaryWeapon.SetEquiped( false );
            }
            _primaryWeapon = value;
            _primaryWeapon.SetEquiped( true );
            _primaryWeaponId = _primaryWeapon.Id;

            if(OnPrimaryWeaponChanged != null)
                OnPrimaryWeaponChanged();

            // The id is saved unless a try-before-buy mission is active, so the stored choice
            // outlives a trial weapon.
            if ( Singleton.Stats.IsInMission == false || Singleton.MissionManager.ActiveMission.IsTryBeforeBuy == false )
            {
                StorageManagerCached.WriteCached("Player.PrimaryWeaponId", _primaryWeaponId);
            }
        }
    }

    /// <summary>
    /// Same order as PrimaryWeapon, but the id is always saved.
    /// </summary>
    public Weapon SecondaryWeapon
    {
        get { return _secondaryWeapon; }
        set
        {
            if( _secondaryWeapon != null )
                _secondaryWeapon.SetEquiped( false );
            _secondaryWeapon = value;
            _secondaryWeapon.SetEquiped( true );
            _secondaryWeaponId = _secondaryWeapon.Id;
            

            if(OnSecondaryWeaponChanged != null)
                OnSecondaryWeaponChanged();

            StorageManagerCached.WriteCached("Player.SecondaryWeaponId", _secondaryWeaponId);
        }
    }

    /// <summary>
    /// An existing entry is overwritten and clamped at zero. A new id is added with the count as
    /// given.
    /// </summary>
    public void SetMeleeWeaponsCount( string id, int count )
    {
        if ( _meleeKillWeaponsCount.ContainsKey(id) )
        {
            _meleeKillWeaponsCount[id] = count;
            if ( _meleeKillWeaponsCount[id] < 0 )
            {
                _meleeKillWeaponsCount[id] = 0;
            }
        }
        else
        {
            _meleeKillWeaponsCount.Add(id, count);
        }

        // устанавливаем стандартный кинжал, если закончилось количество
        if (_meleeKillWeaponsCount[id] <= 0)
            SetMeleeKillWeaponId(Singleton.WeaponManager.FirstMeleeKillWeapon().Id);

        // сохраняем
        StorageManagerCached.WriteCached("Player.MeleeWeaponsCount", _meleeKillWeaponsCount);
    }

    /// <summary>
    /// Shared by the armor and grenade counts. Negative counts become 0, the entry is inserted or
    /// overwritten, and the whole dictionary is saved under saveFilename.
    /// </summary>
    private static void SetItemsCount(Dictionary<string, int> dict, string id, int count, string saveFilename)
    {
        if (count < 0)
        {
            count = 0;
        }
        dict[id] = count;

        // сохраняем
        StorageManagerCached.WriteCached(saveFilename, dict);
    }

    /// <summary>
    /// Saves the dictionary but fires no armor-count listener.
    /// </summary>
    public void SetArmorsCount(string id, int count)
    {
        SetItemsCount(_armorsCount, id, count, ARMORS_SAVE_FILENAME);
    }

    /// <summary>
    /// The grenade id defaults to "1". A missing dictionary is created with an entry of 0 for that
    /// id.
    /// </summary>
    private void LoadGrenades()
    {
        _currentGrenadeID = StorageHelper.ReadString(CURRENT_GRENADE_SAVE_FILENAME, "1");
        
        _grenades = StorageHelper.ReadXml<XmlDictionary<string, int>>(GRENADES_SAVE_FILENAME);

        if (_grenades == null)
        {
            _grenades = new XmlDictionary<string, int>();
            AddGrenades("1", 0);
        }

        // A legacy single grenade amount is added to id "1" and its key is set to 0, so the amount
        // is moved only once.
        int grandeAmount = StorageHelper.ReadInt("Player.GrenadesAmount", 0);
        if (grandeAmount > 0)
        {
            AddGrenades("1", grandeAmount);
            StorageManagerCached.WriteCached("Player.GrenadesAmount", 0);
        }
    }

    public int GetGrenadesCount(string id)
    {
        return GetItemCount(_grenades, id);
    }

    public void SetGrenadesCount(string id, int count)
    {
        SetItemsCount(_grenades, id, count, GRENADES_SAVE_FILENAME);

        if (_onGrenadesAmountChanged != null)
            _onGrenadesAmountChanged();
    }

    /// <summary>
    /// Read-modify-write through SetGrenadesCount, so a negative count that overshoots is clamped
    /// at 0.
    /// </summary>
    public void AddGrenades(string id, int count)
    {
        SetGrenadesCount(id, GetGrenadesCount(id) + count);
    }
    /// <summary>
    /// Does nothing when the equipped grenade has no stock. Otherwise it logs the grenade type and
    /// removes one.
    /// </summary>
    public void GrenadeUsed()
    {
        int count = GetGrenadesCount(_currentGrenadeID);
        if (count > 0)
        {
            Analytics.LogConsumableUsed(CurrentGrenade.Type, "consumable");
            SetGrenadesCount(_currentGrenadeID, count - 1);
        }
    }

    public int GetCurrentGrenadesCount()
    {
        return GetGrenadesCount(_currentGrenadeID);
    }

    /// <summary>
    /// Listeners are called with the previous id and then the new id, so both items can refresh
    /// their equip state.
    /// </summary>
    public void SetCurrentGrenadeID(string id)
    {
        string prevID = _currentGrenadeID;
        _currentGrenadeID = id;

        if(OnGrenadeEquipStateChanged != null)
        {
            OnGrenadeEquipStateChanged(prevID);
            OnGrenadeEquipStateChanged(_currentGrenadeID);
        }
        StorageManagerCached.WriteCached(CURRENT_GRENADE_SAVE_FILENAME, _currentGrenadeID);
    }

    /// <summary>
    /// Counts distinct armor ids with an entry, not units. {a:3, b:0} returns 2.
    /// GetMeleeKillKitCount counts the same way.
    /// </summary>
    public int GetArmorKitCount()
    {
        return _armorsCount.Count;
    }

    public int GetMeleeKillKitCount()
    {
        return _meleeKillWeaponsCount.Count;
    }
    
    /// <summary>
    /// Adds the delta without clamping, saves, and notifies.
    /// </summary>
    public void ChangeReactixCount(int count)
    {
        _reactixCount += count;
        StorageManagerCached.WriteCached("Player.ReactixCount", _reactixCount);
        
        if (_onReactixAmountChanged != null)
            _onReactixAmountChanged();
        
    }
    /// <summary>
    /// Truncates the remaining time, so 3.7 seconds reports 3.
    /// </summary>
    public int GetCurrReactixDurationSec()
    {
        return (int)_reactixTime;
    }
    /// <summary>
    /// Ignored while paused, and ignored without stock unless it is a bonus. Seconds add to any
    /// remaining time, so a second use extends the effect. Only a non-bonus use spends a charge and
    /// is recorded in stats and analytics.
    /// </summary>
    public void StartUsingReactix(int seconds, bool isBonus)
    {
        if (World.IsPaused)
            return;

        if (_reactixCount <= 0 && !isBonus)
            return;

        _isUsingReactix = true;

        _reactixTime += seconds;
        Time.timeScale = 0.2f;

        if (!isBonus)
        {
            ChangeReactixCount(-1);
            Singleton.Stats.RegisterReactixUsage(true);
            Analytics.LogConsumableUsed("reactix", "consumable");
        }
    }

    public bool IsReactixMode
    {
        get { return _isUsingReactix; }
    }

    /// <summary>
    /// Clears the flag and remaining time and restores normal speed.
    /// </summary>
    public void StopUsingReactix()
    {
        _isUsingReactix = false;
        _reactixTime = 0f;
        Time.timeScale = 1;

        Singleton.Stats.RegisterReactixUsage( false );
	}

    public int GetReactixAmount()
    {
        return _reactixCount;
    }

    /// <summary>
    /// Must run before anything reads the profile. It loads config defaults into fields that
    /// LoadSave then uses as fallbacks.
    /// </summary>
    public void Init()
    {
        XmlDocument playerConfig = Utils.LoadXMLConfigFromAssetBundleAsXML("Player");
        XmlNode playerStats = XmlHelper.FindTag(playerConfig, "player/playerStats");

        _softCurrency = XmlHelper.GetIntAttribute( XmlHelper.FindTag( playerStats, "defaultSoftCurrency"), "value");
        _hardCurrency = XmlHelper.GetIntAttribute(XmlHelper.FindTag(playerStats, "defaultHardCurrency"), "value");
        _primaryWeaponId = XmlHelper.GetIntAttribute(XmlHelper.FindTag(playerStats, "primaryWeaponId"), "value");
        _secondaryWeaponId = XmlHelper.GetIntAttribute(XmlHelper.FindTag(playerStats, "secondaryWeaponId"), "value");
        _throwingKnifeCount = XmlHelper.GetIntAttribute(XmlHelper.FindTag(playerStats, "throwingKnivesAmount"), "value");
        _specialSoftCurrencyProduct = XmlHelper.GetIntAttribute(XmlHelper.FindTag(playerStats, "specialSoftCurrencyProduct"), "value");
        _specialHardCurrencyProduct = XmlHelper.GetIntAttribute(XmlHelper.FindTag(playerStats, "specialHardCurrencyProduct"), "value");
        _supportKitProduct = XmlHelper.GetIntAttribute(XmlHelper.FindTag(playerStats, "supportKitProduct"), "value");
        LoadSave();
    }

    public int ThrowingKnivesAmount
    {
        get
        {
            return _throwingKnifeCount;
        }
        // Clamps at zero and notifies listeners before saving.
        set
        {
            _throwingKnifeCount = value;
            if (_throwingKnifeCount < 0)
                _throwingKnifeCount = 0;
            if (_onThrowingKnivesAmountChanged != null)
                _onThrowingKnivesAmountChanged();
            StorageManagerCached.WriteCached("Player.ThrowingKnivesAmount", (int) _throwingKnifeCount);
        }
    }

    public void SetMeleeKillWeaponId( string id )
    {
        // The previous ID is only replaced when the new ID differs from the current one.
        // Equipping the same weapon twice keeps the earlier previous weapon.
        if ( id != _currMeleeKillWeaponId )
        {
            _previousMeleeKillWeaponId = _currMeleeKillWeaponId;    
        }
        _currMeleeKillWeaponId = id;

        // The previous id is reported first, then the current one. When the same id is set again,
        // the previous weapon reported is the earlier one kept above.
        if(OnMeleeEquipStateChanged != null)
        {
            OnMeleeEquipStateChanged(_previousMeleeKillWeaponId);
            OnMeleeEquipStateChanged(_currMeleeKillWeaponId);
        }

        if( OnMeleeWeaponChanged != null )
            OnMeleeWeaponChanged();

        StorageManagerCached.WriteCached( "Player.MeleeKillWeaponId", _currMeleeKillWeaponId );
    }

    /// <summary>
    /// Requires a resolvable current melee weapon; Power is read from it directly.
    /// </summary>
    public int MeleePower => CurrMeleeKillWeapon.Power;

    public int GetMeleeWeaponUsesCount( string id )
    {
        if ( _meleeKillWeaponsCount.ContainsKey(id) )
        {
            return _meleeKillWeaponsCount[id];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// TryGetValue leaves count at 0 when the id is missing, so an unknown id reads as 0.
    /// </summary>
    private static int GetItemCount(Dictionary<string, int> dict, string id)
    {
        int count;
        dict.TryGetValue(id, out count);
        return count;
    }
    public int GetArmorUsesCount(string id)
    {
        return GetItemCount(_armorsCount, id);
    }
    /// <summary>
    /// Applies the delta to the equipped armor, so an armor must be equipped. When its uses reach 0
    /// or less, the armor is unequipped. The id change is not saved here.
    /// </summary>
    public void ChangeCurrentArmorCount(int delta)
    {
        CurrArmor.AddCount(delta);
        if (CurrArmor.UsesCount <= 0)
            _currentArmorId = "";

        if (_onArmorCountChangedDelegate != null)
            _onArmorCountChangedDelegate();
    }
    /// <summary>
    /// Reports the previous id and then the new one to armor listeners, raises
    /// OnMeleeWeaponChanged, and saves the id and the armor's use count. The use count is read from
    /// the newly resolved armor.
    /// </summary>
    public void SetCurrentArmorId(string id)
    {
        string prevID = _currentArmorId;
        _currentArmorId = id;

        if (OnArmorEquipStateChanged != null)
        {
            OnArmorEquipStateChanged(prevID);
            OnArmorEquipStateChanged( _currentArmorId );
        }

        if( OnMeleeWeaponChanged != null )
            OnMeleeWeaponChanged();

        StorageManagerCached.WriteCached(CURRENT_ARMOR_SAVE_FILENAME, _currentArmorId);
        StorageManagerCached.WriteCached("Player.CurrentArmorCount", CurrArmor.UsesCount);
    }

    /// <summary>
    /// Counts down only while reactix is active and not paused.
    /// </summary>
    public void Update()
    {
        if ( _isUsingReactix == false || World.IsPaused)
            return;

        if (_reactixTime > 0)
        {
            // Time.deltaTime is scaled, so dividing by timeScale turns it into real time. At a
            // scale of 0.2, a scaled step of 0.004 counts as 0.02 seconds.
            _reactixTime -= Time.deltaTime / Time.timeScale;
            // Fires once, because the next frame fails the check for time above zero. It only
            // notifies; StopUsingReactix is what clears the mode and restores timeScale.
            if (_reactixTime <= 0)
            {
                if (_onStopUsingReactixDelegate != null)
                    _onStopUsingReactixDelegate();
            }
        }
    }

    /// <summary>
    /// Counts of zero or less are ignored.
    /// </summary>
    public void AddMedkits(int count)
    {
        if (count > 0)
        ChangeMedkitsCount(count);
    }

    void ChangeMedkitsCount(int delta)
    {
        _medkitsCount += delta;
        if (_medkitsCount < 0)
            _medkitsCount = 0;
        
        StorageManagerCached.WriteCached("Player.MedkitsAmount", _medkitsCount);
        if (_onMedkitsAmountChanged != null)
            _onMedkitsAmountChanged();
    }

    /// <summary>
    /// Low HP is read before RestoreHP so the stats record the state from before healing.
    /// </summary>
    public void UseMedkit()
    {
        if (_medkitsCount <= 0)
            return;

        Analytics.LogConsumableUsed("medkit", "consumable");
        ChangeMedkitsCount(-1);
        bool wasLowHP = World.PlayerController.IsLowHP();
        RestoreHP();
        World.PlayerController.OnUseMedKit();

        Singleton.Stats.RegisterMedkitUsage( wasLowHP );
    }

    public int MedkitsAmount { get { return _medkitsCount; } }

    /// <summary>
    /// Raises the count to at least 3 without saving or notifying listeners.
    /// </summary>
    public void SetMedkitCountForTutorial()
    {
        if (_medkitsCount < 3)
            _medkitsCount = 3;
    }

    /// <summary>
    /// Soft currency is checked first. An item flagged for neither currency is never affordable.
    /// </summary>
    public bool HaveFunds(InventoryShopItem item)
    {
    	if(item.CurrencySoft)
    		return Singleton.Player.SoftCurrency >= item.price;
    	else if(item.CurrencyHard)
    		return Singleton.Player.HardCurrency >= item.price;
    	else 
    		return false;
    }

    public void OnGameplayEnd()
    {
        _hp = null;
    }

    #region Debug
    /// <summary>
    /// Builds a one-line summary of consumables for debugging, such as "armor: none; medkits: 2;
    /// reactix: 0; knives: 1; " followed by each grenade type and "melee: id count;".
    /// </summary>
    public string GetConsumableString()
    {
        string str = "armor: ";
        if (CurrArmor != null)
            str += CurrArmor.NameId + " " + CurrArmor.UsesCount;
        else
            str += "none";

        string med = "medkits: " + MedkitsAmount;
        string reactix = "reactix: " + GetReactixAmount();
        string knives = "knives: " + ThrowingKnivesAmount;

        string gren = string.Empty;
        foreach (var grenade in _grenades)
        {
            gren += string.Format("{0} grenades: {1}; ", Singleton.GrenadesManager.GetGrenadeTypeByID(grenade.Key).Type, grenade.Value);
        }

        string weapon = "melee: " + _currMeleeKillWeaponId;
        if (_meleeKillWeaponsCount.ContainsKey(_currMeleeKillWeaponId))
            weapon += " " + _meleeKillWeaponsCount[_currMeleeKillWeaponId];

        string consumables = str + "; " + med + "; " + reactix + "; " + knives + "; " + gren + weapon + ";";
        return consumables;
    }
    #endregion

    public enum EMeleeKillMode
    {
        BARE_HANDS,
        KNIFE
    }

    /// <summary>
    /// The info classes below copy their fields from XML attributes in Init. ParseMiscellaneous
    /// builds them through the IInfo contract.
    /// </summary>
    public class ShopGroup : IInfo
    {
        public string Id = string.Empty;
        public string ShortNameId = string.Empty;

        public void Init( XmlNode node )
        {
            Id = XmlHelper.GetStringAttribute( node, "id" );
            ShortNameId = XmlHelper.GetStringAttribute( node, "shortNameId" );
        }
    }

    public class ConsumableInfo : IInfo
    {
        public string Id = string.Empty;
        public string NameId = string.Empty;
        public string FullPrefab = string.Empty;
        public string ReducedPrefab = string.Empty;
        public string StorePrefab = string.Empty;
        public string ZeroPrefab = string.Empty;

        public void Init( XmlNode node )
        {
            Id = XmlHelper.GetStringAttribute( node, "id" );
            NameId = XmlHelper.GetStringAttribute( node, "nameId");
            FullPrefab = XmlHelper.GetStringAttribute( node, "fullPrefab" );
            ReducedPrefab = XmlHelper.GetStringAttribute( node, "reducedPrefab" );
            StorePrefab = XmlHelper.GetStringAttribute( node, "storePrefab" );
            ZeroPrefab = XmlHelper.GetStringAttribute( node, "zeroPrefab" );
        }
    }

    public class CurrencyInfo : IInfo
    {
        public string Id = string.Empty;
        public string FullPrefab = string.Empty;
        public string ReducedPrefab = string.Empty;

        public void Init( XmlNode node )
        {
            Id = XmlHelper.GetStringAttribute( node, "id" );
            FullPrefab = XmlHelper.GetStringAttribute( node, "fullPrefab" );
            ReducedPrefab = XmlHelper.GetStringAttribute( node, "reducedPrefab" );
        }
    }

    public class WkRedirectInfo : IInfo
    {
        public bool ShouldShowGroups;
        public string FromSlot = string.Empty;
        public string ToGroup = string.Empty;


        public void Init( XmlNode node )
        {
            this.FromSlot = XmlHelper.GetStringAttribute( node, "fromSlot" );
            this.ToGroup = XmlHelper.GetStringAttribute( node, "toGroup" );
            this.ShouldShowGroups = XmlHelper.GetBoolAttribute( node, "shouldShowGroups" );
        }
    }
    public class BundleInfo : IInfo
    {
        public string Id = string.Empty;
        public string NameId = string.Empty;
        public string FullPrefab = string.Empty;
        public string ReducedPrefab = string.Empty;
        public string StorePrefab = string.Empty;

        public void Init( XmlNode node )
        {
            Id = XmlHelper.GetStringAttribute( node, "id" );
            NameId = XmlHelper.GetStringAttribute( node, "nameId" );
            FullPrefab = XmlHelper.GetStringAttribute( node, "fullPrefab" );
            ReducedPrefab = XmlHelper.GetStringAttribute( node, "reducedPrefab" );
            StorePrefab = XmlHelper.GetStringAttribute( node, "storePrefab" );
        }
    }

    /// <summary>
    /// Lets ParseMiscellaneous initialize any info type from its XML node.
    /// </summary>
    public interface IInfo
    {
        void Init( XmlNode node );
    }
}
