/*
 * Supplies the checks that watchers poll. The two SubWatcherHelper types tell HyperVSuperWatcher
 * which WMI query kind to use, take the raw property value it writes through Result, and compare
 * it in Check. HostPowerStateWatcherHelper queries the host scope again on every Check.
 * WMIAsyncHelper records the outcome of an asynchronous WMI call, so a watcher can wait until its
 * Done handler has run.
 */
using System.Management;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.HyperV;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal class HeartbeatWatcherHelper : SubWatcherHelper
    {
        /// <summary>
        /// Holds the OperationalStatus array last written through Result; it is null until the
        /// super watcher finds the heartbeat instance.
        /// </summary>
        ushort[] OperationalStatus;

        internal HeartbeatWatcherHelper(HyperVVM vm) : base( vm ) { }

        public override QueryClassIndex QueryClass
        {
            get
            {
                return QueryClassIndex.Heartbeat;
            }
        }

        public override object Result
        {
            set
            {
                // The cast expects the WMI value to be a ushort array. This override defines only
                // the setter, so the value is read only by Check.
                OperationalStatus = (ushort[])value;
            }
        }

        public override bool Check()
        {
            // Only the first status entry is judged. Any other value, an empty array or no data
            // makes Check return false.
            if (OperationalStatus != null && OperationalStatus.Length > 0)
            {
                var status = OperationalStatus[0];
                // OK
                if (status == 2)
                {
                    Logger.Trace.Log("Heartbeat OK: {0}", ElementName);
                    return true;
                }
            }
            else
            {
                Logger.Trace.Log("No Heartbeat Data found: {0}", ElementName);
            }
            return false;
        }
    }

    internal class VMPowerStateWatcherHelper : SubWatcherHelper
    {
        /// <summary>
        /// Holds the last EnabledState written by the super watcher. Before any result arrives it
        /// is 0, so Check compares 0 with the target.
        /// </summary>
        ushort status = 0;
        ushort targetStatus;

        internal VMPowerStateWatcherHelper(HyperVVM vm, ushort targetStatus) : base( vm )
        {
            this.targetStatus = targetStatus;
        }

        public override QueryClassIndex QueryClass
        {
            get
            {
                return QueryClassIndex.ComputerSystem;
            }
        }

        public override object Result
        {
            set
            {
                this.status = (ushort)value;
            }
        }

        public override bool Check()
        {
            // Check succeeds only on an exact match with the target given at construction.
            if (this.status == this.targetStatus)
            {
                Logger.Trace.Log("Status OK: {0}({1})", this.status, this.ElementName);
                return true;
            }
            return false;
        }
    }

    internal class HostPowerStateWatcherHelper : IWatcherHelper
    {
        HyperVScope scope;
        PowerStatus targetStatus;
        System.DateTime oldBootTime;

        /// <summary>
        /// A default DateTime for oldBootTime means no earlier boot time was given. Any other value
        /// makes an On check go through AnalyzedPowerStatus with that time.
        /// </summary>
        internal HostPowerStateWatcherHelper(HyperVScope scope, PowerStatus targetStatus, System.DateTime oldBootTime = new System.DateTime())
        {
            this.scope = scope;
            this.targetStatus = targetStatus;
            this.oldBootTime = oldBootTime;
        }

        public bool Check()
        {
            //PXE直後かどうかでチェック方法を変える
            PowerStatus status = 0;
            if (PowerStatus.On.Equals(targetStatus))
            {
                if (!(oldBootTime.Equals(new System.DateTime())))
                {
                    status = scope.AnalyzedPowerStatus(oldBootTime);
                }
                else
                {
                    status = scope.GetPowerStatus();
                }
            }else status = scope.GetPowerStatus();
            Logger.Trace.Log("Status: {0}", status);

            // Targets other than On always use GetPowerStatus. Check is true only when the status
            // read equals the target.
            if (status == targetStatus)
                return true;

            return false;
        }
    }

    internal class WMIAsyncHelper : IWatcherHelper
    {
        private bool isCompleted = false;
        private ManagementBaseObject returnObj = null;
        private ManagementStatus status;
        private ManagementOperationObserver observer;

        internal bool IsCompleted
        {
            get { return isCompleted; }
        }

        /// <summary>
        /// Becomes true only after Done has run; NewObject alone does not complete it.
        /// </summary>
        public bool Check()
        {
            return this.isCompleted;
        }

        internal ManagementBaseObject ReturnObjectObject
        {
            get { return this.returnObj; }
        }

        internal ManagementStatus Status
        {
            get { return this.status; }
        }

        internal ManagementOperationObserver Observer
        {
            get { return this.observer; }
        }

        internal WMIAsyncHelper(ManagementOperationObserver observer)
        {
            this.observer = observer;
        }

        /// <summary>
        /// Only the last object delivered is kept; an earlier one is overwritten.
        /// </summary>
        internal void NewObject(object sender, ObjectReadyEventArgs args)
        {
            this.returnObj = args.NewObject;
        }

        /// <summary>
        /// Status is set together with the completion flag, so it is meaningful only once Check
        /// returns true.
        /// </summary>
        internal void Done(object sender, CompletedEventArgs args)
        {
            this.isCompleted = true;
            this.status = args.Status;
        }
    }
}
