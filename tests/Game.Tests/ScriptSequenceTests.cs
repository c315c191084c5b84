/*
 * Checks how ScriptSequenceManager loads sequence XML into waves and named sequences, and how a
 * ScriptSequence walks its tasks and resolves spawn nodes. The first test uses the shipped config
 * through the shared Singleton. The second writes its own file under a temporary Assets folder and
 * points Application.dataPath there while loading. Navigation nodes are plain GameObjects made
 * with Node; in the second test they are created after loading and GetSpawnNode still finds them.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The script sequences config, its waves, sequences, tasks and spawn nodes.</summary>
public class ScriptSequenceTests : GameTest
{
    /// <summary>
    /// Creates a named navigation node placed at the given x on the ground line.
    /// </summary>
    private static NavigationNode Node(string name, float x)
    {
        NavigationNode node = new GameObject(name).AddComponent<NavigationNode>();
        node.transform.position = new Vector3(x, 0f, 0f);
        return node;
    }

    [Fact]
    public void TheShippedSequencesAreFoundByNameAndWaveWithTheirSpawnNodeAndLinkedTasks()
    {
        NavigationNode post = Node("GuardPost", 1f);
        NavigationNode door = Node("Door", 2f);
        ScriptSequenceManager manager = Singleton.SS;
        // The shipped config must hold two waves, with two sequences in wave 1 and the guard
        // sequence first among them.
        manager.LoadFromConfig("ScriptSequences");
        Assert.Equal(2, manager.WavesCount);
        Assert.Equal(2, manager.SequencesByWave(1).Count);

        ScriptSequence guard = manager.SequenceByName("guard");
        Assert.Same(guard, manager.SequencesByWave(1)[0]);
        Assert.True(guard.Brave);
        Assert.False(guard.Invulnerable);
        Assert.Same(post, guard.GetSpawnNode());

        Unit unit = new GameObject("Guard").AddComponent<Unit>();
        unit.transform.position = post.transform.position;
        // The unit is placed on and routed to the guard post before the turn is measured. With the
        // unit yawed 30 degrees, the first task must report 120.
        unit.GetNavi().MoveTo(post);
        Run(1);
        unit.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        guard.Start();
        Assert.Equal(120f, guard.CurrentTask.GetRotationAngle(unit), 3);
        // The first task leads to a walk task aimed at the Door node, and after it the sequence
        // has no current task.
        guard.NextTask();
        Assert.Equal("walk", guard.CurrentTask.Name);
        Assert.Same(door, guard.CurrentTask.GetTargetNode());
        guard.NextTask();
        Assert.Null(guard.CurrentTask);
    }

    [Fact]
    public void WavesCountUpToTheFirstGapTasksLinkToAnotherOfTheNameAndSpawnRulesPickTheirNodes()
    {
        string assets = Path.Combine(Application.temporaryCachePath, "Assets");
        Directory.CreateDirectory(Path.Combine(assets, "Configs/XML"));
        // Waves 1, 2 and 4 plus a named sequence without a wave. Counting stops at the gap at 3,
        // so WavesCount is 2 yet wave 4 is still listed, and the waveless sequence gets -1. Both x
        // tasks share a name, so next='x' must lead to the other one.
        File.WriteAllText(Path.Combine(assets, "Configs/XML/Sequences.xml"),
            "<sequences>" +
            "<sequence wave='1'><unit type='a' brave='Yes'/><spawn node='random stealth'/><task name='x' type='t' next='x' value='200.5'/><task name='x' type='t'/></sequence>" +
            "<sequence wave='2'><unit type='a'/><spawn node='random attack'/><task name='t' type='t'/></sequence>" +
            "<sequence wave='4'><unit type='a'/><spawn node='random attack'/><task name='t' type='t'/></sequence>" +
            "<sequence name='free'><unit type='a'/><spawn node='n'/><task name='t' type='t'/></sequence>" +
            "</sequences>");
        ScriptSequenceManager manager = new GameObject("SS").AddComponent<ScriptSequenceManager>();
        string dataPath = Application.dataPath;
        // The loader resolves the config under Application.dataPath, so the path is swapped while
        // loading and restored in finally.
        Application.dataPath = assets;
        try
        {
            manager.LoadFromConfig("Sequences");
        }
        finally
        {
            Application.dataPath = dataPath;
        }
        Assert.Equal(2, manager.WavesCount);
        Assert.Equal(-1, manager.SequenceByName("free").Wave);
        Assert.Single(manager.SequencesByWave(4));

        ScriptSequence first = manager.SequencesByWave(1)[0];
        // brave='Yes' leaves Brave false, so this spelling is not taken as true.
        Assert.False(first.Brave);
        first.Start();
        ScriptSequence.Task task = first.CurrentTask;
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under de-DE, whose decimal separator is a comma, 200.5 must still read as two hundred
        // and a half. The expected -159.5 is 200.5 minus 360, the angle brought into a signed
        // range.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(-159.5f, task.GetRotationAngle(null), 3);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        first.NextTask();
        Assert.NotSame(task, first.CurrentTask);
        Assert.Equal("x", first.CurrentTask.Name);

        // The stealth rule must pick the StealthSpawnGround node. The attack rule cycles Attack1,
        // Attack2, Attack1 over the AttackSpawn nodes, skipping Open.
        Node("Open", 0f);
        NavigationNode stealth = Node("Stealth", 1f);
        stealth.StealthSpawnGround = true;
        NavigationNode attack1 = Node("Attack1", 2f);
        NavigationNode attack2 = Node("Attack2", 3f);
        attack1.AttackSpawn = attack2.AttackSpawn = true;
        Assert.Same(stealth, first.GetSpawnNode());
        ScriptSequence attack = manager.SequencesByWave(2)[0];
        Assert.Same(attack1, attack.GetSpawnNode());
        Assert.Same(attack2, attack.GetSpawnNode());
        Assert.Same(attack1, attack.GetSpawnNode());
    }
}
