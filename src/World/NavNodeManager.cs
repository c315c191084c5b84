using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the active NavigationNodes of the scene by name and picks spawn nodes among them.
/// </summary>
public class NavNodeManager
{
    private int _attackSpawnIndex;

    public NavigationNode NodeByName(string name)
    {
        foreach (NavigationNode node in Object.FindObjectsOfType(typeof(NavigationNode)))
        {
            if (node.name == name)
            {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// A random stealth ground spawn node, or null when there is none. The flag is not read: its
    /// only caller passes false.
    /// </summary>
    public NavigationNode GetRandomStealthSpawnNodeGround(bool onlyFree)
    {
        List<NavigationNode> nodes = new List<NavigationNode>();
        foreach (NavigationNode node in Object.FindObjectsOfType(typeof(NavigationNode)))
        {
            if (node.StealthSpawnGround)
            {
                nodes.Add(node);
            }
        }
        if (nodes.Count == 0)
        {
            return null;
        }
        int index = (int)Random.Range(0f, nodes.Count);
        return nodes[index < nodes.Count ? index : nodes.Count - 1];
    }

    /// <summary>
    /// The attack spawn nodes in turn, starting over after the last. Null when there is none.
    /// </summary>
    public NavigationNode GetAttackSpawnNodeLoop()
    {
        List<NavigationNode> nodes = new List<NavigationNode>();
        foreach (NavigationNode node in Object.FindObjectsOfType(typeof(NavigationNode)))
        {
            if (node.AttackSpawn)
            {
                nodes.Add(node);
            }
        }
        if (nodes.Count == 0)
        {
            return null;
        }
        NavigationNode next = nodes[_attackSpawnIndex % nodes.Count];
        _attackSpawnIndex = (_attackSpawnIndex + 1) % nodes.Count;
        return next;
    }
}
