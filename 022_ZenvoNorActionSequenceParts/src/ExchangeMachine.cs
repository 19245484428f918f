/*
 * Swaps a source machine with a destination machine inside a server group as an action-sequence
 * part, keeping hardware status, license state and stored records in step. Invoke checks its four
 * parameters, re-reads both machines from storage, and, when the source is a logical server, looks
 * up its physical machine before the swap. The destination, and for a logical source also the
 * source, is marked Processing while the license is confirmed. If confirmation throws, the swap is
 * reversed and the error rethrown, and a finally block reloads the records and restores the source
 * status. Afterward the destination gets its earlier status back, is marked as a deactivated pool
 * server, and hardware parts status is moved or cleared.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Enumerates the ExchangeMachine.<br />
    /// ExchangeMachine.
    /// </summary>
    public class ExchangeMachine : PartBase
    {
        /// <summary>
        /// Sets the key of sourceMachine<br />.
        /// </summary>
        private const string keySourceMachine = "sourceMachine";

        /// <summary>
        /// Sets the key of destinationMachine<br />.
        /// </summary>
        private const string keyDestinationMachine = "destinationMachine";

        /// <summary>
        /// Sets the key of serverGroup<br />.
        /// </summary>
        private const string keyServerGroup = "serverGroup";

        /// <summary>
        /// Sets the key of mode<br />.
        /// </summary>
        private const string keyMode = "Mode";

        /// <summary>
        /// Sets the key of forceMove<br />.
        /// </summary>
        private const string keyforceMove = "forceMove";

        /// <summary>
        /// Initializes a new instance of the ExchangeMachine class. <br />
        /// Constructor
        /// </summary>
        public ExchangeMachine()
        {
            // Registers the four parameters Invoke reads, each as a key with its expected type;
            // Invoke rejects a null or wrongly typed value for any of them.
            this.PartsDescription = Resource.ExchangeMachine_PartsDescription;
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(keySourceMachine, typeof(ZenvoNor.Model.Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyDestinationMachine, typeof(ZenvoNor.Model.Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyServerGroup, typeof(ZenvoNor.Model.ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(keyMode, typeof(string)));
            
            // Both machines are registered as update lock targets, since Invoke writes status,
            // location and swap data to each of them.
            this.LockTarget.AddLockTargetKey(ExchangeMachine.keySourceMachine, LockAction.Update, true);
            this.LockTarget.AddLockTargetKey(ExchangeMachine.keyDestinationMachine, LockAction.Update, true);
        }

        /// <summary>
        /// Invoke a method. <br />
        /// Start a method.
        /// </summary>
        public override void Invoke()
        {
            // The as cast turns a wrongly typed value into null, so it takes the same
            // argument-null path as an absent one.
            ZenvoNor.Model.Machine machineSourceMachine = this.PartsParams[keySourceMachine] as ZenvoNor.Model.Machine;
            if (machineSourceMachine == null)
            {
                this.ThrowArgumentNullException(ExchangeMachine.keySourceMachine);
            }

            ZenvoNor.Model.Machine machineDestinationMachine = this.PartsParams[keyDestinationMachine] as ZenvoNor.Model.Machine;
            if (machineDestinationMachine == null)
            {
                this.ThrowArgumentNullException(ExchangeMachine.keyDestinationMachine);
            }

            string mode = this.PartsParams[keyMode] as string;
            // Besides null and empty, the literal text "null" is treated as an absent mode; after
            // this check the mode value is not used further in this method.
            if (string.IsNullOrEmpty(mode) || mode == "null")
            {
                this.ThrowArgumentNullException(ExchangeMachine.keyMode);
            }

            ZenvoNor.Model.ServerGroup serverGroup = this.PartsParams[keyServerGroup] as ZenvoNor.Model.ServerGroup;
            if (serverGroup == null)
            {
                this.ThrowArgumentNullException(ExchangeMachine.keyServerGroup);
            }

            // Both machines are re-read by ElementId, so everything after this works on the stored
            // records rather than on the parameter objects.
            machineSourceMachine = ZenvoNor.DataAccess.Machine.Read(machineSourceMachine.ElementId);
            if (machineSourceMachine == null)
            {
                this.ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, ExchangeMachine.keySourceMachine));
            }

            machineDestinationMachine = ZenvoNor.DataAccess.Machine.Read(machineDestinationMachine.ElementId);
            if (machineDestinationMachine == null)
            {
                this.ThrowFailOperationException(string.Format(Resource.DataRead_InformationNotFound, ExchangeMachine.keyDestinationMachine));
            }

            // Both machines are published as return values right after the re-read; the
            // destination entry is replaced later when a physical machine was found.
            this.SetReturnValue(ExchangeMachine.keySourceMachine, machineSourceMachine);
            this.SetReturnValue(ExchangeMachine.keyDestinationMachine, machineDestinationMachine);

            ZenvoNor.Model.Machine physicalMachine = null;
            ZenvoNor.Model.Machine oldPhysicalMachine = null;
            // Only a logical-server source gets a physical machine, so physicalMachine stays null
            // otherwise and later branches use that null test to tell the two cases apart;
            // oldPhysicalMachine keeps the same reference for the hardware parts move at the end.
            if ((machineSourceMachine.MachineSubType & MachineSubType.LogicalServer) == MachineSubType.LogicalServer)
            {
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    physicalMachine = dao.ReadPhysical(machineSourceMachine);
                    oldPhysicalMachine = physicalMachine;

                    if (physicalMachine == null)
                    {
                        this.ThrowFailStatusException(Resource.Search_FaildToGetPSFromLS);
                    }
                }
            }

            // Performs the swap, then reloads every involved machine so their in-memory fields
            // match what the exchange stored before any status is edited.
            ZenvoNor.DataAccess.Machine.Exchange(serverGroup, machineSourceMachine, machineDestinationMachine);

            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                dao.Reload(machineSourceMachine);
                dao.Reload(machineDestinationMachine);
                if (null != physicalMachine)
                {
                    dao.Reload(physicalMachine);
                }
            }

            // srcMachinePreviousHardwareStatus holds the destination's status from before
            // Processing; it is restored in the catch and again after the try.
            HardwareStatus srcMachinePreviousHardwareStatus = machineDestinationMachine.HardwareStatus;
            machineDestinationMachine.HardwareStatus = HardwareStatus.Processing;
            ZenvoNor.DataAccess.Machine.Update(machineDestinationMachine);

            // dstMachinePreviousHardwareStatus holds the source's status; the source is set to
            // Processing only when a physical machine was found, and the finally block restores it
            // under the same condition.
            HardwareStatus dstMachinePreviousHardwareStatus = machineSourceMachine.HardwareStatus;
            if (null != physicalMachine)
            {
                machineSourceMachine.HardwareStatus = HardwareStatus.Processing;
                ZenvoNor.DataAccess.Machine.Update(machineSourceMachine);
            }

            try
            {
                // With a physical machine the license is confirmed against the source machine,
                // otherwise against the destination.
                if (null != physicalMachine)
                {
                    LicenseUtility.Confirm(this, machineSourceMachine);
                }
                else
                {
                    LicenseUtility.Confirm(this, machineDestinationMachine);
                }
            }
            catch (global::System.Exception e)
            {
                this.Logger(DLevel.Error, e.GetType().Name);
                this.Logger(DLevel.Error, e.Message);

                // On failure the destination status is restored here; the source status is
                // restored by the finally block.
                machineDestinationMachine.HardwareStatus = srcMachinePreviousHardwareStatus;
                ZenvoNor.DataAccess.Machine.Update(machineDestinationMachine);

                // The swap is reversed: a logical source is exchanged back with its physical
                // machine, otherwise the two machines are exchanged with their arguments in
                // reverse order; the exception is then rethrown unchanged.
                if ((machineSourceMachine.MachineSubType & MachineSubType.LogicalServer) == MachineSubType.LogicalServer)
                {
                    ZenvoNor.DataAccess.Machine.Exchange(serverGroup, machineSourceMachine, physicalMachine);
                }
                else
                {
                    ZenvoNor.DataAccess.Machine.Exchange(serverGroup, machineDestinationMachine, machineSourceMachine);
                }
                throw;
            }
            finally
            {
                // Runs on success and on failure: the reload picks up whatever the swap or its
                // reversal stored, and only then is the source status restored, so the update is
                // made against current data.
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                    dao.Reload(machineSourceMachine);
                    dao.Reload(machineDestinationMachine);
                    if (null != physicalMachine)
                    {
                        dao.Reload(physicalMachine);
                    }
                }

                if (null != physicalMachine)
                {
                    machineSourceMachine.HardwareStatus = dstMachinePreviousHardwareStatus;
                    ZenvoNor.DataAccess.Machine.Update(machineSourceMachine);
                }
            }

            // Reached only when license confirmation succeeded; the destination goes back to its
            // earlier status and is then marked as a deactivated pool server in a second update.
            machineDestinationMachine.HardwareStatus = srcMachinePreviousHardwareStatus;
            ZenvoNor.DataAccess.Machine.Update(machineDestinationMachine);

            machineDestinationMachine.PreviousPoolStatus = PreviousPoolStatus.DeactivatedServer;
            ZenvoNor.DataAccess.Machine.Update(machineDestinationMachine);

            if (null != physicalMachine)
            {
                // With a physical machine the destination is set to Execute inside a committed
                // transaction, a MoveComplete log target is raised, and the destination return
                // value is replaced by the source machine.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    machineDestinationMachine.ExecuteStatus = ZenvoNor.ExecuteStatus.Execute;
                    ZenvoNor.DataAccess.Machine.Update(machineDestinationMachine);
                    transaction.Commit();
                }
                MachineLogTargetEventArgs e = new MachineLogTargetEventArgs(machineDestinationMachine, StatusType.MoveComplete);
                this.CreateDescriptionLogTarget(this, e);

                this.SetReturnValue(ExchangeMachine.keyDestinationMachine, machineSourceMachine);
            }

            // Moves hardware parts status from the logical source's identifier to the physical
            // machine it had before the swap, then copies the destination's location onto the
            // source and commits.
            if ((machineSourceMachine.MachineSubType & MachineSubType.LogicalServer) == MachineSubType.LogicalServer)
            {
                HardwarePartsStatusSetting.MoveHardwarePartsStatus(machineSourceMachine.Identifier, oldPhysicalMachine.Identifier);
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Machine dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    machineSourceMachine.Location = machineDestinationMachine.Location;
                    dao.Update(machineSourceMachine);
                    t.Commit();
                }
            }

            // Clears hardware parts status for the destination on every run that gets this far,
            // logical source or not.
            HardwarePartsStatusSetting.ClearHardwarePartsStatus(machineDestinationMachine.Identifier);
        }
    }
}
