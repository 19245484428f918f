using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Create a empty virtual machine operation.
    /// </summary>
    internal class CreateEmptyVirtualMachine : JobOperation<string>
    {
		/// <summary>
        /// ParameterList["vm"] key.
        /// </summary>
        private const string vmKey = "vm";
		
		/// <summary>
        /// ParameterList["vmsId"] key.
        /// </summary>
        private const string vmsIdKey = "vmsId";

        /// <summary>
        /// ParameterList["profile"] key.
        /// </summary>
        private const string profileKey = "profile";

        /// <summary>
        /// Gets the virtual machine.
        /// </summary>
        private Machine vm {
            get {
                // Unboxing casts here and below require the constructor to have stored each key. A
                // null vm or profile is not checked and fails on first member access in
                // validation.
                return (Machine)this.ParameterList[vmKey];
            }
        }
		
		/// <summary>
        /// Gets the Host VMS id.
        /// </summary>
        private Guid vmsId {
            get {
                return (Guid)this.ParameterList[vmsIdKey];
            }
        }

        /// <summary>
        /// Gets the Machine profile.
        /// </summary>
        private MachineProfile profile {
            get {
                return (MachineProfile)this.ParameterList[profileKey];
            }
        }
		
		/// <summary>
        /// OS code.
        /// </summary>
        private int osCode;

        /// <summary>
        /// Machine dao.
        /// </summary>
        private Dao.Machine machineDao;

        /// <summary>
        /// Manager dao.
        /// </summary>
        private Dao.Manager managerDao;

        /// <summary>
        /// Disk partition dao.
        /// </summary>
        private Dao.DiskPartition diskDao;

        /// <summary>
        /// Gets user account type.
        /// </summary>
        protected override UserAccountType Authority {
            get {
                return UserAccountType.OpenAdministrator;
            }
        }

        /// <summary>
        /// Creates an instance of CreateEmptyVirtualMachine.
        /// </summary>
        /// <param name="vm">Creaete virtual machine creation information.</param>
        /// <param name="vmsId">Host VMS id</param>
        /// <param name="profile">Machine profile.</param>
        /// <param name="osCode">Os code.</param>
        public CreateEmptyVirtualMachine(Machine vm, Guid vmsId, MachineProfile profile, int osCode) {
            this.ParameterList[vmKey] = vm;
            this.ParameterList[vmsIdKey] = vmsId;
            this.ParameterList[profileKey] = profile;
            this.osCode = osCode;
        }

        /// <summary>
        /// Validate parameter list.
        /// </summary>
        protected override sealed void ValidateParameter() {
            base.ValidateParameter();
            // The name is required here, unlike the group job, and must also pass the VM name rule
            // or the call is rejected as too long.
            this.CheckArgumentIsNull(this.vm.Name, "vm.Name");
            if (!Utility.StringChecke(Utility.StringCheckType.VMName, this.vm.Name)) {
                throw new ArgumentException(
                    string.Format(this.Culture, Resource.ArgumentExceptionMessageDataIsTooLong, this.vm.Name));
            }

            // These checks run in order: the first missing part is the one reported.
            this.CheckArgumentIsNull(this.profile.ComputerSystemProfile, "profile.ComputerSystemProfile");
            this.CheckArgumentIsNull(this.profile.CpuProfile, "profile.CpuProfile");
            this.CheckArgumentIsNull(this.profile.MemoryProfile, "profile.MemoryProfile");
            // Only rejects an empty sequence. A null StorageProfiles throws NullReferenceException
            // in the loop instead.
            this.CheckArgumentIsEmpty(this.profile.StorageProfiles, "profile.StorageProfiles");

            this.CheckMachineProfile();
        }

        /// <summary>
        /// Get action order.
        /// </summary>
        /// <returns>Action order array.</returns>
        protected override ActionOrder[] GetActionOrder() {
            Logger.DebugLogging(DLevel.STACK, "vm name                     : " + this.vm.Name);
            Logger.DebugLogging(DLevel.STACK, "VMS Machine Identifier      : " + this.vmsId);
            Logger.DebugLogging(DLevel.STACK, "os code                     : " + this.osCode);
            var orders = new List<ActionOrder>();

            using (var ts = Cmdb.Default.GetTransaction()) {
            	// Get dao.
                this.machineDao = ts.GetDao<Dao.Machine>();
                this.managerDao = ts.GetDao<Dao.Manager>();
                this.diskDao = ts.GetDao<Dao.DiskPartition>();
				
				// Get object.
                var vmSrv = this.GetVmServerMachine();
                var vmSrvMgr = this.GetVmServerManager(vmSrv);
                // May be null when no virtual disk on the host matches the system disk location.
                // The order is still built with a null datastore.
                var vmfs = this.FindDatastore(vmSrv);
				Machine host = null;
				string datacenterPath = null;
                // The order gets a copy, so later changes to the caller's profile do not reach the
                // queued job.
                var prof = new MachineProfile();
                prof.Copy(this.profile);

                var os = this.FindOsNameInformation();
                logParameter = string.Format(
                    Culture,
                    "Machine is {0}, VMS Machine is {1}, Disk is {2}, Os is {3}",
                    this.vm.Name,
                    vmSrv.Name,
                    vmfs != null ? vmfs.Name : string.Empty,
                    os.OsName);
                // Host, datacenter path and other slots are passed as null. Only the manager,
                // datastore, profile and OS identify the target.
                var order = ActionOrder.CreateEmptyVirtualMachineOrder(Guid.Empty, 0, this.vm, null, vmSrvMgr, vmfs, host, datacenterPath, null, prof, os, null);
                order.Description = order.Description + string.Format(CultureInfo.CurrentCulture, " ({0})", this.vm.Name);
                
                orders.Add(order);
            }

            return orders.ToArray();
        }

        /// <summary>
        /// Get result.
        /// </summary>
        /// <param name="job">Executed job.</param>
        /// <returns>String[]{jobId}.</returns>
        protected override string GetResult(Job job) {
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
        /// Check argument is empty.
        /// If argument is empty, throw ArgumentException.
        /// </summary>
        /// <param name="property">Check target object.</param>
        /// <param name="propertyName">Check target object name.</param>
        private void CheckArgumentIsEmpty(IEnumerable<object> property, string propertyName) {
            // Any first element proves the sequence is not empty, so return at once without
            // walking the rest.
            foreach (var i in property) {
                return;
            }

            throw new ArgumentException(
                string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, propertyName));
        }

        /// <summary>
        /// Check machine profile.
        /// </summary>
        private void CheckMachineProfile() {
            this.CheckStorageProfile();
            this.CheckCustomproperty();
        }

        /// <summary>
        /// Store check.
        /// </summary>
        private void CheckStorageProfile() {
            // Exactly one System disk is looked for, and the first match wins. Its Location names
            // the datastore used later.
            var sys = this.FindSystemDiskProfile();
            this.CheckArgumentIsNull(sys, "profile.StorageProfiles");
            this.CheckArgumentIsNull(sys.Location, "profile.StorageProfiles");
        }

        /// <summary>
        /// Check custom property name regulation.
        /// Throw an exception when input data is invalid.
        /// </summary>
        private void CheckCustomproperty() {
            if (this.profile.CustomSettingProfile != null) {
                // Only profiles with custom settings are checked; names breaking the rule throw.
                CustomPropertyUtility.CheckNameRegulation(this.profile.CustomSettingProfile.Properties);
            }
        }

        /// <summary>
        /// Find System Disk StorageProfile Object.
        /// </summary>
        /// <returns>System Disk Profile.</returns>
        private StorageProfile FindSystemDiskProfile() {
            foreach (var prof in this.profile.StorageProfiles) {
                if (this.IsSystemDiskProfile(prof)) {
                    return prof;
                }
            }

            return null;
        }

        /// <summary>
        /// Check System Disk Profile.
        /// </summary>
        /// <param name="profile">Profile to be checked.</param>
        /// <returns>true or false.</returns>
        private bool IsSystemDiskProfile(StorageProfile profile) {
            return profile.Type == StorageType.System;
        }

        /// <summary>
        /// Find VMServer Object
        /// </summary>
        /// <returns>Vm Server Object.</returns>
        private Machine GetVmServerMachine() {
            var vmSrv = this.machineDao.Read(this.vmsId);

            this.CheckArgumentIsNull(vmSrv, "vmServerMachine");
            return vmSrv;
        }

        /// <summary>
        /// Read Manager Object
        /// </summary>
        /// <param name="vmServerMachine">Vm server machine object.</param>
        /// <returns>Manager object.</returns>
        private Manager GetVmServerManager(Machine vmServerMachine) {
            var mgr = this.managerDao.Find(vmServerMachine);

            this.CheckArgumentIsNull(mgr, "vmServerManager");
            return mgr;
        }

        /// <summary>
        /// Find Datastore object.
        /// </summary>
        /// <param name="vmServerMachine">Vm Server Object.</param>
        /// <returns>Datastore object.</returns>
        private DiskPartition FindDatastore(Machine vmServerMachine) {
            var prof = this.FindSystemDiskProfile();
            // Location was checked as non-null during validation, so prof is present here.
            return this.FindDatastoreByLocation(vmServerMachine, prof.Location);
        }

        /// <summary>
        /// Find datastore from location.
        /// </summary>
        /// <param name="vmServerMachine">Vm Server Object.</param>
        /// <param name="location">Disk location.</param>
        /// <returns>Datastore object.</returns>
        private DiskPartition FindDatastoreByLocation(Machine vmServerMachine, string location) {
            foreach (var stor in this.diskDao.Enumerate(vmServerMachine)) {
                // Only virtual-type disks are considered, and names match case-insensitively, e.g.
                // "DS1" matches "ds1".
                if ((stor.Type & DiskType.Virtual) == DiskType.Virtual
                    && string.Compare(stor.Name, location, true) == 0) {
                    return stor;
                }
            }

            return null;
        }

        /// <summary>
        /// Find OS Name Info.
        /// </summary>
        /// <returns>Setting OS info.</returns>
        private OsNameInformation FindOsNameInformation() {
            return OsNames.GetOsInfoByCode(this.osCode);
        }
    }
}
