/*
 * Executor that marks its unit as alerted when built, stops its navigation and plays the alert
 * animation on start, and finishes with PeaceTimeEnded once that animation completes.
 */
namespace NAI
{
    public class AlertExecutor : Executor
    {
        public AlertExecutor(UnitMind mind) : base(mind)
        {
            _mind.GetUnit().MarkAsAlerted();
        }

        public override void OnAnimationComplete(bool isReverse, string animName)
        {
            // Completion callbacks for any other animation are ignored, so only the name returned
            // by Alert() can end this executor.
            if (_activeAnimation != animName)
            {
                return;
            }

            //--- the animation is over, so safety time has come
            Finish(ExecutorResult.PeaceTimeEnded);
        }

        public override void OnStart()
        {
            _mind.GetUnit().GetNavi().Stop();
            _activeAnimation = _mind.GetUnit().GetBodyHuman().Alert();
        }

        public override string GetName()
        {
            return "AlertExecutor";
        }

    }
}
