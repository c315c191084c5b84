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
        private Executor _current;

        public UnitMind(Unit unit)
        {
            _unit = unit;
        }

        public Unit GetUnit()
        {
            return _unit;
        }

        /// <summary>
        /// Replaces the running executor with this one and starts it.
        /// </summary>
        public void Run(Executor executor)
        {
            _current = executor;
            Debug.Log("Unit " + _unit.name + " runs " + executor.GetName());
            executor.OnStart();
        }

        public void OnAnimationComplete(bool isReverse, string animName)
        {
            if (_current != null)
            {
                _current.OnAnimationComplete(isReverse, animName);
            }
        }

        internal void OnExecutorFinished(Executor executor, ExecutorResult result)
        {
            _current = null;
            Debug.Log("Unit " + _unit.name + ": " + executor.GetName() + " finished with " + result);
            if (result == ExecutorResult.PeaceTimeEnded)
            {
                World.PeaceTime = false;
            }
        }
    }
}
