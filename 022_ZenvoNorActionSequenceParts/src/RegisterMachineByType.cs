/*
 * Registers a machine with a management provider as one step of an action sequence, reading its
 * inputs from PartsParams by the string keys declared below. Lock adds the machine's identifier as
 * an update lock target before calling the base locking. Invoke checks the machine and can skip it
 * if its type or subtype flags miss the requested ones. It then resolves a deployment manager,
 * either from the Manager parameter or by matching the server group's deployment manager IP
 * address, and publishes that manager as a return value. It may rename the machine to its UUID
 * inside a CMDB transaction, and finally builds and runs an ICreateMachine operation through
 * ProviderOperation; each skip path returns without an exception and logs a normal end.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Globalization;

namespace ZenvoNor.ActionSequence.Parts
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    /// <summary>
    /// Machine登録処理クラス。
    /// </summary>
    [Accessible]
    public class RegisterMachineByType : PartBase
    {
        #region keys

        /// <summary>
        /// Keys into PartsParams and ParamKeyList; the constructor pairs each with its expected
        /// type, and MANAGER is also the key under which Invoke returns the manager it resolved.
        /// </summary>
        private const string MACHINE = "Machine";
        private const string SERVERGROUP = "Group";
        private const string ISALREADYPOWER = "IsAlreadyPower";
        private const string MANAGER = "Manager";
        private const string MACHINETYPE = "MachineType";
        private const string MACHINESUBTYPE = "MachineSubType";
        #endregion

        /// <summary>
        /// Reads the MachineType filter, accepting the enum itself or a member name as a string
        /// (Enum.Parse is case-sensitive and throws on an unknown name); null or any other type
        /// gives Undefined, which turns the filter off. The value is evaluated afresh on each
        /// access.
        /// </summary>
        private MachineType targetMachineType
        {
            get
            {
                if (this.PartsParams[MACHINETYPE] == null)
                {
                    return MachineType.Undefined;
                }

                if (this.PartsParams[MACHINETYPE] is MachineType)
                {
                    return (MachineType)this.PartsParams[MACHINETYPE];
                }

                if (this.PartsParams[MACHINETYPE] is string)
                {
                    return (MachineType)Enum.Parse(typeof(MachineType), this.PartsParams[MACHINETYPE] as string);
                }

                return MachineType.Undefined;
            }
        }

        /// <summary>
        /// Works like targetMachineType for MachineSubType, except that an empty string also gives
        /// Undefined instead of reaching Enum.Parse.
        /// </summary>
        private MachineSubType targetMachineSubType
        {
            get
            {
                if (this.PartsParams[MACHINESUBTYPE] == null)
                {
                    return MachineSubType.Undefined;
                }

                if (this.PartsParams[MACHINESUBTYPE] is MachineSubType)
                {
                    return (MachineSubType)this.PartsParams[MACHINESUBTYPE];
                }

                string subTypeText = this.PartsParams[MACHINESUBTYPE] as string;
                if (!string.IsNullOrEmpty(subTypeText))
                {
                    return (MachineSubType)Enum.Parse(typeof(MachineSubType), subTypeText);
                }

                return MachineSubType.Undefined;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegisterMachineByType()
        {
            //処理の説明
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.RegisterMachineByType_PartsDescription;

            //入力パラメータの説明
            this.PartsParamsDescription.Add(RegisterMachineByType.MACHINE, new ParamsDescription(ZenvoNor.ActionSequence.Resource.RegisterMachineByType_ParamDescription_Machine));
            this.PartsParamsDescription.Add(RegisterMachineByType.SERVERGROUP, new ParamsDescription(ZenvoNor.ActionSequence.Resource.RegisterMachineByType_ParamDescription_Group));
            this.PartsParamsDescription.Add(RegisterMachineByType.ISALREADYPOWER, new ParamsDescription(ZenvoNor.ActionSequence.Resource.RegisterMachineByType_ParamDescription_IsAlreadyPower));
            this.PartsParamsDescription.Add(RegisterMachineByType.MANAGER, new ParamsDescription(ZenvoNor.ActionSequence.Resource.RegisterMachineByType_ParamDescription_Manager));
            this.PartsParamsDescription.Add(RegisterMachineByType.MACHINETYPE, new ParamsDescription(ZenvoNor.ActionSequence.Resource.RegisterMachineByType_ParamDescription_MachineType));
            this.PartsParamsDescription.Add(RegisterMachineByType.MACHINESUBTYPE, new ParamsDescription(ZenvoNor.ActionSequence.Resource.RegisterMachineByType_ParamDescription_MachineSubType));

            //入力キー
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(RegisterMachineByType.MACHINE, typeof(ZenvoNor.Model.Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(RegisterMachineByType.SERVERGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(RegisterMachineByType.ISALREADYPOWER, typeof(Boolean)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(RegisterMachineByType.MANAGER, typeof(ZenvoNor.Model.Manager)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(RegisterMachineByType.MACHINETYPE, typeof(MachineType)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(RegisterMachineByType.MACHINESUBTYPE, typeof(MachineSubType)));

            // イベント
            this.EventStart = 3224;
            this.EventEnd = 3225;
            this.EventCancel = 3226;
            this.EventError = 3227;
        }

        /// <summary>
        /// ロック情報設定
        /// </summary>
        public override void Lock()
        {
            // Only a machine with a non-empty identifier is locked; a missing or wrongly typed
            // parameter adds nothing here and is rejected later by Invoke.
            ZenvoNor.Model.Machine machine = PartsParams[MACHINE] as ZenvoNor.Model.Machine;
            if (machine != null && machine.Identifier != Guid.Empty)
            {
                this.LockTarget.AddLockTargetId(machine.Identifier, ZenvoNor.ActionSequence.ASLockManager.LockAction.UpdateTarget, true);
                Logger(DLevel.INFO, "AddLockTargetResource(machine({0})", machine.Name);
            }

            // Called whether or not a machine target was added above.
            base.Lock();
        }

        /// <summary>
        /// Machine登録処理実行。
        /// </summary>
        public override void Invoke()
        {
            //Machineを取得
            ZenvoNor.Model.Machine machine = PartsParams[MACHINE] as ZenvoNor.Model.Machine;
            if (machine == null)
            {
                ThrowArgumentNullException(MACHINE);
            }

            //対象機器がVMだった場合エラー
            if ((machine.Type & MachineType.LostVirtualMachine) > 0)
            {
                // A machine flagged LostVirtualMachine is rejected with an error rather than
                // skipped like the filters below.
                ThrowFailOperationException(Resource.RegisterMachine_MachineTypeLostVM);
            }

            //既に起動しているか
            Boolean isAlreadyPower = (Boolean)PartsParams[ISALREADYPOWER];

            // Type filter: with target VirtualMachine and a machine whose Type lacks that bit, the
            // AND yields Undefined and the part returns without registering anything. An Undefined
            // target skips the check.
            if ((this.targetMachineType != MachineType.Undefined) && ((machine.Type & this.targetMachineType) == MachineType.Undefined))
            {
                Logger(DLevel.NOTICE, string.Format("Since the machine type is not {0}, a normal end is carried out.", this.targetMachineType));
                return;
            }

            // Subtype filter, applied only after the type filter passes and using the same flag
            // test.
            if ((this.targetMachineSubType != MachineSubType.Undefined) && ((machine.MachineSubType & this.targetMachineSubType) == MachineSubType.Undefined))
            {
                Logger(DLevel.NOTICE, string.Format("Since the machine sub type is not {0}, a normal end is carried out.", this.targetMachineSubType));
                return;
            }

            ZenvoNor.Model.Manager manager = PartsParams[MANAGER] as ZenvoNor.Model.Manager;
            // An explicit Manager parameter wins; the server group is required and consulted only
            // when no manager was supplied.
            if (manager == null)
            {
                ServerGroup group = PartsParams[SERVERGROUP] as ServerGroup;
                if (group == null)
                {
                    ThrowArgumentNullException(SERVERGROUP);
                }

                // A null address means the group has no deployment manager setting, which ends the
                // part normally rather than failing it.
                System.Net.IPAddress DeployManagerIpAddress = GetRegisterDPMSetting(group);
                if (DeployManagerIpAddress == null)
                {
                    Logger(DLevel.NOTICE, "Since the serverGroup DpmManagerIpAddress does not exist, a normal end is carried out.");
                    return;
                }
                Logger(DLevel.DEBUG, string.Format("Registered serverGroup to Deployment manager IPAddress :{0}", DeployManagerIpAddress));

                ManagerCollection accessor = ZenvoNor.DataAccess.Manager.Enumerate(ManagerType.DeploymentManager);
                // Takes the first registered deployment manager whose IpAddress equals the group's
                // setting; IPAddress.Equals compares address values, not object references.
                foreach (ZenvoNor.Model.Manager depManager in accessor)
                {
                    Logger(DLevel.DEBUG, string.Format("Deployment manager is IPAddress :{0}", depManager.IpAddress));
                    if (depManager.IpAddress.Equals(DeployManagerIpAddress))
                    {
                        manager = depManager;
                        break;
                    }
                }

                // No matching address is also a normal end, reached before anything is renamed or
                // registered.
                if (manager == null)
                {
                    Logger(DLevel.NOTICE, "Not found Deployment Manager, a normal end is carried out.");
                    return;
                }
            }
            // Stores the manager found by either route under the Manager key as this part's return
            // value, before the rename and the provider call.
            SetReturnValue(RegisterMachineByType.MANAGER, manager);

            // Renaming is considered only for a machine with a known UUID, without ProtectFlag,
            // whose Type does not carry all VirtualMachine bits.
            if (machine.Uuid != Guid.Empty && !machine.ProtectFlag && ((machine.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine))
            {
                bool enableMachineName = false;
                // A name is replaced when it is all digits, e.g. "12345", or when it fails the 1
                // to 63 character pattern, e.g. a name containing a dot or one 64 characters long;
                // "web_01" is kept.
                if (new System.Text.RegularExpressions.Regex(@"^[0-9]+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase).IsMatch(machine.Name))
                {
                    enableMachineName = true;
                }
                else if (!new System.Text.RegularExpressions.Regex(@"^[a-zA-Z0-9-_\\(\\)]{1,63}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase).IsMatch(machine.Name))
                {
                    enableMachineName = true;
                }

                if (enableMachineName)
                {
                    string oldName = machine.Name;
                    // The new name is the UUID's default string form, 36 hex digits and hyphens;
                    // the update is committed before the job log message is written, so the
                    // message reports a stored change.
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        ZenvoNor.ConfigurationManagement.Dao.Machine accessorMachine = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                        machine.Name = machine.Uuid.ToString();
                        accessorMachine.Update(machine);
                        tran.Commit();
                    }

                    // ジョブログメッセージを出力
                    this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, ZenvoNor.ActionSequence.Resource.RegisterMachineByType_ChangeMachineName, oldName, machine.Name), EventHistoryLevel.INFO, Progress));
                }
            }

            //I/F初期化
            this.Operation = OperationFactory.CreateMachine(manager, machine, isAlreadyPower);
            // CreateMachine returning null means no operation fits this manager and machine, which
            // is reported as not supported.
            if (this.Operation == null)
            {
                ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.CreateMachine_NotSupport);
            }

            //I/F実行
            ProviderOperation providerInvoker = new ProviderOperation(this, true, true);
            // Runs the created operation as an ICreateMachine through a ProviderOperation that is
            // given this part.
            providerInvoker.InvokeOperation<ICreateMachine>((ICreateMachine)this.Operation);
        }
    }
}
