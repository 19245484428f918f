/*
 * Keeps a process-wide, in-memory ledger of which jobs hold which kind of lock on each resource
 * Guid, and uses fixed compatibility tables to decide whether a new request may go ahead. All
 * state lives in a static Hashtable that maps each Guid to a list of LockAttribute entries, and
 * every method here reads or changes it only inside lock(asLockInstance). Lock checks each entry
 * held by another job through IsLock, then appends or re-counts the caller's own entry. Unlock
 * counts that entry down and drops it, and then the Guid, once nothing is left. LockCheck and
 * CanLock answer the same question without recording anything, the Clean methods discard entries
 * for one job or for all jobs, and GetAsLockTable copies entries out as AsLockData snapshots. The
 * cleanup and reserve-table methods also call LockAgent and Reservation for the database side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoNor.ActionSequence.Parts;

namespace ZenvoNor.ActionSequence
{
    /// <summary>(AS内部)排他管理クラス</summary>
    public class ASLockManager
    {
        /// <summary>ASのシリアル番号</summary>
        private const string ASWM = "ASWM";

        /// <summary>内部的に保持する状態</summary>
        internal enum LockState
        {
            /// <summary>
            /// Members 0 through 7 must keep the same values as the LockAction members of the same
            /// name, because callers of IsLock cast a held LockAction straight to LockState;
            /// Nothing (8) and Establish (9) are the two members whose values differ between the
            /// enums.
            /// </summary>
            Create,		// 作成中
            Delete,		// 削除中
            Add,			// 追加中
            Remove,		// 削除中
            Update,		// 再設定中
            Action,		// Action(Status)操作中
            Read,			// 閲覧中
            Occupy,		// 占有中
            Nothing,		// 排他なし
            Establish	// 設定中
        };

        /// <summary>外部から渡される状態</summary>
        public enum LockAction
        {
            /// <summary>
            /// Values 0 through 8 double as column indexes into the nine-entry tables below, so a
            /// new primary action needs a column added to every table.
            /// </summary>
            Create,		// 作成中
            Delete,		// 削除中
            Add,			// 追加中
            Remove,		// 削除中
            Update,		// 再設定中
            Action,		// Action(Status)操作中
            Read,			// 閲覧中
            Occupy,		// 占有中
            /// <summary>
            /// Establish shares value 8 with LockState.Nothing, which is why Lock and CanLock
            /// convert a held Establish by name rather than by cast; as a requested action it reads
            /// column 8 of the tables.
            /// </summary>
            Establish,	// 設定中
            /// <summary>
            /// Nothing is 99, outside every table, so IsLock redirects a requested Nothing to
            /// column 8; a held Nothing cast to LockState matches no case in IsLock and so gives
            /// Error.
            /// </summary>
            Nothing = 99,	// 排他なし
            // Other versions' spellings of the actions above: the lock tables are indexed by the
            // action's value, so each spelling takes the value of the action it names.
            READ = Read,
            ReadLock = Read,
            Reference = Read,
            ReferToVerification = Read,
            ACCESS = Read,
            Use = Read,
            UseSearch = Read,
            Write = Update,
            WRITE = Update,
            write = Update,
            WriteLock = Update,
            UpdateWrite = Update,
            UPDATE = Update,
            Modify = Update,
            Change = Update,
            ReadWrite = Update,
            ReadAndUpdate = Update,
            ReadWriteTogether = Update,
            ADD_OR_UPD = Update,
            UpdateTarget = Update,
            LOOSE_UPDATE = Update,
            UpdateWithCheckStatus = Update,
            WriteWithCheckStatus = Update,
            UseChange = Update,
            DELETE = Delete,
            DeleteLock = Delete,
            DELETE_CHILD = Delete,
            ADD = Add,
            CREATE_LOGSVR = Create,
            Control = Action,
            ChangeState = Action,
            ChangeMachineState = Action,
            UpdateStatus = Action,
            StartMachine = Action,
            OPERATION = Action,
            OperationTarget = Action,
            Lock = Occupy,
            Exclusive = Occupy,
            Exclusion = Occupy,
            Configure = Establish,
            NotUse = Nothing,
            UpdateChild = Update,
            DeleteInsert = Update,
            Export = Read,
            Reserve = Occupy,
            // 022 parts: other versions' spellings of the actions above
            Edit = Update,
            Invoke = Action,
            R = Read,
            W = Update,
            RW = Update,
            SEARCH = Read,
            COPY = Read,
            MIGRATE = Action,
            STORAGEMIGRATION = Action,
            Connection = Action,
            Disconnect = Action,
            AddAndRemove = Update,
            AddPhysicalServer = Add,
            MoveFromPoolToGroup = Update,
            MoveDataCenter = Update,
            CHANGE_ORGANIZATIONALCOMPOSITION = Update,
            Choke = Occupy,
            PhysicalServerIsolation = Occupy,
            StandaloneServerIsolation = Occupy,
            Force_Lock_for_New_Object = Occupy,
            Lock_for_Exist_Object = Occupy,
            LockAwait = Occupy,
            /// <summary>
            /// UnLock equals Nothing, so passing it to Lock records a Nothing entry rather than
            /// releasing anything; only Unlock and the Clean methods remove entries.
            /// </summary>
            UnLock = Nothing,
            VMTemplate = Update,
            Public = Read,
            Private = Occupy,
            ERROR = Nothing,
            ChangeStorageState = Action,
            UseIpNumber = Read,
            InternalTask = Occupy,
            CreateInstanceVM = Create,
            Handling = Action,
            Register = Add,
            DSTVMSrvUpdate = Update,
            StorageVMOperation = Action,
            StorageOrDiskPartitionAddRemove = Update,
            DiskPartitionUpdate = Update,
            WriteAndBlockSame = Update,
            ParamSetAndPowerOn = Action,
            ADD_ON_NO_DPM_CREATED = Add,
            MergeAlias = Update,
            // M3 and M6 name the actions by their place in the lock tables
            M3 = Remove,
            M6 = Read,
            // 030 placement: the failover lock on a host (a status operation) and the lock a reconstruction takes on its VM (an update)
            FAILOVER = Action,
            ChangeFirstVersion = Update,
            // 022 parts: members of another version
            Apply = Read,
            SetDedicated = Occupy,
        };

        /// <summary>
        /// Lock and CanLock test only for Exec, so every alias of Exec below counts as success,
        /// while Error, Wait and Pending are all refusals that leave nothing recorded.
        /// </summary>
        public enum LockReturn
        {
            Exec,
            Error,
            Wait,
            Pending,
            // 030 placement: the answer for a resource no lock holds (LockCheck gives Exec then)
            NOT_EXIST = Exec,
            // 022 parts: members of another version
            Done = Exec,
            Free = Exec,
            NotLocked = Exec,
            Success = Exec,
        };

        /// <summary>
        /// Besides being the only instance, this object is the monitor taken around every access to
        /// lockTable.
        /// </summary>
        private static ASLockManager asLockInstance = new ASLockManager();
        /// <summary>
        /// Maps each resource Guid to an ArrayList of LockAttribute entries, holding at most one
        /// entry per job, stage and action. A list can also be empty after Clean(jobId).
        /// </summary>
        private static Hashtable lockTable = new Hashtable();

        /// <summary>
        /// Each table answers for one state held by another job and is indexed by the requested
        /// action: IsLock picks the table from the held state and the column from the request.
        /// Example: another job holds Read, so rdTbl applies; a request for Add reads column 2 and
        /// gets Exec, while Update reads column 4 and gets Wait. Every table must keep exactly nine
        /// entries.
        /// </summary>
        private static LockReturn[] crTbl = new LockReturn[] {	// 作成中のテーブル
			LockReturn.Error,		//  [0]作成中
			LockReturn.Wait,		//  [1]削除中
			LockReturn.Wait,		//  [2]追加中
			LockReturn.Error,		//  [3]削除中
			LockReturn.Wait,		//  [4]再設定中
			LockReturn.Error,		//  [5]Action操作中
			LockReturn.Wait,		//  [6]閲覧中
			LockReturn.Error,		//  [7]占有中
			LockReturn.Error,		//  [8]排他なし
        };

        /// <summary>
        /// While another job deletes the resource, only a Create request gets Wait; every other
        /// request gets Error.
        /// </summary>
        private static LockReturn[] dlTbl = new LockReturn[] {	// 削除中のテーブル
			LockReturn.Wait,		//  [0]作成中
			LockReturn.Error,		//  [1]削除中
			LockReturn.Error,		//  [2]追加中
			LockReturn.Error,		//  [3]削除中
			LockReturn.Error,		//  [4]再設定中
			LockReturn.Error,		//  [5]Action操作中
			LockReturn.Error,		//  [6]閲覧中
			LockReturn.Error,		//  [7]占有中
			LockReturn.Error,		//  [8]排他なし
        };

        /// <summary>
        /// A held Add admits Add, Remove and Read requests at once, makes Update and Action wait,
        /// and rejects the rest; rmTbl below gives the same answers.
        /// </summary>
        private static LockReturn[] adTbl = new LockReturn[] {	// 追加中のテーブル
			LockReturn.Error,		//  [0]作成中
			LockReturn.Error,		//  [1]削除中
			LockReturn.Exec,		//  [2]追加中
			LockReturn.Exec,		//  [3]削除中
			LockReturn.Wait,		//  [4]再設定中
			LockReturn.Wait,		//  [5]Action操作中
			LockReturn.Exec,		//  [6]閲覧中
			LockReturn.Error,		//  [7]占有中
			LockReturn.Error,		//  [8]排他なし
        };

        private static LockReturn[] rmTbl = new LockReturn[] {	// 削除中のテーブル
			LockReturn.Error,		//  [0]作成中
			LockReturn.Error,		//  [1]削除中
			LockReturn.Exec,		//  [2]追加中
			LockReturn.Exec,		//  [3]削除中
			LockReturn.Wait,		//  [4]再設定中
			LockReturn.Wait,		//  [5]Action操作中
			LockReturn.Exec,		//  [6]閲覧中
			LockReturn.Error,		//  [7]占有中
			LockReturn.Error,		//  [8]排他なし
        };

        /// <summary>
        /// Two updates of the same resource by different jobs give Pending rather than Wait;
        /// Create, Occupy and column-8 requests are rejected, and the others wait.
        /// </summary>
        private static LockReturn[] upTbl = new LockReturn[] {	// 再設定中のテーブル
			LockReturn.Error,		//  [0]作成中
			LockReturn.Wait,		//  [1]削除中
			LockReturn.Wait,		//  [2]追加中
			LockReturn.Wait,		//  [3]削除中
			LockReturn.Pending,	//  [4]再設定中
			LockReturn.Wait,		//  [5]Action操作中
			LockReturn.Wait,		//  [6]閲覧中
			LockReturn.Error,		//  [7]占有中
			LockReturn.Error,		//  [8]排他なし
        };

        /// <summary>
        /// During another job's status operation only Read proceeds; Create, Delete, Occupy and
        /// column 8 are rejected, and the rest wait.
        /// </summary>
        private static LockReturn[] acTbl = new LockReturn[] {	// Action操作中のテーブル
			LockReturn.Error,		//  [0]作成中
			LockReturn.Error,		//  [1]削除中
			LockReturn.Wait,		//  [2]追加中
			LockReturn.Wait,		//  [3]削除中
			LockReturn.Wait,		//  [4]再設定中
			LockReturn.Wait,		//  [5]Action操作中
			LockReturn.Exec,		//  [6]閲覧中
			LockReturn.Error,		//  [7]占有中
			LockReturn.Error,		//  [8]排他なし
        };

        /// <summary>
        /// Readers share the resource with Add, Action and other Read requests, make Delete, Remove
        /// and Update wait, and reject Create, Occupy and column 8.
        /// </summary>
        private static LockReturn[] rdTbl = new LockReturn[] {	// 閲覧中のテーブル
			LockReturn.Error,		//  [0]作成中
			LockReturn.Wait,		//  [1]削除中
			LockReturn.Exec,		//  [2]追加中
			LockReturn.Wait,		//  [3]削除中
			LockReturn.Wait,		//  [4]再設定中
			LockReturn.Exec,		//  [5]Action操作中
			LockReturn.Exec,		//  [6]閲覧中
			LockReturn.Error,		//  [7]占有中
			LockReturn.Error,		//  [8]排他なし
        };

        /// <summary>
        /// A held state of Nothing blocks no request.
        /// </summary>
        private static LockReturn[] noTbl = new LockReturn[] {	// 排他なしのテーブル
			LockReturn.Exec,		//  [0]作成中
			LockReturn.Exec,		//  [1]削除中
			LockReturn.Exec,		//  [2]追加中
			LockReturn.Exec,		//  [3]削除中
			LockReturn.Exec,		//  [4]再設定中
			LockReturn.Exec,		//  [5]Action操作中
			LockReturn.Exec,		//  [6]閲覧中
			LockReturn.Exec,		//  [7]占有中
			LockReturn.Exec,		//  [8]排他なし
        };

        /// <summary>
        /// Gives the same answers as upTbl, and ocTbl below repeats them: Pending for an Update
        /// request, Error for Create, Occupy and column 8, and Wait otherwise.
        /// </summary>
        private static LockReturn[] esTbl = new LockReturn[] {	// 設定中のテーブル
			LockReturn.Error,		//  [0]作成中
			LockReturn.Wait,		//  [1]削除中
			LockReturn.Wait,		//  [2]追加中
			LockReturn.Wait,		//  [3]削除中
			LockReturn.Pending,	//  [4]再設定中
			LockReturn.Wait,		//  [5]Action操作中
			LockReturn.Wait,		//  [6]閲覧中
			LockReturn.Error,		//  [7]占有中
			LockReturn.Error		//  [8]排他なし
        };

        private static LockReturn[] ocTbl = new LockReturn[] {	// 占有中のテーブル
			LockReturn.Error,		//  [0]作成中
			LockReturn.Wait,		//  [1]削除中
			LockReturn.Wait,		//  [2]追加中
			LockReturn.Wait,		//  [3]削除中
			LockReturn.Pending,	//  [4]再設定中
			LockReturn.Wait,		//  [5]Action操作中
			LockReturn.Wait,		//  [6]閲覧中
			LockReturn.Error,		//  [7]占有中
			LockReturn.Error		//  [8]排他なし
        };

        /// <summary>AS排他管理テーブル</summary>
        public class AsLockData
        {
            /// <summary>Guid</summary>
            public Guid Identify;
            /// <summary>JobID</summary>
            public string JobId;
            /// <summary>AS(再設定/新規生成の区別）</summary>
            public int Stage;
            /// <summary>ロック方法</summary>
            public string Action;
            /// <summary>参照カウンタ</summary>
            public int Counter;
        }

        /// <summary>
        /// Holds the text of the last argument or add error that Lock logged.
        /// </summary>
        private string status_description = "";
        /// <summary>
        /// Private so that the static asLockInstance stays the only instance; callers reach it
        /// through GetInstance.
        /// </summary>
        private ASLockManager() { }

        public static ASLockManager GetInstance()
        {
            return asLockInstance;
        }

        /// <summary>リソース排他制御管理</summary>
        /// <param name="jobId">JobID</param>
        /// <param name="stage">ステージ</param>
        /// <param name="action">状態</param>
        /// <param name="identify">ロック対象リソースGuid</param>
        /// <returns>LockReturn</returns>
        public LockReturn Lock(string jobId, int stage, LockAction action, Guid identify)
        {
            // 引数チェック
            if (identify == Guid.Empty)
            {
                // An empty Guid is an error here, whereas LockCheck and CanLock treat an empty
                // Guid as free.
                lock (status_description) { status_description = string.Format(Resource.LockError_EmptyGuid); }
                PartsLog.Logger( jobId, DLevel.ERROR, status_description );
                return LockReturn.Error;
            }
            // Only stages 1 and 2 are accepted, and Unlock applies the same rule, so a recorded
            // entry always carries one of these two values.
            if(stage != 1 && stage != 2)
            {
                lock (status_description) { status_description = string.Format(Resource.LockError_NotSupportStage, stage.ToString()); }
                PartsLog.Logger( jobId, DLevel.ERROR, status_description );
                return LockReturn.Error;
            }

            LockReturn ret = LockReturn.Exec;
            // Every read and write of lockTable happens under this monitor, so the check-then-add
            // below cannot interleave with another thread's Lock, Unlock or Clean.
            lock (asLockInstance)
            {
                // 指定されたリソースIDがロック台帳に無い場合は新規作成してロック確保
                if (!lockTable.ContainsKey(identify))
                {
                    // The first lock on a resource is granted without consulting the tables, and
                    // its entry starts with counter 1.
                    try
                    {
                        LockAttribute obj = new LockAttribute();
                        obj.action = action;
                        obj.jobid = jobId;
                        obj.stage = stage;
                        obj.counter = 1;
                        ArrayList tbl = new ArrayList();	// 未ロック
                        tbl.Add(obj);
                        lockTable.Add(identify, tbl);
                        PartsLog.Logger( jobId, DLevel.TRACE, "Add AsLock table.(Guid:{0}/JobId:{1}/stage:{2}/action:{3})",
                                         identify.ToString(), jobId, stage, action.ToString() );
                    }
                    catch
                    {
                        // Hashtable.Add throws on a duplicate key, which the ContainsKey test
                        // under the monitor rules out; any exception here becomes Error.
                        status_description = string.Format(Resource.LockError_AddGuidError, identify.ToString());
                        PartsLog.Logger( jobId, DLevel.ERROR, status_description );
                        ret = LockReturn.Error;
                    }
                    return ret;
                }

                // 指定されたリソースIDがロック台帳にある場合
                ArrayList table = (ArrayList)lockTable[identify];
                // Entries are examined in insertion order and the first refusal returns at once,
                // so another job's conflicting entry stops the request even when this job's own
                // matching entry comes later in the list.
                foreach (LockAttribute obj in table)
                {
                    // 同じジョブで使用中
                    if (obj.jobid == jobId)
                    {
                        // An entry of the same job with a different stage or action is neither
                        // counted nor checked against the tables; if nothing else refuses, a
                        // second entry for this job is appended. Example: job A holds Read at
                        // stage 1 and asks for Update at stage 1, and ends up with two entries.
                        if (obj.stage != stage || obj.action != action)
                        {
                            continue;
                        }

                        // Each repeated Lock with the same job, stage and action raises the
                        // counter, and Unlock must be called once per Lock before the entry goes
                        // away.
                        obj.counter++;
                        PartsLog.Logger( jobId, DLevel.TRACE, "Increment AsLock list.(Count:{0}/JobID:{1}/Stage:{2}/Action:{3}/GUID:{4})",
                                         obj.counter, obj.jobid, obj.stage.ToString(), obj.action.ToString(), identify.ToString());
                        ret = LockReturn.Exec;
                        return ret;
                    }

                    // 他のジョブの有無を見た上でidのLockActionを判定
                    // LockState:今回操作を求められているリソースの動き
                    // LockReturn:他のジョブが使用中のリソースの動き
                    if ((ret = IsLock(action, obj.action == LockAction.Establish ? LockState.Establish : (LockState)obj.action)) != LockReturn.Exec)
                    {
                        // The refusal (Error, Wait or Pending) is returned without recording
                        // anything, so a later attempt has to call Lock again.
                        return ret;
                    }

                    // Logged once for each entry of another job that admits the request.
                    PartsLog.Logger( jobId, DLevel.TRACE, "Lock complete.(Locked JobId:{0}, stage:{1}, action:{2}/ New Lock JobId:{3}, stage:{4}, action:{5})",
                                     obj.jobid, obj.stage, obj.action.ToString(), jobId, stage, action.ToString());

                }	// End of foreach (AsLock obj in table)

                // id用の項目をロック台帳に追加
                LockAttribute objLock = new LockAttribute();
                // Reached only when every other job's entry returned Exec and no entry matched
                // this job, stage and action exactly.
                objLock.action = action;
                objLock.jobid = jobId;
                objLock.stage = stage;
                objLock.counter = 1;
                table.Add(objLock);

                PartsLog.Logger( jobId, DLevel.TRACE, "Add AsLock list.(id:{0}, stage:{1}, action:{2})", jobId, stage, action.ToString() );
                ret = LockReturn.Exec;

            }	// End of lock (asLockInstance)
            return ret;
        }

        /// <summary>リソース排他制御解除</summary>
        /// <param name="jobId">RIA側で自律的に決定されたジョブ識別子</param>
        /// <param name="stage">ステージ</param>
        /// <param name="action">ロックされていた際に指定した排他種別</param>
        /// <param name="identify">対象リソースの識別子</param>
        /// <returns>true:解除成功/false:解除失敗</returns>
        public bool Unlock(string jobId, int stage, LockAction action, Guid identify)
        {
            // 各ActionにGUIDがない場合はロック必須でなくなる(常にexec)為、処理無し
            if (identify == Guid.Empty)
            {
                // An empty Guid returns false without logging; Lock refuses such a Guid, so no
                // entry can exist for it.
                return false;
            }
            // 引数チェック
            if(stage != 1 && stage != 2)
            {
                PartsLog.Logger( jobId, DLevel.ERROR, "Failed to unlock(JobID:{0}/Stage:{1}/Action:{2}/GUID:{3})",
                                 jobId, stage.ToString(), action.ToString(), identify.ToString() );
                return false;
            }

            lock (asLockInstance)
            {
                // 指定されたリソースIDがロック台帳に無い場合
                if (!lockTable.ContainsKey(identify))
                {
                    PartsLog.Logger( jobId, DLevel.ERROR, "Failed to unlock(JobID:{0}/Stage:{1}/Action:{2}/GUID:{3})",
                                     jobId, stage.ToString(), action.ToString(), identify.ToString() );
                    return false;
                }

                try
                {
                    // 指定されたリソースIDのロック台帳で一致しているJobIDのデータを検索
                    ArrayList table = (ArrayList)lockTable[identify];
                    foreach (LockAttribute obj in table)
                    {
                        // All three values must match, so the stage and the action (or an alias of
                        // it) must be the ones given to Lock.
                        if (obj.jobid == jobId && obj.stage == stage && obj.action == action)
                        {
                            obj.counter--;
                            PartsLog.Logger( jobId, DLevel.TRACE, "Decrement AsLock list(Count:{0}/JobID:{1}/Stage:{2}/Action:{3}/GUID:{4})",
                                             obj.counter, obj.jobid, obj.stage.ToString(), obj.action.ToString(), identify.ToString());

                            // At zero the entry is removed, and the return just below leaves the
                            // loop; continuing a foreach over an ArrayList after Remove would
                            // throw InvalidOperationException.
                            if (obj.counter == 0)
                            {
                                // リソースIDが参照しているAS領域が無くなるので、ロック台帳から削除
                                table.Remove(obj);
                                PartsLog.Logger( jobId, DLevel.TRACE, "Remove AsLock list.(JobID:{0}/Stage:{1}/Action:{2}/GUID:{3})",
                                                 obj.jobid, obj.stage.ToString(), obj.action.ToString(), identify.ToString());

                                // An empty list is dropped together with its Guid, so LockCheck
                                // and CanLock then find the resource absent and allow it.
                                if (table.Count == 0)
                                {
                                    //リソースIDをロック台帳から削除
                                    lockTable.Remove(identify);
                                    PartsLog.Logger( jobId, DLevel.TRACE, "Remove AsLock Table.(JobID:{0}/Stage:{1}/Action:{2}/GUID:{3})",
                                                     obj.jobid, obj.stage.ToString(), obj.action.ToString(), identify.ToString());
                                }
                            }

                            return true;
                        }
                    }
                }
                catch
                {
                    PartsLog.Logger( jobId, DLevel.ERROR, "Failed to unlock(JobID:{0}/Stage:{1}/Action:{2}/GUID:{3})",
                                     jobId, stage.ToString(), action.ToString(), identify.ToString() );
                    return false;
                }
            }
            // Reached when the Guid is present but no entry matches the job, stage and action, for
            // example after Clean(jobId) has already removed this job's entry while other jobs'
            // entries remain.
            PartsLog.Logger( jobId, DLevel.ERROR, "Unlock failed.(JobID:{0}/Stage:{1}/Action:{2}/GUID:{3})",
                             jobId, stage.ToString(), action.ToString(), identify.ToString() );
            return false;
        }

        /// <summary>LockState vs LockAction</summary>
        /// <param name="action">ロックの動き</param>
        /// <param name="state">他のジョブが使用中のリソースの動き</param>
        /// <returns>ロックの可否</returns>
        internal static LockReturn IsLock(LockAction action, LockState state)
        {
            // Error is the answer for any state the switch does not list.
            LockReturn ret = LockReturn.Error;
            // Nothing (99) would overrun the nine-entry tables, so it reads column 8, and every
            // other action uses its own value. An undefined numeric action throws
            // IndexOutOfRangeException, which CanLock turns into false and Lock passes on to its
            // caller.
            int index = (action == LockAction.Nothing) ? (int)LockState.Nothing : (int)action;

            // The held action reaches here converted from LockAction, Establish by name and the
            // rest by numeric value. The order of the two enums therefore has to stay aligned with
            // the table indexes.
            switch (state)
            {
                case LockState.Create:		// id用の項目が作成中だった時
                        ret = crTbl[index]; break;
                case LockState.Delete:		// id用の項目が削除中だった時
                        ret = dlTbl[index]; break;
                case LockState.Add:			// id用の項目に追加中だった時
                        ret = adTbl[index]; break;
                case LockState.Remove:		// id用の項目から削除中だった時
                        ret = rmTbl[index]; break;
                case LockState.Update:		// id用の項目が再設定中だった時
                        ret = upTbl[index]; break;
                case LockState.Action:		// id用の項目へStatus関連の処理中だった時
                        ret = acTbl[index]; break;
                case LockState.Read:		// id用の項目が閲覧中だった時
                        ret = rdTbl[index]; break;
                case LockState.Occupy:		// id用の項目を占有中だった時
                        ret = ocTbl[index]; break;
                case LockState.Nothing:		// 排他なしだった時
                        ret = noTbl[index]; break;
                // A held Establish arrives here only because callers convert it by name; a plain
                // cast would have sent it to LockState.Nothing and noTbl.
                case LockState.Establish:	// id用の項目を設定中だった時
                        ret = esTbl[index]; break;
            }
            return ret;
        }

        /// <summary>
        /// Logs every entry still held by any job, then discards them all at once.
        /// </summary>
        public void Clean()
        {
            lock (asLockInstance)
            {
                if (lockTable.Count == 0)
                {
                    PartsLog.Logger(DLevel.TRACE, "There is no resource that has not been unlocking.");
                    return;
                }
                foreach (Guid key in lockTable.Keys)
                {
                    ArrayList table = (ArrayList)lockTable[key];
                    // Empty lists left behind by Clean(jobId) are only logged.
                    if (table.Count == 0)
                    {
                        PartsLog.Logger(DLevel.TRACE, "There is no resource that has been reserved.({0})", key.ToString());
                        continue;
                    }
                    foreach (LockAttribute obj in table)
                    {
                        PartsLog.Logger(DLevel.TRACE, "Unrelease resource(JobId:{0}/Stage:{1}/Action:{2}/Counter:{3}/Guid:{4})",
                            obj.jobid, obj.stage, obj.action.ToString(), obj.counter, key.ToString());
                    }
                }
                // Replacing the Hashtable, rather than removing keys, avoids changing the
                // collection while its Keys are being enumerated; lists already returned by
                // GetAsLockTable are unaffected, because they hold separate AsLockData objects.
                lockTable = new Hashtable();
            }
        }

        /// <summary>ロックテーブルの不要情報を削除する</summary>
        /// <param name="jobId">ジョブID</param>
        public void Clean(string jobId)
        {
            PartsLog.Logger(jobId, DLevel.INFO, "Execute Clean AS lock method.(JobId:{0})", jobId);
            lock (asLockInstance)
            {
                // ロックテーブルにあるか確認
                if (lockTable.Count == 0)
                {
                    PartsLog.Logger(DLevel.TRACE, "There is no resource that has not been unlocking.");
                    return;
                }

                // 一致するロックリソース情報の削除
                {
                    // ロックテーブルの削除
                    List<Guid> deleteTables = new List<Guid>();

                    // 検索
                    foreach (Guid key in lockTable.Keys)
                    {
                        // ロックリスト取得
                        ArrayList table = (ArrayList)lockTable[key];
                        // A list can be empty here because the branch below removes all of a job's
                        // entries from a list of two or more without removing its Guid.
                        if (table.Count == 0)
                        {
                            PartsLog.Logger(DLevel.TRACE, "There is no resource that has been reserved.({0})", key.ToString());
                            continue;
                        }

                        // ロックリスト削除となるデータを格納
                        List<LockAttribute> deleteList = new List<LockAttribute>();
                        foreach (LockAttribute obj in table)
                        {
                            // Entries are removed whatever their counter, so all of a job's
                            // repeated Locks are released at once.
                            if (obj.jobid == jobId)
                            {
                                // ロックテーブル削除
                                if (table.Count == 1)
                                {
                                    // A list holding only this job's entry is dropped together
                                    // with its Guid. The removal waits until enumeration of
                                    // lockTable.Keys ends, because changing a Hashtable during
                                    // enumeration throws.
                                    deleteTables.Add(key);
                                }
                                // ロックリスト削除
                                else
                                {
                                    // ロックリスト削除対象リストに追加
                                    deleteList.Add(obj);
                                }
                            }
                        }

                        // ロックリストの削除
                        for (int i = 0; i < deleteList.Count; i++)
                        {
                            // Removing after the inner loop keeps the ArrayList unchanged while it
                            // is enumerated. Example: a list with entries A, B, A loses both A
                            // entries for job A and keeps B.
                            table.Remove(deleteList[i]);
                            PartsLog.Logger(jobId, DLevel.INFO, "Removed AS lock data.[{0}/{1}](JobId:{2}/Guid:{3}/Stage:{4}/Action:{5}/LastTableCount:{6})",
                                i + 1, deleteList.Count, deleteList[i].jobid, key.ToString(), deleteList[i].stage, deleteList[i].action, table.Count);
                        }
                    }

                    // ロックテーブル削除
                    for (int i = 0; i < deleteTables.Count; i++)
                    {
                        lockTable.Remove(deleteTables[i]);
                        PartsLog.Logger(jobId, DLevel.INFO, "Removed AS lock table.[{0}/{1}](Guid:{2})",
                            i + 1, deleteTables.Count, deleteTables[i].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Clears this job's locks in the database through LockAgent first, then its entries in the
        /// in-memory table through Clean(jobId).
        /// </summary>
        public void CleanLockResource(string jobId)
        {
            PartsLog.Logger(jobId, DLevel.INFO, "CleanLockResource.(JobId:{0})", jobId);
            LockAgent agent = new LockAgent();

            // 1.ロックリソースをDBからクリーンアップ
            agent.CleanLockDataBase(jobId);

            // 2.ロックテーブルをクリーンアップ
            Clean(jobId);
        }

        /// <summary>
        /// Clears the locks of every job in three steps: the database through LockAgent, the
        /// Reservation entries under ASWM, and finally the whole in-memory table through Clean().
        /// </summary>
        public void CleanLockResourceAll(string jobId)
        {
            LockAgent agent = new LockAgent();

            // 1.ロックリソースをDBからクリーンアップ
            agent.CleanLockResourceAll(jobId);

            // ロックテーブルをクリーンアップ
            PartsLog.Logger(jobId, DLevel.INFO, "CleanLockResourceAll...");
            // The using block disposes the Reservation as soon as DeleteAll returns.
            using (Reservation manager = new Reservation(MappedFileMode.Client))
            {
                manager.DeleteAll(ASLockManager.ASWM);
            }
            Clean();
        }

        /// <summary>リソースがロックされているかを確認
        /// Actionの冒頭で呼び出す</summary>
        /// <param name="jobId">Job ID</param>
        /// <param name="identify">ロック対象リソースIdentify</param>
        /// <returns></returns>
        public LockReturn LockCheck(string jobId, Guid identify)
        {
            // The holder's job id and action filled in by the full overload are discarded.
            String lockId = null;
            LockAction lockAction;
            return LockCheck(jobId, identify, out lockId, out lockAction);
        }

        /// <summary>リソースがロックされているかを確認
        /// Actionの冒頭で呼び出す</summary>
        /// <param name="jobId">Job ID</param>
        /// <param name="identify">ロック対象リソースIdentify</param>
        /// <returns>ロック状態</returns>
        public LockReturn LockCheck(string jobId, Guid identify, out string lockId, out LockAction lockKind)
        {
            // The out values are set first, so every return that finds no other job leaves an
            // empty job id and Nothing.
            lockId = "";
            lockKind = LockAction.Nothing;
            // "ゼロIdentify"はロックオブジェクトが指定されていない
            if (identify == Guid.Empty)
            {
                // Unlike Lock, this method treats an empty Guid as unlocked.
                return LockReturn.Exec;
            }

            try
            {
                //
                // ロック台帳内の排他情報を参照
                //
                lock (asLockInstance)
                {
                    // 指定されたリソースIdがロック台帳に無い場合はロック可能
                    if (!lockTable.ContainsKey(identify))
                    {
                        return LockReturn.Exec;
                    }

                    // 指定されたリソースIdがロック台帳にある場合
                    ArrayList table = (ArrayList)lockTable[identify];

                    // ジョブIDが違う台帳情報が見つからなければロック可
                    foreach (LockAttribute obj in table)
                    {
                        // 他のジョブがロックしている場合
                        if (obj.jobid != jobId)
                        {
                            // Any entry of another job refuses, whatever its action, because the
                            // tables are not consulted. So a resource another job only reads still
                            // gives Error here, although CanLock would allow a Read request; the
                            // first such entry's job id and action are reported.
                            PartsLog.Logger(jobId, DLevel.DEBUG, "This resource have been already locking.(RequestJobId:{0}/ LockJobId:{1}/ResourceId:{2}/Stage:{3}/Count:{4})",
                                jobId, obj.jobid, identify.ToString(), obj.stage, obj.counter);

                            lockId = obj.jobid;
                            lockKind = obj.action;
                            return LockReturn.Error;
                        }
                    }
                }
            }
            catch
            {
                PartsLog.Logger(jobId, DLevel.ERROR, "Could not check lock because parameter was not correct.(JobId:{0}/ ResourceId:{1})",
                    jobId, identify.ToString());
                return LockReturn.Error;
            }

            return LockReturn.Exec;
        }

        /// <summary>他のジョブのロック状態から、リソースをロックできるか確認する
        ///</summary>
        /// <param name="jobId">ジョブID</param>
        /// <param name="identify">ロック対象リソース</param>
        /// <param name="lockAction">ロック目的(guidに対する操作)</param>
        /// <returns>true:ロック可/false:ロック不可</returns>
        public bool CanLock(string jobId, Guid identify, LockAction lockAction)
        {
            //
            // ロック台帳内の排他情報を参照
            //
            // GUIDが指定されていない場合はロック可
            if (identify == Guid.Empty)
            {
                return true;
            }

            try
            {
                lock (asLockInstance)
                {
                    // ロックテーブルを検索
                    if (!lockTable.ContainsKey(identify))
                    {
                        return true;
                    }

                    // リソースをロックしてるのが自分のジョブIDじゃ無いことを確認
                    ArrayList table = (ArrayList)lockTable[identify];
                    // Unlike Lock, this method skips all of this job's own entries whatever their
                    // stage or action. Every other job's entry must give Exec, and Wait, Pending
                    // and Error all become false.
                    foreach (LockAttribute obj in table)
                    {
                        if (obj.jobid != jobId)
                        {
                            LockReturn ret;
                            // LockState(今回操作を求められているリソースの動き)
                            // LockReturn(他のジョブが使用中のリソースの動き)
                            ret = IsLock(lockAction, obj.action == LockAction.Establish ? LockState.Establish : (LockState)obj.action);

                            if (ret != LockReturn.Exec)
                            {
                                PartsLog.Logger(jobId, DLevel.DEBUG, "cannot lock (resource:{0},request:{1}/{2},locked:{3}/{4} -> {5})",
                                                identify, jobId, lockAction, obj.jobid, obj.action, ret);
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PartsLog.Logger(jobId, DLevel.ERROR, "lock check error (job:{0},resource:{1}) -> {2}",
                    jobId, identify, ex.ToString());
                // Exceptions, such as an out-of-range action in IsLock, give false rather than
                // propagating.
                return false;
            }
            return true;
        }

        /// <summary>ローカルのロックテーブルを返す</summary>
        /// <param name="jobId">ジョブID</param>
        /// <param name="writeLocalLog">ローカルにログを出力するかどうか</param>
        /// <returns>ロックテーブル</returns>
        public List<AsLockData> GetAsLockTable(string jobId, bool writeLocalLog)
        {
            // Collects copies of this job's entries across every resource. An empty list means the
            // job holds nothing, and null means an exception occurred.
            List<AsLockData> retLockTable = new List<AsLockData>(); ;
            try
            {
                lock (asLockInstance)
                {
                    if (writeLocalLog)
                    {
                        PartsLog.Logger(jobId, DLevel.INFO, "GetAsLockTable.(JobId:{0})", jobId);
                    }

                    // Set once the header for the current Guid has been logged, so the header is
                    // written once per resource rather than once per entry.
                    bool isReserve = false;

                    foreach (Guid key in lockTable.Keys)
                    {
                        ArrayList table = (ArrayList)lockTable[key];

                        isReserve = false;

                        foreach (LockAttribute obj in table)
                        {
                            if (obj.jobid == jobId)
                            {
                                AsLockData temp = new AsLockData();
                                temp.Identify = key;
                                temp.JobId = obj.jobid;
                                temp.Stage = obj.stage;
                                // The action is stored as the name from ToString, which for an
                                // aliased value is one of the names that share that value.
                                temp.Action = obj.action.ToString();
                                temp.Counter = obj.counter;

                                retLockTable.Add(temp);

                                if (writeLocalLog)
                                {
                                    if (!isReserve)
                                    {
                                        PartsLog.Logger(jobId, DLevel.INFO, "  AsLockTable.(JobId:{0})", jobId);
                                        PartsLog.Logger(jobId, DLevel.INFO, "    Guid:{0}", key.ToString());
                                        isReserve = true;
                                    }
                                    PartsLog.Logger(jobId, DLevel.INFO, "      JobId:{0}/Stage:{1}/Action:{2}/Counter:{3}",
                                                    obj.jobid, obj.stage, obj.action, obj.counter);
                                }
                            }
                        }
                    }

                    return retLockTable;
                }
            }
            catch
            {
                PartsLog.Logger(jobId, DLevel.ERROR, "GetLockTable error.");
                return null;
            }
        }

        /// <summary>ローカルのロックテーブルを返す</summary>
        /// <param name="jobId">ジョブID</param>
        /// <param name="identify">ロック対象リソース識別子</param>
        /// <param name="writeLocalLog">ローカルにログを出力するかどうか</param>
        /// <returns>ロックテーブル</returns>
        public List<AsLockData> GetAsLockTable(string jobId, Guid identify, bool writeLocalLog)
        {
            // Copies the entries of every job for one resource.
            List<AsLockData> retLockTable = new List<AsLockData>();
            try
            {
                lock (asLockInstance)
                {
                    if (writeLocalLog)
                    {
                        PartsLog.Logger(jobId, DLevel.INFO, "GetAsLockTable.(JobId:{0}/Guid:{1})", jobId, identify.ToString());
                    }
                    // Hashtable's indexer returns null for an absent key, so an unknown Guid makes
                    // the foreach throw NullReferenceException and the method return null rather
                    // than an empty list.
                    ArrayList table = (ArrayList)lockTable[identify];

                    bool isReserve = false;

                    foreach (LockAttribute obj in table)
                    {
                        AsLockData temp = new AsLockData();
                        temp.Identify = identify;
                        temp.JobId = obj.jobid;
                        temp.Stage = obj.stage;
                        temp.Action = obj.action.ToString();
                        temp.Counter = obj.counter;

                        retLockTable.Add(temp);

                        if (writeLocalLog)
                        {
                            if (!isReserve)
                            {
                                PartsLog.Logger(jobId, DLevel.INFO, "  AsLockTable.(Guid:{0})", identify.ToString());
                                isReserve = true;
                            }
                            PartsLog.Logger(jobId, DLevel.INFO, "    JobId:{0}/Stage:{1}/Action:{2}/Counter:{3})",
                                            obj.jobid, obj.stage, obj.action, obj.counter);
                        }

                    }

                    return retLockTable;
                }
            }
            catch
            {
                PartsLog.Logger(jobId, DLevel.ERROR, "GetLockTable error.");
                return null;
            }
        }

        /// <summary>データベース上の予約テーブルを返す</summary>
        /// <param name="jobId">ジョブID</param>
        /// <param name="identify">対象リソースの識別子</param>
        /// <returns>予約テーブル</returns>
        public List<string> GetDataBaseReserveTable(string jobId, Guid identify)
        {
            List<String> retLockTable;
            LockAgent agent = new LockAgent();
            // Reads the database side through LockAgent only, without touching the in-memory table
            // or taking the monitor.
            retLockTable = agent.GetReserveTable(jobId, identify, true);

            return retLockTable;
        }
    }

    /// <summary>(AS内部)ロックテーブル情報クラス</summary>
    internal class LockAttribute
    {
        /// <summary>ロックする事象</summary>
        internal ASLockManager.LockAction action;
        /// <summary>ジョブID</summary>
        internal string jobid;
        /// <summary>AS(再設定/新規生成)</summary>
        internal int stage;
        /// <summary>参照カウンタ</summary>
        internal int counter;
    }
}
