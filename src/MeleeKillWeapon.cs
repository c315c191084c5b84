/*
 * Melee kill weapon settings, read from XML by Init. The use count is not stored here but in the
 * player profile under Id. LoadResources, which needs the paths set by Init, instantiates the
 * animation object and loads the kill sound. ReleaseResources destroys only the animation object.
 */
using System.Xml;
using UnityEngine;

public class MeleeKillWeapon
{
    private string _animationPath;
    private string _killSoundPath;

    public string Id { get; private set; }
    public int MaxUsesCount { get; private set; }

    public float InnerRadius { get; private set; }
    public float OuterRadius { get; private set; }
    public float SkullRadius { get; private set; }
    public float RotationSpeed { get; private set; }
    public float SafeZone { get; private set; }
    /// <summary>
    /// Read from the player on every access. AddCount is a read-modify-write through SetCount.
    /// </summary>
    public int UsesCount { get { return Singleton.Player.GetMeleeWeaponUsesCount(Id); } }
    public void SetCount(int count) { Singleton.Player.SetMeleeWeaponsCount(Id, count); }
    public void AddCount(int delta) { SetCount(UsesCount + delta); }
    public float Durability
    {
        get
        {
            // A maximum of -1 returns -1 unchanged. Otherwise the ratio is capped at 1: 3 uses of
            // 4 give 0.75, and 6 of 4 give 1.
            if (MaxUsesCount == -1) return -1;
            return Mathf.Min(UsesCount * 1f / MaxUsesCount, 1f);
        }
    }
    public int Power { get; private set; }
    public string NameId { get; private set; }
    public string FullPrefab { get; private set; }
    public string ReducedPrefab { get; private set; }
    public string StorePrefab { get; private set; }
    public string HudPrefab { get; private set; }
    public MeleeKillAnimationInfo MeleeKillInfo { get; private set; }

    public GameObject AnimationObject { get; private set; }
    public string EnemyAnimationPath { get; private set; }
    public AudioClip KillSound;

    public void Init(XmlNode node)
    {
        Id = XmlHelper.GetStringAttribute(node, "id");
        MaxUsesCount = XmlHelper.GetIntAttribute(node, "usesCount");
        InnerRadius = XmlHelper.GetFloatAttribute(node, "innerRadius");
        OuterRadius = XmlHelper.GetFloatAttribute(node, "outerRadius");
        SkullRadius = XmlHelper.GetFloatAttribute(node, "skullRadius");
        RotationSpeed = XmlHelper.GetFloatAttribute(node, "rotationSpeed");
        SafeZone = XmlHelper.GetFloatAttribute(node, "safeZone");
        Power = XmlHelper.GetIntAttribute(node, "power");
        EnemyAnimationPath = XmlHelper.GetStringAttribute(node, "enemyAnimation");
        NameId = XmlHelper.GetStringAttribute(node, "nameId");
        FullPrefab = XmlHelper.GetStringAttribute(node, "fullPrefab");
        ReducedPrefab = XmlHelper.GetStringAttribute(node, "reducedPrefab");
        StorePrefab = XmlHelper.GetStringAttribute(node, "storePrefab");
        HudPrefab = XmlHelper.GetStringAttribute(node, "hudPrefab");
        _animationPath = XmlHelper.GetStringAttribute(node, "animation");
        _killSoundPath = XmlHelper.GetStringAttribute(node, "killSound");

        // Built from the same node, from its offset attribute.
        MeleeKillInfo = new MeleeKillAnimationInfo(node);
    }

    public void LoadResources()
    {
        AnimationObject = Utils.LoadAndInstantiateFromAssetBundles(_animationPath);
        LoadSounds();
    }

    public void ReleaseResources()
    {
        // KillSound is left loaded.
        Object.Destroy(AnimationObject);
    }

    public void LoadSounds()
    {
        // The as cast yields null when the loaded asset is not an AudioClip.
        KillSound = Zenmetor.AssetBundles.AssetBundles.Load(_killSoundPath) as AudioClip;
    }
}
