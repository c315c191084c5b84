namespace NAI
{
    /// <summary>
    /// One behaviour a unit's mind runs: the mind calls OnStart, passes it the unit's animation
    /// completions, and learns its result from Finish.
    /// </summary>
    public abstract class Executor
    {
        protected UnitMind _mind;
        protected string _activeAnimation;

        protected Executor(UnitMind mind)
        {
            _mind = mind;
        }

        public abstract void OnAnimationComplete(bool isReverse, string animName);

        public abstract void OnStart();

        public abstract string GetName();

        public void Finish(ExecutorResult result)
        {
            _mind.OnExecutorFinished(this, result);
        }
    }
}
