using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Create a empty virtual machine to group operation.
    /// </summary>
    internal class CreateEmptyMachineToGroup : JobOperation<string>
    {
        /// <summary>
        /// ParameterList["groupId"] key.
        /// </summary>
        private const string groupIdKey = "groupId";

        /// <summary>
        /// ParameterList["definitionIds"] key.
        /// </summary>
        private const string definitionIdsKey = "definitionIds";

        /// <summary>
        /// Virtual machine.
        /// </summary>
        private Machine vm;
		
		/// <summary>
        /// Host VMS id.
        /// </summary>
        private Guid vmsId = Guid.Empty;
		
		/// <summary>
        /// OS code.
        /// </summary>
        private int osCode;
		
		/// <summary>
        /// Host VMFS ds id.
        /// </summary>
        private Guid vmfsIdentifier = Guid.Empty;
		
		/// <summary>
        /// Host resource pool id.
        /// </summary>
        private Guid rscPoolId = Guid.Empty;

        /// <summary>
        /// Disk files.
        /// </summary>
        private DatastoreFile[] files;
        /// <summary>
        /// Name taken from the caller's machine during validation, null when absent or empty. It is
        /// kept apart from vm because GetActionOrder replaces vm with a fresh Machine for every
        /// definition.
        /// </summary>
        private string specifiedVmName;

        /// <summary>
        /// Server group dao.
        /// </summary>
        private Dao.ServerGroup grpDao;

        /// <summary>
        /// Machine dao.
        /// </summary>
        private Dao.Machine machineDao;

        /// <summary>
        /// Disk partition dao.
        /// </summary>
        private Dao.DiskPartition diskDao;

        /// <summary>
        /// Server definition dao.
        /// </summary>
        private Dao.ServerDefinition srvDao;

        /// <summary>
        /// Resource pool compound dao.
        /// </summary>
        private Dao.ResourcePoolCompound rpcDao;

        /// <summary>
        /// Gets the group id.
        /// </summary>
        private Guid groupId {
            get {
                // Unboxing cast: throws if the stored value is missing or not a Guid, so the
                // constructor must always store groupId under this key.
                return (Guid)this.ParameterList[groupIdKey];
            }
        }

        /// <summary>
        /// Gets the definition id.
        /// </summary>
        private Guid[] definitionIds {
            get {
                // May hold null if the caller passed null; the loop over definitions would then
                // fail with a null reference rather than an argument error.
                return (Guid[])this.ParameterList[definitionIdsKey];
            }
        }

        /// <summary>
        /// Gets user account type.
        /// </summary>
        protected override UserAccountType Authority {
            get {
                return UserAccountType.OpenAdministrator;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to check authority of role.
        /// </summary>
        protected override bool CheckRolePermission {
            get {
                return true;
            }
        }

        /// <summary>
        /// Gets privilege Keyword.
        /// </summary>
        protected override string PrivilegeKeyword {
            get {
                return "createvirtualmachine";
            }
        }

        /// <summary>
        /// Gets identifier of target resource.
        /// </summary>
        protected override List<Guid> TargetResourceIdList {
            get {
                // Permission checks run against the target group only, not against the host,
                // datastore or pool being used.
                return new List<Guid> { groupId };
            }
        }

        /// <summary>
        /// Gets type of target resource.
        /// </summary>
        protected override ElementType TargetResourceType {
            get {
                return ElementType.ServerGroup;
            }
        }

        /// <summary>
        /// Initializes a new instance of the CreateEmptyMachineToGroup class.
        /// </summary>
        /// <param name="vm">Virtual machine creation information.</param>
        /// <param name="groupId">Server group id.</param>
        /// <param name="vmsId">Host VMS id.</param>
        /// <param name="vmfsIdentifier">Host VMFS ds id.</param>
        /// <param name="definitionIds">Server definition ids.</param>
        /// <param name="rscPoolId">Host resource pool id.</param>
        /// <param name="osCode">Os code.</param>
        /// <param name="files">Disk files.</param>
        public CreateEmptyMachineToGroup(Machine vm, Guid groupId, Guid vmsId, Guid vmfsIdentifier, Guid[] definitionIds, Guid rscPoolId, int osCode, DatastoreFile[] files) {
            this.ParameterList[groupIdKey] = groupId;
            this.ParameterList[definitionIdsKey] = definitionIds;
            this.vm = vm;
            this.vmsId = vmsId;
            this.vmfsIdentifier = vmfsIdentifier;
            this.rscPoolId = rscPoolId;
            this.osCode = osCode;
            this.files = files;
        }

        /// <summary>
        /// Validate parameter list.
        /// </summary>
        protected override void ValidateParameter() {
            base.ValidateParameter();
            // An empty name is treated as no name, so each machine will take its host name from
            // its server definition.
            this.specifiedVmName = this.vm != null && !string.IsNullOrEmpty(this.vm.Name) ? this.vm.Name : null;
            // The name is checked only when one was given; a missing name is not an error here.
            if (!string.IsNullOrEmpty(this.specifiedVmName) && !Utility.StringChecke(Utility.StringCheckType.VMName, this.specifiedVmName)) {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, this.specifiedVmName));
            }
        }

        /// <summary>
        /// Get action order.
        /// </summary>
        /// <returns>Action order array.</returns>
        protected override ActionOrder[] GetActionOrder() {
            Logger.DebugLogging(DLevel.STACK, "ServerGroup Identifier      : " + this.groupId);
            Logger.DebugLogging(DLevel.STACK, "VMS Machine Identifier      : " + this.vmsId);
            Logger.DebugLogging(DLevel.STACK, "VMFS Identifier             : " + this.vmfsIdentifier);
            Logger.DebugLogging(DLevel.STACK, "resourcePoolId              : " + this.rscPoolId);
            Logger.DebugLogging(DLevel.STACK, "os code                     : " + this.osCode);
            var orders = new List<ActionOrder>();

            // All reads share one transaction, and the DAO fields are only valid while it is open.
            // Helpers that use them must be called inside this block.
            using (var ts = Cmdb.Default.GetTransaction()) {
            	// Get dao.
                this.grpDao = ts.GetDao<Dao.ServerGroup>();
                this.machineDao = ts.GetDao<Dao.Machine>();
                this.diskDao = ts.GetDao<Dao.DiskPartition>();
                this.srvDao = ts.GetDao<Dao.ServerDefinition>();
                this.rpcDao = ts.GetDao<Dao.ResourcePoolCompound>();
				
				// Get object.
                var srvGrp = this.GetServerGroup();
                var vmSrv = this.GetVmServerMachine();
                var vmfs = this.GetDatastore();
                var rscPool = this.GetResourcePool();

                var os = FindOsNameInformation();
                var index = 0;
                var machineNames = new List<string>();
                // The definitions are read lazily, one per pass. An unknown id throws partway
                // through, after the earlier orders were built, and no orders are returned.
                foreach (var srvDef in this.EnumerateServerDefinitions()) {                			
	                // A new Machine per definition, so orders never share a machine object. The
	                // caller's other vm fields are not carried over, only the name rule below.
	                this.vm = new Machine();
					// The given name is used only when exactly one definition is requested. With
					// two or more, every machine takes its definition's HostName so the names stay
					// distinct, e.g. definitions A and B give names from A.HostName and
					// B.HostName.
					this.vm.Name = string.IsNullOrEmpty(this.specifiedVmName) || this.definitionIds.Length >1 ? srvDef.HostName : this.specifiedVmName;
	                // Reached when the definition has no HostName and no usable name was given.
	                this.CheckArgumentIsNull(this.vm.Name, "vm.Name");
	                machineNames.Add(this.vm.Name);               	
	                // Index counts up from 0 in definition order, giving each order in the job its
	                // position.
	                var vmOrder = ActionOrder.CreateEmptyMachineToGroupOrder(Guid.Empty, index, srvGrp, this.vm, srvDef, os, vmSrv, vmfs, rscPool, this.files);
	                vmOrder.Description = vmOrder.Description + string.Format(CultureInfo.CurrentCulture, " ({0})", this.vm.Name);
                    
                    orders.Add(vmOrder);
                    index++;
                }
                // The audit text lists the requested name, which may be null, and the names
                // actually used. Optional objects that were not given show as empty.
                logParameter = string.Format(Culture, "Machine is {0}, Host is {1}, Group is {2}, VMS Machine is {3}, Disk is {4}, Pool is {5}, Os is {6}", this.specifiedVmName, string.Join(",", machineNames), srvGrp.Name, vmSrv != null ? vmSrv.Name : string.Empty, vmfs != null ? vmfs.Name : string.Empty, rscPool != null ? rscPool.Name : string.Empty, os.OsName);
            }

            return orders.ToArray();
        }

        /// <summary>
        /// Get result.
        /// </summary>
        /// <param name="job">Executed job.</param>
        /// <returns>String[]{jobId}.</returns>
        protected override string GetResult(Job job) {
            // Only a synchronous run has a finished action to inspect, and only the first action
            // frame is examined; its exception is rethrown to the caller.
            if (this.IsSync && job.GetActionFrame().Length > 0) {
                // If occurred exception while action, rethrow exception.
                // If exception is null, return null.
                var exception = job.GetActionFrame()[0].HappenedException;
                if (exception != null) {
                    throw exception;
                }
            }

            Logger.DebugLogging(DLevel.STACK, "JobId : " + job.JobId);
            return job.JobId;
        }

        /// <summary>
        /// Check argument is null.
        /// If argument is null, throw ArgumentException.
        /// </summary>
        /// <param name="property">Check target object.</param>
        /// <param name="propertyName">Check target object name.</param>
        private void CheckArgumentIsNull(object property, string propertyName) {
            if (null == property) {
                throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, propertyName));
            }
        }

        /// <summary>
        /// Find Server Group Object
        /// </summary>
        /// <returns>Server Group Object.</returns>
        private ServerGroup GetServerGroup() {
            // Read uses the group id from the parameter list, the same id used for the permission
            // target.
            var grp = this.grpDao.Read(this.groupId);

            this.CheckArgumentIsNull(grp, "group");
            return grp;
        }

        /// <summary>
        /// Find VMServer Object
        /// </summary>
        /// <returns>Server Machine Object.</returns>
        private Machine GetVmServerMachine() {
            if (this.vmsId == Guid.Empty) {
                return null;
            }

            var vmSrv = this.machineDao.Read(this.vmsId);

            this.CheckArgumentIsNull(vmSrv, "vmServerMachine");
            return vmSrv;
        }

        /// <summary>
        /// Find VMFS Object
        /// </summary>
        /// <returns>Datastore Object.</returns>
        private DiskPartition GetDatastore() {
            if (this.vmfsIdentifier == Guid.Empty) {
                return null;
            }

            var vmfs = this.diskDao.Read(this.vmfsIdentifier);

            this.CheckArgumentIsNull(vmfs, "datastore");
            return vmfs;
        }

        /// <summary>
        /// Find ResourcePoolCompound Object
        /// </summary>
        /// <returns>ResourcePoolCompound Object.</returns>
        private ResourcePoolCompound GetResourcePool() {
            if (this.rscPoolId == Guid.Empty) {
                return null;
            }

            var rscPool = this.rpcDao.Read(this.rscPoolId);

            this.CheckArgumentIsNull(rscPool, "resourcePool");
            return rscPool;
        }

        /// <summary>
        /// Find OS Name Info.
        /// </summary>
        /// <returns>Setting OS info.</returns>
        private OsNameInformation FindOsNameInformation() {
            // The code is passed through unchecked. The result is used without a null check in
            // GetActionOrder.
            return OsNames.GetOsInfoByCode(this.osCode);
        }
        
        /// <summary>
        /// Read ServerDefinition Object
        /// </summary>
        IEnumerable<ServerDefinition> EnumerateServerDefinitions() {
            foreach (var id in this.definitionIds) {
                var def = this.srvDao.Read(id);

                this.CheckArgumentIsNull(def, "definition");
                yield return def;
            }
        }
    }
}
