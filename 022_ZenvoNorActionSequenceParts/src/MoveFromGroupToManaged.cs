using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;


namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// This is a part for moving a machine from a server group to the shared pool.
    ///
    /// <para>[parameter name="Machine"]<br />
    /// You must specify the machine which you would like to be moved.<br />
    /// Assign a machine that belongs to the server group that you set for the "ServerGroup" argument.</para>
    ///
    /// <para>[parameter name="ServerGroup"]<br />
    /// You must specify the server group from which the machine is moved.
    /// </para>
    ///
    /// <para>[parameter name="isForceRelease"]<br />
    /// If you set this parameter to true, the hardware parts status of a removed chassis HDD is cleared,
    /// or moved to its physical machine.
    /// </para>
    ///
    /// </summary>
    public class MoveFromGroupToManaged : PartBase
    {
        #region Fields

        #region static fields

        private const string MACHINE = "Machine";
        private const string SERVERGROUP = "ServerGroup";
        public const string ISFORCERELEASE = "isForceRelease";

        #endregion static fields

        /// <summary>
        /// Set from the parameter during Invoke and used only there.
        /// </summary>
        private bool isForceRelease;

        #endregion Fields

        #region Constructor

        public MoveFromGroupToManaged()
        {
            this.PartsDescription = Resource.MoveFromGroupToManaged_PartsDescription;
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISFORCERELEASE, typeof(bool)));

            // The server group takes a write lock because membership changes; the machine takes
            // only a loose update lock.
            this.LockTarget.AddLockTargetKey(MACHINE, LockAction.LOOSE_UPDATE, true);
            this.LockTarget.AddLockTargetKey(SERVERGROUP, LockAction.WRITE, true);

        }

        #endregion Constructor

        #region Methods

        #region public

        /// <summary>
        /// Execute the Part
        /// </summary>
        public override void Invoke()
        {
            //Check Parameter
            ServerGroup desiableLsg = PartsParams[SERVERGROUP] as ServerGroup;
            if (desiableLsg == null)
            {
                this.ThrowArgumentNullException(SERVERGROUP);
            }

            Machine machine = this.PartsParams[MACHINE] as Machine;

            if (machine == null)
            {
                this.ThrowArgumentNullException(MACHINE);
            }

            // Reloaded by ElementId so the later steps work on stored data rather than the passed
            // object.
            machine = DataAccess.Machine.Read(machine.ElementId);

            if (machine == null)
            {
                ThrowFailOperationException(
                    String.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, MACHINE));
            }

            // The return value is set before the move, so it holds the machine as read here.
            base.SetReturnValue(MACHINE, machine);

            // Read before the move; a machine without a server definition fails before anything is
            // changed.
            var serverDefinition = DataAccess.ServerDefinition.Read(machine);

            if (serverDefinition == null)
            {
                this.ThrowFailStatusException(Resource.FailedToGetServerDefinitionFromMachine);
            }

            //Remove Machine from LogicalServerGroup
            DataAccess.Machine.ToSharedPool(machine, desiableLsg);

            // The request status is committed in its own transaction, separate from the move above
            // and the delete below.
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var dao = transaction.GetDao< ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
                serverDefinition.RequestStatus = RequestStatus.COMPLETE_OK;

                dao.Update(serverDefinition);
                transaction.Commit();
                this.Logger(DLevel.DEBUG, String.Format("Target Host is ({0}). RequestStatus is ({1}), RequestType({2})"
                    , serverDefinition.HostName, serverDefinition.RequestStatus.ToString(), serverDefinition.RequestType.ToString()));
            }

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
                // An auto-assigned definition is deleted once its status is set, in a second
                // transaction.
                if (serverDefinition.AutoAssignFlag)
                {
                    dao.Delete(serverDefinition);
                }

                transaction.Commit();
            }

            // A missing or null parameter is treated as false.
            this.isForceRelease = (this.PartsParams[ISFORCERELEASE] as bool?) ?? false;

            //ChassisHDD(after remove disk) is not consumed by virtual machine.
            //use MachineSubType_Removed, check
            if (isForceRelease && (machine.MachineSubType & MachineSubType.Removed) == MachineSubType.Removed)
            {
                Machine physicalMachine = null;


                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    physicalMachine = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>().ReadPhysical(machine);
                }
                // With no physical machine, its parts status is cleared instead of moved.
                if (physicalMachine == null)
                {
                    //delete HardwareParts data.
                    DataAccess.HardwarePartsStatusSetting.ClearHardwarePartsStatus(machine.Identifier);

                    return;
                }
                //standby: move ChassisHDD(before remove disk) status(and PartsStatus) to ChassisBlade
                DataAccess.HardwarePartsStatusSetting.MoveHardwarePartsStatus(machine.Identifier, physicalMachine.Identifier);
            }

        }

        #endregion public

        #endregion Methods

    }
}
