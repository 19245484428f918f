/*
 * Prepares and first-starts a virtual machine as one part of an action sequence, from parameters
 * naming the machine, its template list, a server definition, a model server group and an import
 * flag. Invoke validates these first, because ValidateParameter fills the private fields that
 * every later step reads. It then gets a host profile and takes one of two paths. Imported or
 * customization-template machines only get the initial startup. Other machines get parameter
 * creation, then the initial startup, then a wait for the DPM agent. Each provider step reloads
 * the machine from the database, asks OperationFactory for an operation, stores it in Operation
 * and runs it through ProviderOperation.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Machine = ZenvoNor.Model.Machine;
using Scenario = ZenvoNor.Model.Scenario;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// <para>仮想マシンを初期化するクラスです。</para>
    /// </summary>
    public class InitializeVirtualMachine : PartBase
    {
        #region public定数

        /// <summary>
        /// 仮想マシンオブジェクトを格納するパラメータキー
        /// </summary>
        public const string TARGET_VM = "target_vm";
        /// <summary>
        /// テンプレートリストを格納するパラメータキー
        /// </summary>
        public const string TARGET_TEMPLATE_LIST = "target_template_list";
        /// <summary>
        /// サーバ定義オブジェクトを格納するパラメータキー
        /// </summary>
        public const string TARGET_SERVERDEFINITION = "target_serverdefinition";

        /// <summary>
        /// サーバグループ（モデル）情報
        /// </summary>
        public const string TARGET_ModelGroup = "modelGroup";

        /// <summary>
        /// 仮想サーバインポートか否かのフラグ
        /// </summary>
        public const string TARGET_IsImported = "isImported";

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InitializeVirtualMachine()
            : base()
        {
            // 入力パラメータのリストを作成
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_VM, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_TEMPLATE_LIST, typeof(Scenario[])));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_ModelGroup, typeof(ServerGroup)));
            // ValidateParameter reads the import flag with a direct (bool) cast, so a null value
            // here fails on unboxing instead of defaulting to false.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_IsImported, typeof(bool)));

            //ロックタイプを設定
            this.LockTarget.AddLockTargetKey(TARGET_SERVERDEFINITION, ASLockManager.LockAction.ReadLock, true);

            // Description設定
            PartsDescription = Resource.InitializeVirtualMachine_PartsDescription;
        }

        /// <summary>
        /// 実行データ
        /// </summary>
        private Machine vm;
        /// <summary>
        /// These fields are empty until ValidateParameter fills them from PartsParams, and every
        /// later step reads them.
        /// </summary>
        private Scenario[] templates;
        private ServerDefinition serverDefinition;
        private ServerGroup modelGroup;
        private bool isImported;

        /// <summary>
        /// Hostオブジェクト
        /// </summary>
        private CustomProfile customProfile = null;

        /// <summary>
        /// 実行メソッドです。
        /// </summary>
        public override void Invoke()
        {
            #region Argument Check

            // When isImported is true the template check is skipped, so templates may be null
            // here; the && below tests isImported first, so templates[0] is never read for an
            // imported machine.
            ValidateParameter();
            //hardwareProfile以外の場合
            if (!isImported && ((templates[0].Type & ScenarioType.HardwareProfileClone) == ScenarioType.HardwareProfileClone))
            {
                Logger(DLevel.DEBUG, "Template[{0}] Type is HardwareProfileClone.", templates[0].ManagedName);
                return;
            }

            // The profile must be in customProfile before the factory calls in
            // CreateParameterInvoke and InitialStartUpVMOperation, which pass it along.
            GetHostProfile();
            // The || also short-circuits, so for an imported machine IsVMwareCustomize is never
            // called with templates[0].
            if (isImported || VMOperationUtil.IsVMwareCustomize(templates[0]))
            {
                //仮想マシンのイニシャル起動を行います。
                InitialStartUpVMOperation();
            }
            else
            {
                //仮想マシンパラメータ作成を行います。
                CreateParameterOperation();

                //仮想マシンのイニシャル起動を行います。
                InitialStartUpVMOperation();

                //DPMの場合はエージェントが起動するまで待つ
                WaitForDPMAgentOperation();
            }

            #endregion
        }

        #region private メソッド
        /// <summary>
        /// 仮想マシンパラメータ作成を行います
        /// </summary>
        private void CreateParameterOperation()
        {
            // テンプレートの引数チェック
            CheckArgumentTemplates(this.templates);

            //テンプレートからコネクタが取得できるまで繰り返す
            for (int index = 0; index < templates.Length; index++)
            {
                //テンプレートから元の仮想マシン情報を取得する
                Model.Machine srcMachine = null;
                // A template whose MachineId is Guid.Empty has no source machine, so srcMachine
                // stays null and is passed as null to CreateParameterInvoke.
                if (templates[index].MachineId != Guid.Empty)
                {
                    // The transaction is used only for this read and is disposed when the using
                    // block ends.
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        srcMachine = transaction.GetDao<ConfigurationManagement.Dao.Machine>().Read(templates[index].MachineId);
                        if (srcMachine == null)
                        {
                            Logger(DLevel.TRACE, "Can not get source virtualmachine from template[{0}]", templates[index].ManagedName);
                            // 仮想マシンのパラメータ作成の処理に失敗しました。メッセージ
                            string Message = string.Format(ZenvoNor.ActionSequence.Resource.InitializeVirtualMachine_CreateParameterFail, vm.Name);
                            // This throw is outside the retry try/catch below, so a template that
                            // names a missing machine ends the whole loop without trying later
                            // templates.
                            throw new FailOperationException(Message);
                        }
                    }
                }

                // パラメータ作成でリトライ対応
                try
                {
                    // Each template gets one attempt in order, and the first success breaks out of
                    // the loop. With three templates, if index 0 fails and index 1 succeeds, the
                    // loop stops after index 1. If all three fail, the exception from index 2 is
                    // rethrown.
                    CreateParameterInvoke(srcMachine);
                }
                catch (NotSupportedException)
                {
                    // NotSupportedException, including the one thrown when the factory returns no
                    // operation, stops the loop at once without trying the remaining templates.
                    throw;
                }
                catch (Exception)
                {
                    // Only the last template's failure propagates; earlier failures are swallowed
                    // apart from the trace logging inside CreateParameterInvoke.
                    if (index == templates.Length - 1)
                    {
                        throw;
                    }
                    else
                    {
                        // continueループ
                        continue;
                    }
                }
                // Reached only when CreateParameterInvoke returned normally, which ends the
                // retries.
                break;
            }
        }

        /// <summary>
        /// 仮想マシンパラメータ作成を行います
        /// </summary>
        private void CreateParameterInvoke(Machine srcMachine)
        {
            // 仮想マシンオブジェクトのリフレッシュ
            RefreshVMModel();

            // パラメーター作成を行うVMの情報をオブジェクトに格納する
            try
            {
                // The operation is kept in the inherited Operation property, which the later steps
                // overwrite in turn.
                this.Operation = ZenvoNor.Provider.OperationFactory.CreateParameter(vm, srcMachine, this.customProfile);
            }
            catch (Exception ex)
            {
                Logger(DLevel.TRACE, "{0} :{1}", ex.GetType().Name, ex.Message);
                throw;
            }

            // オペレーションを取得できなかった場合はエラー
            if (this.Operation == null)
            {
                // 仮想マシンパラメータ機能がサポートするオペレーションがありません。
                throw new NotSupportedException(ZenvoNor.ActionSequence.Resource.InitializeVirtualMachine_NotSupportCreateParameter);
            }

            // オペレーション実行
            try
            {
                // プロバイダオペレーションクラスを使用して実行
                ProviderOperation providerOperation = new ProviderOperation(this);
                // ProviderOperation is built with this part, so the operation runs in this part's
                // context.
                providerOperation.InvokeOperation(this.Operation);
            }
            catch (Exception ex)
            {
                Logger(DLevel.TRACE, "{0} :{1}", ex.GetType().Name, ex.Message);

                // 仮想マシンのパラメータ作成の処理に失敗しました。メッセージ
                StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.InitializeVirtualMachine_CreateParameterFail, vm.Name);
                // StatusDescription is set before the rethrow so the part's status names the
                // failed machine even though the caller gets the original exception.
                throw;
            }
        }

        /// <summary>
        /// 仮想マシンのイニシャル起動を行います
        /// </summary>
        private void InitialStartUpVMOperation()
        {
            // 仮想マシンオブジェクトのリフレッシュ
            RefreshVMModel();

            // パラメーター作成を行うVMの情報をオブジェクトに格納する
            try
            {
                // The machine was just reloaded, so the factory sees its current database state
                // together with the host profile.
                this.Operation = ZenvoNor.Provider.OperationFactory.InitialStartupVM(vm, this.customProfile);
            }
            catch (Exception ex)
            {
                Logger(DLevel.TRACE, "{0} :{1}", ex.GetType().Name, ex.Message);
                throw;
            }

            // オペレーションを取得できなかった場合はエラー
            if (this.Operation == null)
            {
                // 仮想マシンパラメータ機能がサポートするオペレーションがありません。
                throw new NotSupportedException(ZenvoNor.ActionSequence.Resource.InitializeVirtualMachine_NotSupportInitialStartUp);
            }

            // オペレーション実行
            try
            {
                // プロバイダオペレーションクラスを使用して実行
                ProviderOperation providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation(this.Operation);
            }
            catch (Exception ex)
            {
                Logger(DLevel.TRACE, "{0} :{1}", ex.GetType().Name, ex.Message);

                // 仮想マシン初期起動の処理に失敗しました。メッセージ
                StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.InitializeVirtualMachine_InitializeStartUpFail, vm.Name);
                // As with parameter creation, the status text is filled in and the original
                // exception is rethrown unchanged.
                throw;
            }
        }

        /// <summary>
        /// DPMエージェント起動を待つ
        /// </summary>
        private void WaitForDPMAgentOperation()
        {
            //仮想マシンに紐づく、DPMマネージャを取得
            ZenvoNor.Model.Manager dpmMgr = null;
            // Only the first non-null DPM manager linked to the machine is used, and any others
            // are ignored.
            foreach (ZenvoNor.Model.Manager manager in ZenvoNor.DataAccess.Manager.Enumerate(vm, ZenvoNor.ManagerType.DPM))
            {
                if (manager != null)
                {
                    dpmMgr = manager;
                    break;
                }
            }
            if (dpmMgr == null)
            {
                // A machine with no DPM manager skips the wait without error.
                Logger(DLevel.TRACE, "VM[{0}] is not related with DPM Manager.", vm.Name);
                return;
            }

            // 仮想マシンオブジェクトのリフレッシュ
            RefreshVMModel();

            // パラメーター作成を行うVMの情報をオブジェクトに格納する
            this.Operation = ZenvoNor.Provider.OperationFactory.WaitForAgent(dpmMgr, vm);

            // オペレーションを取得できなかった場合はエラー
            if (this.Operation == null)
            {
                // Unlike the other two steps, a missing wait operation is only logged, and Invoke
                // finishes normally.
                Logger(DLevel.TRACE, "WaitForAgent is not support. : VM({0})", vm.Name);
                return;
            }

            // オペレーション実行
            try
            {
                // プロバイダオペレーションクラスを使用して実行
                ProviderOperation providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation(this.Operation);
            }
            catch (Exception ex)
            {
                Logger(DLevel.TRACE, "WaitForAgent Error({0} :{1})", ex.GetType().Name, ex.Message);

                // 仮想マシン初期起動の処理に失敗しました。メッセージ
                StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.InitializeVirtualMachine_InitializeStartUpFail, vm.Name);
                // A failed agent wait reports the same initial-startup failure message as
                // InitialStartUpVMOperation.
                throw;
            }
        }

        /// <summary>
        /// Parameter validation
        /// </summary>
        private void ValidateParameter()
        {
            // VM parameter
            this.vm = this.PartsParams[TARGET_VM] as Machine;
            // CheckParameterIsNotNull throws through ThrowArgumentException with the given
            // resource text when the value is null.
            CheckParameterIsNotNull(this.vm, ZenvoNor.ActionSequence.Resource.Part_MachineInfo);

            //異エージェント連携のためのフラグ
            this.isImported = (bool)this.PartsParams[TARGET_IsImported];

            // templates parameter
            this.templates = (Scenario[])this.PartsParams[TARGET_TEMPLATE_LIST];
            // isImported is assigned before this call because CheckArgumentTemplates reads that
            // field to decide whether to check at all.
            CheckArgumentTemplates(this.templates);

            // serverdefinition parameter
            this.serverDefinition = this.PartsParams[TARGET_SERVERDEFINITION] as ServerDefinition;
            CheckParameterIsNotNull(this.serverDefinition, ZenvoNor.ActionSequence.Resource.Part_ServerDefinitionInfo);

            //パラメータの二重Reloadを防ぐC対策
            if (!Reload<ServerDefinition>(ref serverDefinition))
            {
                // The null check repeats on the reference passed by ref into Reload when Reload
                // returns false.
                CheckParameterIsNotNull(this.serverDefinition, ZenvoNor.ActionSequence.Resource.Part_ServerDefinitionInfo);
            }

            // servermodelgroup parameter
            this.modelGroup = this.PartsParams[TARGET_ModelGroup] as ServerGroup;
            // The model group is needed later to look up the host profile in GetHostProfile.
            CheckParameterIsNotNull(this.modelGroup, ZenvoNor.ActionSequence.Resource.Part_ServerGroupInfo);
        }

        /// <summary>
        /// Check not null parameter
        /// </summary>
        /// <param name="value">parameter's value</param>
        /// <param name="errorMessage">error message</param>
        private void CheckParameterIsNotNull(object value, string errorMessage)
        {
            // Only null is rejected; an object of the wrong type has already become null through
            // the "as" casts in ValidateParameter.
            if (value == null)
            {
                ThrowArgumentException(errorMessage);
            }
        }

        /// <summary>
        /// Checks argument has valid values.
        /// </summary>
        /// <param name="templates">The arg list.</param>
        private void CheckArgumentTemplates(Scenario[] templates)
        {
            //インポート側からの参照は引数チェックを行わない
            if (isImported)
            {
                // For an imported machine both null and empty template arrays are accepted.
                return;
            }

            // Null and a zero-length array are treated alike and raise the same template-info
            // argument error.
            if (templates == null || templates.Length == 0)
            {
                ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_TemplateInfo);
            }
        }

        /// <summary>
        /// DBからServerモデルを取得しなおします
        /// </summary>
        private void RefreshVMModel()
        {
            // vm is replaced with the copy reloaded from the database, so every caller of this
            // method works on current data.
            vm = VMOperationUtil.RefreshModel<Model.Machine, ConfigurationManagement.Dao.Machine>(vm);
            if (vm == null)
            {
                // A null result means the machine no longer exists in the database, and the
                // current step stops with a failed operation.
                ThrowFailOperationException("A virtual machine doesn't exist.");
            }
        }

        /// <summary>
        /// HostProfileの取得
        /// </summary>
        private void GetHostProfile()
        {
            // The profile comes from the server definition and model group checked in
            // ValidateParameter, and it is stored for the operations built later.
            this.customProfile = VMOperationUtil.GetHostProfile(this.serverDefinition, this.modelGroup);
        }

        #endregion
    }
}
