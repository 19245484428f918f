/*
 * Answers yes/no status questions about one machine on behalf of one job. Power, maintenance,
 * managed and hardware checks read the machine's status fields fresh on each access. Reservation
 * instead asks the lock manager once per instance and stores the answer in two private fields.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    internal abstract class MachineStatusChecker
    {
        /// <summary>
        /// Passed with the machine identifier to the lock check, so a reservation is judged for
        /// this job.
        /// </summary>
        private string jobId;
        public Model.Machine Machine { get { return this.machine; } }
        private Model.Machine machine;
        private bool reserveChecked;
        private bool isReserved;

        public MachineStatusChecker(Model.Machine machine, string jobId)
        {
            this.machine = machine;
            this.jobId = jobId;
        }

        /// <summary>電源が入っているか</summary>
        public bool IsActive
        {
            get
            {
                return (PowerStatus.Up == machine.PowerStatus);
            }
        }

        /// <summary>メンテナンスモードか</summary>
        public bool IsMaintenance
        {
            get
            {
                return Machine.MaintenanceStatus == MaintenanceStatus.On;
            }
        }

        /// <summary>メンテナンスモードでないか</summary>
        public bool IsNotMaintenance
        {
            get
            {
                return !IsMaintenance;
            }
        }

        /// <summary>管理対象か</summary>
        public bool IsManaged
        {
            get
            {
                return Machine.ManagedStatus == ManagedStatus.OK;
            }
        }

        /// <summary>予約しているか</summary>
        public bool IsReserved
        {
            get
            {
                // The lock check runs only on the first read, so later reads return the stored
                // answer even if the lock state changes meanwhile.
                if (! reserveChecked)
                {
                    ActionSequence.ASLockManager.LockReturn r
                        = ActionSequence.ASLockManager.GetInstance().LockCheck(jobId, machine.Identifier);
                    // Any result other than Done counts as reserved.
                    isReserved = (r == ActionSequence.ASLockManager.LockReturn.Done) ? false : true;
                    reserveChecked = true;
                }

                return isReserved;
            }
        }

        /// <summary>予約してないか</summary>
        public bool IsNotReserved
        {
            get
            {
                return ! IsReserved;
            }
        }

        /// <summary>HW故障であるか</summary>
        public bool IsInvalidHardwareState
        {
            get
            {
                // Both Fail and Error count as a hardware fault.
                return Machine.HardwareStatus == HardwareStatus.Fail
                    || Machine.HardwareStatus == HardwareStatus.Error;
            }
        }
    }
}
