/*
 * Starts a job that exports a virtual machine, either to a local folder or through a remote
 * file-download sequence. The constructor picks a strategy object depending on whether a download
 * ticket was given. ValidateParameter runs the base checks and then the strategy's, turning any
 * failure into an ArgumentException. GetActionOrder reads the machine in a transaction and lets
 * the strategy build the ordered actions, and GetResult returns the job ID after rethrowing the
 * first action's exception in synchronous mode.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    internal class ExportVirtualMachine : JobOperation<string>
    {
        /// <summary>
        /// Gets the authority.
        /// </summary>
        /// <value>The authority.</value>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// Gets a value indicating whether to check role permission.
        /// </summary>
        /// <value>
        /// <c>true</c> if [check role permission]; otherwise, <c>false</c>.
        /// </value>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the target resource id.
        /// </summary>
        /// <value>
        /// The target resource id.
        /// </value>
        protected override List<Guid> TargetResourceIdList
        {
            // Builds a new one-item list on every read, relying on the constructor having stored a
            // Guid under the machineId key.
            get
            {
                List<Guid> targetResourceIdList = new List<Guid>();
                targetResourceIdList.Add((Guid)this.ParameterList["machineId"]);
                return targetResourceIdList;
            }
        }

        /// <summary>
        /// Gets the target type.
        /// </summary>
        /// <value>
        /// The target type.
        /// </value>
        protected override ElementType TargetResourceType
        {
            get { return ElementType.Machine; }
        }

        /// <summary>
        /// Strategy chosen once in the constructor; its machine ID, format type and folder drive
        /// validation, logging and action building.
        /// </summary>
        private ExportVirtualMachineMethod method;

        /// <summary>
        /// Initializes a new instance of the ExportVirtualMachine class.
        /// </summary>
        /// <param name="machineId">Vitual Machine Identifier</param>
        /// <param name="type">export file type</param>
        public ExportVirtualMachine(Guid machineId, FileExtensionType type, string folderFullPath, string fileDownloadTicket)
            : base()
        {
            this.ParameterList["machineId"] = machineId;
            this.ParameterList["type"] = type;
            // A null, empty or whitespace-only ticket selects the local export, while any other
            // text, for example "abc", selects the remote download sequence.
            if (string.IsNullOrWhiteSpace(fileDownloadTicket))
            {
                method = new ExportVirtualMachinLocal(machineId, type, folderFullPath);
            }
            else
            {
                method = new ExportVirtualMachineRemote(machineId, type, folderFullPath, fileDownloadTicket);
            }
        }

        /// <summary>
        /// Sealed, so derived classes cannot skip the strategy check. Only the strategy exception's
        /// message is inserted into the localized ArgumentException text; it is not attached as an
        /// inner exception.
        /// </summary>
        protected sealed override void ValidateParameter()
        {
            base.ValidateParameter();
            try
            {
                method.ValidateParameter();
            }
            catch (Exception e)
            {
                throw new ArgumentException(
                    string.Format(
                    GetLocalizedMessage(ArgumentExceptionResourceKey),
                    e.Message));
            }
        }

        /// <summary>
        /// Gets the action order.
        /// </summary>
        /// <returns></returns>
        protected override ActionOrder[] GetActionOrder()
        {
            Logger.DebugLogging(DLevel.TRACE, "vm name                     : " + method.MachineId);
            Logger.DebugLogging(DLevel.TRACE, "folder path                 : " + method.FolderFullPath);

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Machine dao = tran.GetDao<Dao.Machine>();
                // The machine is read in the same transaction and handed to the strategy exactly
                // as the DAO returns it.
                return method.GetActionOrder(dao.Read(method.MachineId));
            }
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <returns>Job Id</returns>
        protected override string GetResult(Core.Job job)
        {
            // シンクロのときだけ確認
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                // Only the first action frame's exception is rethrown; later frames are not
                // inspected, and asynchronous calls return the job ID without looking at any
                // frame.
                Exception e = job.GetActionFrame()[0].HappenedException;
                if (e != null) { throw e; }
            }

            Logger.DebugLogging(DLevel.TRACE, "JobId : " + job.JobId);
            return job.JobId;
        }

        /// <summary>
        /// Common state for both export paths; subclasses decide how validation works and which
        /// actions the job runs for the machine read in GetActionOrder.
        /// </summary>
        internal abstract class ExportVirtualMachineMethod
        {
            public Guid MachineId { get; set; }
            public FileExtensionType Type { get; set; }
            public string FolderFullPath { get; set; }

            public ExportVirtualMachineMethod(Guid machineId, FileExtensionType type, string folderFullPath)
            {
                this.MachineId = machineId;
                this.Type = type;
                this.FolderFullPath = folderFullPath;
            }

            public abstract void ValidateParameter();
            public abstract ActionOrder[] GetActionOrder(Machine vm);
        }

        internal class ExportVirtualMachinLocal : ExportVirtualMachineMethod
        {
            public ExportVirtualMachinLocal(Guid machineId, FileExtensionType type, string folderFullPath)
                : base(machineId, type, folderFullPath)
            {

            }

            /// <summary>
            /// The local export requires a non-blank target folder.
            /// </summary>
            public override void ValidateParameter()
            {
                if (string.IsNullOrWhiteSpace(this.FolderFullPath)) { throw new ArgumentNullException(FolderFullPath); }
            }

            public override ActionOrder[] GetActionOrder(Machine vm)
            {
                var orders = new List<ActionOrder>();

                // Export
                {
                    // Empty agent ID, order number 0 and a null ticket make the local export a
                    // single action, writing the machine in the chosen format into the folder
                    // given by DirectoryContents.
                    Guid agentId = Guid.Empty;
                    int orderNo = 0;
                    Machine machine = vm;
                    // Maps the requested file extension type to the virtual machine format used
                    // for export.
                    VirtualMachineFormat format = VirtualMachineFormatUtility.Get(Type);
                    DirectoryContents directoryContents = new DirectoryContents();
                    directoryContents.BaseFullPath = FolderFullPath;

                    ActionOrder order = ActionOrder.ExportMachineOrder(agentId, orderNo, null,
                        machine, format, directoryContents);

                    orders.Add(order);
                }
                return orders.ToArray();
            }

        }

        /// <summary>
        /// The remote export performs no extra validation and builds four chained actions that
        /// share the download ticket.
        /// </summary>
        internal class ExportVirtualMachineRemote : ExportVirtualMachineMethod
        {
            public string FileDownloadTicket { get; set; }

            public ExportVirtualMachineRemote(Guid machineId, FileExtensionType type, string folderFullPath, string fileDownloadTicket)
                : base(machineId, type, folderFullPath)
            {
                FileDownloadTicket = fileDownloadTicket;
            }

            public override void ValidateParameter()
            {
            
            }

            public override ActionOrder[] GetActionOrder(Machine vm)
            {
                ActionOrder order = null;
                var orders = new List<ActionOrder>();

                // Order 0 requests the download for the ticket with the target folder; no
                // condition is set on it here, unlike the three orders that follow.
                order = ActionOrder.RequestDownloadFileOrder(Guid.Empty, 0, FileDownloadTicket,
                    new DirectoryContents { BaseFullPath = FolderFullPath });
                orders.Add(order);

                // Orders 1 to 3 each carry a ConditionLabel equal to the previous order's number
                // as a string. Export (1) follows order 0 on Normal and download (2) follows order
                // 1 on Normal, while cleanup (3) is tied to order 2 on Failure.
                order = ActionOrder.ExportMachineOrder(Guid.Empty, 1, FileDownloadTicket,
                    vm, VirtualMachineFormatUtility.Get(Type), null);
                order.Condition = PolicyActionCondition.Normal.ToString();
                order.ConditionLabel = "0";
                orders.Add(order);

                order = ActionOrder.DownloadFileOrder(Guid.Empty, 2, FileDownloadTicket, Type, null);
                order.Condition = PolicyActionCondition.Normal.ToString();
                order.ConditionLabel = "1";
                orders.Add(order);

                order = ActionOrder.CleanupTransferFileOrder(Guid.Empty, 3, FileDownloadTicket);
                order.Condition = PolicyActionCondition.Failure.ToString();
                order.ConditionLabel = "2";
                orders.Add(order);

                return orders.ToArray();
            }

        }
    }
}
