using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;
using DataAccess = ZenvoNor.DataAccess;
using Cmdb = ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Failover Move the VM machine from a VM server to the other VM server.
    /// </summary>
    internal class FailoverVMServer : JobOperation<string>
    {
        /// <summary>
        /// To store the source VM server id
        /// </summary>
        private const string keySourceMachineId = "sourceVMServerIdentifier";

        /// <summary>
        /// To store the target VM server id
        /// </summary>
        private Guid targetMachineId;

        /// <summary>
        /// Whether to migration
        /// </summary>
        private bool doMigration;

        /// <summary>
        /// Whether to move 
        /// </summary>
        private bool doMove;
        /// <summary>
        /// Whether to failover
        /// </summary>
        private bool doFailover;

        /// <summary>
        /// Whether need to move all the VM Machines.
        /// </summary>
        private bool moveAll;

        /// <summary>
        /// MigrationWithSuspend
        /// </summary>
        private bool migrationWithSuspend;

        /// <summary>
        /// MoveWithShutdown
        /// </summary>
        private bool moveWithShutdown;

        /// <summary>
        /// DependentReboot
        /// </summary>
        private bool dependentReboot;

        /// <summary>
        /// The authority of API.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FailoverVMServer"/> class.
        /// </summary>
        /// <param name="sourceMachineId">The source VM server ID.</param>
        /// <param name="targetMachineId">The target VM server ID.</param>
        /// <param name="doMigration">The  doMigration.</param>
        /// <param name="doMove">The  doMove.</param>
        /// <param name="doFailover">The  doFailover.</param>
        /// <param name="moveAll">Whether need to move all the VM Machine.</param>
        public FailoverVMServer(
            Guid sourceMachineId, Guid targetMachineId,
            bool doMigration, bool doMove, bool doFailover, bool moveAll,
            bool isMigrationWithSuspend, bool isMoveWithShutdown, bool dependentReboot)
        {
            ParameterList[keySourceMachineId] = sourceMachineId;
            // An empty GUID here means no target server; GetActionOrder then passes null as the
            // target.
            this.targetMachineId = targetMachineId;
            this.doMigration = doMigration;
            this.doMove = doMove;
            this.doFailover = doFailover;
            this.moveAll = moveAll;
            this.migrationWithSuspend = isMigrationWithSuspend;
            this.moveWithShutdown = isMoveWithShutdown;
            this.dependentReboot = dependentReboot;
        }

        /// <summary>
        /// Gets the Move method with "/" separated.
        /// </summary>
        private string MoveMethods
        {
            get
            {
                // Joins the enabled methods in a fixed order, e.g. migration with suspend plus
                // failover gives "Quick Migration/Failover"; nothing enabled gives an empty
                // string.
                List<string> values = new List<string>();
                if (this.doMigration)
                {
                    values.Add(this.migrationWithSuspend ? "Quick Migration" : "Migration");
                }

                if (this.doMove)
                {
                    values.Add(this.moveWithShutdown ? "Move" : "Storage Migration");
                }

                if (this.doFailover)
                {
                    values.Add("Failover");
                }

                return string.Join("/", values);

            }
        }


        /// <summary>
        /// Validates the parameter.
        /// </summary>
        protected override void ValidateParameter()
        {
            Guid SourceMachineId = (Guid)ParameterList[keySourceMachineId];

            Logger.DebugLogging(DLevel.ProgramFlow, "Source VMServer Identifier      : " + SourceMachineId);
            Logger.DebugLogging(DLevel.ProgramFlow, "Destination VMServer Identifier : " + this.targetMachineId);
            Logger.DebugLogging(DLevel.ProgramFlow, "Move Methods                    : " + this.MoveMethods);
            Logger.DebugLogging(DLevel.ProgramFlow, "Move All                        : " + this.moveAll);
            Logger.DebugLogging(DLevel.ProgramFlow, "Dependent Reboot                : " + this.dependentReboot);

            base.ValidateParameter();
        }

        private void ValidateVMServer(global::ZenvoNor.Model.Machine vmServer)
        {
            // A null server is the only case that fails.
            if (vmServer != null)
            {
                return;
            }

            throw new ArgumentException(
                string.Format(Culture,
                    Resource.ArgumentExceptionMessageVMServerNotFound));
        }


        /// <summary>
        /// Gets the action order for job execution.
        /// </summary>
        /// <returns>ActionOrder array.</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            Guid sourceMachineId = (Guid)ParameterList[keySourceMachineId];
            // A missing source server always fails, whereas the target is checked only when one is
            // given.
            Model.Machine sourceVMServer = DataAccess.Machine.Read(sourceMachineId);
            this.ValidateVMServer(sourceVMServer);

            Model.Machine targetVMServer = null;
            if (this.targetMachineId != Guid.Empty)
            {
                targetVMServer = DataAccess.Machine.Read(this.targetMachineId);
                this.ValidateVMServer(targetVMServer);
            }
            logParameter = string.Format(CultureInfo.CurrentCulture,
                "SourceVMServer is {0}, DestinationVMServer is {1}, Migrate is {2}, Move is {3}, Failover is {4}, MoveALL is {5}, DependentReboot is {6}",
                sourceVMServer.Name, targetVMServer == null ? "" : targetVMServer.Name, doMigration, doMove, doFailover, this.moveAll, this.dependentReboot);

            Logger.DebugLogging(DLevel.ProgramFlow,
                string.Format(Culture,
                    "ActionOrder.FailOverVMServer: {0}",
                    logParameter));

            // The two false arguments and the "1"/"0" encoding of dependentReboot are fixed by
            // this job; the order number is always 0.
            ActionOrder actionOrder = ActionOrder.FailoverVMServerOrder(Guid.Empty, 0, sourceVMServer, targetVMServer, this.doMigration, this.doMove, this.doFailover, false, this.moveAll, this.migrationWithSuspend, this.moveWithShutdown, false, this.dependentReboot ? "1" : "0");

            return new ActionOrder[] { actionOrder };
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <returns>Job ID.</returns>
        protected override string GetResult(Job job)
        {
            // Returns the job ID without surfacing any action exception, even for synchronous
            // calls.
            return job.JobId;
        }
    }

}
