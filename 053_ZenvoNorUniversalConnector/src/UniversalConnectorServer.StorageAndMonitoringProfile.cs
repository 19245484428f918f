/*
 * Exposes storage, datastore, disk volume, topology, datastore file, graph setting and monitoring
 * profile operations as thin entry points: each public method builds a dedicated process object
 * from its arguments and returns (or just runs) its Invoke() result, so any checking and work
 * beyond passing arguments happens inside those objects. Paired methods share one process type and
 * differ only in a fixed argument, such as null versus a caller option, a Type marker, a
 * "set"/"release" string, a ProfileRequest value or a boolean flag. TryInvokeUsers is a separate
 * guarded path: it logs the call, requires a logged-on user except for LogOn/LogOff, rejects
 * account managers, runs a delegate, optionally passes the result through a role check, and turns
 * every exception into a WCF FaultException. VerifyUserAccountByUserName is the one member here
 * that goes through that path. GetEventValue reads per-thread state keyed by managed thread ID.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.ServiceModel;
using ZenvoNor.Model;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using System.Threading;
using System.ServiceModel.Description;

namespace ZenvoNor.UniversalConnector
{
    using DatastoreFile = ZenvoNor.Model.DatastoreFile;
    using DiskArray = ZenvoNor.Model.DiskArray;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using StoragePool = ZenvoNor.Model.StoragePool;
    using Machine = ZenvoNor.Model.Machine;
    /// <summary>
    /// UniversalConnectorのAPI定義クラスです。
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer
    {
        /// <summary>
        /// ユーザアカウントに関わる処理を行います。
        /// </summary>
        /// <param name="command">ユーザアカウント処理メソッドが格納されているオブジェクト</param>
        /// <returns>メソッドの処理結果</returns>
        protected object TryInvokeUsers(ModifyCommand command)
        {
            // メソッド名を取得
            string methodName = Utility.GetMethodName(2);

            // The condition reduces to isDebugLog ||
            // !excludeMethodsforDebuglog.Contains(methodName), because the right side is only
            // evaluated when isDebugLog is false. For example, with isDebugLog false and the name
            // in the exclusion list, no start, trace or completion entry is written; with the name
            // absent, all three are written. The same test appears before the trace line and in
            // finally, so those three log calls stay paired for one method name.
            if (this.isDebugLog ||
                (!this.isDebugLog && !this.excludeMethodsforDebuglog.Contains(methodName)))
            {
                // StartLogging sits outside the try, and the finally block's CompleteLogging
                // closes it on every later exit, including the early LogOn/LogOff return and every
                // thrown fault.
                Logger.StartLogging(methodName);
            }

            // Everything from here on, including the command itself, runs inside this try. Any
            // exception raised here therefore leaves the method as a FaultException built by one
            // of the catch blocks below, never as the raw exception.
            try
            {
                // セッションＩＤの取得
                string sessionId = UserManagement.CurrentSessionId;
                //ユーザアカウントの取得
                ZenvoNor.Model.UserAccount userAccount = UserManagement.GetLogOnUser();

                // With no logged-on user, only calls whose resolved method name compares equal to
                // LogOff or LogOn run the command. They do so directly, skipping the
                // AccountManager check and the role filtering further down. Every other name ends
                // in the ArgumentException.
                if (userAccount == null)
                {
                    // LogOff                            
                    if (methodName.CompareTo("LogOff") == 0 || methodName.CompareTo("LogOn") == 0)
                    {
                        // LogOff時の処理を行い返す
                        return command.Invoke();
                    }
                    else
                    {
                        // This is thrown inside the try, so the ArgumentException catch converts
                        // it into FaultException<ArgumentException> with fault code
                        // "ArgumentException". The resource message is formatted with the literal
                        // text "userAccount".
                        throw new ArgumentException(String.Format(Resource.ArgumentExceptionMessageAccountNotFound, "userAccount"));
                    }
                }

                // スレッドIDの取得
                int threadId = Thread.CurrentThread.ManagedThreadId;

                // This repeats the entry test, so the trace line appears exactly when the start
                // log did, as long as isDebugLog and the exclusion list have not changed between
                // the two checks.
                if (this.isDebugLog ||
                    (!this.isDebugLog && !this.excludeMethodsforDebuglog.Contains(methodName)))
                {
                    // The session part is appended only when sessionId is non-empty. For example,
                    // thread 7 with no session logs "Thread Id [ 7 ]". With a session, the line
                    // adds " : SessionId = " followed by the ID.
                    Logger.DebugLogging(DLevel.TRACE, "Thread Id [ " + threadId.ToString() + " ]" + (string.IsNullOrEmpty(sessionId) ? "" : " : SessionId = " + sessionId));
                }

                // 操作者のアカウント権限
                if (userAccount.Authority == UserAccountType.AccountManager)
                {
                    // ユーザ管理者はUniversalConnectorのAPIは利用できません
                    throw new ArgumentException(Resource.ArgumentExceptionMessageNoPermission);
                }

                // This point is reached only by a logged-on user whose authority is not
                // AccountManager, or the ArgumentException above has already been thrown. The
                // method name alone decides whether the result goes through the role check.
                if (!RoleUtility.IsTargetAPIofRoleFiltering(methodName))
                {
                    // No role filtering applies to this method name, so the command's return value
                    // goes back to the caller unchanged.
                    return command.Invoke();
                }
                else
                {
                    // The command runs to completion first, and only its returned object is handed
                    // to CheckAccessAuthorityToResources. The caller receives whatever that call
                    // returns, so the check acts on the result after any work the command has
                    // already done.
                    return RoleUtility.CheckAccessAuthorityToResources(command.Invoke());
                }
            }
            catch (System.ArgumentNullException ex)
            {
                // ArgumentNullException derives from ArgumentException, so this clause must stay
                // ahead of the next one; C# rejects a catch for a derived type placed after its
                // base type. The method name is logged first so the error entry can be matched to
                // the API call.
                Logger.DebugLogging(DLevel.ERROR, "--- MethodName : " + methodName);
                Logger.ExceptionLogging(ex);
                // The null-argument exception is recreated as a plain ArgumentException carrying
                // only its message, so both argument cases give the client the same detail type.
                // The FaultCode still reads "ArgumentNullException", taken from the type of ex.
                ArgumentException fex = new ArgumentException(ex.Message);
                throw new FaultException<System.ArgumentException>(fex, new FaultReason(fex.Message), new FaultCode(ex.GetType().Name));
            }
            catch (ArgumentException ex)
            {
                Logger.DebugLogging(DLevel.ERROR, "--- MethodName : " + methodName);
                Logger.ExceptionLogging(ex);
                // Here the caught exception object itself becomes the fault detail. Because ex can
                // be any ArgumentException subtype other than ArgumentNullException, the FaultCode
                // names the actual runtime type; an ArgumentOutOfRangeException, for instance,
                // yields the code "ArgumentOutOfRangeException".
                throw new FaultException<System.ArgumentException>(ex, new FaultReason(ex.Message), new FaultCode(ex.GetType().Name));
            }
            catch (System.Exception ex)
            {
                // This catches everything else, including a FaultException raised inside the
                // command, which is wrapped again rather than passed through unchanged.
                Logger.DebugLogging(DLevel.ERROR, "--- MethodName : " + methodName);
                Logger.ExceptionLogging(ex);
                // Only the message is carried into the ExecuteException detail. The original
                // exception type survives only as the FaultCode name, and the original exception
                // is not attached as an inner exception.
                ExecuteException fex = new ExecuteException(ex.Message);
                throw new FaultException<ExecuteException>(fex, new FaultReason(fex.Message), new FaultCode(ex.GetType().Name));                
            }
            finally
            {
                // This runs after both returns and throws. Its condition mirrors the entry test,
                // so CompleteLogging is written exactly when StartLogging was.
                if (this.isDebugLog ||
                    (!this.isDebugLog && !this.excludeMethodsforDebuglog.Contains(methodName)))
                {
                    Logger.CompleteLogging(methodName);
                }
            }
        }

        /// <summary>
        /// 実行中のスレッドで利用しているイベントを取得します。
        /// </summary>
        /// <returns>実行中のスレッドのイベント</returns>
        static EventBase GetEventValue()
        {
            // The lookup key is the managed thread ID, so the value found is whatever was stored
            // for the calling thread. A call made on a different thread, such as a thread-pool
            // continuation, reads a different key.
            int threadId = Thread.CurrentThread.ManagedThreadId;
            // activeEventList is used from a static method, so it is static state shared by every
            // UniversalConnectorServer instance and every thread that calls in.
            return activeEventList[threadId];
        }

        /// <summary>
        /// UserName からユーザアカウントを取得します。
        /// </summary>
        /// <param name="userName">ユーザ名</param>
        /// <returns>UserAccount 取得できない場合は null</returns>
        ZenvoNor.Model.UserAccount VerifyUserAccountByUserName(string userName)
        {
            // The lookup runs as a delegate through TryInvokeUsers, so it gets the same login
            // requirement, AccountManager rejection, optional role check and fault conversion as
            // other guarded calls. The method name those checks compare against is whatever
            // Utility.GetMethodName(2) yields inside TryInvokeUsers.
            return (TryInvokeUsers(() =>
            {
                // A null or empty name fails before any data access. TryInvokeUsers catches the
                // ArgumentNullException, and it reaches the caller as
                // FaultException<ArgumentException> with fault code "ArgumentNullException".
                if (string.IsNullOrEmpty(userName)) { throw new ArgumentNullException("userName"); }
                // This enumerates every stored account and compares names with string ==, which is
                // ordinal and case-sensitive, so "admin" does not match "Admin". When names are
                // duplicated, the first account in enumeration order wins; when nothing matches,
                // the result is null.
                ZenvoNor.Model.UserAccount userAccount = DataAccessBase<ZenvoNor.Model.UserAccount, UserAccountCollection>.Enumerate().FirstOrDefault(u => u.Name == userName);
                // The account goes back as object. The as cast at the end of the outer return
                // yields null rather than throwing if the value from TryInvokeUsers, possibly
                // replaced by the role check, is not a UserAccount.
                return userAccount;
            })) as ZenvoNor.Model.UserAccount;
        }

        #region EnumerateDevicePortByDiskArrayId;

        /// <summary>
        /// ディスク装置IDに紐づくディスク装置ポートを列挙します。
        /// </summary>
        /// <param name="diskArrayId">ディスク装置ID</param>
        /// <returns>ディスク装置ポートのリスト</returns>
        public System.Collections.Generic.IEnumerable<ZenvoNor.Model.DevicePort> EnumerateDevicePortByDiskArrayId(System.Guid diskArrayId)
        {
            // This only builds the process with the ID and returns its Invoke result. None of
            // TryInvokeUsers' login checks or fault conversion is applied in this method, so
            // anything Invoke throws propagates as it is.
            EnumerateDevicePortByDiskArrayId process = new EnumerateDevicePortByDiskArrayId(diskArrayId);
            return process.Invoke();
        }
        #endregion

        #region EnumerateDiskControllerByDiskArrayId;

        /// <summary>
        /// ディスク装置IDに紐づくディスクコントローラを列挙します。
        /// </summary>
        /// <param name="diskArrayId">ディスク装置ID</param>
        /// <returns>ディスクコントローラのリスト</returns>
        public System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskController> EnumerateDiskControllerByDiskArrayId(System.Guid diskArrayId)
        {
            // This has the same shape as the port listing above: a fresh process object per call,
            // built from the disk array ID, with nothing kept on the server between calls.
            EnumerateDiskControllerByDiskArrayId process = new EnumerateDiskControllerByDiskArrayId(diskArrayId);
            return process.Invoke();
        }
        #endregion

        #region GetArrayPath;

        /// <summary>
        /// ディスク装置導通情報モデルの取得
        /// </summary>
        /// <param name="array">ディスク装置モデル</param>
        /// <returns>ディスク装置導通情報モデル</returns>
        [API(Outline="GetArrayPath")]
        public ZenvoNor.Model.DiskArrayPath[] GetArrayPath(ZenvoNor.Model.DiskArray array)
        {
            // GetArrayPath and GetMachinePath share GetDiskArrayPath. The Type passed first is the
            // only thing that differs between them, and it is paired with the model it describes,
            // so any new entry point must keep the two consistent.
            GetDiskArrayPath process = new GetDiskArrayPath(typeof(DiskArray), array);
            return process.Invoke();
        }
        #endregion

        #region GetMachinePath;

        /// <summary>
        /// ディスク装置導通情報モデルの取得
        /// </summary>
        /// <param name="machine">対象マシンのマシンのモデル</param>
        /// <returns>ディスク装置導通情報モデル</returns>
        [API(Outline = "GetMachinePath")]
        public ZenvoNor.Model.DiskArrayPath[] GetMachinePath(ZenvoNor.Model.Machine machine)
        {
            // This passes typeof(Machine) together with a Machine model. The alias at the top
            // binds Machine to ZenvoNor.Model.Machine, so this Type is the model type and not a
            // same-named type from the imported namespaces.
            GetDiskArrayPath process = new GetDiskArrayPath(typeof(Machine), machine);
            return process.Invoke();
        }
        #endregion
        
        #region SetHba;

        /// <summary>
        /// パスを設定します。
        /// </summary>
        /// <param name="diskArrayId">ディスク装置ID</param>
        /// <param name="diskcontrollerId">ディスクコントローラID</param>
        /// <param name="parts">設定情報</param>
        /// <returns>タスク実行の際はタスクID。タスクにならない場合は空文字。</returns>
        [API(Outline = "SetHba")]
        public string SetHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts)
        {
            //実行
            HbaController process = new HbaController("set", diskArrayId, diskcontrollerId, parts);
            // SetHba and ReleaseHba build the same HbaController and differ only in the lowercase
            // operation string "set" or "release". This method passes the string through without
            // checking it.
            return process.Invoke();
        }
        #endregion

        #region ReleaseHba;

        /// <summary>
        /// パスの削除を行います。
        /// </summary>
        /// <param name="diskArrayId">ディスク装置ID</param>
        /// <param name="diskcontrollerId">ディスクコントローラID</param>
        /// <param name="parts">削除情報</param>
        /// <returns>タスク実行の際はタスクID。タスクにならない場合は空文字。</returns>
        [API(Outline = "ReleaseHba")]
        public string ReleaseHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts)
        {
            // 実行
            HbaController process = new HbaController("release", diskArrayId, diskcontrollerId, parts);
            // Apart from the "release" string this is identical to SetHba, so the argument order
            // (disk array ID, then controller ID, then parts) must stay the same in both.
            return process.Invoke();
        }
        #endregion

        #region EnumerateStoragePool;

        /// <summary>
        /// 指定グループに属するデータストアのリストを取得します。
        /// </summary>
        /// <param name="groupId">指定グループのグループ識別子</param>
        /// <returns>データストアのリスト</returns>
        public System.Collections.Generic.IEnumerable<DatastoreDetail> EnumerateStoragePool(System.Guid groupId)
        {
            // The sequence from Invoke is returned as is. If it is lazily evaluated, the
            // enumeration work happens when the caller iterates, after this method has returned.
            EnumerateStoragePool process = new EnumerateStoragePool(groupId);
            return process.Invoke();
        }
        #endregion

        #region EnumerateStoragePoolByDiskArrayId;

        /// <summary>
        /// ストレージボリュームプロファイルの取得
        /// </summary>
        /// <param name="diskArrayId">指定ディスク装置ID</param>
        /// <param name="poolId">プールID。指定なしの場合は装置下の全プール取得</param>
        /// <param name="storagePoolTags">ストレージプールタグ(配列)</param>
        /// <returns>ストレージボリュームプロファイル</returns>
        public Dictionary<StorageProfile, List<DiskVolume>> EnumerateStoragePoolByDiskArrayId(System.Guid diskArrayId, string poolId, List<string> storagePoolTags)
        {
            // This passes null as the option, making it the option-less form of
            // EnumerateStoragePoolByDiskArrayIdEx. poolId and storagePoolTags go through
            // untouched, including null or empty values.
            EnumerateStoragePoolByDiskArrayId process = new EnumerateStoragePoolByDiskArrayId(diskArrayId, poolId, storagePoolTags, null);
            return process.Invoke();
        }

        /// <summary>
        /// ストレージボリュームプロファイルの取得
        /// </summary>
        /// <param name="diskArrayId">ディスク装置ID</param>
        /// <param name="poolId">プールID。指定なしの場合は装置下の全プール取得</param>
        /// <param name="storagePoolTags">ストレージプールタグ(配列)</param>
        /// <param name="option">オプション</param>
        /// <returns>ストレージボリュームプロファイル</returns>
        public Dictionary<StorageProfile, List<DiskVolume>> EnumerateStoragePoolByDiskArrayIdEx(System.Guid diskArrayId, string poolId, List<string> storagePoolTags, Dictionary<string, object> option)
        {
            // This uses the same process as the overload above but with the caller's option
            // dictionary. Passing null here is equivalent to calling
            // EnumerateStoragePoolByDiskArrayId, since the constructor arguments are then
            // identical.
            EnumerateStoragePoolByDiskArrayId process = new EnumerateStoragePoolByDiskArrayId(diskArrayId, poolId, storagePoolTags, option);
            return process.Invoke();
        }
        #endregion

        #region EnumerateStoragePoolResource;

        /// <summary>
        /// ディスク装置リソースプールのリストを取得します。
        /// </summary>
        /// <returns>ディスク装置リソースプールのリスト</returns>
        public System.Collections.Generic.IEnumerable<ZenvoNor.Model.StoragePool> EnumerateStoragePoolResource()
        {
            // No arguments are taken, so every choice about which pools are returned is made
            // inside the EnumerateStoragePoolResource process.
            EnumerateStoragePoolResource process = new EnumerateStoragePoolResource();
            return process.Invoke();
        }
        #endregion

        #region QueryDatastoreDetail;

        /// <summary>
        /// データーストア詳細を取得します。
        /// </summary>
        /// <param name="vmsMachineId">VMサーバID</param>
        /// <param name="datastoreId">データーストアID</param>
        /// <returns>VMサーバリソース登録情報とDatastoreDetailの配列</returns>
        public DatastoreDetail QueryDatastoreDetail(Guid vmsMachineId, Guid datastoreId)
        {
            // 実行
            QueryDatastoreDetail process = new QueryDatastoreDetail(vmsMachineId, datastoreId);
            // Both IDs are handed over as given; Guid.Empty is not filtered out or rejected here.
            return process.Invoke();
        }

        #endregion

        #region UpdateDatastoreDetail;

        /// <summary>
        /// データーストア詳細を更新します。
        /// </summary>
        /// <param name="datastoreDetail">データーストア詳細</param>
        public void UpdateDatastoreDetail(DatastoreDetail datastoreDetail)
        {
            // 実行
            UpdateDatastoreDetail process = new UpdateDatastoreDetail(datastoreDetail);
            // Invoke is called only for its effect. The method returns once Invoke completes and
            // gives the caller no value.
            process.Invoke();
        }
        #endregion

        #region EnumerateDatastoreDetailByVMServerMachineId;

        /// <summary>
        /// データーストア詳細を取得します。
        /// </summary>
        /// <param name="vmsMachineId">VMサーバID</param>
        /// <returns>VMサーバリソース登録情報とDatastoreDetailの配列</returns>
        public IEnumerable<DatastoreDetail> EnumerateDatastoreDetailByVMServerMachineId(Guid vmsMachineId)
        {
            // 実行
            EnumerateDatastoreDetailByVMServerMachineId process = new EnumerateDatastoreDetailByVMServerMachineId(vmsMachineId);
            // This lists details for one VM server. For a lookup by element type and target ID,
            // EnumerateDatastoreDetail below takes an ElementType instead.
            return process.Invoke();
        }
        #endregion

        #region EnumerateDatastoreDetail;

        /// <summary>
        /// データストア詳細を取得します。
        /// </summary>
        /// <param name="type">資源の種類</param>
        /// <param name="targetId">対象資源ID</param>
        /// <returns>DatastoreDetailの列挙子</returns>
        public IEnumerable<DatastoreDetail> EnumerateDatastoreDetail(ElementType type, Guid targetId)
        {
            // 実行
            EnumerateDatastoreDetail process = new EnumerateDatastoreDetail(type, targetId);
            // type and targetId are forwarded together, and the process interprets targetId
            // according to type; this method does not check that the two match.
            return process.Invoke();
        }
        #endregion

        #region QueryDatastoreSetting;

        /// <summary>
        /// データーストアの設定情報を取得します。
        /// </summary>
        /// <param name="type">資源種別</param>
        /// <param name="targetId">資源リソースID</param>
        /// <param name="datatoreName">データーストア名</param>
        /// <returns>データーストア設定情報</returns>
        public ZenvoNor.Model.DatastoreSetting QueryDatastoreSetting(ElementType type, Guid targetId, string datatoreName)
        {
            // 実行
            QueryDatastoreSetting process = new QueryDatastoreSetting(type, targetId, datatoreName);
            // The setting is looked up by type, target ID and datastore name together. The name
            // string is not trimmed or null-checked in this method.
            return process.Invoke();
        }
        #endregion

        #region UpdateDatastoreSetting;

        /// <summary>
        /// データーストアの設定情報を更新します。
        /// </summary>
        /// <param name="type">資源種別</param>
        /// <param name="targetId">資源リソースID</param>
        /// <param name="datastoreSettingList">データーストア設定情報一覧</param>
        public void UpdateDatastoreSetting(ElementType type, Guid targetId, List<DatastoreSetting> datastoreSettingList)
        {
            // 実行
            UpdateDatastoreSetting process = new UpdateDatastoreSetting(type, targetId, datastoreSettingList);
            // The whole settings list for one target is passed in a single call, unlike
            // QueryDatastoreSetting, which reads one name at a time.
            process.Invoke();
        }
        #endregion

        #region DeleteDatastoreSetting;

        /// <summary>
        /// データーストアの設定情報を削除します。
        /// </summary>
        /// <param name="type">資源種別</param>
        /// <param name="targetId">資源リソースID</param>
        /// <param name="datastoreNameList">データーストア名一覧</param>
        public void DeleteDatastoreSetting(ElementType type, Guid targetId, List<string> datastoreNameList)
        {
            // 実行
            DeleteDatastoreSetting process = new DeleteDatastoreSetting(type, targetId, datastoreNameList);
            // Settings are deleted by a list of datastore names under one type and target. A null
            // or empty list is passed on without any check here.
            process.Invoke();
        }

        #endregion

        #region GetHostDiskSettingByDiskVolumeId;

        /// <summary>
        /// 指定したホストのストレージボリューム設定を取得する
        /// </summary>
        /// <param name="diskvolumeId">ディスクボリュームID</param>
        /// <param name="hostId">ホストID</param>
        /// <returns>指定したホストのディスク設定情報</returns>
        public HostDiskInformation GetHostDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid hostId)
        {
            //実行
            GetHostDiskSettingByDiskVolumeId process = new GetHostDiskSettingByDiskVolumeId(diskvolumeId, hostId);
            // This is the host form of the disk setting lookup.
            // GetServerGroupDiskSettingByDiskVolumeId below returns the same HostDiskInformation
            // type for a server group.
            return process.Invoke();
        }
        #endregion

        #region GetServerGroupDiskSettingByDiskVolumeId;

        /// <summary>
        /// 指定したサーバグループのストレージボリューム設定を取得する
        /// </summary>
        /// <param name="diskvolumeId">ディスクボリュームID</param>
        /// <param name="targetId">対象サーバグループID</param>
        /// <returns>指定したサーバグループのディスク設定情報</returns>
        public HostDiskInformation GetServerGroupDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid targetId)
        {
            //実行
            GetServerGroupDiskSettingByDiskVolumeId process = new GetServerGroupDiskSettingByDiskVolumeId(diskvolumeId, targetId);
            // The volume ID comes first and the group ID second. Both are Guids, so swapping them
            // still compiles but points at different resources.
            return process.Invoke();
        }
        #endregion

        #region CreateDatastore;

        /// <summary>
        /// データストアを作成する
        /// </summary>
        /// <param name="vmsMachineId">対象のVMサーバID</param>
        /// <param name="storageProfile">ストレージプロファイル</param>
        /// <returns>タスク情報</returns>
        [API(Outline = "CreateDatastore")]
        public string CreateDatastore(System.Guid vmsMachineId, StorageProfile storageProfile)
        {
            // This builds a CreateDatastoreSpec with only MachineId and StorageProfile set and
            // delegates to CreateDatastoreEx. Every other spec property keeps its default, so this
            // overload cannot reach options that only the Ex form accepts.
            return this.CreateDatastoreEx(new CreateDatastoreSpec() { MachineId = vmsMachineId, StorageProfile = storageProfile });
        }

        /// <summary>
        /// データストアを作成する
        /// </summary>
        /// <param name="spec">作成仕様</param>
        /// <returns>タスク情報</returns>
        [API(Outline = "CreateDatastore")]
        public string CreateDatastoreEx(CreateDatastoreSpec spec)
        {
            //実行
            CreateDatastore process = new CreateDatastore(spec);
            // This is the single place where the CreateDatastore process is constructed, so a
            // change here also affects the two-argument CreateDatastore overload.
            return process.Invoke();
        }
        #endregion

        #region DisconnectDatastore;

        /// <summary>
        /// データストアを終了する
        /// </summary>
        /// <param name="vmsMachineId">対象のVMサーバID</param>
        /// <param name="diskPartitionId">ディスクパーティションID</param>
        /// <param name="enableUnmount">アンマウント可能フラグ</param>
        /// <returns>タスク情報</returns>
        [API(Outline = "DisconnectDatastore")]
        public string DisconnectDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId, bool enableUnmount)
        {
            //実行
            DisconnectDatastore process = new DisconnectDatastore(vmsMachineId, diskPartitionId, enableUnmount);
            // enableUnmount is forwarded unchanged. UnmountDatastore takes the same machine and
            // partition IDs without this flag.
            return process.Invoke();
        }
        #endregion
        
        #region MountDatastore;

        /// <summary>
        /// データストアのマウント
        /// </summary>
        /// <param name="vmsMachineId">対象のVMサーバID</param>
        /// <param name="storageProfile">ストレージプロファイル</param>
        /// <returns>タスク情報</returns>
        [API(Outline = "MountDatastore")]
        public string MountDatastore(System.Guid vmsMachineId, StorageProfile storageProfile)
        {
            //実行
            MountDatastore process = new MountDatastore(vmsMachineId, storageProfile);
            // Mounting identifies the storage by a StorageProfile, whereas UnmountDatastore below
            // identifies it by a disk partition ID, so the two calls do not take symmetric
            // arguments.
            return process.Invoke();
        }
        #endregion

        #region UnmountDatastore;

        /// <summary>
        /// データストアのアンマウント
        /// </summary>
        /// <param name="vmsMachineId">対象のVMサーバID</param>
        /// <param name="diskPartitionId">ディスクパーティションID</param>
        /// <returns>タスク情報</returns>
        [API(Outline = "UnmountDatastore")]
        public string UnmountDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId)
        {
            //実行
            UnmountDatastore process = new UnmountDatastore(vmsMachineId, diskPartitionId);
            // The datastore is named by disk partition ID together with the VM server's machine
            // ID; no profile is involved.
            return process.Invoke();
        }
        #endregion

        #region EnumerateDatastoreProfile;

        /// <summary>
        /// 検出したデータストアの情報を取得する
        /// </summary>
        /// <param name="machineIdList">対象のVMサーバ</param>
        /// <returns>データストアプロファイルの取得</returns>
        public Dictionary<Guid, List<StorageProfile>> EnumerateDatastoreProfile(List<Guid> machineIdList)
        {
            //実行
            EnumerateDatastoreProfile process = new EnumerateDatastoreProfile(machineIdList);

            // The result is a Guid-keyed dictionary of StorageProfile lists. Which of the
            // requested IDs appear as keys is decided by the process, not by this method.
            return process.Invoke();

        }
        #endregion


        #region ScanDatastore;

        /// <summary>
        /// データストアの再スキャン
        /// </summary>
        /// <param name="machineIdList">マシンIDリスト</param>
        /// <param name="isSync">同期/非同期処理指定</param>
        /// <returns>
        /// タスク実行の場合はタスクIDを返す。
        /// 即時実行の場合は、空文字を返す。
        /// </returns>
        [API(Outline = "ScanDatastore")]
        public System.String ScanDatastore(List<Guid> machineIdList, bool isSync)
        {
            //実行
            ScanDatastore process = new ScanDatastore(machineIdList, isSync);
            // isSync is forwarded unchanged, and the process alone decides between the two return
            // forms; callers must be ready for either.
            return process.Invoke();
        }
        #endregion

        #region EnumerateServerGroupDiskSetting;

        /// <summary>
        /// ホストのディスク情報配列を取得する
        /// </summary>
        /// <param name="serverGroupId">サーバグループID</param>
        /// <returns>サーバグループ毎のディスク情報一覧</returns>
        public HostDiskInformation[] EnumerateServerGroupDiskSetting(Guid serverGroupId)
        {
            //実行
            EnumerateServerGroupDiskSetting process = new EnumerateServerGroupDiskSetting(serverGroupId);
            // This is the read side of the server group disk setting. UpdateServerGroupDiskSetting
            // below writes an array of the same HostDiskInformation type for the same group ID.
            return process.Invoke();
        }
        #endregion

        /// <summary>
        /// サーバグループ毎のディスク情報配列一覧を登録する
        /// </summary>
        /// <param name="serverGroupId">サーバグループID</param>
        /// <param name="hostDiskInformationList">サーバグループ毎のディスク情報一覧</param>
        public void UpdateServerGroupDiskSetting(Guid serverGroupId, HostDiskInformation[] hostDiskInformationList)
        {
            //実行
            UpdateServerGroupDiskSetting process = new UpdateServerGroupDiskSetting(serverGroupId, hostDiskInformationList);
            // The array reference the caller supplied is passed straight to the process; this
            // method makes no copy of it.
            process.Invoke();
        }
        #region GetDataStoreByStorageVolumeId;

        /// <summary>
        /// データストア情報を取得する。
        /// </summary>
        /// <param name="volumeId">ボリュームID</param>
        /// <returns>ディスクパーティション</returns>
        public ZenvoNor.Model.DiskPartition GetDataStoreByStorageVolumeId(System.Guid volumeId)
        {
            //実行
            GetDataStoreByStorageVolumeId process = new GetDataStoreByStorageVolumeId(volumeId);
            // This is the volume-ID form of the datastore lookup. The partition-ID form below
            // builds a different process but returns the same DiskPartition type.
            return process.Invoke();
        }
        #endregion

        #region GetDataStoreByDiskPartitionId;

        /// <summary>
        /// データストア情報を取得する。
        /// </summary>
        /// <param name="diskPartitionId">ディスクパーティションID</param>
        /// <returns>ディスクパーティション</returns>
        public ZenvoNor.Model.DiskPartition GetDataStoreByDiskPartitionId(System.Guid diskPartitionId)
        {
            //実行
            GetDataStoreByDiskPartitionId process = new GetDataStoreByDiskPartitionId(diskPartitionId);
            // The partition is looked up directly by its own ID, without going through a storage
            // volume ID.
            return process.Invoke();
        }
        #endregion

        #region ConnectDiskVolumeToMachine;

        /// <summary>
        /// 対象マシンにストレージボリュームをマスキング・スキャンを行います。
        /// </summary>
        /// <param name="machineId">コンフィグレーション対象のサーバのマシンID</param>
        /// <param name="machineProfile">マシンプロファイル</param>
        /// <returns>タスクID。タスクにならない場合は空文字。</returns>
        [API(Outline = "ConnectDiskVolumeToMachine")]
        public string ConnectDiskVolumeToMachine(System.Guid machineId, MachineProfile machineProfile)
        {
            //実行
            ConfigureDiskVolume process = new ConfigureDiskVolume(machineId, machineProfile, ProfileRequest.Connect);
            // The single-machine connect and disconnect calls share ConfigureDiskVolume and differ
            // only in ProfileRequest.Connect versus ProfileRequest.Disconnect.
            return process.Invoke();
        }
        #endregion

        #region DisconnectDiskVolumeFromMachine;

        /// <summary>
        /// 対象マシンからストレージボリュームをマスキング・アンスキャンを行います。
        /// </summary>
        /// <param name="machineId">アンコンフィグレーション対象のサーバのマシンID</param>
        /// <param name="machineProfile">マシンプロファイル</param>
        /// <returns>タスクID。タスクにならない場合は空文字。</returns>
        [API(Outline = "DisconnectDiskVolumeFromMachine")]
        public string DisconnectDiskVolumeFromMachine(System.Guid machineId, MachineProfile machineProfile)
        {
            //実行
            ConfigureDiskVolume process = new ConfigureDiskVolume(machineId, machineProfile, ProfileRequest.Disconnect);

            // The machine ID is passed separately from machineProfile, and this method does not
            // check that the two describe the same machine.
            return process.Invoke();
        }
        #endregion

        #region ConnectDiskVolumeToMachines;

        /// <summary>
        /// 同時に複数の対象マシンにストレージボリュームをマスキング・スキャンを行います。
        /// </summary>
        /// <param name="machineProfiles">マシンプロファイル</param>
        /// <returns>タスクID。タスクにならない場合は空文字。</returns>
        [API(Outline = "ConnectDiskVolumeToMachines")]
        public string ConnectDiskVolumeToMachines(MachineProfile[] machineProfiles)
        {
            //実行
            GroupMaskingMapping process = new GroupMaskingMapping(machineProfiles, ProfileRequest.Connect);
            // In this multi-machine variant the whole profile array goes to one
            // GroupMaskingMapping process, so a single call and a single returned string cover
            // every machine in it.
            return process.Invoke();
        }
        #endregion

        #region DisconnectDiskVolumeFromMachines;

        /// <summary>
        /// 同時に複数の対象マシンからストレージボリュームをマスキング・アンスキャンを行います。
        /// </summary>
        /// <param name="machineProfiles">マシンプロファイル</param>
        /// <returns>タスクID。タスクにならない場合は空文字。</returns>
        [API(Outline = "DisconnectDiskVolumeFromMachines")]
        public string DisconnectDiskVolumeFromMachines(MachineProfile[] machineProfiles)
        {
            //実行
            GroupMaskingMapping process = new GroupMaskingMapping(machineProfiles, ProfileRequest.Disconnect);
            // This mirrors the group connect but uses ProfileRequest.Disconnect. A null or empty
            // array is not rejected here.
            return process.Invoke();
        }
        #endregion

        #region CreateDiskVolume;

        /// <summary>
        /// ストレージボリューム のプロファイルをディスク装置上に生成します。
        /// </summary>
        /// <param name="storageProfile">ストレージボリュームプロファイル</param>
        /// <returns>タスクID</returns>
        [API(Outline = "CreateDiskVolume")]
        public string CreateDiskVolume(StorageProfile storageProfile)
        {
            //実行
            CreateDiskVolume process = new CreateDiskVolume(storageProfile);
            // Creation takes only a StorageProfile. The process receives no separate disk array
            // ID, only whatever the profile carries.
            return process.Invoke();
        }
        #endregion

        #region UpdateDiskVolume;

        /// <summary>
        /// ストレージボリューム のプロファイルをストレージ装置上の対応するストレージボリュームに設定を反映します。
        /// </summary>
        /// <param name="storageProfile">ストレージボリュームプロファイル</param>
        /// <returns>タスクID</returns>
        [API(Outline = "UpdateDiskVolume")]
        public string UpdateDiskVolume(StorageProfile storageProfile)
        {
            //実行
            UpdateDiskVolume process = new UpdateDiskVolume(storageProfile);
            // This takes the same single-profile argument as CreateDiskVolume but builds a
            // separate UpdateDiskVolume process.
            return process.Invoke();
        }
        #endregion

        #region DeleteDiskVolume;

        /// <summary>
        /// ストレージボリューム をディスク装置から削除します。
        /// </summary>
        /// <param name="diskArryId">ディスク装置ID</param>
        /// <param name="diskVolumeIdList">ディスクボリュームIDのリスト</param>
        /// <returns>タスクID</returns>
        [API(Outline = "DeleteDiskVolume")]
        public string DeleteDiskVolume(Guid diskArryId, List<Guid> diskVolumeIdList)
        {
            //実行
            DeleteDiskVolume process = new DeleteDiskVolume(diskArryId, diskVolumeIdList);
            // A list of volume IDs under one disk array ID is deleted in a single process, which
            // returns one string for the whole list.
            return process.Invoke();
        }
        #endregion

        #region GetDiskVolumeProfile;

        /// <summary>
        /// ストレージボリューム のプロファイルをストレージ装置からの取得
        /// </summary>
        /// <param name="diskArrayId">ディスク装置ID</param>
        /// <param name="diskVolumeId">ディスクボリュームID</param>
        /// <returns>ストレージボリュームプロファイル</returns>
        public IEnumerable<StorageProfile> GetDiskVolumeProfile(System.Guid diskArrayId, System.Guid diskVolumeId)
        {
            // 実行
            GetDiskVolumeProfile process = new GetDiskVolumeProfile(diskArrayId, diskVolumeId, null);
            // This passes a null option, making it the plain form of GetDiskVolumeProfileEx.
            return process.Invoke();
        }

        /// <summary>
        /// ストレージボリューム のプロファイルをストレージ装置からの取得
        /// </summary>
        /// <param name="diskArrayId">ディスク装置ID</param>
        /// <param name="diskVolumeId">ディスクボリュームID</param>
        /// <param name="option">オプション</param>
        /// <returns>ストレージボリュームプロファイル</returns>
        public IEnumerable<StorageProfile> GetDiskVolumeProfileEx(System.Guid diskArrayId, System.Guid diskVolumeId, Dictionary<string, object> option)
        {
            // 実行
            GetDiskVolumeProfile process = new GetDiskVolumeProfile(diskArrayId, diskVolumeId, option);
            // With a null option this behaves exactly like GetDiskVolumeProfile, because both
            // construct the same process with identical arguments.
            return process.Invoke();
        }
        #endregion

        #region EnumerateAlreadySettingDiskVolumeId;

        /// <summary>
        /// 指定されたディスクアレイIDのマスクペアIDに紐づくサーバ、サーバテンプレート、サーバグループIDと;親IDのストレージボリュームのマッピング済みIDを取得する。
        /// </summary>
        /// <param name="diskArrayId">資源のディスクアレイID</param>
        /// <param name="parentId">サーバ、サーバテンプレート、サーバグループのいずれかのリソースID</param>
        /// <returns>マッピング中のDiskVolumeId配列</returns>
        public Guid[] EnumerateAlreadySettingDiskVolumeId(System.Guid diskArrayId, System.Guid parentId)
        {
            //実行
            EnumerateAlreadySettingDiskVolumeId process = new EnumerateAlreadySettingDiskVolumeId(diskArrayId, parentId);
            // The parent ID may be a server, a server template or a server group, and no type is
            // passed with it, so the process gets only the two IDs to work from.
            return process.Invoke();
        }
        #endregion

        #region EnumerateDiskVolumeByDiskArray;

        /// <summary>
        /// 指定ディスク装置配下のストレージボリューム一覧取得
        /// </summary>
        /// <param name="array">ストレージボリュームを取得するディスク装置</param>
        /// <returns>ストレージボリューム一覧</returns>
        [API(Outline = "EnumerateDiskVolumeByDiskArray")]
        public System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> EnumerateDiskVolumeByDiskArray(ZenvoNor.Model.DiskArray array)
        {
            // 実行
            EnumerateDiskVolumeByDiskArray process = new EnumerateDiskVolumeByDiskArray(array);
            // This takes a whole DiskArray model rather than an ID, unlike the ID-based disk array
            // lookups in this file.
            return process.Invoke();
        }
        #region GetDiskVolumeDetail;

        /// <summary>
        /// ボリューム詳細を取得する
        /// </summary>
        /// <param name="diskVolumeId">ディスクボリュームID</param>
        /// <returns>ストレージボリューム詳細</returns>
        [API(Outline = "GetDiskVolumeDetail")]
        public ZenvoNor.Model.DiskVolumeDetail GetDiskVolumeDetail(System.Guid diskVolumeId)
        {
            // 実行
            GetDiskVolumeDetail process = new GetDiskVolumeDetail(diskVolumeId);
            // Although it sits inside the EnumerateDiskVolumeByDiskArray region, this lookup needs
            // only the volume ID; no disk array is involved.
            return process.Invoke();
        }
        #endregion
        #endregion

        #region UpdateRdmStorage;

        /// <summary>
        /// RDM登録および削除を行います。
        /// </summary>
        /// <param name="vmsMachineId">VMSのマシンID</param>
        /// <param name="diskType">ディスク種別</param>
        /// <param name="lunStatus">ディスクの状態</param>
        /// <param name="storageInfo">ストレージ情報</param>
        /// <returns>VMに登録したRAWデバイスマッピングストレージパーティション</returns>
        public IEnumerable<DiskPartition> UpdateRdmStorage(Guid vmsMachineId, DiskType diskType, LunStatus lunStatus, Dictionary<string, string> storageInfo)
        {
            //実行
            UpdateRdmStorage process = new UpdateRdmStorage(vmsMachineId, diskType, lunStatus, storageInfo);
            // storageInfo is a string-to-string dictionary passed through as is. Which keys it
            // must contain is defined by the process, not checked here.
            return process.Invoke();
        }
        #endregion

        #region EnumerateDiskArrayDetail;

        /// <summary>
        /// ストレージプールの詳細情報一覧を取得
        /// </summary>
        /// <returns>ストレージプールの詳細情報一覧</returns>
        public IEnumerable<DiskArrayDetail> EnumerateDiskArrayDetail()
        {
            //実行
            EnumerateDiskArrayDetail process = new EnumerateDiskArrayDetail();
            // No filter is taken, so the set of disk arrays reported is decided entirely by the
            // process.
            return process.Invoke();
         }
        #endregion

        #region GetDiskArrayDetail;

        /// <summary>
        /// ストレージプールの詳細情報取得
        /// </summary>
        /// <param name="diskArryId">ディスク装置ID</param>
        /// <returns>ストレージプールの詳細情報</returns>
        public DiskArrayDetail GetDiskArrayDetail(Guid diskArryId)
        {
            //実行
            GetDiskArrayDetail process = new GetDiskArrayDetail(diskArryId);
            // This is the single-array form of EnumerateDiskArrayDetail, selected by ID.
            return process.Invoke();
        }
        #endregion

        #region EnumerateStoragePoolForResourceByDiskArrayId;

        /// <summary>
        /// 指定したディスク装置IDのストレージプールの一覧情報を取得
        /// </summary>
        /// <param name="diskArryId">ディスク装置ID</param>
        /// <returns>ストレージプールの一覧情報</returns>
        public IEnumerable<StoragePool> EnumerateStoragePoolForResourceByDiskArrayId(Guid? diskArryId)
        {
            //実行
            EnumerateStoragePoolForResourceByDiskArrayId process = new EnumerateStoragePoolForResourceByDiskArrayId(diskArryId);
            // diskArryId is nullable and forwarded as given, so null reaches the process unchanged
            // and the meaning of a missing ID is decided there.
            return process.Invoke();
        }
        #endregion

        #region EnumerateDiskVolumeDetailByDiskArrayId;

        /// <summary>
        /// 指定したディスク装置IDのストレージボリュームの一覧情報を取得
        /// </summary>
        /// <param name="diskArryId">ディスク装置ID</param>
        /// <param name="status">ボリュームステータス</param>
        /// <returns>ストレージボリュームの一覧情報</returns>
        public IEnumerable<DiskVolumeDetail> EnumerateDiskVolumeDetailByDiskArrayId(Guid diskArryId, ManagedStatus status)
        {
            //実行
            EnumerateDiskVolumeDetailByDiskArrayId process = new EnumerateDiskVolumeDetailByDiskArrayId(diskArryId, status);
            // status is forwarded together with the array ID. The storage pool variant below takes
            // the same ManagedStatus argument.
            return process.Invoke();
        }
        #endregion

        #region EnumerateDiskVolumeDetailByStoragePoolId;

        /// <summary>
        /// 指定したストレージプールIDのストレージボリュームの一覧情報を取得
        /// </summary>
        /// <param name="storagePoolId">ストレージプールID</param>
        /// <param name="status">ボリュームステータス</param>
        /// <returns>ストレージボリュームの一覧情報</returns>
        public IEnumerable<DiskVolumeDetail> EnumerateDiskVolumeDetailByStoragePoolId(Guid storagePoolId, ManagedStatus status)
        {
            //実行
            EnumerateDiskVolumeDetailByStoragePoolId process = new EnumerateDiskVolumeDetailByStoragePoolId(storagePoolId, status);
            // This uses the same status filter argument as the disk array form but is scoped by
            // storage pool ID.
            return process.Invoke();
        }
        #endregion

        #region GetStoragePoolForResource;

        /// <summary>
        /// ストレージプール情報を取得
        /// </summary>
        /// <param name="storagePoolId">ストレージプールID</param>
        /// <returns>ストレージプール情報</returns>
        public StoragePool GetStoragePoolForResource(System.Guid storagePoolId)
        {
            //実行
            GetStoragePoolForResource process = new GetStoragePoolForResource(storagePoolId);
            // The return type is the StoragePool alias, which resolves to
            // ZenvoNor.Model.StoragePool.
            return process.Invoke();
        }
        #endregion

        #region UpdateStoragePool;

        /// <summary>
        /// ストレージプールの情報を更新する
        /// </summary>
        /// <param name="storageProfile">ストレージボリュームプロファイル</param>
        /// <returns>タスクID</returns>
        [API(Outline = "UpdateStoragePool")]
        public string UpdateStoragePool(StorageProfile storageProfile)
        {
            //実行
            UpdateStoragePool process = new UpdateStoragePool(storageProfile);
            // The pool update is driven by a StorageProfile, the same input type that
            // CreateDiskVolume and UpdateDiskVolume take.
            return process.Invoke();
        }
        #endregion

        #region EnumerateStorageTopologyByDiskArray;

        /// <summary>
        /// ディスク装置からストレージトポロジを生成する
        /// </summary>
        /// <param name="array">配下の取得をする場合はディスク装置モデル</param>
        /// <returns>指定したディスク装置配下のストレージトポロジ一覧</returns>
        public IEnumerable<StorageTopology> EnumerateStorageTopologyByDiskArray(DiskArray array)
        {
            //実行
            EnumerateStorageTopologyByDiskArray process = new EnumerateStorageTopologyByDiskArray(array);
            // The result is stored in a local variable and then returned unchanged; nothing runs
            // between the two statements.
            IEnumerable<StorageTopology> returnList = process.Invoke();
            
            return returnList;
        }
        #endregion

        #region EnumerateStorageTopologyByStoragePool;

        /// <summary>
        /// ストレージプールからストレージトポロジを生成する
        /// </summary>
        /// <param name="array">親のディスク装置モデル</param>
        /// <param name="poolId">ストレージプールID</param>
        /// <returns>指定したストレージプールのストレージトポロジ一覧</returns>
        public IEnumerable<StorageTopology> EnumerateStorageTopologyByStoragePool(DiskArray array, string poolId)
        {
            //実行
            EnumerateStorageTopologyByStoragePool process = new EnumerateStorageTopologyByStoragePool(array, poolId);
            // poolId is a string rather than a Guid, and it is paired with its parent DiskArray
            // model.
            return process.Invoke();
        }
        #endregion

        #region EnumerateStorageTopologyByDiskVolume;

        /// <summary>
        /// ボリュームからストレージトポロジを生成する
        /// </summary>
        /// <param name="diskVolume">ディスクボリューム選択時はディスクボリュームモデル</param>
        /// <returns>指定したストレージボリュームのストレージトポロジ一覧</returns>
        public IEnumerable<StorageTopology> EnumerateStorageTopologyByDiskVolume(DiskVolume diskVolume)
        {
            //実行
            EnumerateStorageTopologyByDiskVolume process = new EnumerateStorageTopologyByDiskVolume(diskVolume);
            // This is the volume-scoped member of the three flat topology listings, all of which
            // return IEnumerable<StorageTopology>.
            return process.Invoke();
        }
        #endregion

        #region EnumerateStorageTopologyHierarchyByDiskArray;

        /// <summary>
        /// ディスク装置からストレージトポロジを生成する
        /// </summary>
        /// <param name="array">対象になるディスク装置モデル</param>
        /// <returns>指定したディスク装置のストレージトポロジ</returns>
        public StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskArray(DiskArray array)
        {
            //実行
            EnumerateStorageTopologyHierarchyByDiskArray process = new EnumerateStorageTopologyHierarchyByDiskArray(array);
            // The hierarchy forms return a single StorageTopologyHierarchy instead of a sequence,
            // but take the same arguments as the flat form for the same scope.
            return process.Invoke();
        }
        #endregion

        #region EnumerateStorageTopologyHierarchyByStoragePool;

        /// <summary>
        /// ストレージプールからストレージトポロジを生成する
        /// </summary>
        /// <param name="array">親になるディスク装置モデル</param>
        /// <param name="poolId">ストレージプールID</param>
        /// <returns>指定したストレージプールのストレージトポロジ</returns>
        public StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByStoragePool(DiskArray array, string poolId)
        {
            //実行
            EnumerateStorageTopologyHierarchyByStoragePool process = new EnumerateStorageTopologyHierarchyByStoragePool(array, poolId);
            // This uses the same array and string poolId pairing as
            // EnumerateStorageTopologyByStoragePool.
            return process.Invoke();
        }
        #endregion

        #region EnumerateStorageTopologyHierarchyByDiskVolume;

        /// <summary>
        /// ディスクボリュームからストレージトポロジを生成する
        /// </summary>
        /// <param name="diskVolume">対象になるディスクボリュームモデル</param>
        /// <returns>指定したディスクボリュームのストレージトポロジ</returns>
        public StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskVolume(DiskVolume diskVolume)
        {
            //実行
            EnumerateStorageTopologyHierarchyByDiskVolume process = new EnumerateStorageTopologyHierarchyByDiskVolume(diskVolume);
            // Together with the two methods above, this completes the hierarchy entry points by
            // disk array, storage pool and disk volume.
            return process.Invoke();
        }
        #endregion

        #region EnumerateDatastoreFileByFolderPath;

        /// <summary>
        /// データストア中のフォルダ下に格納されているファイルを取得する。
        /// </summary>
        /// <param name="managerId">検索を要求したマネージャ識別子</param>
        /// <param name="datastoreId">データストア識別子</param>
        /// <param name="folderPath">探索を開始するフォルダパス</param>
        /// <returns>データストアファイルクラスの配列</returns>
        public IEnumerable<DatastoreFile> EnumerateDatastoreFileByFolderPath(Guid managerId, Guid datastoreId, string folderPath)
        {
            //実行
            EnumerateDatastoreFileByFolderPath process = new EnumerateDatastoreFileByFolderPath(managerId, datastoreId, folderPath);
            // This listing has no bounds. The range variant below adds startIndex, maxCount and a
            // ticket.
            return process.Invoke();
        }
        #endregion

        #region EnumerateDatastoreFileByFolderPathWithRange;

        /// <summary>
        /// データストア中のフォルダ下に格納されているファイルを取得する。
        /// </summary>
        /// <param name="managerId">検索を要求したマネージャ識別子</param>
        /// <param name="datastoreId">データストア識別子</param>
        /// <param name="folderPath">探索を開始するフォルダパス</param>
        /// <param name="startIndex">取得開始位置</param>
        /// <param name="maxCount">最大件数</param>
        /// <param name="ticket">一意なチケット番号</param>
        /// <returns>データストアファイルクラスの配列</returns>
        public IEnumerable<DatastoreFile> EnumerateDatastoreFileByFolderPathWithRange(Guid managerId, Guid datastoreId, string folderPath, int startIndex, int maxCount, int ticket)
        {
            //実行
            EnumerateDatastoreFileByFolderPathWithRange process = new EnumerateDatastoreFileByFolderPathWithRange(managerId, datastoreId, folderPath, startIndex, maxCount, ticket);
            // startIndex and maxCount are not range-checked here, so negative or zero values go
            // straight to the process along with the ticket.
            return process.Invoke();
        }
        #endregion

        #region EnumerateDatastoreFileByFolderPathWithOption;

        /// <summary>
        /// データストア中のフォルダ下に格納されているファイルを取得する。
        /// オプション付きで検索する
        /// </summary>
        /// <param name="managerId">検索を要求したマネージャの識別子</param>
        /// <param name="datastoreId">データストア識別子</param>
        /// <param name="folderPath">探索を開始するフォルダパス</param>
        /// <param name="option">検索時のオプション</param>
        /// <param name="ticket">一意なチケット番号</param>
        /// <returns>データストアファイルクラスの配列</returns>
        public IEnumerable<DatastoreFile> EnumerateDatastoreFileByFolderPathWithOption(Guid managerId, Guid datastoreId, string folderPath, FileSearchOption option, int ticket)
        {
            //実行
            EnumerateDatastoreFileByFolderPathWithOption process = new EnumerateDatastoreFileByFolderPathWithOption(managerId, datastoreId, folderPath, option, ticket);
            // This takes the same managerId, datastoreId, folderPath and ticket as the range form,
            // but a FileSearchOption replaces the startIndex and maxCount pair.
            return process.Invoke();
        }
        #endregion

        #region GetTicketForDatastoreFile;

        /// <summary>
        /// EnumerateDatastoreFileByFolderPathWithRange 用のチケットを取得する。
        /// </summary>
        /// <returns>一意なチケット番号</returns>
        public int GetTicketForDatastoreFile()
        {
            //実行
            GetTicketForDatastoreFile process = new GetTicketForDatastoreFile();
            // A new process object is created per call, so any uniqueness of the returned number
            // must come from state the process shares across calls, not from this object.
            return process.Invoke();
        }
        #endregion

        #region QueryDatastoreDetailByDatastoreId;

        /// <summary>
        /// データストア情報を取得する。
        /// </summary>
        /// <param name="datastoreId">データストアID</param>
        /// <returns>DatastoreDetail</returns>
        public DatastoreDetail QueryDatastoreDetailByDatastoreId(Guid datastoreId)
        {
            // Only the datastore ID is needed, unlike QueryDatastoreDetail, which also takes a VM
            // server machine ID.
            QueryDatastoreDetailByDatastoreId process = new QueryDatastoreDetailByDatastoreId(datastoreId);
            return process.Invoke();
        }
        #endregion

        #region DeleteDatastoreFile;

        /// <summary>
        /// データストア中のフォルダ下のファイルを削除する
        /// </summary>
        /// <param name="managerId">削除を要求したマネージャ識別子</param>
        /// <param name="datastoreId">データストア識別子</param>
        /// <param name="folderPath">ベースとなるフォルダパス</param>
        /// <param name="datastoreFiles">削除対象ファイル</param>
        public void DeleteDatastoreFile(Guid managerId, Guid datastoreId, string folderPath, DatastoreFile[] datastoreFiles)
        {
            // No status value comes back, so a failed deletion reaches the caller only if Invoke
            // throws.
            DeleteDatastoreFile process = new DeleteDatastoreFile(managerId, datastoreId, folderPath, datastoreFiles);
            process.Invoke();
        }
        #endregion

        #region EnumerateISODatastoreFile;

        /// <summary>
        /// 対象になるサーバ上の全データストア下のフォルダ下に格納されているファイルを取得する。
        /// </summary>
        /// <param name="hostId">サーバの識別子</param>
        /// <param name="vmModelId">VMモデル識別子</param>
        /// <param name="resourcePoolId">リソースプール識別子</param>
        /// <param name="vmsMachineId">VMサーバのマシン識別子</param>
        /// <returns>ISOファイルクラスの配列</returns>
        public IEnumerable<DatastoreFile> EnumerateISODatastoreFile(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsMachineId)
        {
            //実行
            EnumerateISODatastoreFile process = new EnumerateISODatastoreFile(hostId, vmModelId, resourcePoolId, vmsMachineId, false);
            // This passes false as the last constructor argument.
            // EnumerateISODatastoreFileWithVmAgent differs only by passing true.
            return process.Invoke();
        }
        /// <summary>
        /// 対象になるサーバ上の全データストア下のフォルダ下に格納されているファイルを取得する。
        /// </summary>
        /// <param name="hostId">サーバの識別子</param>
        /// <param name="vmModelId">VMモデル識別子</param>
        /// <param name="resourcePoolId">リソースプール識別子</param>
        /// <param name="vmsMachineId">VMサーバのマシン識別子</param>
        /// <returns>ISOファイルクラスの配列</returns>
        public IEnumerable<DatastoreFile> EnumerateISODatastoreFileWithVmAgent(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsMachineId)
        {
            //実行
            EnumerateISODatastoreFile process = new EnumerateISODatastoreFile(hostId, vmModelId, resourcePoolId, vmsMachineId, true);
            // This takes the same four IDs as EnumerateISODatastoreFile, with the trailing flag
            // set to true.
            return process.Invoke();
        }
        #endregion

        #region EnumerateStoragePoolTagSummary;

        /// <summary>
        /// ストレージプールタグのサマリー情報を取得する
        /// </summary>
        /// <param name="array">親のディスク装置モデル</param>
        /// <returns>StoragePoolTagSummary 一覧</returns>
        public List<StoragePoolTagSummary> EnumerateStoragePoolTagSummary(DiskArray array)
        {
            //実行
            EnumerateStoragePoolTagSummary process = new EnumerateStoragePoolTagSummary(array);
            // This is the summary form for one disk array. EnumerateStoragePoolTag below returns
            // just the tag strings for the same input.
            return process.Invoke();
        }
        #endregion

        #region EnumerateStoragePoolTag;

        /// <summary>
        /// ストレージプールタグの情報を取得する
        /// </summary>
        /// <param name="array">親のディスク装置モデル</param>
        /// <returns>StoragePoolTag 一覧</returns>
        public List<String> EnumerateStoragePoolTag(DiskArray array)
        {
            //実行
            EnumerateStoragePoolTag process = new EnumerateStoragePoolTag(array);
            // The returned List<string> has the same type as the storagePoolTags argument of
            // EnumerateStoragePoolByDiskArrayId.
            return process.Invoke();
        }
        #endregion
        #region SaveGraphSetting;

        /// <summary>
        /// グラフ設定情報の保存を行う。
        /// </summary>
        /// <param name="graphSettings">保存するグラフ設定情報</param>
        public void SaveGraphSetting(GraphSetting[] graphSettings)
        {
            // The whole array is saved through one process, whereas GetGraphSetting and
            // DeleteGraphSetting address settings by SettingCondition.
            SaveGraphSetting process = new SaveGraphSetting(graphSettings);
            process.Invoke();
        }
        #endregion

        #region DeleteGraphSetting;

        /// <summary>
        /// グラフ設定情報を削除する。
        /// </summary>
        /// <param name="settingConditions">削除が対象となるグラフ設定情報検索条件</param>
        public void DeleteGraphSetting(SettingCondition[] settingConditions)
        {
            // Settings matching the given conditions are deleted; the array is forwarded without a
            // null or empty check.
            DeleteGraphSetting process = new DeleteGraphSetting(settingConditions);
            process.Invoke();
        }
        #endregion

        #region GetGraphSetting;

        /// <summary>
        /// グラフ設定情報の取得を行う。
        /// </summary>
        /// <param name="settingConditions">取得する対象のグラフ設定情報検索条件</param>
        public GraphSetting GetGraphSetting(SettingCondition[] settingConditions)
        {
            // A single GraphSetting comes back even though several conditions may be passed; how
            // they are combined is left to the process.
            GetGraphSetting process = new GetGraphSetting(settingConditions);
            return process.Invoke();
        }
        #endregion

        #region GetMonitoringProfile;

        /// <summary>
        /// 指定したリソースに変更したモニタリングプロファイルを取得する。（Ver 6.5）
        /// </summary>
        /// <param name="type">資源種別</param>
        /// <param name="targetId">監視設定を変更したいリソース識別子</param>
        /// <returns>変更後のモニタリングプロファイル</returns>
        public MonitoringProfile GetMonitoringProfile(ElementType type, Guid targetId)
        {
            // This is the read counterpart of SetMonitoringProfile, addressed by the same
            // ElementType and target ID pair.
            GetMonitoringProfile process = new GetMonitoringProfile(type, targetId);
            return process.Invoke();

        }
        #endregion

        #region SetMonitoringProfile;

        /// <summary>
        /// 指定したリソースに新規のモニタリングプロファイルを作成する。（Ver 6.5）
        /// </summary>
        /// <param name="type">資源種別</param>
        /// <param name="targetId">監視設定を変更したいリソースの識別子</param>
        /// <param name="monitorProfile">作成するリソースプロファイル</param>
        public MonitoringProfile SetMonitoringProfile(ElementType type, Guid targetId, MonitoringProfile monitorProfile)
        {
            // The result is whatever Invoke produces; it need not be the same instance as the
            // monitorProfile passed in.
            SetMonitoringProfile process = new SetMonitoringProfile(type, targetId, monitorProfile);
            return process.Invoke();

        }
        #endregion

        #region EnumerateMonitoringGroup;

        /// <summary>
        /// 引数で指定したマネージャに属するグループのプロファイルを再取得する。（Ver 6.5）
        /// </summary>
        ///<param name="managerNameList">マネージャ名</param>
        public Dictionary<ServerGroup, MonitoringProfile> EnumerateMonitoringGroup(List<string> managerNameList)
        {
            // The result is keyed by ServerGroup model objects, so looking up an entry depends on
            // how that type implements equality and hashing.
            EnumerateMonitoringGroup process = new EnumerateMonitoringGroup(managerNameList);
            return process.Invoke();
        }
        #endregion

        #region EnumerateReferenceMonitoringProfile;

        /// <summary>
        /// すべての参照可能なモニタリングプロファイルを取得する（権限管理時）。（Ver 6.5）
        /// </summary>
        public List<MonitoringProfile> EnumerateReferenceMonitoringProfile()
        {
            // No arguments are taken, so which profiles count as referable is decided inside the
            // process.
            EnumerateReferenceMonitoringProfile process = new EnumerateReferenceMonitoringProfile();
            return process.Invoke();
        }
        #endregion

        #region QueryMonitoringProfile;

        /// <summary>
        /// 特定のモニタリングプロファイルを検索して取得する。（Ver 6.5）
        /// </summary>
        /// <param name="targetProfileId">検索対象とするプロファイルID</param>
        public MonitoringProfile QueryMonitoringProfile(Guid targetProfileId)
        {
            // One profile is looked up by its own ID, unlike GetMonitoringProfile, which is
            // addressed by a resource type and ID.
            QueryMonitoringProfile process = new QueryMonitoringProfile(targetProfileId);
            return process.Invoke();
        }
        #endregion

        #region CreateMonitoringProfile;

        /// <summary>
        /// 引数のモニタリングプロファイルをプロファイルリソースとして登録する。（Ver 6.5）
        /// </summary>
        /// <param name="monitorProfile">モニタリングプロファイル</param>
        [API(Outline = "CreateMonitoringProfile")]
        public MonitoringProfile CreateMonitoringProfile(MonitoringProfile monitorProfile)
        {
            // CreateMonitoringProfile and UpdateMonitoringProfile build
            // CreateUpdateMonitoringProfile with the same single argument. Anything that makes a
            // create differ from an update must therefore come from the profile's contents or from
            // logic inside the process; the two methods differ only in their API Outline
            // attribute.
            CreateUpdateMonitoringProfile process = new CreateUpdateMonitoringProfile(monitorProfile);
            return process.Invoke();
        }
        #endregion

        #region UpdateMonitoringProfile;

        /// <summary>
        /// 対象とするモニタリングプロファイルを更新する（内容を渡したモニタリングプロファイルに置き換える）（Ver 6.5）
        /// </summary>
        [API(Outline = "UpdateMonitoringProfile")]
        public MonitoringProfile UpdateMonitoringProfile(MonitoringProfile monitorProfile)
        {
            // This shares the process and argument with CreateMonitoringProfile and returns the
            // profile produced by Invoke.
            CreateUpdateMonitoringProfile process = new CreateUpdateMonitoringProfile(monitorProfile);
            return process.Invoke();
        }
        #endregion

        #region DeleteMonitoringProfile;

        /// <summary>
        /// 対象とするモニタリングプロファイルを削除する。（Ver 6.5）
        /// </summary>
        /// <param name="monitorProfileIdList">削除対象とするモニタリングプロファイルのIDのリスト</param>
        public void DeleteMonitoringProfile(List<Guid> monitorProfileIdList)
        {
            // Profiles are deleted by ID list in one process call, with no return value.
            DeleteMonitoringProfile process = new DeleteMonitoringProfile(monitorProfileIdList);
            process.Invoke();
        }
        #endregion

        #region CopyMonitoringProfile;

        /// <summary>
        /// 対象とするプロファイルのコピーを作成する。（Ver 6.5）
        /// </summary>
        /// <param name="monitorProfileIdList">コピー対象とするモニタリングプロファイルのIDのリスト</param>
        public void CopyMonitoringProfile(List<Guid> monitorProfileIdList)
        {
            // Copies take the same ID list shape as DeleteMonitoringProfile and return nothing, so
            // the caller gets no IDs for the new copies from this method.
            CopyMonitoringProfile process = new CopyMonitoringProfile(monitorProfileIdList);
            process.Invoke();
        }
        #endregion

        #region EnumerateMonitoringSettingNames;

        /// <summary>
        /// モニタリングプロファイル名として指定可能な文字数を取得する。（Ver 6.5）
        /// </summary>
        public Dictionary<string,int> EnumerateMonitoringSettingNames()
        {
            // A string-to-int dictionary is returned, with the keys chosen by the process.
            EnumerateMonitoringSettingNames process = new EnumerateMonitoringSettingNames();
            return process.Invoke();
        }
        #endregion

        #region EnumerateMonitoringInterval;

        /// <summary>
        /// モニタリングプロファイルの「分間」の指定可能な数値を取得する。（Ver 6.5）
        /// </summary>
        public Dictionary<string,int> EnumerateMonitoringInterval()
        {
            // This has the same Dictionary<string,int> shape as EnumerateMonitoringSettingNames.
            EnumerateMonitoringInterval process = new EnumerateMonitoringInterval();
            return process.Invoke();
        }
        #endregion

        #region EnumerateAvailableMonitoringProfile;

        /// <summary>
        /// 対象とするリソースに設定可能なモニタリングプロファイルのリストを取得する。（Ver 6.5）
        /// </summary>
        /// <param name="targetId">監視設定を変更したいリソースの識別子</param>
        /// <param name="targetType">対象とするリソースの種類</param>
        public List<MonitoringProfile> EnumerateAvailableMonitoringProfile(Guid targetId, ElementType targetType)
        {
            // The argument order here is target ID first, then type, which is the reverse of
            // GetMonitoringProfile and SetMonitoringProfile; both parameters are passed
            // positionally to the constructor in this order.
            EnumerateAvailableMonitoringProfile process = new EnumerateAvailableMonitoringProfile(targetId, targetType);
            return process.Invoke();
        }
        #endregion

        #region EnumerateMonitoringHostByGroupIds;

        /// <summary>
        /// 対象とするグループに対する、設定可能なモニタリングプロファイルのリストを取得する。（Ver 6.5）
        /// </summary>
        /// <param name="groupIds">モニタリングプロファイルを変更したいグループのIDのリスト</param>
        public List<MonitoringHost> EnumerateMonitoringHostByGroupIds(List<Guid> groupIds)
        {
            // Several group IDs are handled in one call, and the result is MonitoringHost entries
            // rather than MonitoringProfile objects.
            EnumerateMonitoringHostByGroupIds process = new EnumerateMonitoringHostByGroupIds(groupIds);
            return process.Invoke();
        }
        #endregion

        #region EnumerateDiskVolumeDetailByServerDefinitionId;

        /// <summary>
        /// サーバ定義XMLのID情報を元にDisk情報を返す 
        /// </summary>
        /// <param name="serverDefinitionIdentifier">サーバ定義XMLモデルの識別子</param>
        /// <returns>ディスクボリューム詳細クラスの列挙子</returns>
        public List<DiskVolumeDetail> EnumerateDiskVolumeDetailByServerDefinitionId(Guid serverDefinitionIdentifier)
        {
            //実行
            EnumerateDiskVolumeDetailByServerDefinitionId process = new EnumerateDiskVolumeDetailByServerDefinitionId(serverDefinitionIdentifier);
            // A List is returned rather than an IEnumerable, matching the process's Invoke type.
            return process.Invoke();
        }
        #endregion

        #region GetiStorageMonitoringProfile;

        /// <summary>
        /// iStorage監視用プロファイルを取得する。（Ver 6.5）
        /// </summary>
        public MonitoringProfile GetiStorageMonitoringProfile()
        {
            // The variable is declared with var, so its type comes from the constructor. For this
            // to compile, Invoke must return something convertible to MonitoringProfile.
            var process = new GetiStorageMonitoringProfile();
            return process.Invoke();
        }
        #endregion

        #region EnumerateMonitoringDiskArray;

        /// <summary>
        /// 引数で指定したマネージャに属するディスク装置のプロファイルを取得する。
        /// </summary>
        ///<param name="managerNameList">マネージャ名</param>
        public Dictionary<DiskArray, MonitoringProfile> EnumerateMonitoringDiskArray(List<string> managerNameList)
        {
            // This is the disk array counterpart of EnumerateMonitoringGroup: it takes the same
            // manager name list and returns a result keyed by DiskArray models.
            EnumerateMonitoringDiskArray process = new EnumerateMonitoringDiskArray(managerNameList);
            return process.Invoke();
        }
        #endregion

        #region EnumerateDiskVolumeByDiskArrayIdsAndManaged;
        /// <summary>
        /// 対象とするディスク装置モデルIDに紐づくディスクボリュームを取得する。（Ver 6.5）
        /// </summary>
        /// <param name="diskArrayIdentifiers">対象となるディスク装置のIDリスト</param>
        /// <param name="managedStatus">管理対象ステータス</param>
        public DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdsAndManaged(List<Guid> diskArrayIdentifiers, ManagedStatus managedStatus)
        {
            // Several disk array IDs are passed with a single ManagedStatus for all of them, and
            // the result is a DiskVolumeCollection rather than a list.
            EnumerateDiskVolumeByDiskArrayIdsAndManaged process = new EnumerateDiskVolumeByDiskArrayIdsAndManaged(diskArrayIdentifiers, managedStatus);
            return process.Invoke();
        }
        #endregion
    }
}
