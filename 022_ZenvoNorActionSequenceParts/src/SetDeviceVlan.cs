/*
 * Attaches the ports of a non-virtual machine to their VLANs through a network-device provider.
 * Lock validates the Machine and ServerGroup parameters and asks VLANOperationUtil for the
 * port/VLAN/device bindings to add. It keeps that list and any warnings in fields and locks each
 * port, VLAN and device. Invoke reuses those fields, so Lock must run first on the same instance:
 * it reports the warnings, reloads each VLAN and runs one ICreateVLANBind provider per binding,
 * logging event 2670 on success. ProgressChanged turns provider progress into overall progress,
 * and Cancel forwards to the provider currently held.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using ZenvoNor;
using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using LockAction = ZenvoNor.ActionSequence.ASLockManager.LockAction;
using ZenvoNor.ActionSequence.Parts;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// The Part in charge of assigning VLAN to a device port.
    /// </summary>
    [Accessible]
    public class SetDeviceVlan : PartBase
    {
        /// <summary>
        /// Machine
        /// </summary>
        private const string KeyMachine = "Machine";

        /// <summary>
        /// ServerGroup
        /// </summary>
        private const string KeyServerGroup = "ServerGroup";

        /// <summary>
        /// 対象の仮想マシン
        /// </summary>
        private Machine machine;

        /// <summary>
        /// 対象マシンの所属グループ
        /// </summary>
        private ServerGroup modelGroup;

        /// <summary>
        /// 操作パラメータのリスト
        /// </summary>
        private List<VLANOperationUtil.OperationParameter> operationParameterList;

        /// <summary>
        /// VNETバインド情報登録操作プロバイダ
        /// </summary>
        private ICreateVLANBind createVLANBind;

        /// <summary>
        /// 操作の総件数
        /// </summary>
        private int operationCount;

        /// <summary>
        /// 進捗率算出用の完了件数
        /// </summary>
        private int completeCount;

        /// <summary>
        /// 警告メッセージ
        /// </summary>
        private List<string> warningMessageList = new List<string>();

        /// <summary>
        /// Constructor
        /// </summary>
        public SetDeviceVlan()
        {
            // 部品説明文をセット
            PartsDescription = Resource.SetDeviceVlan_PartsDescription;

            // 部品で使われるパラメータ説明をセット
            PartsParamsDescription.Add(SetDeviceVlan.KeyMachine, new ParamsDescription(Resource.SetDeviceVlan_ParamDescription_Machine, true));
            // ValidateParameter later reads both parameters with "as", so a missing value and a
            // value of another type are both rejected the same way.
            PartsParamsDescription.Add(SetDeviceVlan.KeyServerGroup, new ParamsDescription(Resource.SetDeviceVlan_ParamDescription_ServerGroup, true));

            ParamKeyList.Add(new KeyValuePair<string, Type>(SetDeviceVlan.KeyMachine, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SetDeviceVlan.KeyServerGroup, typeof(ServerGroup)));

            // ロック情報初期化
            LockTarget.AddLockTargetKey(SetDeviceVlan.KeyMachine, LockAction.ReadAndUpdate, true);
            // The Machine key was locked just above for read and update; the per-port, per-VLAN
            // and per-device locks are added in Lock once the bindings are known.
            EventStart = 3256;
            EventEnd = 3257;
            EventCancel = 3258;
            EventError = 3259;
        }

        /// <summary>
        /// The method that executes locks of Invoke. 
        /// Add a necessary locking target object with the PartsBase.LockTarget.AddLockTargetId() method. 
        /// Via Invoke method of base class, lock processing is executed according to a content specified by LockTarget.
        /// </summary>
        public override void Lock()
        {
            // 引数検査処理を行う
            ValidateParameter();

            // Machineの稼動形態がVirtualMachineならば何もしない
            if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                // A machine whose Type has the VirtualMachine flag gets no binding list and no
                // resource locks, and this return also skips base.Lock(). Invoke makes the same
                // check, so it never reads operationParameterList for such a machine.
                Logger(DLevel.INFO, "Since the machine type is VirtualMachine, a normal end is carried out.");
                return;
            }

            // VLAN操作パラメータリスト取得処理
            operationParameterList = VLANOperationUtil.GetVLANBindList(machine, modelGroup, VLANOperationUtil.OperationType.Add, ref warningMessageList);

            // Each binding locks its device port for read and update; the VLAN and the network
            // device are only read, and are locked only when present with a non-empty Identifier.
            foreach (VLANOperationUtil.OperationParameter operationParameter in operationParameterList)
            {
                // DevicePortをロック
                LockTarget.AddLockTargetId(operationParameter.devicePort.Identifier, LockAction.ReadAndUpdate, true);

                // DeviceVlanをロック
                if (operationParameter.deviceVlan != null &&
                    operationParameter.deviceVlan.Identifier != Guid.Empty)
                {
                    LockTarget.AddLockTargetId(operationParameter.deviceVlan.Identifier, LockAction.Read, true);
                }

                // NetworkDeviceをロック
                if (operationParameter.networkDevice != null &&
                    operationParameter.networkDevice.Identifier != Guid.Empty)
                {
                    LockTarget.AddLockTargetId(operationParameter.networkDevice.Identifier, LockAction.Read, true);

                    // The debug line is written only when the network device was locked; a null
                    // VLAN appears as the text "deviceVlan is null".
                    if (operationParameter.deviceVlan != null)
                    {
                        Logger(DLevel.DEBUG, "AddLockTargetResource(devicePort:{0}/deviceVlan:{1}/networkDevice{2})", operationParameter.devicePort.Name, operationParameter.deviceVlan.Name, operationParameter.networkDevice.Name);
                    }
                    else
                    {
                        Logger(DLevel.DEBUG, "AddLockTargetResource(devicePort:{0}/deviceVlan:{1}/networkDevice{2})", operationParameter.devicePort.Name, "deviceVlan is null", operationParameter.networkDevice.Name);
                    }
                }
            }
            
            // アクションの登録
            base.Lock();
        }

        /// <summary>
        /// The method that executes the process of the Part. 
        /// If the Part inherit Abort interface to processing can be invterrupted, please implement it 
        /// in a suitable place on implementing this method.
        /// </summary>
        public override void Invoke()
        {
            // 引数検査処理を行う
            ValidateParameter();

            // Machineの稼動形態がVirtualMachineならば何もしない
            if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                Logger(DLevel.INFO, "Since the machine type is VirtualMachine, a normal end is carried out.");
                return;
            }

            // Warnings gathered by GetVLANBindList during Lock are reported here, each as a
            // WARNING status message carrying the current Progress.
            foreach (string warning in warningMessageList)
            {
                // 警告ログ出力
                this.StatusDescriptionWithLevel(this, new MessageEventArgs(warning, EventHistoryLevel.WARNING, Progress));
            }

            // An empty binding list ends the Part normally before operationCount is set, and no
            // provider is subscribed. The division in ProgressChanged is therefore only reached
            // once operationCount is at least 1.
            if (operationParameterList.Count == 0)
            {
                Logger(DLevel.DEBUG, string.Format(CultureInfo.InvariantCulture, "operationParameterList count :{0}", operationParameterList.Count));
                return;
            }

            // 進捗率算出用の総件数
            operationCount = operationParameterList.Count;

            // Bindings run one after another; completeCount rises only after a provider returns,
            // so it counts finished bindings for ProgressChanged.
            foreach (VLANOperationUtil.OperationParameter operationParameter in operationParameterList)
            {
                Logger(DLevel.TRACE, "CreateVLANBind(Device:{0}/Vlan:{1}/Port:{2}]", operationParameter.networkDevice != null ? operationParameter.networkDevice.Name : "networkDevice is null", operationParameter.deviceVlan != null ? operationParameter.deviceVlan.Name : "deviceVlan is null", operationParameter.devicePort.Name);

                // DeviceVlanを取得できなかった場合は、SetDeviceVlanパーツ実行開始後に削除されたものとして、
                // スキップ処理が行われるため、存在チェック処理は行わない。
                if (operationParameter.networkDevice == null || operationParameter.deviceVlan == null ||
                    (operationParameter.deviceVlan.Identifier != Guid.Empty &&
                    !Reload<DeviceVlan>(ref operationParameter.deviceVlan)))
                {
                    // A binding is skipped when it has no network device or no VLAN, or when its
                    // VLAN has a non-empty Identifier and Reload returns false. A VLAN with an
                    // empty Identifier is not reloaded and goes on to the provider. Skipped
                    // bindings never raise completeCount.
                    continue;
                }
                    
                // VNETバインド情報登録操作プロバイダ取得処理
                this.createVLANBind = OperationFactory.CreateVLANBind(operationParameter.networkDevice.Identifier, operationParameter.deviceVlan, operationParameter.devicePort);
                // The same error text, naming device, VLAN and port, serves the not-supported case
                // below and, through SetFailReturnEventLog, a failing provider run, both as event
                // 2658.
                string errorLog = string.Format(Resource.EventLog_2658_Error_RegisterPortToVLAN, operationParameter.networkDevice.Name, operationParameter.deviceVlan.Name, operationParameter.devicePort.Name);
                // When the factory returns no provider, the error is written to the part log and
                // the event log before ThrowNotSupportedException is called.
                if (createVLANBind == null)
                {
                    // 登録操作プロバイダが対応していない場合はエラー
                    PartsLog.Logger(DLevel.INFO, errorLog);
                    PartsLog.PutEventLog(errorLog, EventLogEntryType.Error, 2658);
                    ThrowNotSupportedException(Resource.CreateVLANBind_NotSupport);
                }

                // 失敗した時に出力するイベントログ情報を登録
                SetFailReturnEventLog(errorLog, EventLogEntryType.Error, 2658);

                // 登録操作プロバイダの取得に失敗した場合は、サポートしていないプロバイダとみなしして、
                // イベントログ出力、パーツのログ出力およびProvisioining内部でのプロバイダ処理でのログ出力を行わない。
                ProviderOperation operation = new ProviderOperation(this, false, true);

                // 進捗率取得のため進捗率変更イベントに処理を登録
                this.createVLANBind.ProgressChanged += this.ProgressChanged;

                // VNETバインド情報登録操作プロバイダ実施処理
                operation.InvokeOperation<ICreateVLANBind>(this.createVLANBind, this);

                // 成功した場合のログ出力情報を登録
                string normalLog = string.Format(Resource.EventLog_2670_Info_RegisterPortToVLAN, operationParameter.networkDevice.Name, operationParameter.deviceVlan.Name, operationParameter.devicePort.Name);
                // パーツログ出力
                PartsLog.Logger(DLevel.INFO, normalLog);
                // イベントログ出力
                PartsLog.PutEventLog(normalLog, EventLogEntryType.Information, 2670);

                // 進捗率算出用の完了件数をカウント
                completeCount++;
            }
        }

        /// <summary>
        /// Cancel操作時のキャンセル処理。
        /// </summary>
        public override void Cancel()
        {
            // パーツ共通のキャンセル処理
            base.Cancel();

            // Cancel reaches only the provider held in createVLANBind, which is the one for the
            // latest binding. That provider is cancelled only when it supports cancellation and is
            // still busy.
            if (this.createVLANBind != null &&
                this.createVLANBind.CancelSupported &&
                this.createVLANBind.IsBusy)
            {
                this.createVLANBind.Cancel();
            }
        }

        /// <summary>
        /// The method for handling the progress change event raise by provider.
        /// </summary>
        /// <param name="source">The object performed progress notify.</param>
        /// <param name="args">The argument of occurring event.</param>
        private void ProgressChanged(object source, EventArgs args)
        {
            ICreateVLANBind provider = source as ICreateVLANBind;
            if (provider == null)
            {
                return;
            }

            // パーツ情報の出力
            PartsLog.Logger(JobId, DLevel.DEBUG, "completeCount = {0} ,operationCount = {1}",
                                                completeCount.ToString(), operationCount.ToString());

            // Overall progress is the finished bindings plus the current provider's percentage,
            // spread over all bindings with integer division. Example: with 4 bindings, 1 done and
            // the provider at 50, the result is (100 + 50) / 4 = 37.
            int progress = (completeCount * 100 + provider.ProgressPercentage) / operationCount;

            // A result of exactly 100 is reported as 99. Example: the last of 4 bindings at 100%
            // gives (300 + 100) / 4 = 100, shown as 99.
            Progress = progress == 100 ? 99 : progress;
        }

        /// <summary>
        /// 変数検査
        /// </summary>
        private void ValidateParameter()
        {
            // パラメータを取得する
            machine = PartsParams[KeyMachine] as Machine;
            // Both values are kept in fields shared by Lock and Invoke. A missing value, or one of
            // another type (the "as" cast gives null), raises the argument-null error.
            if (machine == null)
            {
                ThrowArgumentNullException(SetDeviceVlan.KeyMachine);
            }

            modelGroup = PartsParams[KeyServerGroup] as ServerGroup;
            if (modelGroup == null)
            {
                ThrowArgumentNullException(SetDeviceVlan.KeyServerGroup);
            }
        }
    }
}
