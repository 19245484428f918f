/*
 * Binds a network device port to a VLAN. The constructor declares the three parameters, locks the
 * port exclusively and takes only a read lock on the VLAN; Lock adds a read lock on the passed
 * device's identifier. Invoke reloads the VLAN when it has an identifier and finds the device that
 * owns the port from stored data. It then creates a VLAN-bind operation for that device and runs
 * it through ProviderOperation. Event 2658 is written as an error when no operation can be
 * created, and is registered through SetFailReturnEventLog before the run. Event 2670 is written
 * as information after the run returns.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;
using ReturnEventLogEntryType = System.Diagnostics.EventLogEntryType;


namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// ポートのVLAN登録のクラスです。
	/// </summary>
	[Sci("ActionSequence.Parts.RegisterPortToVLAN", "FundamentalParts.dll")]
    [AccessibleAttribute]
    public class RegisterPortToVLAN : PartBase
	{
		#region constant strings
		private const string NETWORKDEVICE = "NetworkDevice";
		private const string DEVICEVLAN = "DeviceVlan";
		private const string DEVICEPORT = "DevicePort";
		#endregion // constant strings

		/// <summary>
		/// ポートのVLAN登録のインスタンスを初期化します。
		/// </summary>
		public RegisterPortToVLAN()
		{
			this.PartsDescription = Resource.RegisterPortToVLAN_PartsDescription;

			this.PartsParamsDescription.Add(NETWORKDEVICE, new ParamsDescription(Resource.RegisterPortToVLAN_ParamDescription_NetworkDevice));
			this.PartsParamsDescription.Add(DEVICEVLAN, new ParamsDescription(Resource.RegisterPortToVLAN_ParamDescription_DeviceVLAN));
			this.PartsParamsDescription.Add(DEVICEPORT, new ParamsDescription(Resource.RegisterPortToVLAN_ParamDescription_DevicePort));

			this.ParamKeyList.Add(new KeyValuePair<string, Type>(NETWORKDEVICE, typeof(ZenvoNor.Model.NetworkDevice)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(DEVICEVLAN, typeof(ZenvoNor.Model.DeviceVlan)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(DEVICEPORT, typeof(ZenvoNor.Model.DevicePort)));

            // The port key is locked exclusively, while the VLAN key takes only a read lock.
            this.LockTarget.AddLockTargetKey(DEVICEPORT, ZenvoNor.ActionSequence.ASLockManager.LockAction.Exclusive, true);
            this.LockTarget.AddLockTargetKey(DEVICEVLAN, ZenvoNor.ActionSequence.ASLockManager.LockAction.Read, true);

            this.EventStart = 3228;
            this.EventEnd = 3229;
            this.EventCancel = 3230;
            this.EventError = 3231;
		}

		public override void Lock()
		{
			var device = this.PartsParams[NETWORKDEVICE] as ZenvoNor.Model.NetworkDevice;
			// The device lock is added only when a NetworkDevice parameter is present; the base
			// locks run either way.
			if (device != null)
			{
                this.LockTarget.AddLockTargetId(device.Identifier, ASLockManager.LockAction.Read, true);
			}

			// 親クラスのロック呼び出し処理
			base.Lock();
		}

		/// <summary>
		/// ポートのVLAN登録を実行します。
		/// </summary>
		public override void Invoke()
		{
			string eventLog;
			// Used here only as a declared variable; it is overwritten below by the device read
			// from the port before any use.
			var device = this.PartsParams[NETWORKDEVICE] as ZenvoNor.Model.NetworkDevice;

			// A VLAN with an empty identifier is used as passed. Otherwise Reload replaces vlan
			// through its ref argument, and a false result leads to the not-found failure.
			var vlan = this.PartsParams[DEVICEVLAN] as ZenvoNor.Model.DeviceVlan;
			if (vlan == null)
			{
				this.ThrowArgumentNullException(DEVICEVLAN);
			}

			var port = this.PartsParams[DEVICEPORT] as ZenvoNor.Model.DevicePort;
			if (port == null)
			{
				this.ThrowArgumentNullException(DEVICEPORT);
			}

			// 再読み込みが必要か
			if (vlan.Identifier != Guid.Empty && !this.Reload(ref vlan))
			{
				// char [エラー内容 : VLANデバイスが見つかりませんでした]
                this.ThrowFailOperationException(String.Format(Resource.DataRead_InformationNotFound, DEVICEVLAN));
			}

			// The transaction is disposed right after the read; the device object it returned is
			// used after the transaction has ended.
			using (var transaction = Cmdb.Default.GetTransaction())
			{
                var dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
				// The device is resolved from the port, so the bind targets the device that owns
				// the port even if the NetworkDevice parameter names a different one.
				device = dao.Read(port);
			}

			if (device == null)
			{
				this.ThrowFailStatusException(Resource.FailedToGetDeviceFromPort);
			}

			// The bind is created from the device identifier, not the device object.
			this.Operation = OperationFactory.CreateVLANBind(device.Identifier, vlan, port);
			if (this.Operation == null)
			{
                // Before the not-supported exception, the same message goes to the parts log at
                // Info level and to the event log as an error.
                eventLog = String.Format(Resource.EventLog_2658_Error_RegisterPortToVLAN, device.Name, vlan.Name, port.Name);
                PartsLog.Logger(DLevel.Info, eventLog);
                PartsLog.PutEventLog(eventLog, ReturnEventLogEntryType.Error, 2658);
                this.ThrowNotSupportedException(Resource.CreateVLANBind_NotSupport);
			}

            // Registered before the run, with the same error text and event ID as the unsupported
            // case above.
            this.SetFailReturnEventLog(String.Format(Resource.EventLog_2658_Error_RegisterPortToVLAN, device.Name, vlan.Name, port.Name), ReturnEventLogEntryType.Error, 2658);
			{
				var provider = new ProviderOperation(this, true, true);
                provider.InvokeOperation((ICreateVLANBind)this.Operation);
                // The information event is written only after InvokeOperation returns.
                eventLog = String.Format(Resource.EventLog_2670_Info_RegisterPortToVLAN, device.Name, vlan.Name, port.Name);
                PartsLog.Logger(DLevel.Info, eventLog);
                PartsLog.PutEventLog(eventLog, ReturnEventLogEntryType.Information, 2670);
			}
		}
	}
}
