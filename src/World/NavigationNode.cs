using UnityEngine;

/// <summary>
/// A point of the level's navigation, found by its object name. The flags mark the spawn nodes
/// NavNodeManager picks from (settable in prefabs, e.g. NavigationNode.AttackSpawn="true").
/// </summary>
public class NavigationNode : MonoBehaviour
{
    public bool StealthSpawnGround;
    public bool AttackSpawn;
}
