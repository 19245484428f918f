using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.DataAccess;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Deregisters multiple types of machines of the DeploymentManager under management.
    /// </summary>
    [Accessible]
    public class UnregisterMachineByType : PartBase
    {
        /// <summary>
        /// The instance that shows information on the target machine.
        /// </summary>
        private const string MACHINE = "Machine";

        /// <summary>
        /// The setup condition that uses the DeploymentManager which is registered in the location of the deleted machine.
        /// </summary>
        private const string ISFOLLOWSETTING = "IsFollowSetting";

        /// <summary>
        /// Specify the machine type to delete.
        /// </summary>
        private const string MACHINETYPE = "MachineType";

        /// <summary>
        /// Specify the machine subtype to delete.
        /// </summary>
        private const string MACHINESUBTYPE = "MachineSubType";

        #region Private property

        /// <summary>
        /// Target machine type
        /// </summary>
        private MachineType targetMachineType
        {
            get
            {
                // A missing value means no type filter. A string is parsed by enum name and throws
                // if it matches no member, and any other value type also counts as no filter.
                if (PartsParams[MACHINETYPE] == null)
                {
                    return MachineType.Unknown;
                }
                else if (PartsParams[MACHINETYPE] is MachineType)
                {
                    return (MachineType)PartsParams[MACHINETYPE];
                }
                else if (PartsParams[MACHINETYPE] is string)
                {
                    return (MachineType)Enum.Parse(typeof(MachineType), PartsParams[MACHINETYPE] as string);
                }
                else
                {
                    return MachineType.Unknown;
                }
            }
        }

        /// <summary>
        /// Target machine subtype
        /// </summary>
        private MachineSubType targetMachineSubType
        {
            get
            {
                // Same rules as the type: null or an unexpected value type means no subtype
                // filter, and an unknown string name throws.
                if (PartsParams[MACHINESUBTYPE] == null)
                {
                    return MachineSubType.Unknown;
                }
                else if (PartsParams[MACHINESUBTYPE] is MachineSubType)
                {
                    return (MachineSubType)PartsParams[MACHINESUBTYPE];
                }
                else if (PartsParams[MACHINESUBTYPE] is string)
                {
                    return (MachineSubType)Enum.Parse(typeof(MachineSubType), PartsParams[MACHINESUBTYPE] as string);
                }
                else
                {
                    return MachineSubType.Unknown;
                }
            }
        }

        #endregion //Private property

        #region Public method

        /// <summary>
        /// Initializes a new instance of the UnregisterMachineByType class.
        /// </summary>
        public UnregisterMachineByType()
            : base()
        {
            PartsDescription = Resource.UnregisterMachineByType_PartsDescription;

            // Prepare the parameter explanation of the parts.
            PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.UnregisterMachineByType_ParamDescription_Machine));
            PartsParamsDescription.Add(ISFOLLOWSETTING, new ParamsDescription(Resource.UnregisterMachineByType_ParamDescription_IsFollowSetting));
            PartsParamsDescription.Add(MACHINETYPE, new ParamsDescription(Resource.UnregisterMachineByType_ParamDescription_MachineType));
            PartsParamsDescription.Add(MACHINESUBTYPE, new ParamsDescription(Resource.UnregisterMachineByType_ParamDescription_MachineSubType));

            // The declared types let callers pass typed enum values, but the getters above also
            // accept names given as strings.
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISFOLLOWSETTING, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINETYPE, typeof(MachineType)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINESUBTYPE, typeof(MachineSubType)));

            // Target information in Lock
            LockTarget.AddLockTargetKey(MACHINE, ASLockManager.LockAction.Read, true);

            // Set EventID.
            EventStart = 3288;
            // The end, cancel and error events take the three ids that follow the start id.
            EventEnd = EventStart + 1;
            EventCancel = EventStart + 2;
            EventError = EventStart + 3;

        }

        /// <summary>
        /// Executes parts.
        /// </summary>
        public override void Invoke()
        {
            Machine machine = PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                // An exception if it is Null parameter value
                ThrowArgumentNullException(MACHINE);
            }

            // Unknown means no type filter. The test is a flag test: the step goes on when the
            // machine's type shares at least one flag with the target, so a target with several
            // flags set matches a machine of any of them.
            if (targetMachineType != MachineType.Unknown && (machine.Type & targetMachineType) == 0)
            {
                // It terminates normally after success because it is not a matter except the decided type.
                Logger(DLevel.INFO, string.Format("Since the machine type is not {0}, a normal end is carried out.", targetMachineType));
                return;
            }

            // Same rule for subtypes: Unknown skips the filter, otherwise one shared flag is
            // enough. Both filters must pass before anything is read or locked.
            if (targetMachineSubType != MachineSubType.Unknown && (machine.MachineSubType & targetMachineSubType) == 0)
            {
                // It terminates normally after success because it is not a matter except the decided subtype.
                Logger(DLevel.INFO, string.Format("Since the machine sub type is not {0}, a normal end is carried out.", targetMachineSubType));
                return;
            }

            //TargeLock
            ZenvoNor.Model.Machine machineInCmdb = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.Machine daoMachine = transaction.GetDao<Dao.Machine>();
                // A BladeVM subtype is looked up through its physical record and any other machine
                // through its logical one. The record found here is what gets the delete lock and
                // what may be returned at the end.
                if ((machine.MachineSubType & MachineSubType.BladeVM) == MachineSubType.BladeVM)
                {
                    machineInCmdb = daoMachine.ReadPhysical( machine );
                }
                else
                {
                    machineInCmdb = daoMachine.ReadLogical(machine);
                }
            }

            // When no record is found, no delete lock is taken and the step still goes on. Only
            // the Read lock from the constructor covers the machine then.
            if (machineInCmdb != null)
            {
                PartsUtility.LockResourceWithRetry(this, machineInCmdb.ElementId, ASLockManager.LockAction.Delete, true);
            }

            // A direct cast, so a null or non-bool value here throws instead of defaulting to
            // false.
            bool isFollowSetting = (bool)PartsParams[ISFOLLOWSETTING];
            // When set, the machine must be running in a model group whose deployment manager
            // setting exists. Either one missing ends the step as a success without unregistering.
            if (isFollowSetting)
            {
                // Obtains the model group the target machine belongs to.
                ZenvoNor.Model.ServerGroup machineGroup = DataAccess.ServerGroup.GetRunning(machine);
                if (machineGroup == null)
                {
                    // Terminates normally after success because it doesn't depend on it to do it if it is not.
                    Logger(DLevel.INFO, "Since the machine is not running on any model group, a normal end is carried out.");
                    return;
                }
                IPAddress ipdpm = GetRegisterDPMSetting(machineGroup);
                if (ipdpm == null)
                {
                    // Terminates normally after success because it doesn't depend on it to do it if it is not.
                    Logger(DLevel.INFO, "Since the serverGroup DpmManagerIpAddress does not exist, a normal end is carried out.");
                    return;
                }
            }

            // The managed DeplymentManager is acquired.
            ManagerCollection deploymentrs = DataAccess.Manager.Enumerate(machine, ManagerType.Deployment);
            // With no deployment manager managing the machine there is nothing to unregister, so
            // this counts as a normal end.
            if (deploymentrs.Count < 1)
            {
                //Terminates normally after success because it doesn't depend on it to do it If it is not.
                Logger(DLevel.INFO, "Not found Deployment Manager, a normal end is carried out.");
                return;
            }

            ProviderOperation providerOperation;
            try
            {
                Operation = OperationFactory.DeleteMachine(machine);

                // A null operation means the provider for this machine offers no delete. It is
                // logged as a warning and the step ends without failing.
                if (Operation == null)
                {
                    Logger(DLevel.WARN, "Not supported the function.(function:Unregister machine from DeploymentManager)");
                    return;
                }

                providerOperation = new ProviderOperation(this, true, true);
                providerOperation.InvokeOperation<IDeleteMachine>((IDeleteMachine)Operation);
            }
            catch (CancelException)
            {
                // Cancellation is rethrown so the sequence can stop. Every other failure is only
                // logged and reported as status, and the step returns without throwing.
                throw;
            }
            catch (Exception e)
            {
                Logger(DLevel.ERROR, e.GetType().Name);
                Logger(DLevel.ERROR, e.Message);
                StatusDescriptionWithLevel(this, new MessageEventArgs(e.Message, EventHistoryLevel.None, Progress));
                return;
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // Deletion of a machine change
                Dao.Machine daoMachine = transaction.GetDao<Dao.Machine>();
                // For a BladeVM, the delete may have removed the record under the original
                // identifier. In that case the record read before the delete is returned as the
                // new Machine value, so later steps act on it.
                if ((machine.MachineSubType & MachineSubType.BladeVM) == MachineSubType.BladeVM)
                {
                    Machine pMachine = daoMachine.Read(machine.Identifier);

                    // Both conditions are needed: the original must be gone and a replacement must
                    // have been found. Otherwise the input Machine stays as it is.
                    if (pMachine == null && machineInCmdb != null)
                    {
                        Logger(DLevel.INFO, string.Format("The target machine is changed. ({0} to {1})", machine.Name, machineInCmdb.Name));
                        SetReturnValue(MACHINE, machineInCmdb);
                    }
                }
            }
        }
        #endregion
    }

}
