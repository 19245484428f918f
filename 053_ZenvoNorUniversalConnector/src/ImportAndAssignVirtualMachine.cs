using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Import virtual machines and adds the imported virtual machines to a server group.
    /// </summary>
    internal class ImportAndAssignVirtualMachine : JobOperation<string>
    {
        private const string serverGroupIdKey = "serverGroupId";
        private const string serverDefinitionIdsKey = "serverDefinitionIds";
        private const string typeKey = "type";

        internal abstract class ImportVirtualMachineMethod
        {
             /// <summary>
             /// Gets or sets a definition of a virtual machine to import.
             /// </summary>
             public Machine Vm  { get; set; }
 
             /// <summary>
             /// Gets or sets a virtual machine server to which the group virtual machine is imported.
             /// </summary>
             public Guid VmServerMachineId { get; set; }
 
             /// <summary>
             /// Gets or sets a datastore to which the group virtual machine is imported.
             /// </summary>
             public Guid DatastoreId { get; set; }
 
             /// <summary>
             /// Gets or sets a resource pool to which the group virtual machine is imported.
             /// </summary>
             public Guid ResourcePoolId { get; set; }
 
             /// <summary>
             /// Gets or sets a kind of file group virtual machines
             /// </summary>
             public FileExtensionType Type { get; set; }
 
             /// <summary>
             /// Gets or sets virtual machine name specified to import virtual machines
             /// </summary>
             public string SpecifiedVmName { get; set; }
                 
             /// <summary>
             /// Gets or sets virtual machine name list defined host to import virtual machines
             /// </summary>
             public List<string> HostNameList { get; set; }

 
             public ImportVirtualMachineMethod(Machine vm,
                                               Guid vmServerMachineId,
                                               Guid datastoreId,
                                               Guid resourcePoolId,
                                               FileExtensionType type)
             {
                 Vm = vm;
                 VmServerMachineId = vmServerMachineId;
                 DatastoreId = datastoreId;
                 ResourcePoolId = resourcePoolId;
                 Type = type;
                 // An empty name is normalized to null so later checks only need IsNullOrEmpty.
                 SpecifiedVmName = Vm != null && !string.IsNullOrEmpty(Vm.Name) ? Vm.Name : null;
                 HostNameList = new List<string>();
             }
 
             /// <summary>
             /// Validates parameters for importing virtual machines.
             /// </summary>
             public virtual void ValidateParameter()
             {
                 // Input validation.
                 if (!string.IsNullOrEmpty(SpecifiedVmName))
                 {
                     // VM Name must fulfill the naming rules.
                     if (!Utility.StringChecke(Utility.StringCheckType.VMName, SpecifiedVmName))
                     {
                         // Raised whenever the name fails the VM-name check, even though the
                         // message text reports the data as too long.
                         throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, 
                                                                   Resource.ArgumentExceptionMessageDataIsTooLong, 
                                                                   SpecifiedVmName));
                     }
                 }
             }
 
             /// <summary>
             /// Checks whether the specified reference type property is null. 
             /// If it is null, an exception is thrown.
             /// </summary>
             /// <param name="property">A value of the property.</param>
             /// <param name="propertyName">A name of the property.</param>
             protected void CheckArgumentIsNull(object property, string propertyName)
             {
                 if (null == property)
                 {
                     throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                               Resource.ArgumentExceptionMessage,
                                                               propertyName));
                 }
             }
             
            /// <summary>
            /// Generates order list for importing virtual machines.
            /// </summary>
            /// <param name="hosts">Definitions of the servers which will be assigned to the server group.</param>
            /// <param name="serverGroup">A definitions of group for the importing virtual machines to belong to</param>
            /// <param name="vmServerMachine">Definitions of the VM server</param>
            /// <param name="datastore">Definitions of the datastore</param>
            /// <param name="resourcePool">Definitions of the resource pool</param>
            /// <returns>Generated order list.</returns>
             public abstract ActionOrder[] GetActionOrder(ServerDefinition[] hosts,
                                                          ServerGroup serverGroup,
                                                          Machine vmServerMachine,
                                                          DiskPartition datastore,
                                                          ResourcePoolCompound resourcePool);
        }

        internal class ImportVirtualMachineLocal : ImportVirtualMachineMethod
        {
            /// <summary>
            /// Gets or sets a directory contents
            /// </summary>
            public DirectoryContents DirContents { get; set; }
             
             public ImportVirtualMachineLocal(Machine vm,
                                              Guid vmServerMachineId,
                                              Guid datastoreId,
                                              Guid resourcePoolId,
                                              FileExtensionType type,
                                              DirectoryContents dirContents)
                 : base(vm, vmServerMachineId,datastoreId, resourcePoolId, type)
             {
                 DirContents = dirContents;
             }
             
            /// <summary>
            /// Validates parameters for importing virtual machines.
            /// </summary>
             public override void ValidateParameter()
             {
                base.ValidateParameter();
                DirectoryContentsUtility.CheckForImport(DirContents);
             }

             /// <summary>
             /// Generates order list for importing virtual machines.
             /// </summary>
             /// <param name="hosts">Definitions of the servers which will be assigned to the server group.</param>
             /// <param name="serverGroup">A definitions of group for the importing virtual machines to belong to</param>
             /// <param name="vmServerMachine">Definitions of the VM server</param>
             /// <param name="datastore">Definitions of the datastore</param>
             /// <param name="resourcePool">Definitions of the resource pool</param>
             /// <returns>Generated order list.</returns>
             public override ActionOrder[] GetActionOrder(ServerDefinition[] hosts,
                                                          ServerGroup serverGroup,
                                                          Machine vmServerMachine,
                                                          DiskPartition datastore,
                                                          ResourcePoolCompound resourcePool)
             {
                // The file model must be built from the directory before the import orders are
                // created, since every order is handed the same DirContents.
                DirectoryContentsUtility.CreateDirectoryContents(DirContents, Type);
                 
                List<ActionOrder> actionOrders = new List<ActionOrder>();
                ActionOrder actionOrder = null;
                int counter = 0;
                Machine serverMachine = null;
 
                 // Generate order list for Virtual Machine
                foreach (ServerDefinition host in hosts)
                 {
                    serverMachine = new Machine();
                    // With more than one host, the specified name is ignored so each machine takes
                    // its host's name; with exactly one host and a specified name, that name is
                    // used. An empty host list yields no orders at all.
                    serverMachine.Name = string.IsNullOrEmpty(SpecifiedVmName) || hosts.Length > 1 ? host.HostName : SpecifiedVmName;
                    // A null name here, either a host with no HostName or a null host name under
                    // multiple hosts, stops generation with an ArgumentException before any order
                    // is built.
                    CheckArgumentIsNull(serverMachine.Name, "vm.Name");
                    HostNameList.Add(serverMachine.Name);
                    // Local import needs no upload step, so orders are numbered from 0 and the
                    // ticket is null; the directory contents carry the source files instead.
                    actionOrder = ActionOrder.ImportAndMoveMasterMachineToGroupOrder(Guid.Empty,
                                                                                     counter,
                                                                                     null,
                                                                                     serverGroup,
                                                                                     serverMachine,
                                                                                     host,
                                                                                     vmServerMachine,
                                                                                     datastore,
                                                                                     resourcePool,
                                                                                     DirContents);
                    // The machine name is appended to each order's description so orders for
                    // several hosts can be told apart, for example "Import (web01)".
                    actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", serverMachine.Name);
                    actionOrders.Add(actionOrder);
                    counter++;
                 }
                return actionOrders.ToArray();
             }
        }

        internal class ImportVirtualMachineRemote : ImportVirtualMachineMethod
        {
            /// <summary>
            /// Gets or sets files groups for importing virtual machines
            /// </summary>
            public FileContents[] FileContents { get; set; }

            /// <summary>
            /// Gets or sets scp ticket for importing virtual machines
            /// </summary>
            public string FileUploadTicket { get; set; }

            public ImportVirtualMachineRemote(Machine vm,
                                              Guid vmServerMachineId,
                                              Guid datastoreId,
                                              Guid resourcePoolId,
                                              FileExtensionType type,
                                              FileContents[] fileContents,
                                              string fileUploadTicket)
                : base(vm, vmServerMachineId,datastoreId,resourcePoolId, type)
            {
                FileContents = fileContents;
                FileUploadTicket = fileUploadTicket;
            }

            /// <summary>
            /// Validates parameters for importing virtual machines.
            /// </summary>
            public override void ValidateParameter()
            {
                base.ValidateParameter();
                DirectoryContentsUtility.CheckForImport(FileContents);
            }

            /// <summary>
            /// Generates order list for importing virtual machines.
            /// Order 0 uploads the files, Orders 1 to 'n' import the virtual machines,
            /// Order n+1 cleans up the transferred files on abnormal end.
            /// </summary>
            /// <param name="hosts">Definitions of the servers which will be assigned to the server group.</param>
            /// <param name="serverGroup">A definitions of group for the importing virtual machines to belong to</param>
            /// <param name="vmServerMachine">Definitions of the VM server</param>
            /// <param name="datastore">Definitions of the datastore</param>
            /// <param name="resourcePool">Definitions of the resource pool</param>
            /// <returns>Generated order list.</returns>
            public override ActionOrder[] GetActionOrder(ServerDefinition[] hosts,
                                                         ServerGroup serverGroup,
                                                         Machine vmServerMachine,
                                                         DiskPartition datastore,
                                                         ResourcePoolCompound resourcePool)
            {
                ActionOrder actionOrder = null;
                List<ActionOrder> actionOrders = new List<ActionOrder>();

                // Order 0 uploads the files once for all hosts; every import order below depends
                // on it through its condition label.
                actionOrder = ActionOrder.UploadFileOrder(Guid.Empty,
                                                          0,
                                                          FileUploadTicket,
                                                          Type,
                                                          FileContents,
                                                          null,
                                                          hosts);
                actionOrders.Add(actionOrder);
                
                // Generate order list for Virtual Machine.
                int counter = 1;
                Machine serverMachine = null;
                foreach (ServerDefinition host in hosts)
                {
                    serverMachine = new Machine();
                    serverMachine.Name = string.IsNullOrEmpty(SpecifiedVmName) || hosts.Length > 1 ? host.HostName : SpecifiedVmName;
                    CheckArgumentIsNull(serverMachine.Name, "vm.Name");
                    HostNameList.Add(serverMachine.Name);
                    actionOrder = ActionOrder.ImportAndMoveMasterMachineToGroupOrder(Guid.Empty,
                                                                                     counter,
                                                                                     FileUploadTicket,
                                                                                     serverGroup,
                                                                                     serverMachine,
                                                                                     host,
                                                                                     vmServerMachine,
                                                                                     datastore,
                                                                                     resourcePool,
                                                                                     null);
                    actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", serverMachine.Name);
                    // Each import runs only while order 0 is in processing state; all imports name
                    // label "0", so they hang off the upload rather than off each other.
                    actionOrder.Condition = PolicyActionCondition.SyncProcessingState.ToString();
                    actionOrder.ConditionLabel = "0";
                    actionOrders.Add(actionOrder);
                    counter++;
                }

                // Info. This Order delete downloaded files
                actionOrder = ActionOrder.CleanupTransferFileOrder(Guid.Empty,
                                                                   counter,
                                                                   FileUploadTicket);
                actionOrder.Condition = PolicyActionCondition.SyncAbnormalEnd.ToString();
                // The cleanup waits on the last import order: with three hosts counter is 4 and
                // the label is "3". It fires only on abnormal end of that order, removing the
                // uploaded files.
                actionOrder.ConditionLabel = (counter - 1).ToString();
                actionOrders.Add(actionOrder);

                return actionOrders.ToArray();
            }        
        }
                 
        /// <summary>
        /// Gets an ID of the server group which to add the imported and moved virtual machines.
        /// </summary>
        private Guid serverGroupId
        {
            // Throws InvalidCastException or KeyNotFoundException if the constructor did not store
            // a Guid under this key; the constructor always stores one.
            get{ return (Guid)ParameterList[serverGroupIdKey]; }
        }

        /// <summary>
        /// Gets IDs of the server definitions which are assigned to the server group.
        /// If the ID of the server group is the specified ID, new server definitions are automatically added.
        /// And new virtual machines are imported with the same names as those of the servers.
        /// </summary>
        private Guid[] serverDefinitionIds
        {
            get{ return (Guid[])ParameterList[serverDefinitionIdsKey]; }
        }

        /// <summary>
        /// Gets a kind of file group virtual machines
        /// </summary>
        private FileExtensionType type
        {
            get { return (FileExtensionType)ParameterList[typeKey]; }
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
                // Permission checks target the server group, so the caller needs rights on the
                // group rather than on the VM server.
                get { return new List<Guid>() { (Guid)ParameterList[serverGroupIdKey] }; }
        }

        protected override ElementType TargetResourceType
        {
            get { return ElementType.ServerGroup; }
        }

        /// <summary>
        /// Constructs this instance and sets parameters.
        /// </summary>
        /// <param name="serverGroupId">An ID of the group which to add the imported virtual machines</param>
        /// <param name="serverDefinitionIds">IDs of the server definitions which are assigned to the server group.
        /// If the ID of the server group is the specified ID, new server definitions are automatically added.
        /// And new virtual machines are imported with the same name as those of the server group.</param>
        /// <param name="vm">Vm information for import</param>
        /// <param name="vmServerMachineId">Identifier of a Virtual Machine Server</param>
        /// <param name="datastoreId">Identifier of a Datastore</param>
        /// <param name="resourcePoolId">Identifier of a Resource Pool</param>
        /// <param name="type">whether kind of file group virtual machies is ovf or not.</param>
        /// <param name="fileUploadTicket">Scp ticket to upload files</param>
        public ImportAndAssignVirtualMachine(Machine vm,
                                             Guid serverGroupId,
                                             Guid vmServerMachineId,
                                             Guid datastoreId,
                                             Guid[] serverDefinitionIds,
                                             Guid resourcePoolId,
                                             DirectoryContents dirContents,
                                             FileContents[] fileContents,
                                             FileExtensionType type,
                                             string fileUploadTicket)
        {
            ParameterList[serverGroupIdKey] = serverGroupId;
            ParameterList[serverDefinitionIdsKey] = serverDefinitionIds;
            ParameterList[typeKey] = type;
            // A blank or whitespace ticket selects local import from a directory; any other ticket
            // selects remote import, with uploaded files and cleanup.
            if (string.IsNullOrWhiteSpace(fileUploadTicket))
            {
                method = new ImportVirtualMachineLocal(vm,
                                                       vmServerMachineId,
                                                       datastoreId,
                                                       resourcePoolId,
                                                       type,
                                                       dirContents);
            }
            else
            {
                method = new ImportVirtualMachineRemote(vm,
                                                        vmServerMachineId,
                                                        datastoreId,
                                                        resourcePoolId,
                                                        type,
                                                        fileContents,
                                                        fileUploadTicket);
            }
        }

        /// <summary>
        /// Validates parameters for importing virtual machines.
        /// </summary>
        protected sealed override void ValidateParameter()
        {
            base.ValidateParameter();
            try
            {
                // Any failure in the method's own checks, including an unexpected exception type,
                // is rewrapped as ArgumentException with the localized message.
                method.ValidateParameter();
            }
            catch (Exception exception)
            {
                throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), exception.Message));
            }
        }

        /// <summary>
        /// Generates order list for importing virtual machines.
        /// </summary>
        /// <returns>Generated order list.</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            Logger.DebugLogging(DLevel.INFO, "Group Identifier            : " + serverGroupId); 
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                ConfigurationManagement.Dao.ServerGroup serverGroupDao = transaction.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                ConfigurationManagement.Dao.Machine serverMachineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                ConfigurationManagement.Dao.DiskPartition diskPartitionDao = transaction.GetDao<ConfigurationManagement.Dao.DiskPartition>();
                ConfigurationManagement.Dao.ResourcePoolCompound resourcePoolCompoundDao = transaction.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>();


                // Ids are resolved in the given order, so the order of serverDefinitionIds decides
                // order numbering and which machine gets which counter.
                ServerDefinition[] serverDefinitions = serverDefinitionIds.Select(i => serverDefinitionDao.Read(i)).ToArray();
                ServerGroup serverGroup = serverGroupDao.Read(serverGroupId);
                // An empty id is treated as "not specified" and passed on as null rather than
                // read.
                Machine vmServerMachine = method.VmServerMachineId != Guid.Empty 
                    ? serverMachineDao.Read(method.VmServerMachineId) : null;
                DiskPartition datastore = method.DatastoreId != Guid.Empty 
                    ? diskPartitionDao.Read(method.DatastoreId) : null;
                ResourcePoolCompound resourcePool = method.ResourcePoolId != Guid.Empty
                    ? resourcePoolCompoundDao.Read(method.ResourcePoolId) : null;

                // Orders must be generated before the log line below, because HostNameList is only
                // filled during generation.
                ActionOrder[] ordersImport = method.GetActionOrder(serverDefinitions,
                                                                   serverGroup,
                                                                   vmServerMachine,
                                                                   datastore,
                                                                   resourcePool);

                // serverGroup.Name is read unguarded, so a group id that reads as null fails here.
                logParameter = string.Format(Culture,
                                             "Machine is {0}, Host is {1}, Group is {2}, VMS Machine is {3}, Disk is {4}, Pool is {5}",
                                             method.SpecifiedVmName,
                                             string.Join(",", method.HostNameList),
                                             serverGroup.Name,
                                             vmServerMachine != null ? vmServerMachine.Name : string.Empty,
                                             datastore != null ? datastore.Name : string.Empty,
                                             resourcePool != null ? resourcePool.Name : string.Empty); 

                return ordersImport;
            }
        }

        /// <summary>
        /// Gets the result of importing virtual machines.
        /// </summary>
        /// <param name="job">Job</param>
        /// <returns>ID of the started job.</returns>
        protected override string GetResult(Job job)
        {
            // In synchronous mode an exception from the first action frame is rethrown to the
            // caller; in asynchronous mode the job id is returned regardless.
            if (this.IsSync)
            {
                if (job.GetActionFrame().Length > 0)
                {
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
