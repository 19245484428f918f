/*
 * Collects the storage profiles of the datastores seen by each listed VM server, keyed by machine
 * id. InvokeImpl indexes the VM server managers by the machine they are installed on. For each
 * requested id, it then validates the machine, runs its manager's datastore info operation and
 * appends the returned profiles. Any validation failure or operation exception aborts the whole
 * call, so no partial dictionary is returned.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector {

    internal class EnumerateDatastoreProfile : OperationContract<Dictionary<Guid, List<StorageProfile>>> {

        private const string machineIdListparamKey = "machineIdList";

        private List<Guid> vmsMachineIdList;

        protected override UserAccountType Authority {
            get { return UserAccountType.ServerOperator; }
        }

        public EnumerateDatastoreProfile(List<System.Guid> machineIdList) {
            ParameterList[machineIdListparamKey] = machineIdList;
            vmsMachineIdList = machineIdList;
        }

        protected override Dictionary<Guid, List<StorageProfile>> InvokeImpl() {
            var datastoreProfiles = new Dictionary<Guid, List<StorageProfile>>();

            using(Transaction session = Cmdb.Default.GetTransaction()) {
                var machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                var managerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();

                var managers = new Dictionary<Guid, Manager>();

                foreach(var manager in managerDao.Enumerate()) {
                    if(ManagerUtility.IsVMServerManager(manager)) {
                        // Dictionary.Add throws if two VM server managers report the same
                        // InstalledMachineId, so this code relies on at most one such manager per
                        // machine.
                        managers.Add(manager.InstalledMachineId, manager);
                    }
                }

                foreach(var machineId in vmsMachineIdList) {
                    var machine = machineDao.Read(machineId);
                    // Three checks run in order, each throwing ArgumentException on failure: the
                    // machine exists, its Type includes the VmServer flag, and a VM server manager
                    // is installed on it.
                    if(machine == null) {
                        throw new ArgumentException(
                            string.Format(Culture,
                            Resource.ArgumentExceptionMessageVMServerNotFound));
                    }

                    if(!machine.Type.HasFlag(MachineType.VmServer)) {
                        throw new ArgumentException(
                            string.Format(Culture,
                            Resource.ArgumentExceptionMessageTypeError, machine.Name));
                    }

                    if(!managers.ContainsKey(machine.Identifier)) {
                        throw new ArgumentException(
                            string.Format(Culture,
                            Resource.ArgumentExceptionMessageSpecifyNotFound, "Manager"));
                    }

                    var operations = OperationFactory.GetDatastoreInfo(managers[machine.Identifier]);
                    if(operations == null) {
                        Logger.DebugLogging(DLevel.DEBUG, "operations == null");
                        throw new ArgumentException(String.Format(Resource.ExecuteExceptionNotUsed));
                    }

                    operations.Invoke();

                    // The operation's stored exception is rethrown as is, which ends the loop for
                    // the remaining machines.
                    if(operations.Exception != null) {
                        Exception e = operations.Exception;
                        throw e;
                    }

                    // A machine's list is created on its first profile, so machines that report no
                    // profiles get no key at all. An id listed twice has its profiles appended
                    // twice to the same list.
                    foreach(var profile in operations.DatastoreInfo) {
                        if(!datastoreProfiles.ContainsKey(machineId)) {
                            datastoreProfiles.Add(machineId, new List<StorageProfile>());
                        }
                        datastoreProfiles[machineId].Add(profile);
                    }
                }
            }

            return datastoreProfiles;
        }
    }
}
