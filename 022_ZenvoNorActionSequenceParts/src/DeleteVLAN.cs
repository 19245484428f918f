/*
 * Removes a VLAN by first unbinding each port that belongs to it and then sending one
 * ConfigureNetwork request that deletes the VLAN itself. Lock adds the optional device and every
 * current VLAN port to the lock set, and Invoke reloads both parameters before it changes
 * anything. Invoke runs one bind-removal operation per port and then the delete operation. The
 * operationCounter and operationCount fields are shared with ProgressChanged, which turns
 * per-operation percentages into one overall Progress value. Cancel reaches the most recent
 * operations through the deleteVLANBind and deleteVLAN fields.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    using DeviceVlan = ZenvoNor.Model.DeviceVlan;
    using Manager = ZenvoNor.Model.Manager;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    [Accessible]
    public class DeleteVLAN : PartBase
    {
        /// <summary>
        /// Parameter keys used when registering descriptions, types and locks, and for every
        /// PartsParams lookup, so these strings must match everywhere.
        /// </summary>
        private const string keyNetworkDevice = "networkDevice";
        private const string keyDeviceVlan = "deviceVlan";
        private IConfigureNetwork deleteVLAN;
        private IDeleteVLANBind deleteVLANBind;
        /// <summary>
        /// Number of provider operations already finished in Invoke; ProgressChanged counts each of
        /// them as a full 100 percent.
        /// </summary>
        private int operationCounter;
        /// <summary>
        /// Starts at 1 for the final ConfigureNetwork operation, and Invoke adds one per bound
        /// port, so the total is the port count plus one.
        /// </summary>
        private int operationCount = 1;

        public DeleteVLAN()
        {
            PartsDescription = Resource.DeleteVLAN_PartsDescription;
            PartsParamsDescription.Add(keyNetworkDevice, new ParamsDescription(Resource.DeleteVLAN_ParamDescription_NetworkDevice));
            PartsParamsDescription.Add(keyDeviceVlan, new ParamsDescription(Resource.DeleteVLAN_ParamDescription_DeviceVlan));

            ParamKeyList.Add(new KeyValuePair<string, Type>(keyNetworkDevice, typeof(NetworkDevice)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyDeviceVlan, typeof(DeviceVlan)));

            // The VLAN parameter is locked for Delete here, while the bind-only part locks it for
            // Update.
            LockTarget.AddLockTargetKey(keyDeviceVlan, ASLockManager.LockAction.Delete, true);

            this.EventStart = 3140;
            this.EventEnd = 3141;
            this.EventCancel = 3142;
            this.EventError = 3143;
        }

        /// <summary>
        /// Fills the lock set before base.Lock acquires it: the optional device for Delete and each
        /// port now on the VLAN for Modify, so those port records are held while their bindings are
        /// removed.
        /// </summary>
        public override void Lock()
        {
            NetworkDevice device = this.PartsParams[keyNetworkDevice] as NetworkDevice;
            if (device != null)
            {
                LockTarget.AddLockTargetId(device.Identifier, ASLockManager.LockAction.Delete, true);
            }

            DeviceVlan vlan = this.PartsParams[keyDeviceVlan] as DeviceVlan;

            DevicePortCollection ports = ZenvoNor.DataAccess.DevicePort.Enumerate(vlan.Identifier);
            foreach (var port in ports)
            {
                LockTarget.AddLockTargetId(port.Identifier, ASLockManager.LockAction.Modify, true);
            }

            base.Lock();
        }

        public override void Invoke()
        {
            string eventMessage;

            NetworkDevice device = this.PartsParams[keyNetworkDevice] as NetworkDevice;
            if (device != null)
            {
                // Reload refreshes the object from storage, and a device that no longer exists
                // stops the part before any change is made.
                if (false == Reload<NetworkDevice>(ref device))
                {
                    ThrowFailStatusException(Resource.DataRead_InformationNotFound, keyNetworkDevice);
                }
            }

            DeviceVlan vlan = this.PartsParams[keyDeviceVlan] as DeviceVlan;
            if (vlan == null)
            {
                ThrowArgumentNullException(keyDeviceVlan);
            }
            if (false == Reload<DeviceVlan>(ref vlan))
            {
                ThrowFailStatusException(Resource.DataRead_InformationNotFound, keyDeviceVlan);
            }

            // If the enumeration yields several managers, the last one is kept, and finding none
            // aborts the part.
            Manager manager = null;
            using(Transaction tx = Cmdb.Default.GetTransaction())
            {
                var dao = tx.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                foreach (Manager man in dao.Enumerate(vlan))
                {
                    manager = man;
                }
            }

            if (manager == null)
            {
                ThrowFailStatusException(Resource.FailedToGetManager);
            }

            // A null collection means the VLAN has no ports; the part logs this and still deletes
            // the VLAN, using only the ConfigureNetwork step.
            DevicePortCollection ports = ZenvoNor.DataAccess.DevicePort.Enumerate(vlan.Identifier);
                if (ports == null)
                {
                if (device != null)
                {
                    eventMessage = string.Format(Resource.EventLog_2667_Info_DeleteVlan, device.Name, vlan.Name);
                }
                else
                {
                    eventMessage = string.Format(Resource.EventLog_2667_Info_DeleteVlan, "networkDevice is null", vlan.Name);
                }
                PartsLog.PutEventLog(eventMessage, EventLogEntryType.Information, 2667);
                PartsLog.Logger(DLevel.INFO, "There is no port on vlan ({0})", vlan.Name);
            }

            var deleteVLANOperation = new ProviderOperation(this, false, true);
            // Example: with two ports, operationCount goes from 1 to 3.
            operationCount += ports == null ? 0 : ports.Count;

            if (ports != null)
            foreach (var port in ports)
            {
                PartsLog.Logger(DLevel.MSG, "Try to get networkDevice from devicePort({0})", port.Name);
                using (Transaction tx = Cmdb.Default.GetTransaction())
                {
                    var dao = tx.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
                    // This overwrites device with the port's own device. After the loop,
                    // ConfigureNetwork and the event messages use the last port's device, or the
                    // passed-in device when there were no ports.
                    device = dao.Read(port);
                }

                if (device == null)
                {
                    ThrowFailStatusException(Resource.FailedToGetDeviceFromPort);
                }

                // The field holds only the latest bind operation, and that is the one Cancel can
                // reach.
                deleteVLANBind = OperationFactory.DeleteVLANBind(device.Identifier, vlan.Identifier, port.Identifier);
                if (deleteVLANBind == null)
                {
                    StatusDescriptionWithLevel(this,
                        new MessageEventArgs(
                            string.Format(Resource.Cannot_reject_port_from_vlan, port.Name, vlan.Name),
                            EventHistoryLevel.NONE,
                            this.Progress));
                    ThrowNotSupportedException(Resource.DeleteVLANBind_NotSupport);
                }

                deleteVLANBind.ProgressChanged += new EventHandler(ProgressChanged);
                deleteVLANOperation.InvokeOperation<IDeleteVLANBind>(deleteVLANBind, this);
                // The counter is raised only after InvokeOperation returns, so progress from the
                // next operation is added on top of the finished ones.
                operationCounter++;

                PartsLog.Logger(DLevel.INFO, Resource.Unregister_port_from_vlan, port.Name, vlan.Name);
            }

            // A single Delete profile aimed at the VLAN's identifier is what turns the
            // ConfigureNetwork call into a VLAN removal.
            List<NetworkProfile> deleteProfiles = new List<NetworkProfile>();
            var newNetworkProfile = new NetworkProfile
            {
                Request = ProfileRequest.Delete,
                Type = NetworkType.Vlan,
                TargetGuid = vlan.Identifier,
            };
            deleteProfiles.Add(newNetworkProfile);

            deleteVLAN = OperationFactory.ConfigureNetwork(manager, null, device, null, deleteProfiles);
            if (deleteVLAN == null)
            {
                ThrowNotSupportedException(Resource.DeleteVLAN_NotSupport);
            }

            if (device != null)
            {
                // Records the error event that is written if the part fails from this point on;
                // the message names whichever device the loop left in device.
                SetFailReturnEventLog(string.Format(Resource.EventLog_2655_Error_DeleteVlan, device.Name, vlan.Name), EventLogEntryType.Error, 2655);
            }
            else
            {
                SetFailReturnEventLog(string.Format(Resource.EventLog_2655_Error_DeleteVlan, "networkDevice is null", vlan.Name), EventLogEntryType.Error, 2655);
            }
            deleteVLAN.ProgressChanged += new EventHandler(ProgressChanged);
            deleteVLANOperation.InvokeOperation<IConfigureNetwork>(deleteVLAN, this);
            operationCounter++;

            if (device != null)
            {
                eventMessage = string.Format(Resource.EventLog_2668_Info_DeleteVlan, device.Name, vlan.Name);
            }
            else
            {
                eventMessage = string.Format(Resource.EventLog_2668_Info_DeleteVlan, "networkDevice is null", vlan.Name);
            }
            PartsLog.PutEventLog(eventMessage, EventLogEntryType.Information, 2668);

            //VLAN削除
            PartsLog.Logger(DLevel.INFO, eventMessage);
        }

        /// <summary>
        /// Runs base.Cancel first, then stops the latest bind operation and the ConfigureNetwork
        /// operation, each only when it supports cancelling and is still busy. Fields that are
        /// still null are skipped.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();

            if (this.deleteVLANBind != null)
            {
                if (this.deleteVLANBind.CancelSupported && this.deleteVLANBind.IsBusy)
                {
                    this.deleteVLANBind.Cancel();
                }
            }
            if (this.deleteVLAN != null)
            {
                if (this.deleteVLAN.CancelSupported && this.deleteVLAN.IsBusy)
                {
                    this.deleteVLAN.Cancel();
                }
            }
        }

        /// <summary>
        /// Maps one operation's percentage onto the whole part. Example: with 2 ports,
        /// operationCount is 3, so the second bind at 50% gives (1*100+50)/3 = 50, and
        /// ConfigureNetwork at 100% gives (2*100+100)/3 = 100, using integer division. A source
        /// that is neither operation type is logged and counts as 0%.
        /// </summary>
        private void ProgressChanged(object source, EventArgs args)
        {
            IDeleteVLANBind deleteVLANBND = source as IDeleteVLANBind;
            IConfigureNetwork deleteVLAN = source as IConfigureNetwork;
            int progress = 0;

            if (deleteVLANBND == null && deleteVLAN == null)
            {
                PartsLog.Logger(DLevel.ERROR, "Operation is not set");
            }

            if (deleteVLANBND != null)
            {
                progress = deleteVLANBND.ProgressPercentage;
            }
            if (deleteVLAN != null)
            {
                progress = deleteVLAN.ProgressPercentage;
            }
            this.Progress = (this.operationCounter * 100 + progress) / operationCount;
        }
    }
}
