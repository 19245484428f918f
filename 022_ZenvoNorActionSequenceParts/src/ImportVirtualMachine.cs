/*
 * Creates a virtual machine from content files already delivered under a base directory, drives a
 * provider import operation for the given manager and datastore, and registers the result. Invoke
 * runs a fixed sequence. It validates the parameters and checks that every listed file exists,
 * checks that the destination is not locked, reloads the manager, calls IsRegisterDPMSetting, runs
 * the import with limited retries, and then waits until the new VM can be locked. Next it marks
 * the VM as executing, applies the profile cost, records access history and marks normal
 * termination; if any of these fail, it marks abnormal termination. customProfile is set during
 * validation and read by the import, so validation must run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Linq;
using System.Threading;

using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Ovf;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// <para>各種仮想技術サーバ管理機能を使い、仮想サーバを複製します。</para>
    /// <para>ファイル転送サービスより受け取ったコンテンツデータを基に、対象の仮想技術へ対応した作成方法にて仮想サーバを作成します。</para>
    /// <locale name="ja-JP">
    /// <para>各種仮想技術サーバ管理機能を使い、仮想サーバを作成し、情報登録を行います。</para>
    /// <para>ファイル転送サービスより受け取ったコンテンツデータを基に、対象の仮想技術へ対応した作成方法にて仮想サーバを作成します。</para>
    /// <para>仮想サーバ作成成功後、MasterManager上に情報を登録します。</para>
    /// </locale>
    /// </summary>
    [Accessible]
    public class ImportVirtualMachine : ZenvoNor.ActionSequence.Parts.CreateVirtualMachineBase
    {
        /// <summary>
        /// <locale name="ja-JP">仮想サーバ情報を格納する引数名を表します。</locale>
        /// </summary>
        public const string TARGET_VM = "vm";
        /// <summary>
        /// <locale name="ja-JP">管理サーバ情報を格納する引数名を表します。</locale>
        /// </summary>
        public const string TARGET_VMS = "vmServerManager";
        /// <summary>
        /// <locale name="ja-JP">データストア情報を格納する引数名を表します。</locale>
        /// </summary>
        public const string TARGET_DATASTORE = "datastore";
        /// <summary>
        /// <locale name="ja-JP">実際に作成された仮想サーバ情報を格納する引数名を表します。</locale>
        /// </summary>
        public const string INSTANCE_VM = "instanceVM";
        /// <summary>
        /// <locale name="ja-JP">変更後仮想サーバ名を格納する引数名を表します。</locale>
        /// </summary>
        public const string ALTERNATIVE_VMNAME = "alternative_vmname";
        /// <summary>
        /// <locale name="ja-JP">マシンプロフィールを格納する引数名を表します。</locale>
        /// </summary>
        public const string MACHINE_PROFILE = "machineProfile";
        /// <summary>
        /// <locale name="ja-JP">サーバ群構成情報を格納する引数名を表します。</locale>
        /// </summary>
        public const string SERVER_GROUP = "serverGroup";
        /// <summary>
        /// <locale name="ja-JP">サーバ定義情報を格納する引数名を表します。</locale>
        /// </summary>
        public new const string SERVER_DEFINITION = "serverdefinition";
        /// <summary>
        /// <locale name="ja-JP">ファイル一覧情報を格納する引数名を表します。</locale>
        /// </summary>
        public const string CONTENTS = "contents";

        /// <summary>
        /// Event id passed both to the parameter-failure event log entry and to the destination
        /// lock check, separate from the start, end, cancel and error ids set in the constructor.
        /// </summary>
        private const int IMPORTVM_EVENTID = 2901;

        // パラメータ
        /// <summary>
        /// <locale name="ja-JP">仮想サーバ情報を取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.Machine vm
        {
            get
            {
                return ( this.PartsParams[TARGET_VM] as ZenvoNor.Model.Machine );
            }
        }
        /// <summary>
        /// <locale name="ja-JP">管理サーバ情報を取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.Manager vmServerManager
        {
            get
            {
                return ( this.PartsParams[TARGET_VMS] as ZenvoNor.Model.Manager );
            }
        }
        /// <summary>
        /// <locale name="ja-JP">データストア情報を取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.DiskPartition datastore
        {
            get
            {
                return ( this.PartsParams[TARGET_DATASTORE] as ZenvoNor.Model.DiskPartition );
            }
        }
        /// <summary>
        /// <locale name="ja-JP">実際に作成された仮想サーバ情報を取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.Machine instanceVM
        {
            get
            {
                return ( this.PartsParams[INSTANCE_VM] as ZenvoNor.Model.Machine );
            }
        }
        /// <summary>
        /// <locale name="ja-JP">変更後仮想サーバ名を取得します。</locale>
        /// </summary>
        private string alternativeVmname
        {
            get
            {
                return ( this.PartsParams[ALTERNATIVE_VMNAME] as string );
            }
        }
        /// <summary>
        /// <locale name="ja-JP">マシンプロフィールを取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.MachineProfile machineProfile
        {
            get
            {
                return ( this.PartsParams[MACHINE_PROFILE] as ZenvoNor.Model.MachineProfile );
            }
        }
        /// <summary>
        /// <locale name="ja-JP">サーバ群構成情報を取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.ServerGroup serverGroup
        {
            get
            {
                return ( this.PartsParams[SERVER_GROUP] as ZenvoNor.Model.ServerGroup );
            }
        }
        /// <summary>
        /// <locale name="ja-JP">サーバ定義情報を取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.ServerDefinition serverDefinition
        {
            get
            {
                return ( this.PartsParams[SERVER_DEFINITION] as ZenvoNor.Model.ServerDefinition );
            }
        }
        /// <summary>
        /// <locale name="ja-JP">ファイル一覧情報を取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.DirectoryContents contents
        {
            get
            {
                return ( this.PartsParams[CONTENTS] as ZenvoNor.Model.DirectoryContents );
            }
        }

        /// <summary>
        /// Set during validation only when both a server definition and a group are supplied and
        /// the current action is not ImportAndMoveMasterMachineToGroup; otherwise it keeps its
        /// prior value, which is null on a new instance, and is handed to the import as such.
        /// </summary>
        private ZenvoNor.Model.CustomProfile customProfile { get; set; }


        /// <summary>
        /// <locale name="ja-JP">ImportVirtualMachine オブジェクトのインスタンスを初期化します。</locale>
        /// </summary>
        public ImportVirtualMachine()
        {
            // The nine keys registered here match the getters above; INSTANCE_VM is both read and
            // written, since the import stores the created machine under it and later steps read
            // it back.
            this.ParamKeyList.Add( new System.Collections.Generic.KeyValuePair<string, System.Type>(TARGET_VM, typeof(ZenvoNor.Model.Machine)) );
            this.ParamKeyList.Add( new System.Collections.Generic.KeyValuePair<string, System.Type>(TARGET_VMS, typeof(ZenvoNor.Model.Manager)) );
            this.ParamKeyList.Add( new System.Collections.Generic.KeyValuePair<string, System.Type>(TARGET_DATASTORE, typeof(ZenvoNor.Model.DiskPartition)) );
            this.ParamKeyList.Add( new System.Collections.Generic.KeyValuePair<string, System.Type>(INSTANCE_VM, typeof(ZenvoNor.Model.Machine)) );
            this.ParamKeyList.Add( new System.Collections.Generic.KeyValuePair<string, System.Type>(ALTERNATIVE_VMNAME, typeof(string)) );
            this.ParamKeyList.Add( new System.Collections.Generic.KeyValuePair<string, System.Type>(MACHINE_PROFILE, typeof(ZenvoNor.Model.MachineProfile)) );
            this.ParamKeyList.Add( new System.Collections.Generic.KeyValuePair<string, System.Type>(SERVER_GROUP, typeof(ZenvoNor.Model.ServerGroup)) );
            this.ParamKeyList.Add( new System.Collections.Generic.KeyValuePair<string, System.Type>(SERVER_DEFINITION, typeof(ZenvoNor.Model.ServerDefinition)) );
            this.ParamKeyList.Add( new System.Collections.Generic.KeyValuePair<string, System.Type>(CONTENTS, typeof(ZenvoNor.Model.DirectoryContents)) );

            this.PartsDescription = ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_PartsDescription;
            // Only the vm, manager and datastore descriptions carry the extra true flag; the other
            // six parameters are registered without it.
            this.PartsParamsDescription.Add( TARGET_VM, new ParamsDescription( ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_Param_TargetVm , true) );
            this.PartsParamsDescription.Add(TARGET_VMS, new ParamsDescription(ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_Param_TargetVms , true));
            this.PartsParamsDescription.Add(TARGET_DATASTORE, new ParamsDescription(ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_Param_TargetDatastore, true));
            this.PartsParamsDescription.Add(INSTANCE_VM, new ParamsDescription(ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_Param_InstanceVm));
            this.PartsParamsDescription.Add(ALTERNATIVE_VMNAME, new ParamsDescription(ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_Param_Altname));
            this.PartsParamsDescription.Add(MACHINE_PROFILE, new ParamsDescription(ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_Param_MachineProfile));
            this.PartsParamsDescription.Add(SERVER_GROUP, new ParamsDescription(ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_Param_ServerGroup));
            this.PartsParamsDescription.Add(SERVER_DEFINITION, new ParamsDescription(ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_Param_ServerDefinition));
            this.PartsParamsDescription.Add(CONTENTS, new ParamsDescription(ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_Param_Contents));

            this.EventStart = 3336;
            this.EventEnd = 3337;
            this.EventCancel = 3338;
            this.EventError = 3339;
        }

        /// <summary>
        /// <locale name="ja-JP">デフォルトデータストア先を排他します。</locale>
        /// </summary>
        public override void Lock()
        {
            // The definition's identifier is added as a lock target only when a definition with an
            // assigned identifier is present; the base Lock runs after this target has been added.
            if (serverDefinition != null
                && serverDefinition.Identifier != System.Guid.Empty)
            {
                this.LockTarget.AddLockTargetId( serverDefinition.Identifier , ASLockManager.LockAction.ADD, true);
            }
            base.Lock();
        }

        /// <summary>
        /// <locale name="ja-JP">引数に規定された条件の元、作成処理を行います。</locale>
        /// </summary>
        public override void Invoke()
        {
            // Order matters here: validation sets customProfile, which the import needs, and the
            // manager is reloaded before IsRegisterDPMSetting and the import receive it.
            this.ValidateParameter();
            this.CheckDestinationLock();
            this.Reload();

            VMOperationUtil.IsRegisterDPMSetting(serverGroup, serverDefinition, vmServerManager, true );

            this.ImportVirtualMachineImpl();
            // Locking runs only after the import has returned normally, because the lock is taken
            // on the new VM's identifier, which is read from INSTANCE_VM.
            this.LockCreatedVm();

            // Declared outside the try so that the finally block can publish whichever copy was
            // read last.
            ZenvoNor.Model.Machine instanceVm = null;
            try
            {
                // SetExecuteStatus rereads the machine from the data store, so at each step
                // instanceVm is replaced by the stored copy rather than kept as the object the
                // operation returned.
                instanceVm = SetExecuteStatus(this.instanceVM, ZenvoNor.ExecuteStatus.EXECUTING_WORK);

                // Cost is set only when a profile was supplied; the machine returned by
                // SetMachineCost is the one the remaining steps use.
                if (null != machineProfile)
                {
                    // マシンプロフィールによるコスト設定
                    instanceVm = SetMachineCost(instanceVm.Identifier, machineProfile.ComputerSystemProfile.Cost);
                }
                
                this.RegisterMachineAccessHistory(instanceVm);
                
                SetExecuteStatus(instanceVm, ZenvoNor.ExecuteStatus.NORMAL_TERMINATION);
            }
            catch (System.Exception)
            {
                // The status is written from the INSTANCE_VM parameter rather than from the local,
                // so a machine is available even when the first SetExecuteStatus threw and
                // instanceVm is still null; the exception is then rethrown unchanged.
                instanceVm = SetExecuteStatus(this.instanceVM, ZenvoNor.ExecuteStatus.ABNORMAL_TERMINATION);
                throw;
            }
            finally
            {
                // The last copy read, including the abnormal-termination one from the catch, is
                // published as INSTANCE_VM; while instanceVm is still null, the value the import
                // stored stays in place.
                if (instanceVm != null)
                {
                    // SetReturnValueはInvokeの最後で行いたくないのでfinallyで実装
                    SetReturnValue(INSTANCE_VM, instanceVm);
                }                
            }
        }

        #region パラメータバリデーション
        /// <summary>
        /// Any exception from these checks, the file check or the policy update is written to the
        /// event log with the invalid-parameter text and then rethrown, so callers still see the
        /// original exception.
        /// </summary>
        private void ValidateParameter()
        {
            try
            {
                this.CheckParameterIsNotNull(vm, ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
                this.CheckParameterIsNotNull(vmServerManager, ZenvoNor.ActionSequence.Resource.Part_ManagerInfo);
                this.CheckParameterIsNotNull(contents, ZenvoNor.ActionSequence.Resource.Part_Contents);
                // contents is checked before its BaseFullPath is read, and both checks report the
                // same contents label.
                this.CheckParameterIsNotNull(contents.BaseFullPath, ZenvoNor.ActionSequence.Resource.Part_Contents);

                // A missing file list is normalised to an empty array, so CheckContents finds
                // nothing missing and the import receives an empty list instead of null.
                if (null == contents.RelativeFilePathList)
                {
                    contents.RelativeFilePathList = new string[0];
                }

                this.CheckContents();

                // The traffic shaping policy update is called whether or not a profile was
                // supplied, and because it runs inside the try, a failure here is logged as an
                // invalid parameter.
                ZenvoNor.DataAccess.TrafficShapingPolicyAccess.UpdateTrafficShapingPolicy( machineProfile );

                // パラメータにServerDefinitionが引き渡されていない場合はCheckしない
                // （VM複製などでServerDefinitionを引き渡さないパターンもあるため）
                if (null != serverDefinition && null != serverGroup)
                {
                    // CallContext carries the action running on this logical thread; a missing
                    // value is handled like any other action, so only
                    // ImportAndMoveMasterMachineToGroup skips building the host profile.
                    IActionFrame action = CallContext.GetData("action") as IActionFrame;
                    if (null == action || action.ActionName != "ImportAndMoveMasterMachineToGroup")
                    {
                        // 仮想技術依存のプロファイルとして、HostProfile プロパティにプロファイル情報を設定するので先に取得する
                        customProfile = VMOperationUtil.GetHostProfile(serverDefinition, serverGroup);

                        //プロファイル依存の処理を行います。本メソッド内部ではData の変更は行いません。
                        ZenvoNor.Model.ServerGroup group = ZenvoNor.DataAccess.ServerGroup.GetOwner( serverDefinition );
                        // The definition's owning group and the group parameter are passed
                        // separately, so the two need not be the same group; the last argument is
                        // null.
                        VMOperationUtil.SetCustomPropertyToHostProfile(customProfile, group, serverGroup, serverDefinition, null);
                    }
                }
            }
            catch
            {
                EventLogWriter( string.Format(ZenvoNor.ActionSequence.Resource.AS_EVLOG_CreateVirtualMachine_FAILED, ZenvoNor.ActionSequence.Resource.InvalidParameter_forEventlog), IMPORTVM_EVENTID );
                throw;
            }
        }

        /// <summary>
        /// Array.Find returns the first listed path for which NotExistsFile is true, or null when
        /// every file is found; that path becomes the message of the FileNotFoundException.
        /// </summary>
        private void CheckContents()
        {
            // 設計時警告回避のためFind()を使用する
            string notExistsFilePath = Array.Find(contents.RelativeFilePathList, NotExistsFile);

            if (notExistsFilePath != null)
            {
                throw new FileNotFoundException(notExistsFilePath);
            }
        }

        /// <summary>
        /// ファイルの存在をチェックします
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>ファイルがあったら<c>false</c>、なかったら<c>true</c></returns>
        /// <remarks>
        /// Array.Findに渡すための処理
        /// 拡張子なしのovfファイルの場合には、同一名称で拡張子付きのovfファイルが存在するかチェックを行います。
        /// </remarks>
        private bool NotExistsFile(string filePath)
        {
            //IO.File.Existsはパスに問題がある場合に例外が発生するのを防ぐ為、IO.Directory.GetFilesを利用する
            string fileName = Path.GetFileName(filePath);

            // Only the file name is kept, and it is searched with a trailing wildcard through all
            // subdirectories of BaseFullPath. For example, "disk/a.vmdk" matches every file
            // starting with "a.vmdk" anywhere under the base, and the matches are then filtered by
            // OvfUtility.IsOvfDiskFile against that name.
            string[] filePaths = Directory.GetFiles(contents.BaseFullPath, fileName + "*", SearchOption.AllDirectories)
                .Where(s => OvfUtility.IsOvfDiskFile(s, fileName)).ToArray(); 
            // An empty match list means the file is missing, which is why this predicate returns
            // true for absence.
            return filePaths.Length == 0;
        }
        #endregion

        /// <summary>
        /// The manager, datastore and requested vm are checked together, with IMPORTVM_EVENTID as
        /// the event id for this check.
        /// </summary>
        private void CheckDestinationLock()
        {
            //参照されているかチェック
            CheckDestinationAsLocked(vmServerManager, datastore, vm, IMPORTVM_EVENTID);
        }

        /// <summary>
        /// 管理サーバ情報を最新情報に更新します。
        /// </summary>
        private void Reload()
        {
            ZenvoNor.DataAccess.Manager.Reload(vmServerManager);
        }

        #region Operation Invoker

        private void ImportVirtualMachineImpl()
        {
            try
            {
                // The inner try gives each known provider failure one retry. An address conflict
                // reruns the import unchanged, and a duplicate name reruns it under
                // alternativeVmname when one was given. A failure during a retry is not retried
                // again.
                try
                {
                    ImportVirtualMachineUnit();
                }
                catch (ZenvoNor.Provider.AddressConflictException)
                {
                    // アドレス競合時のリトライ
                    ImportVirtualMachineUnit();
                }
                catch (ZenvoNor.Provider.DuplicateNameException)
                {
                    // 指定の仮想サーバ名がすでに存在する場合、変更後仮想サーバ名にて仮想サーバを作成する。
                    if (alternativeVmname != null)
                    {
                        // vm is changed in place, so if the retry also fails, the failure message
                        // built below uses the alternative name.
                        vm.Name = alternativeVmname;
                        ImportVirtualMachineUnit();
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including one from a retry or a rethrown duplicate-name error, is
                // logged by type and message and sets StatusDescription before it is rethrown.
                Logger(DLevel.ERROR, e.GetType().Name);
                Logger(DLevel.ERROR, e.Message);

                StatusDescription = string.Format(ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_Fail, this.vm.Name);
                throw;
            }

            // Operation 中に変更をせず、ParamsDescription の追加等行わずに済むように、VM および Description はすでに変更された状態を返す。
            // ここで、出力時点ですでに Operation の処理で MM 上にインサートされている。
            SetReturnValue(INSTANCE_VM, ((ZenvoNor.Provider.IImportVM)Operation).VM);
        }

        private void ImportVirtualMachineUnit()
        {
            // Each attempt builds a new operation and stores it in Operation, so after a retry
            // Operation holds the last attempt, whose VM is the one returned.
            this.Operation = ZenvoNor.Provider.OperationFactory.ImportVM(vm, contents, machineProfile, customProfile, vmServerManager, datastore);
            // A null from the factory is reported through ThrowNotSupportedException with the
            // not-supported resource text.
            if (null == this.Operation)
            {
                ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.ImportVirtualMachine_NotSupport);
            }
            ProviderOperation providerOperation = new ProviderOperation(this);
            providerOperation.InvokeOperation<ZenvoNor.Provider.IOperation>(this.Operation);
        }
        #endregion

        /// <summary>
        /// 作成する仮想サーバは、排他していたり、リストア用や、システム定義に参照されたりなどの理由で登録できない設定を行います。
        /// </summary>
        private void LockCreatedVm()
        {
            // Loops until the lock on the new VM is granted. Lock or reservation conflicts wait
            // three seconds and try again, and cancellation is checked at the top of every pass.
            // Any other exception sets StatusDescription and is rethrown. Retrying continues as
            // long as conflicts persist and no cancellation is requested.
            bool isLocked = false;
            while (!isLocked)
            {
                if (this.IsCanceled)
                {
                    //キャンセル例外発生
                    this.ThrowCancelException();
                }
                try
                {
                    // 作成された仮想サーバを作成中状態として、作成順序制御を行う。
                    LockTarget.LockResource(instanceVM.Identifier, ASLockManager.LockAction.ADD_ON_NO_DPM_CREATED, true);
                    isLocked = true;
                }
                catch (ZenvoNor.ActionSequence.LockResourceException)
                {
                    //リソースがロックされているからここにきたので３秒ロックがはずれるのを待つ。
                    System.Threading.Thread.Sleep(3000);
                }
                catch (ZenvoNor.ActionSequence.ReserveResourceException)
                {
                    //リソースが予約されているからここにきたので３秒ロックがはずれるのを待つ。
                    System.Threading.Thread.Sleep(3000);
                }
                catch (Exception)
                {
                    this.StatusDescription = string.Format( ZenvoNor.ActionSequence.Resource.CreateVirtualMachine_LockFail,instanceVM.Name);
                    throw;
                }
            }
        }

        /// <summary>
        /// 仮想サーバの実行状態を変更し、メッセージボックスに登録します。
        /// </summary>
        /// <param name="vm">仮想サーバ情報</param>
        /// <param name="status">実行状態</param>
        private ZenvoNor.Model.Machine SetExecuteStatus(ZenvoNor.Model.Machine vm, ZenvoNor.ExecuteStatus status)
        {
            // The machine is reread by identifier, so when it is written back, only its
            // ExecuteStatus differs from the stored record.
            var instanceVm = ZenvoNor.DataAccess.Machine.Read(vm.Identifier);
            instanceVm.ExecuteStatus = status;
            try
            {
                ZenvoNor.DataAccess.Machine.Update(instanceVm);

                // メッセージボックスへの登録
                ZenvoNor.MachineLogTargetEventArgs e = new ZenvoNor.MachineLogTargetEventArgs(instanceVm, StatusType.EXECUTING_STATUS);
                CreateDescriptionLogTarget(this, e);
            }
            catch (Exception e)
            {
                // A failed update or message box registration is logged as a warning and replaced
                // by ThrowFailOperationException naming the VM; the original exception is not
                // rethrown.
                Logger(DLevel.WARN, "{0} : {1}", e.GetType().Name, e.Message);
                ThrowFailOperationException(string.Format(ZenvoNor.ActionSequence.Resource.CreateVirtualMachine_CannotSetExecute, instanceVm.Name));
            }
            return instanceVm;
        }

    }
}
