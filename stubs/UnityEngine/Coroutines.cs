// Stand-in for the Unity engine's yield instructions; Engine runs the coroutines that yield them.
using System;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Engine resumes after this on the next Tick. Unity waits for a physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Func<bool> finished;

        internal Coroutine(Func<bool> finished)
        {
            this.finished = finished;
        }
    }
}
