using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gameplay world. Its parts are reached through statics that work without a running mission:
/// the World object, the player controller and the grenade pool are found in the scene or made on
/// first use, so a fresh scene gets fresh ones.
/// </summary>
public class World : MonoBehaviour
{
    private static World _instance;
    private static PlayerController _playerController;
    private static readonly List<Challenge> _challengesCompletedInGameplay = new List<Challenge>();

    private readonly EnemiesManager _enemiesManager = new EnemiesManager();
    private readonly Explosions _explosions = new Explosions();
    private readonly NavNodeManager _navNodeManager = new NavNodeManager();
    private GrenadesPool _grenades;

    public static bool IsPaused { get; set; }

    /// <summary>
    /// True until the first explosion or alert of the gameplay.
    /// </summary>
    public static bool PeaceTime { get; set; } = true;

    public static World Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Object.FindObjectOfType(typeof(World)) as World;
                if (_instance == null)
                {
                    _instance = new GameObject("World").AddComponent<World>();
                }
            }
            return _instance;
        }
    }

    public static PlayerController PlayerController
    {
        get
        {
            if (_playerController == null)
            {
                _playerController = Object.FindObjectOfType(typeof(PlayerController)) as PlayerController;
                if (_playerController == null)
                {
                    _playerController = new GameObject("PlayerController").AddComponent<PlayerController>();
                }
            }
            return _playerController;
        }
    }

    public static EnemiesManager EnemiesManager
    {
        get { return Instance._enemiesManager; }
    }

    public static Explosions Explosions
    {
        get { return Instance._explosions; }
    }

    public static NavNodeManager NavNodeManager
    {
        get { return Instance._navNodeManager; }
    }

    public static GrenadesPool Grenades
    {
        get
        {
            World world = Instance;
            if (world._grenades == null)
            {
                world._grenades = GrenadesPool.Create();
            }
            return world._grenades;
        }
    }

    /// <summary>
    /// The challenges completed during the last gameplay; whoever completes one adds it here, and
    /// a gameplay's start empties it.
    /// </summary>
    public static List<Challenge> GetChallengesCompletedInGameplay()
    {
        return _challengesCompletedInGameplay;
    }

    public void PlayerWasHitSomethingWithKnife(Unit target, HitParams hitParams)
    {
        target.OnHit(hitParams);
        Debug.Log("Knife hit " + target.name + (target.IsNeutralized() ? ", neutralized" : ""));
    }
}
