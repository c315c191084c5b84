/*
 * Parses one scripted sequence from XML: its name, its wave, the unit's attributes, the spawn node
 * name and a list of tasks linked by name into a chain. Start points the current task at the first
 * task in document order, and NextTask follows the Next links until it reaches a task without one,
 * where the current task becomes null. Spawn and target names are resolved to navigation nodes,
 * with two keywords for random spawn nodes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ScriptSequence
{
    /// <summary>
    /// One step of a sequence. Type, Target and Value keep the raw attribute strings for the code
    /// that runs the step.
    /// </summary>
    public class Task
    {
        public string Name;
        public string Type;
        public string Target;
        public string Value;

        /// <summary>
        /// NextTaskName comes from the XML; Next stays null until LinkTasks resolves it.
        /// </summary>
        public string NextTaskName;
        public Task Next;

        public static Task FromXmlNode(XmlNode root)
        {
            Task result = new Task();

            result.Name = XmlHelper.GetStringAttribute(root, "name");
            result.Type = XmlHelper.GetStringAttribute(root, "type");

            // Target and Value are optional and stay null when their attribute is missing.
            XmlAttribute attr = root.Attributes["target"];
            result.Target = attr != null ? attr.Value : null;

            attr = root.Attributes["value"];
            result.Value = attr != null ? attr.Value : null;

            attr = root.Attributes["next"];
            if(null != attr)
            {
                result.NextTaskName = attr.Value;
            }

            return result;
        }

        /// <summary>
        /// Every target, including null, is looked up as a navigation node name.
        /// </summary>
        public NavigationNode GetTargetNode()
        {
            NavigationNode node = null;
            switch(Target)
            {
                default:
                    node = World.NavNodeManager.NodeByName(Target);
                    break;
            }
            
            return node;
        }
        
        /// <summary>
        /// For the "current node" target, the base angle is the unsigned angle, 0 to 180 degrees,
        /// between the unit's forward and the current node's forward; other targets start at 0.
        /// Value is added as degrees parsed with the invariant culture, then corrected. Example:
        /// base 30 and Value "-45" give -15 before CorrectAngle.
        /// </summary>
        public float GetRotationAngle(Unit unit)
        {
            float angle = 0f;
            
            switch(Target)
            {
            case "current node":
                
                Vector3 dir = unit.GetNavi().CurrentNode.transform.forward;
                Vector3 unitDir = unit.transform.forward;
                
                angle = Vector3.Angle(unitDir, dir);
                break;

            default:
                break;
            }

            if(null != Value)
            {
                angle = angle + float.Parse(Value, System.Globalization.CultureInfo.InvariantCulture);
                angle = AngleController.CorrectAngle(angle);
            }
            
            return angle;
        }
    }

    public string Name;
    public int Wave;

    public string UnitTypeName;
    public string UnitName;
    public bool Invulnerable;
    public bool Brave;

    private List<Task> _tasks = new List<Task>();
    private Task _currentTask;

    private ScriptSequence(XmlNode root)
    {
        XmlAttribute attr = root.Attributes["name"];
        Name = attr != null ? attr.Value : null;

        attr = root.Attributes["wave"];
        // A missing wave gives -1, and the manager's wave count, which starts at 1, never reaches
        // it.
        Wave = attr != null ? int.Parse(attr.Value) : -1;

        ParseUnit(root["unit"]);

        XmlNode spawnNode = root["spawn"];
        SpawnNodeName = XmlHelper.GetStringAttribute(spawnNode, "node");

        XmlNodeList nodes = root.SelectNodes("task");
        foreach(XmlNode node in nodes)
        {
            _tasks.Add(Task.FromXmlNode(node));
        }

        LinkTasks();
    }

    public int TaskCount
    {
        get
        {
            return _tasks.Count;
        }
    }

    public Task CurrentTask
    {
        get
        {
            return _currentTask;
        }
    }

    /// <summary>
    /// Requires at least one task.
    /// </summary>
    public void Start()
    {
        _currentTask = _tasks[0];
    }

    /// <summary>
    /// Valid only after Start; once the chain ends, CurrentTask becomes null.
    /// </summary>
    public void NextTask()
    {
        _currentTask = _currentTask.Next;
    }

    public string SpawnNodeName
    {
        get;
        private set;
    }

    public NavigationNode GetSpawnNode()
    {
        NavigationNode node = null;
        switch(SpawnNodeName)
        {
            // "random stealth" and "random attack" pick spawn nodes through the node manager, and
            // any other value is looked up as a node name.
            case "random stealth":
                node = World.NavNodeManager.GetRandomStealthSpawnNodeGround(false);
                break;

            case "random attack":
                node = World.NavNodeManager.GetAttackSpawnNodeLoop();
                break;

            default:
                node = World.NavNodeManager.NodeByName(SpawnNodeName); 
                break;
        }

        return node;
    }

    public static ScriptSequence FromXmlNode(XmlNode root)
    {
        return new ScriptSequence(root);
    }

    void ParseUnit(XmlNode unitNode)
    {
        UnitTypeName = XmlHelper.GetStringAttribute(unitNode, "type");
        XmlAttribute attr = unitNode.Attributes["name"];
        UnitName = attr != null ? attr.Value : null;

        attr = unitNode.Attributes["invulnerable"];
        // Only the exact value "yes" sets the flag; absent or other values leave it false.
        Invulnerable = attr != null && attr.Value.Equals("yes");

        attr = unitNode.Attributes["brave"];
        Brave = attr != null && attr.Value.Equals("yes");
    }

    void LinkTasks()
    {
        if(_tasks.Count <= 0)
        {
            return;
        }

        // Each task with a next name links to the first other task with that name in document
        // order, and never to itself. Example: A with next B, then B, then C with next A gives
        // A.Next = B, C.Next = A, and B.Next = null.
        foreach (var task in _tasks)
        {
            if (null == task.NextTaskName)
            {
                continue;
            }

            List<Task> nextTasks = _tasks.FindAll(t => t != task && t.Name.Equals(task.NextTaskName));
            task.Next = nextTasks[0];
        }
    }
}
