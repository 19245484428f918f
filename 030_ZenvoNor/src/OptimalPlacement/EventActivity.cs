/*
 * Wraps a one-shot notification as an activity. Execute returns cancel if cancellation was
 * requested; otherwise it runs the subclass's SendEvent once and reports success. ScaleoutActivity
 * supplies a SendEvent that records an info message and raises a scale-out for its server group.
 */
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    public abstract class EventActivity : Activity
    {
        private string label = "event";
        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        public override string NickName
        {
            get { return this.Label; }
        }

        /// <summary>
        /// Sealed, so subclasses change only SendEvent; an exception from it is logged and rethrown
        /// rather than turned into ActivityResult.failure.
        /// </summary>
        public sealed override ActivityResult Execute()
        {
            if (CancelFlag) return ActivityResult.cancel;
            try
            {
                SendEvent();
            }
            catch
            {
                EngineLogger.Trace1.Log("failed to send event.");
                throw;
            }
            return ActivityResult.success;
        }

        virtual protected void SendEvent() { }
    }

    public class ScaleoutActivity : EventActivity
    {
        private ServerGroup targetGroup;

        public ScaleoutActivity(ServerGroup targetGroup)
        {
            this.targetGroup = targetGroup;
            // Example: a group named web1 gives the NickName "scaleout:web1".
            this.Label = string.Format("scaleout:{0}", targetGroup.Name);
        }

        protected override void SendEvent()
        {
            NotifyMessage(EventHistoryLevel.info,
                Resource.Loadbalance_ScaleOut,
                targetGroup.Name);
            OptimalPlacementEvent.Instance.ScaleOut(targetGroup);
        }

    }
}
