/*
 * Removes a port from a VLAN on a network device, run as one part of a larger action sequence. The
 * constructor declares three parameters (NetworkDevice, DeviceVlan and DevicePort) and registers
 * the port and the VLAN as lock targets. Lock adds the device as a lock target when one is given,
 * then hands over to the base lock step. Invoke reloads the VLAN and looks up the device that owns
 * the port. It then asks OperationFactory for a delete-bind operation and runs it through a
 * ProviderOperation, writing event-log entries for both the failure path and the success path.
 */
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ZenvoNor.ActionSequence.Parts
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class UnregisterPortToVLAN : PartBase
    {
        private const string NETWORKDEVICE = "NetworkDevice";
        private const string DEVICEVLAN = "DeviceVlan";
        private const string DEVICEPORT = "DevicePort";

        public UnregisterPortToVLAN()
        {
            PartsDescription = Resource.UnregisterPortToVLAN_PartsDescription;
            
            PartsParamsDescription.Add(NETWORKDEVICE, new ParamsDescription(Resource.UnregisterPortToVLAN_ParamDescription_NetworkDevice));
            PartsParamsDescription.Add(DEVICEVLAN, new ParamsDescription(Resource.UnregisterPortToVLAN_ParamDescription_DeviceVLAN));
            PartsParamsDescription.Add(DEVICEPORT, new ParamsDescription(Resource.UnregisterPortToVLAN_ParamDescription_DevicePort));

            // Each key is declared with the type the part expects for it. Only the port and VLAN
            // keys become fixed lock targets below. The device is added to the lock targets by
            // identifier in Lock, and only when it is supplied.
            ParamKeyList.Add(new KeyValuePair<string, Type>(NETWORKDEVICE, typeof(NetworkDevice)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(DEVICEVLAN, typeof(DeviceVlan)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(DEVICEPORT, typeof(DevicePort)));

            LockTarget.AddLockTargetKey(DEVICEPORT, LockAction.WriteWithCheckStatus, true);
            LockTarget.AddLockTargetKey(DEVICEVLAN, LockAction.UpdateWithCheckStatus, true);


            EventStart = 3292;
            EventEnd = 3293;
            EventCancel = 3294;
            EventError = 3295;
        }

        public override void Lock()
        {
            //NetworkDeviceがパラメータに指定されているなら、ロック対象リソースに追加する
            NetworkDevice networkDevice = PartsParams[NETWORKDEVICE] as NetworkDevice;
            // The NetworkDevice parameter is optional for locking. A missing or non-NetworkDevice
            // value skips the extra lock, and the port and VLAN locks still apply.
            if (networkDevice != null)
            {
                LockTarget.AddLockTargetId(networkDevice.Identifier, LockAction.WriteWithCheckStatus, true);
            }
            // The device target is registered before base.Lock() runs, so it is in LockTarget when
            // the base lock step handles the targets.
            base.Lock();
        }

        public override void Invoke()
        {

            string logMessage;

            NetworkDevice portDevice = PartsParams[NETWORKDEVICE] as NetworkDevice;
            DeviceVlan deviceVlan = PartsParams[DEVICEVLAN] as DeviceVlan;
            if (deviceVlan == null)
            {
                ThrowArgumentNullException(DEVICEVLAN);
            }
            DevicePort devicePort = PartsParams[DEVICEPORT] as DevicePort;
            if (devicePort == null)
            {
                ThrowArgumentNullException(DEVICEPORT);
            }

            // Reload takes the VLAN by ref, so deviceVlan may be swapped for the stored copy. A
            // false result is reported as a "not found" fail status for DeviceVlan.
            if (!Reload<DeviceVlan>(ref deviceVlan))
            {
                ThrowFailStatusException(Resource.DataRead_InformationNotFound, DEVICEVLAN);
            }

            //デバイスポートからネットワーク機器を取得
            PartsLog.Logger(DLevel.DETAIL, "Try to get networkDevice from devicePort({0})", devicePort.Name);
            using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.NetworkDevice networkDeviceDao = tran.GetDao<ConfigurationManagement.Dao.NetworkDevice>();
                // The device passed to the operation always comes from this lookup by port, never
                // from the NetworkDevice parameter. The transaction is disposed as soon as the
                // read returns.
                portDevice = networkDeviceDao.Read(devicePort);
            }
            if (portDevice == null)
            {
                ThrowFailStatusException(Resource.FailedToGetDeviceFromPort);
            }


            //削除処理実行クラスのインスタンス取得
            Operation = OperationFactory.DeleteVLANBind(portDevice.Identifier, deviceVlan.Identifier, devicePort.Identifier);

            //クラススーパー定義した基本プロバイダを使用して、指定機能が実装されているかどうか
            if (Operation == null)
            {
                // A null Operation means the provider has no delete-bind support for this device.
                // That case is logged and written to the event log before the not-supported error
                // is raised.
                logMessage = string.Format(Resource.EventLog_2659_Error_UnregisterPortToVLAN, portDevice.Name, deviceVlan.Name, devicePort.Name);
                PartsLog.Logger(DLevel.ERROR, logMessage);
                PartsLog.PutEventLog(logMessage, EventLogEntryType.Error, 2659);
                ThrowNotSupportedException(Resource.DeleteVLANBind_NotSupport);
            }

            // The same error message and event id are registered in advance, for use if the
            // provider operation returns a failure.
            SetFailReturnEventLog(string.Format(Resource.EventLog_2659_Error_UnregisterPortToVLAN, portDevice.Name, deviceVlan.Name, devicePort.Name), EventLogEntryType.Error, 2659);

            var provider = new ProviderOperation(this, true, true);

            // The Operation is cast to IDeleteVLANBind. The same three identifiers given to the
            // factory (device, VLAN, port) identify the binding being removed.
            provider.InvokeOperation(Operation as IDeleteVLANBind);

            logMessage =  string.Format(Resource.EventLog_2671_Info_UnregisterPortToVLAN, portDevice.Name, deviceVlan.Name, devicePort.Name);
            PartsLog.Logger(DLevel.ERROR, logMessage);
            PartsLog.PutEventLog(logMessage, EventLogEntryType.Information, 2671);

        }
    }
}
