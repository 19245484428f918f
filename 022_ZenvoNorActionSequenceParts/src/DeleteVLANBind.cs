/*
 * Removes the binding of every port that currently belongs to a VLAN, without deleting the VLAN
 * itself. Lock holds the VLAN's ports for Modify and the optional device for Delete. Invoke
 * reloads the parameters, finds the owning device of each port, and runs one DeleteVLANBind
 * provider operation per port. A ProviderOperation tracks these with a total set to the port count
 * and a completed count raised after each port.
 */
using System;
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
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    [Accessible]
    public class DeleteVLANBind : PartBase
    {
        private const string keyNetworkDevice = "networkDevice";
        private const string keyDeviceVlan = "deviceVlan";

        public DeleteVLANBind()
        {
            PartsDescription = Resource.DeleteVLANBind_PartsDescription;
            PartsParamsDescription.Add(keyNetworkDevice, new ParamsDescription(Resource.DeleteVLANBind_ParamDescription_NetworkDevice));
            PartsParamsDescription.Add(keyDeviceVlan, new ParamsDescription(Resource.DeleteVLANBind_ParamDescription_DeviceVlan));

            ParamKeyList.Add(new KeyValuePair<string, Type>(keyNetworkDevice, typeof(NetworkDevice)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyDeviceVlan, typeof(DeviceVlan)));
            
            // The VLAN is locked for Update rather than Delete because it remains after its ports
            // are unbound.
            LockTarget.AddLockTargetKey(keyDeviceVlan, ASLockManager.LockAction.Update, true);

            this.EventStart = 3144;
            this.EventEnd = 3145;
            this.EventCancel = 3146;
            this.EventError = 3147;
        }

        /// <summary>
        /// Ports are read at lock time, and a null collection simply adds no port locks; base.Lock
        /// then acquires the combined set.
        /// </summary>
        public override void Lock()
        {
            DeviceVlan vlan = this.PartsParams[keyDeviceVlan] as DeviceVlan;

            DevicePortCollection ports = ZenvoNor.DataAccess.DevicePort.Enumerate(vlan.Identifier);
            if (ports != null)
            {
                foreach (var port in ports)
                {
                    LockTarget.AddLockTargetId(port.Identifier, ASLockManager.LockAction.Modify, true);
                }
            }

            NetworkDevice device = this.PartsParams[keyNetworkDevice] as NetworkDevice;
            if (device != null)
            {
                LockTarget.AddLockTargetId(device.Identifier, ASLockManager.LockAction.Delete, true);
            }
            
            base.Lock();
        }

        public override void Invoke()
        {
            NetworkDevice device = this.PartsParams[keyNetworkDevice] as NetworkDevice;
            if (device != null)
            {
                // A device that can no longer be reloaded stops the part before any binding is
                // touched.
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
            

            DevicePortCollection ports = ZenvoNor.DataAccess.DevicePort.Enumerate(vlan.Identifier);
            // With no ports there is nothing to unbind, so the part logs this and returns without
            // creating any operation.
            if (ports == null)
            {
                Logger(DLevel.INFO, "There is no port on vlan ({0})", vlan.Name);
                return;
            }

            ProviderOperation deleteVLANBindOperation = new ProviderOperation(this);
            // Example: three ports give a total of 3, and CompletedOperationCount rises to 1, 2
            // and 3 as each port finishes.
            deleteVLANBindOperation.TotalOperationCount = ports.Count;

            foreach (var port in ports)
            {
                PartsLog.Logger(DLevel.MSG, "Try to get networkDevice from devicePort({0})", port.Name);
                using (Transaction tx = Cmdb.Default.GetTransaction())
                {
                    var dao = tx.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
                    // The device is looked up again from each port, so a passed-in device is
                    // replaced and each binding is removed on the port's own device.
                    device = dao.Read(port);
                }
                if (device == null)
                {
                    ThrowFailStatusException(Resource.FailedToGetDeviceFromPort);
                }

                // The inherited Operation property is replaced for each port, so it always holds
                // the binding operation in progress; a factory result of null reports the port and
                // aborts as not supported.
                Operation = OperationFactory.DeleteVLANBind(device.Identifier, vlan.Identifier, port.Identifier);
                if (Operation == null)
                {
                    StatusDescriptionWithLevel(this,
                        new MessageEventArgs(
                            string.Format(Resource.DeleteVLANBind_CannotRejectPortFromVlan, device.Name, vlan.Name, port.Name),
                            EventHistoryLevel.NONE,
                            this.Progress));
                    ThrowNotSupportedException(Resource.DeleteVLANBind_NotSupport);
                }

                // The cast to IDeleteVLANBind is needed because Operation is reused through the
                // inherited property rather than held in a typed local.
                deleteVLANBindOperation.InvokeOperation<IDeleteVLANBind>((IDeleteVLANBind)Operation);
                deleteVLANBindOperation.CompletedOperationCount += 1;

                Logger(DLevel.INFO, "DeleteVLANBind(Device:{0}/Vlan:{1}/Port:{2})", device.Name, vlan.Name, port.Name);
            }
        }
    }
}
