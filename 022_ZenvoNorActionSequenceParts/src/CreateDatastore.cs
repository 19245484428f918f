/*
 * Creates a datastore on a VM host through a provider operation, using three part parameters: the
 * host machine, a storage profile describing the datastore, and optional custom properties. The
 * constructor registers the parameter keys, their expected types and a lock on the host machine
 * parameter. Invoke runs GetParameter, then ValidateParameter, then asks OperationFactory for a
 * create operation and runs it through ProviderOperation. The fields are shared state.
 * GetParameter fills the machine, profile and properties, and ValidateParameter adds the manager
 * found for the machine, which the factory call needs. Both must therefore run in that order
 * before the operation is built.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Create datastore parts
    /// </summary>
    [Accessible]
    public class CreateDatastore : PartBase
    {

        #region parameter keys
        /// <summary>
        /// VM server machine info.
        /// </summary>
        public const string VMSERVERMACHINE = "vmServerMachine";

        /// <summary>
        /// datastore info.
        /// </summary>
        public const string DATASTOREINFO = "datastoreinfo";

        /// <summary>
        /// custom properties.
        /// </summary>
        public const string PROPERTIES = "properties";
        #endregion

        #region members
        /// <summary>
        /// Part state filled at the start of Invoke. vmServerManager is not a parameter; it is
        /// looked up from vmServerMachine during validation.
        /// </summary>
        Model.Machine vmServerMachine;
        Model.Manager vmServerManager;
        Model.StorageProfile datastoreInfo;
        Model.CustomProperty[] properties;
        #endregion

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        public CreateDatastore()
        {
            // All three keys are described with the same flag value, and the resource strings
            // supply the text shown for each parameter.
            PartsParamsDescription.Add(
                VMSERVERMACHINE,
                new PartBase.ParamsDescription(
                    ZenvoNor.ActionSequence.Resource.CreateDatastore_Param_VMSERVERMACHINE,
                    true));

            PartsParamsDescription.Add(
                DATASTOREINFO,
                new PartBase.ParamsDescription(
                    ZenvoNor.ActionSequence.Resource.CreateDatastore_Param_DATASTOREINFO,
                    true));

            PartsParamsDescription.Add(
                PROPERTIES,
                new PartBase.ParamsDescription(
                    ZenvoNor.ActionSequence.Resource.CreateDatastore_Param_PROPERTIES,
                    true));

            // Each key is paired with the type its value is cast to in GetParameter, so a key's
            // type here must change together with the cast there.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMACHINE, typeof(Model.Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(DATASTOREINFO, typeof(Model.StorageProfile)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(PROPERTIES, typeof(Model.CustomProperty[])));

            // Registers the value under the VMSERVERMACHINE key as a lock target with the Update
            // action.
            this.LockTarget.AddLockTargetKey(
                VMSERVERMACHINE, ASLockManager.LockAction.Update, true);

            PartsDescription = ZenvoNor.ActionSequence.Resource.CreateDatastore_PartsDescription;

            this.EventStart = 3064;
            this.EventEnd = 3065;
            this.EventCancel = 3066;
            this.EventError = 3067;
        }
        #endregion

        #region PartBase methods
        /// <summary>
        /// Invoke method.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// Required parameters have not been specified.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Parameters are invalid.
        /// </exception>
        /// <exception cref="System.NotSupportedException">
        /// Specified vmserver is not supported.
        /// </exception>
        /// <exception cref="SystemProvisioning.FailOperationException">
        /// Failed to create datastore.
        /// </exception>
        /// <exception cref="SystemProvisioning.AbortOperationException">
        /// Failed to create datastore.
        /// </exception>
        public override void Invoke()
        {
            // getting parameters
            GetParameter();

            // validate parameters
            ValidateParameter();

            // create datastore
            this.Operation = OperationFactory.CreateDatastore(vmServerManager,
                                                              datastoreInfo,
                                                              properties);
            // A null operation means the factory offers no create-datastore operation for this
            // manager, which is reported as the NotSupportedException listed above.
            if (this.Operation == null)
            {
                ThrowNotSupportedException(
                    ZenvoNor.ActionSequence.Resource.CreateDatastore_PartsDescription);
            }

            // Validation has already passed when this block runs, so datastoreInfo is non-null
            // here and its Name can be used in the failure text.
            try
            {
                var op = new ProviderOperation(this);
                op.InvokeOperation(this.Operation);
            }
            // catch all exceptions, ProviderException, Exception, MessageParsingException...
            catch (Exception e)
            {
                // Any failure is logged with its type name and message and turned into a status
                // line naming the datastore. It is then rethrown unchanged, and the bare throw
                // keeps the original stack trace.
                Logger(DLevel.WARN, "{0} : {1}", e.GetType().Name, e.Message);
                var description = string.Format(Resource.CreateDatastore_Fail, datastoreInfo.Name);
                StatusDescription = description;

                // Throw exception
                // The exception is thrown as it is because the information different from the message of the current exception is not acquired.
                throw;
            }
        }
        #endregion


        #region private methods
        /// <summary>
        /// Reads the parameters by key with as-casts, so a missing value and one of the wrong type
        /// both come out null. The machine and the storage profile are required, while the
        /// properties array may stay null and is passed to the factory as it is.
        /// </summary>
        private void GetParameter()
        {
            this.vmServerMachine = this.PartsParams[VMSERVERMACHINE] as
                                        ZenvoNor.Model.Machine;
            if (this.vmServerMachine == null)
            {
                ThrowArgumentException(
                    ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
            }

            // Reload takes the machine by ref and may replace the field with what it loads. A
            // false result is handled like a missing machine, with the same machine-info argument
            // error.
            if (!Reload(ref vmServerMachine))
            {
                this.ThrowArgumentException(
                    ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
            }

            this.datastoreInfo = this.PartsParams[DATASTOREINFO] as
                                         ZenvoNor.Model.StorageProfile;
            if (this.datastoreInfo == null)
            {
                ThrowArgumentException(
                    ZenvoNor.ActionSequence.Resource.Part_DatastoreInfo);
            }

            this.properties = this.PartsParams[PROPERTIES] as
                                      ZenvoNor.Model.CustomProperty[];
        }

        /// <summary>
        /// Dereferences the fields GetParameter set, so it must run after it. It also sets
        /// vmServerManager, which Invoke needs for the factory call.
        /// </summary>
        private void ValidateParameter()
        {
            // Type is a flags value, so a machine with VMHost among other flags passes. One
            // without VMHost is logged by name and rejected as not supported.
            if (!vmServerMachine.Type.HasFlag(MachineType.VMHost))
            {
                Logger(DLevel.WARN, "machine({0}) is not VMServer", vmServerMachine.Name);
                this.ThrowNotSupportedException(
                    ZenvoNor.ActionSequence.Resource.CreateDatastore_PartsDescription);
            }

            // A host with no manager record fails as an operation error rather than an argument
            // error, since the machine parameter itself was valid.
            this.vmServerManager = DataAccess.Manager.Find(this.vmServerMachine);
            if (this.vmServerManager == null)
            {
                this.ThrowFailOperationException(
                    ZenvoNor.ActionSequence.Resource.Part_ManagerInfo);
            }

            // The datastore name is required both here and for the failure message Invoke builds.
            if (String.IsNullOrEmpty(this.datastoreInfo.Name))
            {
                this.ThrowArgumentException(
                    ZenvoNor.ActionSequence.Resource.NoDatastoreName);
            }

            // At least one of the five location fields must be non-empty. For example, a profile
            // with only MountPoint set passes, while one with all five null or empty is rejected.
            if ((String.IsNullOrEmpty(this.datastoreInfo.Address)) &&
                (String.IsNullOrEmpty(this.datastoreInfo.DevicePath)) &&
                (String.IsNullOrEmpty(this.datastoreInfo.UniqueId)) &&
                (String.IsNullOrEmpty(this.datastoreInfo.MountPoint)) &&
                (String.IsNullOrEmpty(this.datastoreInfo.RemoteHostName)))
            {
                ThrowArgumentException(
                    ZenvoNor.ActionSequence.Resource.CreateDatastore_ParameterError);
            }
        }

        private void ScanDatastoreToSameGroup()
        {
            foreach (var vmsManager in GetSameGroupVMServer())
            {
                this.Operation = OperationFactory.ScanDatastore(vmsManager);
                if (this.Operation == null)
                {
                    // This provider is not supported.
                    this.Logger(DLevel.INFO,
                        "{0} is not supported ScanDatastore.",
                        VMOperationUtil.GetHostName(vmsManager));
                    continue;
                }

                try
                {
                    var op = new ProviderOperation(this);
                    op.InvokeOperation(this.Operation);
                }
                // catch all exceptions, ProviderException, Exception, MessageParsingException...
                catch (Exception e)
                {
                    Logger(DLevel.WARN, "{0} : {1}", e.GetType().Name, e.Message);
                    continue;
                }
            }
        }

        private List<Model.Manager> GetSameGroupVMServer()
        {
            var vmsManagerList = new List<Model.Manager>();

            using (var transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var serverGroupDao = transaction.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                var machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                var managerDao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();

                var serverGroup = serverGroupDao.GetRunning(this.vmServerMachine);
                if (serverGroup == null ||
                    serverGroup.Type != ServerGroupType.VMHost)
                {
                    return vmsManagerList;
                }

                // vm server list.
                var vmServerList = new List<Model.Machine>(machineDao.EnumerateRunningAll(serverGroup));

                vmServerList.ForEach(
                    m =>
                    {
                        if (m.Type.HasFlag(MachineType.VMHost) &&
                            !String.IsNullOrEmpty(m.Name) &&
                            (String.Compare(m.Name, this.vmServerMachine.Name, true) != 0))
                        {
                            var manager = managerDao.Find(m);
                            Logger(DLevel.INFO, "{0} scan datastore.", m.Name);

                            if (manager != null)
                            {
                                vmsManagerList.Add(manager);
                            }
                        }
                    });
            }
            return vmsManagerList;
        }

        #endregion
    }
}
