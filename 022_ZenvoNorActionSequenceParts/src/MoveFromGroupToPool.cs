/*
 * Takes a machine out of a server group and back into the pool. All CMDB changes happen in one
 * transaction: pool moves, marking the server definition COMPLETE_OK, and deleting it when it was
 * auto-assigned. Nothing persists unless Commit is reached. Afterwards, a machine flagged Removed
 * has its hardware-parts status moved to its physical machine, or cleared when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// It is a parts which removes the Machine from the server group.
    ///
    /// <para>[parameter name="LogicalServerGroup"]<br />
    /// Specify the server group to which removes the machine.</para>
    ///
    /// <para>[parameter name="Machine"]<br />
    /// Specify the machine to remove</para>
    ///
    /// </summary>
    public class MoveFromGroupToPool : PartBase
    {
        #region ParameterName
        /// <summary>
        /// Parameter keys, used both for the ParamKeyList declarations and for the PartsParams
        /// lookups.
        /// </summary>
        private const String LOGICAL_SERVER_GROUP = "LogicalServerGroup";
        private const String MACHINE = "Machine";

        #endregion

        #region Constructors

        public MoveFromGroupToPool()
        {
            this.PartsDescription = Resource.MoveFromGroupToPool_PartsDescription;
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(LOGICAL_SERVER_GROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));

            // The server group is locked for WRITE, while the machine only gets LOOSE_UPDATE.
            this.LockTarget.AddLockTargetKey(LOGICAL_SERVER_GROUP, LockAction.WRITE, true);
            this.LockTarget.AddLockTargetKey(MACHINE, LockAction.LOOSE_UPDATE, true);

        }

        #endregion

        #region Methods

        #region public

        /// <summary>
        /// Execute the Part
        /// </summary>
        public override void Invoke()
        {
            ServerGroup lsg = PartsParams[LOGICAL_SERVER_GROUP] as ServerGroup;
            if (lsg == null)
            {
                this.ThrowArgumentNullException(LOGICAL_SERVER_GROUP);
            }

            Machine machine = this.PartsParams[MACHINE] as Machine;
            if (machine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }

            // Replaces the passed-in object with the stored record, so the flags and ids used
            // below come from the CMDB.
            machine = DataAccess.Machine.Read(machine.ElementId);
            if (machine == null)
            {
                ThrowFailOperationException(
                    String.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, MACHINE));
            }

            // Exposes the reloaded machine as this part's output under the same key.
            base.SetReturnValue(MACHINE, machine);

            // Declared outside the transaction so the debug log after the using block can read it.
            ServerDefinition sd;
            Machine physicalMachine = null;

            using (var transaction = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                var serverDesicionDao = transaction.GetDao< ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();

                sd = serverDesicionDao.Read(machine);

                // A bit-mask test, so a subtype combining Removed with other flags still takes
                // this branch.
                if ((machine.MachineSubType & MachineSubType.Removed) == MachineSubType.Removed)
                {
                    // A Removed machine goes to the shared pool, and its physical machine, if
                    // found, is the one returned to the group's pool. When none is found, only an
                    // informational status message is raised.
                    machineDao.ToSharedPool(machine, lsg);
                    physicalMachine = machineDao.ReadPhysical(machine);
                    if (physicalMachine == null)
                    {
                    StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(Resource.NotFoundPhysicalMachine, machine.Name), ZenvoNor.EventHistoryLevel.Information, base.Progress));
                    }
                    else
                    {
                        machineDao.ToPool(physicalMachine, lsg);
                    }
                }
                else
                {
                    machineDao.ToPool(machine, lsg);
                }

                sd.RequestStatus = RequestStatus.COMPLETE_OK;
                serverDesicionDao.Update(sd);

                // The definition is first updated to COMPLETE_OK and then deleted when
                // AutoAssignFlag is set. Both changes commit together with the pool moves.
                if (sd.AutoAssignFlag)
                {
                    serverDesicionDao.Delete(sd);
                }

                transaction.Commit();
            }
            this.Logger(DLevel.DEBUG, String.Format("Target Host is ({0}). RequestStatus is ({1}), RequestType({2})"
                   , sd.HostName, sd.RequestStatus.ToString(), sd.RequestType.ToString()));

            //ChassisHDD(after remove disk) is not consumed by virtual machine.
            //use MachineSubType_Removed, check

            if ((machine.MachineSubType & MachineSubType.Removed) == MachineSubType.Removed)
            {
            // physicalMachine is only non-null when the Removed branch found one. With none, the
            // machine's hardware-parts status is cleared and the method returns early. Otherwise
            // the status moves to the physical machine.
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
        #endregion

        #endregion

    }
}
