using UnityEngine;

/// <summary>
/// The player's controller in a mission. Its head is the child "Head" (made when missing); the
/// player's grenades are thrown from it. Paused sounds resume once the world is no longer paused.
/// </summary>
public class PlayerController : MonoBehaviour
{
    private const float LOW_HP = 30f;

    private Transform _head;

    public bool SoundsPaused { get; private set; }

    private void Awake()
    {
        _head = transform.FindChild("Head");
        if (_head == null)
        {
            _head = new GameObject("Head").transform;
            _head.parent = transform;
            _head.localPosition = new Vector3(0f, 1.7f, 0f);
            _head.localRotation = Quaternion.identity;
        }
    }

    private void Update()
    {
        if (SoundsPaused && !World.IsPaused)
        {
            SoundsPaused = false;
        }
    }

    public void PauseSounds()
    {
        SoundsPaused = true;
    }

    public bool IsLowHP()
    {
        return Singleton.Player.HP < LOW_HP;
    }

    public void OnUseMedKit()
    {
        Debug.Log("PlayerController: medkit used, HP " + Singleton.Player.HP);
    }

    public Transform GetHeadTransform()
    {
        return _head;
    }

    /// <summary>
    /// Throws a grenade of the player's current kind forward from the head and uses one up; its
    /// fuse runs from now. With none of that kind left, nothing is thrown (null).
    /// </summary>
    public HandGrenade ThrowGrenade()
    {
        if (Singleton.Player.GetCurrentGrenadesCount() <= 0)
        {
            return null;
        }
        GrenadeType type = Singleton.Player.CurrentGrenade;
        HandGrenade grenade;
        if (type.Type == GrenadesPool.GrenadeType.Flashbang.ToString())
        {
            grenade = new FlashbangGrenade(type);
        }
        else
        {
            grenade = new FragGrenade(type);
        }
        grenade.Load();
        grenade.BindTo(_head);
        grenade.Throw(_head);
        Singleton.Player.GrenadeUsed();
        return grenade;
    }
}
