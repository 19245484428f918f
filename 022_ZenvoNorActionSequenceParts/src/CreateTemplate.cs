/*
 * Creates an instance template from a source machine and then prepares its master and replica
 * machines. Invoke validates and reloads the inputs into fields and runs the provider's
 * create-template operation. SetTemplateInfo then rereads the new template from the database,
 * locks it and stores its cost and source machine. A CreateMasterReplicaUnit built from those
 * fields does the replica work, and the template, replica machine and a sysprep flag are returned
 * under INSTANCE_TEMPLATE, REPLICAVM and ISNEEDSYSPREP. Failures inside the main block clean up
 * the unit and set a failure status before rethrowing, and Cancel forwards to the unit when one
 * exists.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

using ModelMachine = ZenvoNor.Model.Machine;
using GeneralParameterDao = ZenvoNor.ConfigurationManagement.Dao.GeneralParameter;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// インスタンステンプレートの作成
    /// </summary>
    public class CreateTemplate : PartBase
    {
        /// <summary>作成するインスタンステンプレートに関する情報を格納したパラメータキー</summary>
        public const string TEMPLATE = "template";

        /// <summary>作成するインスタンステンプレートに関連するシナリオイメージ を格納したパラメータキー</summary>
        public const string SCENARIOIMAGE = "scenarioimage";

        /// <summary>インスタンステンプレートに使用するスナップショットを格納した パラメータキー</summary>
        public const string SNAPSHOT = "snapshot";

        /// <summary>プロファイル名、コメント、プロパティを格納したパラメータキー</summary>
        public const string CUSTOMPROFILE = "customProfile";

        /// <summary>テンプレートの作成に使用するマシンを格納したパラメータキー</summary>
        public const string SOURCE_VM = "source_vm";

        /// <summary>テンプレート用マシンの作成先データストア一覧を格納したパラメータキー</summary>
        public const string TARGET_VMS = "target_vms";

        /// <summary>テンプレート用マシンの作成先ディスクパーティションを格納したパラメータキー</summary>
        public const string TARGET_DATASTORE = "target_datastore";

        /// <summary>インスタンステンプレートのパラメータキー</summary>
        public const string INSTANCE_TEMPLATE = "instance_template";

        /// <summary>レプリカマシンに関するパラメータキー</summary>
        public const string REPLICAVM = "ReplicaVM";

        /// <summary>Sysprep 実施要否に関するパラメータキー</summary>        
        public const string ISNEEDSYSPREP = "IsNeedSysprep";

        #region メンバ

        // パラメータ
        private Scenario targetTemplate;
        private ScenarioImage targetScenarioImage;
        private Snapshot targetSnapShot;
        private CustomProfile customProfile;
        private ModelMachine source_vm;
        private Manager target_vms;
        private DiskPartition target_datastore;

        /// <summary>
        /// Operation kind derived from the template; set in ValidateParameter, read by
        /// GetCustomProperties and the power check, and recomputed twice in Invoke from newer
        /// template objects.
        /// </summary>
        private OperationType opType;
        /// <summary>
        /// Null until the provider operation has run and the template was updated, so Cancel and
        /// the error handler must check it before use.
        /// </summary>
        private CreateMasterReplicaUnit cmrUnit;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public CreateTemplate()
            : base()
        {
            // パラメータ登録
            ParamKeyList.Add(new KeyValuePair<string, Type>(TEMPLATE, typeof(Scenario)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SCENARIOIMAGE, typeof(ScenarioImage)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SNAPSHOT, typeof(Snapshot)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(CUSTOMPROFILE, typeof(CustomProfile)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SOURCE_VM, typeof(ModelMachine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_VMS, typeof(Manager)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_DATASTORE, typeof(DiskPartition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(INSTANCE_TEMPLATE, typeof(Scenario)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(REPLICAVM, typeof(ModelMachine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISNEEDSYSPREP, typeof(bool)));

            // Registers the source machine, under SOURCE_VM, as a lock target for template work;
            // the created template's identifier is added later in SetTemplateInfo.
            LockTarget.AddLockTargetKey(SOURCE_VM, LockAction.VMTemplate, true);

            // パーツ機能の説明
            PartsDescription = Resource.CreateTemplate_PartsDescription;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void Invoke()
        {
            // Fills every parameter field and sets opType, which the next call depends on.
            ValidateParameter();

            // Must run before the factory call: for HwProfileClone without an OS custom setting it
            // keeps a copy of the properties but nulls customProfile, so the operation is created
            // without a profile while the properties are still registered later.
            List<CustomProperty> properties = GetCustomProperties();

            Operation = OperationFactory.CreateTemplate(targetTemplate, customProfile, source_vm, target_vms, target_datastore);
            if (Operation == null)
            {
                ThrowNotSupportedException(Resource.CreateTemplate_NotSupport);
            }

            // Full and disk clones refuse a powered-on source machine; this check and the ones
            // above lie outside the try block, so they fail without cleanup or a failure status.
            if (opType == OperationType.FullClone || opType == OperationType.DiskClone)
            {
                if (VMOperationUtil.IsPowerStatusOn(source_vm))
                {
                    ThrowFailOperationException(string.Format(Resource.CreateTemplate_SourceVMOnFail, source_vm.Name));
                }
            }

            try
            {
                ProviderOperation providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation<IOperation>(Operation);

                // テンプレートの情報更新
                SetTemplateInfo();

                // Built only after SetTemplateInfo, so the unit receives the reloaded,
                // database-updated template rather than the input parameter.
                cmrUnit = new CreateMasterReplicaUnit(
                    this,
                    source_vm,
                    targetSnapShot,
                    target_vms,
                    target_datastore,
                    targetTemplate,
                    targetScenarioImage,
                    true,
                    true,
                    Guid.Empty
                    );

                string errorNoticeMessage;
                #region 登録可能か判定
                // Recomputed because targetTemplate is now the created template rather than the
                // input one.
                opType = VMOperationUtil.GetOperationType(targetTemplate);
                if (!VMOperationUtil.CheckDpmRegistableName(opType, targetTemplate, targetScenarioImage, source_vm, out errorNoticeMessage))
                {
                    ThrowFailOperationException(errorNoticeMessage);
                }
                #endregion

                #region FullCloneの処理

                if (cmrUnit.IsCreateReplicaImage())
                {
                    cmrUnit.Invoke();
                }

                // Only a replica with a non-empty identifier is locked; a cancel raised while
                // waiting for the lock is turned into this part's own cancel exception.
                if (cmrUnit.MasterReplica != null && cmrUnit.MasterReplica.Identifier != Guid.Empty)
                {
                    try
                    {
                        VMOperationUtil.LockResourceForVM(this, cmrUnit.MasterReplica, LockAction.VMTemplate, int.MaxValue);
                    }
                    catch (CancelException)
                    {
                        ThrowCancelException();
                    }
                }

                #endregion

                #region ProvisioingVM、ScenarioImageにあわせて、マシンの各項目の更新

                //FullCloneの場合、作成しないため着目するVMは、CreateMasterReplicaUnitのMasterVMになる.
                if (opType != OperationType.FullClone)
                {
                    cmrUnit.UpdateMasterVM();
                }
                #endregion

                // Registers the custom properties captured at the start against the master
                // machine, even when customProfile was cleared for HwProfileClone.
                VMOperationUtil.RegisterMachineProfile(cmrUnit.MasterVM, cmrUnit.Template, properties);

                SetReturnValue(INSTANCE_TEMPLATE, cmrUnit.Template);
                SetReturnValue(REPLICAVM, cmrUnit.MasterReplica);

                opType = VMOperationUtil.GetOperationType(cmrUnit.Template);
                Logger(DLevel.DEBUG, "OperationType:{0}", opType.ToString());

                SetReturnValue(ISNEEDSYSPREP, VMOperationUtil.IsNeedSysprep(opType, cmrUnit.Template));
            }
            catch (Exception e)
            {
                // The unit exists only if the failure came after the operation and SetTemplateInfo
                // finished, so earlier failures skip its cleanup.
                if (cmrUnit != null)
                {
                    cmrUnit.CleanUp(true);
                }
                Logger(DLevel.DEBUG, e.GetType().Name, e.Message);
                StatusDescription = string.Format(Resource.CreateTemplate_Fail, targetTemplate.ManagedName);
                throw;
            }
        }

        private List<CustomProperty> GetCustomProperties()
        {
            if(customProfile == null)
            {
                return new List<CustomProperty>();
            }
            // CustomPropertyはApplicationSetting等が格納されているためここでClone
            List<CustomProperty> properties = new List<CustomProperty>(customProfile.CustomProperties);

            // VMHW置き換え複製のときはApplicationSettingを削除する。
            if (opType == OperationType.HwProfileClone)
            {
                // A hardware-profile clone with no OS custom setting drops the whole profile;
                // other operation types keep it unchanged.
                if (customProfile.OsCustomSetting == null)
                {
                    customProfile = null;
                    Logger(DLevel.DEBUG, "Clear custom profile.");
                }
            }
            return properties;
        }

        /// <summary>
        /// キャンセル
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (cmrUnit != null)
            {
                cmrUnit.Cancel();
            }
        }

        /// <summary>
        /// 入力パラメータのチェック
        /// </summary>
        private void ValidateParameter()
        {
            // テンプレート情報
            targetTemplate = PartsParams[TEMPLATE] as Scenario;
            // Only the template is checked among the first four parameters; scenario image,
            // snapshot and profile below may stay null because as yields null for a value of
            // another type.
            if (targetTemplate == null)
            {
                ThrowArgumentException(Resource.Part_TemplateInfo);
            }

            opType = VMOperationUtil.GetOperationType(targetTemplate);
            Logger(DLevel.DEBUG, "OperationType:{0}", opType.ToString());

            // シナリオイメージ
            targetScenarioImage = PartsParams[SCENARIOIMAGE] as ScenarioImage;

            // スナップショット
            targetSnapShot = PartsParams[SNAPSHOT] as Snapshot;

            // プロファイル内容
            customProfile = PartsParams[CUSTOMPROFILE] as CustomProfile;

            // 複製元マシン
            source_vm = PartsParams[SOURCE_VM] as ModelMachine;
            // The source machine is mandatory: a missing object or empty identifier is an argument
            // error, and Reload replaces it with the current stored state, failing if that cannot
            // be obtained.
            if (source_vm == null || source_vm.Identifier == Guid.Empty)
            {
                ThrowArgumentException(Resource.Part_MachineInfo);
            }
            if (!Reload(ref source_vm))
            {
                Logger(DLevel.ERROR, "latest vm infomation is Invalid");
                ThrowArgumentException(Resource.Part_MachineInfo);
            }

            // Hardware-profile clones need no target manager, so target_vms is only read and
            // checked for other operation types.
            if (opType != OperationType.HwProfileClone)
            {
                // テンプレートの作成先バーチャルマネージャー
                target_vms = PartsParams[TARGET_VMS] as Manager;
                if (target_vms == null || target_vms.Identifier == Guid.Empty)
                {
                    ThrowArgumentException(Resource.Part_ManagerInfo);
                }
                if (!Reload(ref target_vms))
                {
                    Logger(DLevel.ERROR, "latest vms infomation is Invalid");
                    ThrowArgumentException(Resource.Part_ManagerInfo);
                }
            }

            // テンプレートの作成先ディスクパーティション
            target_datastore = PartsParams[TARGET_DATASTORE] as DiskPartition;
        }

        /// <summary>
        /// Template情報の更新
        /// </summary>
        private void SetTemplateInfo()
        {
            // 作成されたテンプレートの情報を取得
            targetTemplate = ((ICreateTemplate)Operation).Template;
            // The operation's template object is replaced by the database copy read by its
            // identifier, then reloaded; a failure is reported with the cost-setting failure
            // message.
            targetTemplate = DataAccess.Scenario.Read(targetTemplate.Identifier);

            if (!Reload(ref targetTemplate))
            {
                Logger(DLevel.ERROR, "template Id is invalid");
                ThrowFailOperationException(Resource.CreateTemplate_CannotSetCost);
            }

            // テンプレートロックを追加
            LockTarget.AddLockTargetId(targetTemplate.Identifier, LockAction.VMTemplate, true);
            // The template lock is added and taken before its cost and machine are written.
            Lock();

            // テンプレートのコスト値を設定する
            if (targetTemplate.Cost == 0)
            {
                // A cost of zero counts as unset and takes the configured default.
                targetTemplate.Cost = GetDefaultTemplateCost();
            }
            Logger(DLevel.TRACE, "Cost Value:{0}", targetTemplate.Cost);

            // FullCloneの場合、MachineIDはなし.
            if (opType != OperationType.FullClone)
            {
                // Full clones leave MachineId as read; other types tie the template to the source
                // machine.
                targetTemplate.MachineId = source_vm.Identifier;
            }

            // DBの更新
            try
            {
                // Any update failure is logged and rethrown as an operation failure with the same
                // cost message.
                DataAccess.DataAccessBase<Scenario, ScenarioCollection>.Update(targetTemplate);
            }
            catch (Exception e)
            {
                Logger(DLevel.ERROR, e.GetType().Name, e.Message);
                ThrowFailOperationException(Resource.CreateTemplate_CannotSetCost);
            }
        }

        /// <summary>
        /// テンプレートのコスト値を取得する
        /// </summary>
        private int GetDefaultTemplateCost()
        {
            // Falls back to 10 when the VMDefaultCost parameter is absent.
            int value = 10;

            try
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    GeneralParameterDao dao = tran.GetDao<GeneralParameterDao>();
                    Model.GeneralParameter gp = dao.Read("VMDefaultCost");

                    if (gp != null)
                    {
                        // A stored value of "25" gives 25; a non-numeric value such as "abc"
                        // throws and the catch below returns 10.
                        value = int.Parse(gp.Value);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, from the transaction, the read or the parse, yields the default of
                // 10.
                return 10;
            }
            return value;
        }
    }
}
