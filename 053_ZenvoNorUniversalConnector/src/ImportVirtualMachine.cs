using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Imports a virtual machine.
    /// </summary>
    internal class ImportVirtualMachine : JobOperation<string>
    {
        /// <summary>
        /// Base of the methods for importing an Ova/Ovf package
        /// </summary>
         internal abstract class ImportVirtualMachineMethod
         {
            public Machine Vm { get; set; }
            public Guid VmServerMachineId { get; set; }
            public MachineProfile MachineProfile { get; set; }
            public FileExtensionType Type { get; set; }
    
            public ImportVirtualMachineMethod(Machine vm,
                                              Guid vmServerMachineId,
                                              FileExtensionType type,
                                              MachineProfile machineProfile)
            {
                Vm = vm;
                VmServerMachineId = vmServerMachineId;
                Type = type;
                MachineProfile = machineProfile;
            }

            /// <summary>
            /// Validates the ImportVirtualMachine parameters
            /// </summary>
            public abstract void ValidateParameter();
            public abstract ActionOrder[] GetActionOrder(Manager vmServerManager, DiskPartition datastore);
         }

         internal class ImportVirtualMachineLocal : ImportVirtualMachineMethod
         {
            public DirectoryContents DirContents { get; set; }

             /// <summary>
             /// Constructor for import from ova/ovf that are located in management server local path
             /// </summary>
            public ImportVirtualMachineLocal(Machine vm,
                                             Guid vmServerMachineId,
                                             FileExtensionType type, 
                                             MachineProfile machineProfile,
                                             DirectoryContents dirContents)
                : base(vm, vmServerMachineId, type, machineProfile)
            {
                DirContents = dirContents;
            }
             
            /// <summary>
            /// Validates parameters for importing virtual machine.
            /// </summary>
            public override void ValidateParameter()
            {
                DirectoryContentsUtility.CheckForImport(DirContents);
            }

            /// <summary>
            /// Generates order list for importing virtual machine.
            /// </summary>
            /// <param name="vmServerManager">Manager of the VM server</param>
            /// <param name="datastore">Definition of the datastore</param>
            /// <returns>Generated order list.</returns>
            public override ActionOrder[] GetActionOrder(Manager vmServerManager,
                                                         DiskPartition datastore)
            {
                // Create FileContents Model from DirectoryContents by following OrderType 
                DirectoryContentsUtility.CreateDirectoryContents(DirContents, Type);
                
                List<ActionOrder> actionOrders = new List<ActionOrder>();
                // import order definition
                ActionOrder actionOrder = ActionOrder.ImportMachineOrder(Guid.Empty,
                                                                         0,
                                                                         null,
                                                                         Vm,
                                                                         vmServerManager,
                                                                         datastore,
                                                                         this.MachineProfile,
                                                                         DirContents);
                actionOrders.Add(actionOrder);

                return actionOrders.ToArray();
            }
         }

         internal class ImportVirtualMachineRemote : ImportVirtualMachineMethod
         {
            public FileContents[] FileContents { get; set; }
            public string FileUploadTicket { get; set; }

            public ImportVirtualMachineRemote(Machine vm,
                                              Guid vmServerMachineId,
                                              FileExtensionType type,
                                              MachineProfile machineProfile,
                                              FileContents[] fileContents,
                                              string fileUploadTicket)
                : base(vm, vmServerMachineId, type, machineProfile)
            {
                FileContents = fileContents;
                FileUploadTicket = fileUploadTicket;
            }

            /// <summary>
            /// Validates parameters for importing virtual machine.
            /// </summary>
            public override void ValidateParameter()
            {
                DirectoryContentsUtility.CheckForImport(FileContents);
            }

            /// <summary>
            /// Generates order list for importing virtual machine.
            /// Order 0 uploads the files, Order 1 imports the virtual machine,
            /// Order 2 cleans up the transferred files on abnormal end.
            /// </summary>
            /// <param name="vmServerManager">Manager of the VM server</param>
            /// <param name="datastore">Definition of the datastore</param>
            /// <returns>Generated order list.</returns>
            public override ActionOrder[] GetActionOrder(Manager vmServerManager,
                                                         DiskPartition datastore)
            {
                ActionOrder actionOrder = null;
                List<ActionOrder> actionOrders = new List<ActionOrder>();

                actionOrder = ActionOrder.UploadFileOrder(Guid.Empty,
                                                          0,
                                                          FileUploadTicket,
                                                          Type,
                                                          FileContents,
                                                          null, 
                                                          null);
                actionOrders.Add(actionOrder);

                // Generate order list for virtual machine.
                actionOrder = ActionOrder.ImportMachineOrder(Guid.Empty,
                                                             1,
                                                             FileUploadTicket,
                                                             Vm,
                                                             vmServerManager,
                                                             datastore,
                                                             MachineProfile,
                                                             null);
                // Unlike the group import, this uses the enum's default value as the condition,
                // still tied to label "0", the upload order.
                actionOrder.Condition = default(PolicyActionCondition).ToString();
                actionOrder.ConditionLabel = "0";
                actionOrders.Add(actionOrder);

                actionOrder = ActionOrder.CleanupTransferFileOrder(Guid.Empty,
                                                                   2,
                                                                   FileUploadTicket);
                // Cleanup of the uploaded files runs only when order 1, the import, ends
                // abnormally.
                actionOrder.Condition = PolicyActionCondition.SyncAbnormalEnd.ToString();
                actionOrder.ConditionLabel = "1";
                actionOrders.Add(actionOrder);

                return actionOrders.ToArray();
            }
         }

        private ImportVirtualMachineMethod method;


        protected override UserAccountType Authority
        {
            get { return UserAccountType.GlobalAdministrator | UserAccountType.SystemAdministrator; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        protected override String PrivilegeKeyword
        {
            get { return "createvirtualmachine"; }
        }

        protected override List<Guid> TargetResourceIdList
        {
            // Permission checks target the VM server machine, so the caller needs rights on that
            // machine.
            get { return new List<Guid>() { (Guid)ParameterList["vmServerMachineId"] }; }
        }

        protected override ElementType TargetResourceType
        {
            get { return ElementType.Machine; }
        }

        /// <summary>
        /// Constructs this instance and sets parameters.
        /// </summary>
        /// <param name="vm">Vm information for import</param>
        /// <param name="vmServerMachineId">Identifier of a Virtual Machine Server</param>
        /// <param name="dirContents">Directory contents for importing virtual machines. because VMware seems not to understands
        /// import by file... it's need directory contents</param>
        /// <param name="fileContents">Files definition for importing virtual machines</param>
        /// <param name="machineProfile">Machine profile for importing virtual machines</param>
        /// <param name="fileUploadTicket">Scp ticket to upload files</param>
        public ImportVirtualMachine(Machine vm,
                                    Guid vmServerMachineId,
                                    DirectoryContents dirContents,
                                    FileContents[] fileContents,
                                     FileExtensionType type,
                                    MachineProfile machineProfile,
                                    string fileUploadTicket)
        {
            ParameterList["vm"] = vm;
            ParameterList["vmServerMachineId"] = vmServerMachineId;
            ParameterList["type"] = type;

            // Copy the instance to avoid the encryption of password 
            // in UniversalConnector#Runner, that would interfere 
            // with macth check against DataSource.ImportVm() parameters
            // and action parameters regitered in Event Log table
            MachineProfile mp = new MachineProfile();
            // The profile is copied before either method gets it, so later changes to mp leave the
            // caller's instance alone. Copy is called even if machineProfile is null.
            mp.Copy(machineProfile);
            if(string.IsNullOrWhiteSpace(fileUploadTicket))
            {
                this.method = new ImportVirtualMachineLocal(vm,
                                                            vmServerMachineId,
                                                            type,
                                                            mp,
                                                            dirContents);
            }
            else
            {
                this.method = new ImportVirtualMachineRemote(vm,
                                                             vmServerMachineId,
                                                             type,
                                                             mp,
                                                             fileContents,
                                                             fileUploadTicket);
            }
        }

        /// <summary>
        /// Validates parameters for importing virtual machine.
        /// </summary>
        protected sealed override void ValidateParameter()
        {
            base.ValidateParameter();
            try
            {
                this.method.ValidateParameter();
            }
            catch (Exception exception)
            {
                throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), exception.Message));
            }

            // Input validation. The name of the custom properties must fulfill the naming rules.
            if (null != this.method.MachineProfile.CustomSettingProfile)
            {
                CustomPropertyUtility.CheckNameRegulation(this.method.MachineProfile.CustomSettingProfile.Properties);
            }
        }

        /// <summary>
        /// Generates order list for importing a virtual machine.
        /// </summary>
        /// <returns>Generated order list.</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // method.Vm is dereferenced here, so a null vm fails at order generation.
            Logger.DebugLogging(DLevel.INFO, "vm name                     : " + method.Vm.Name); 
            Logger.DebugLogging(DLevel.INFO, "VMS Machine Identifier      : " + method.VmServerMachineId); 

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Machine serverMachineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                ConfigurationManagement.Dao.Manager managerDao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();
                ConfigurationManagement.Dao.DiskPartition diskPartitionDao = transaction.GetDao<ConfigurationManagement.Dao.DiskPartition>();


                Machine serverMachine = serverMachineDao.Read(method.VmServerMachineId);
                Manager vmServerManager = managerDao.Find(serverMachine);

                DiskPartition datastore = null;
                // Without a profile no datastore is looked up and null is passed on.
                if (null != method.MachineProfile)
                {
                    // Only the first PARTITION-type storage profile names the datastore; others
                    // are ignored.
                    string datastoreName = this.method.MachineProfile.StorageProfiles
                        .Where(s => object.Equals(s.Type, StorageType.PARTITION))
                        .Select(s => s.Location)
                        .FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(datastoreName))
                    {
                        Logger.DebugLogging(DLevel.INFO, "ds name                     : " + datastoreName);
                        // The datastore is matched by name, ignoring case, among the server's
                        // partitions; no match leaves datastore null rather than failing.
                        datastore = diskPartitionDao.Enumerate(serverMachine)
                                     .Where(p => String.Compare(p.Name, datastoreName, true) == 0)
                                     .FirstOrDefault();
                    }
                }
                return this.method.GetActionOrder(vmServerManager, datastore);
            }
        }

        /// <summary>
        /// Gets the jobId as the result of OperationImportVirtualMachine.
        /// </summary>
        /// <param name="job">Job</param>
        /// <returns>Job Id of the send OperationImportVirtualMachine</returns>
        protected override string GetResult(Job job)
        {
            if (this.IsSync)
            {
                if (job.GetActionFrame().Length > 0)
                {
                    // Only the first action frame is inspected; in the remote case that is the
                    // upload order.
                    Exception exception = job.GetActionFrame()[0].HappenedException;
                    if(exception != null)
                    {
                        throw exception;
                    }
                }
            }
            
            Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
            return job.JobId;
        }
    }    
}
