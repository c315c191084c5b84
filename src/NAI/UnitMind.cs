using UnityEngine;

namespace NAI
{
    /// <summary>
    /// A unit's mind: runs one executor at a time. An executor ending with PeaceTimeEnded ends the
    /// world's peace time.
    /// </summary>
    public class UnitMind
    {
        private readonly Unit _unit;

        public UnitMind(Unit unit)
        {
            _unit = unit;
        }

        public Executor Current { get; private set; }
        public ExecutorResult? LastResult { get; private set; }

        public Unit GetUnit()
        {
            return _unit;
        }

        /// <summary>
        /// Replaces the running executor with this one and starts it.
        /// </summary>
        public void Run(Executor executor)
        {
            Current = executor;
            Debug.Log("Unit " + _unit.name + " runs " + executor.GetName());
            executor.OnStart();
        }

        public void OnAnimationComplete(bool isReverse, string animName)
        {
            if (Current != null)
            {
                Current.OnAnimationComplete(isReverse, animName);
            }
        }

        internal void OnExecutorFinished(Executor executor, ExecutorResult result)
        {
            if (executor != Current)
            {
                return;
            }
            Current = null;
            LastResult = result;
            Debug.Log("Unit " + _unit.name + ": " + executor.GetName() + " finished with " + result);
            if (result == ExecutorResult.PeaceTimeEnded)
            {
                World.PeaceTime = false;
            }
        }
    }
}
