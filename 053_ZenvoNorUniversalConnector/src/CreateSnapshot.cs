/*
 * Builds one snapshot-creation job order per requested virtual machine. Machines are dropped first
 * if they fail the role check or already hold too many snapshots. The constructor records the
 * machine ids, the snapshot and an options map, and ValidateParameter then picks sync or async
 * mode. GetActionOrder filters the machines inside a configuration transaction and turns the
 * survivors into ordered actions, and GetResult turns the finished job into its id. The property
 * overrides ask the base class for a role check on the given machine ids, and GetActionOrder reads
 * the outcome through VerifiedTargetResourceIdList.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using GeneralParameter = ZenvoNor.Model.GeneralParameter;
using UserAccount = ZenvoNor.Model.UserAccount;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
    internal class CreateSnapshot : JobOperation<string>
    {
        protected override string Name
        {
            get { return apiName; }
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; } 
        }

        protected override List<Guid> TargetResourceIdList
        {
            // A fresh list is built from the array on each read, so changes to the returned list
            // do not reach machineIds.
            get { return new List<Guid>(this.machineIds); }
        }

        protected override ElementType TargetResourceType
        {
            get { return ElementType.Machine; }
        }

        protected override bool ThrowExceptionNoAuthority
        {
            get { return false; }
        }

        private const string snapshotKey = "snapshot";
        private const string machineInfo = "MachineInfo";
        private const string maxOfSnapshotKey = "MaxOfSnapshot";
        private string apiName = "";
        private Snapshot targetSnapshot = null;
        private Guid[] machineIds = null;
        private Dictionary<string, int> information = null;
        /// <summary>
        /// The default cap is 3 snapshots per machine. It is replaced only for role-assigned users,
        /// and only when the MaxOfSnapshot parameter parses as an integer.
        /// </summary>
        private int maxOfSnapshot = 3;

        public CreateSnapshot(Guid[] machineIds, Snapshot snapshot, Dictionary<string, int> info)
        {
			// The machine ids and the snapshot go into ParameterList as well as into fields, but
			// GetActionOrder works only from the fields.
			this.ParameterList[CreateSnapshot.machineInfo] = machineIds;
			this.ParameterList[CreateSnapshot.snapshotKey] = snapshot;
            this.targetSnapshot = snapshot;
            this.machineIds = machineIds;
            this.information = info;
            this.apiName = Utility.GetMethodName(2);
        }

        protected override void ValidateParameter()
        {
            base.ValidateParameter();
            if (information == null)
            {
                // A null options map is replaced with an empty one so the key lookup below cannot
                // fail.
                information = new Dictionary<string, int>();
            }

            // A Sync value above zero turns sync mode on, and zero or less turns it off; for
            // example, {"Sync": 0} forces async even for one machine. Without the key, a request
            // for exactly one machine runs synchronously, and any other count leaves IsSync as the
            // base class set it.
            if (information.ContainsKey("Sync"))
            {
                this.IsSync = information["Sync"] <= 0 ? false : true;
            }
            else
            {
               if( machineIds.Length == 1)
               {
                   this.IsSync = true;
               }
            }

            SnapshotUtility.IsSnapshotString( this.targetSnapshot.Name );
        }

        protected override ActionOrder[] GetActionOrder()
        {
            // 対象マシン
            List<Machine> targets = new List<Machine>();

            Logger.DebugLogging(DLevel.DEBUG, "Snapshot Name : " + targetSnapshot.Name );

            //ロールチェックで除外されるマシン
            List<string> rejectedMachins = new List<string>();

            //MaxOfSnapshotチェックで除外されるマシン
            List<string> rejectedMachinesByMaxSnapshot = new List<string>();

            //ユーザ情報取得
            UserAccount user = UserManagement.GetLogOnUser();
            // Only role-assigned users get the snapshot-count cap. For other users, both the
            // parameter read and the per-machine snapshot listing are skipped.
            bool isRoleAssignedUser = UserManagement.IsRoleAssignedUser(user.Authority);  //管理ユーザ?

            using ( Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                if (isRoleAssignedUser == true)  //管理ユーザならmaxOfSnapshotを取得
                {
                    int maxOfSonapshotValue = 0;
                    //MaxOfSnapshot取得
                    ZenvoNor.ConfigurationManagement.Dao.GeneralParameter paramDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();
                    GeneralParameter param = paramDao.Read(maxOfSnapshotKey);
                    // A missing parameter or a non-numeric value keeps the default of 3. A parsed
                    // value of 0 or less rejects every machine whose snapshot list can be read.
                    if ((param != null) && (Int32.TryParse(param.Value, out maxOfSonapshotValue) == true))
                    {
                        this.maxOfSnapshot = maxOfSonapshotValue;
                    }
                }

                //指定された全マシン分ループ
                foreach (Machine info in machineDao.Enumerate(this.machineIds))
                {
                    // A null verified list means no role filtering applies. Otherwise, machines
                    // absent from the list are skipped by name and reported later.
                    if (this.VerifiedTargetResourceIdList != null && !this.VerifiedTargetResourceIdList.Contains(info.Identifier))
                    {
                        rejectedMachins.Add(info.Name);
                        continue;
                    }

                    // A single non-VM machine aborts the whole request, even when the other
                    // targets are valid, because the exception leaves both the loop and the
                    // transaction.
                    if ((info.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine)
                    {   //VMコンテナじゃない場合は、エラーにする
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageServerNotVM));
                    }

                    //管理ユーザならMaxOfSnapshotチェック
                    if (isRoleAssignedUser == true)
                    {
                        //maxOfSnapShot取得
                        List<Snapshot> snapList = null;
                        // If listing snapshots throws, snapList stays null and the machine passes
                        // the cap check instead of failing the request.
                        try
                        {
                            snapList = new List<Snapshot>(SnapshotUtility.GetSnapshotList(info));
                        }
                        catch (Exception)
                        {
                            //snapShot取得でエラーが発生した場合は、maxOfSnapshotチェックは行わない
                        }

                        // The cap is reached at equality: with a cap of 3, a machine already
                        // holding 3 snapshots is skipped, while one holding 2 is kept.
                        if ((snapList != null) && (snapList.Count >= this.maxOfSnapshot))
                        {   // maxOfSnapshotチェック結果NG
                            rejectedMachinesByMaxSnapshot.Add(info.Name);
                            continue; //次のマシンをチェックする
                        }
                    }
                    // Survivors keep the enumeration order, which later fixes each order's index.
                    // After the loop, the request fails outright in two cases. The first is when
                    // the cap rejected as many machines as machineIds.Length. The second is when
                    // no target survives at all; for example, with three ids where one is rejected
                    // by role and two by the cap, the message names both groups.
                    targets.Add(info);
                }
            } //Cmdb.Default.GetTransaction()

            //------------------------------------------------------
            //エラー判定
            //------------------------------------------------------
            if ((isRoleAssignedUser == true) && (rejectedMachinesByMaxSnapshot.Count == machineIds.Length))
            {
                //指定したマシンのスナップショット数が[maxOfSnapshot値]以上のため、スナップショットを取得できません。 UserName：{0}  Expect：{1}  MaxOfSnapshot：{2}
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotTakeSnapshotBeyondMaxCount,
                    user.Name, string.Join(",", rejectedMachinesByMaxSnapshot.ToArray()), maxOfSnapshot.ToString()));
            }

            //ロールチェックとMaxOfSnapshotチェックで除外されて、操作対象のマシンが存在しない場合はエラー
            if (targets == null || targets.Count <= 0)
            {
                //指定したマシンのスナップショット数が[maxOfSnapshot値]以上のため、スナップショットを取得できません：{0}" Expect="Cannot take snapshots because exceeded maximum number of the specified machines. ：{0}"
                string msg = string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotTakeSnapshotBeyondMaxCount, user.Name, string.Join(",", rejectedMachinesByMaxSnapshot.ToArray()), maxOfSnapshot.ToString());
                //指定したマシン {0} はロール割り当てられていないため、スナップショットを取得できません。
                throw new ArgumentException(msg + "\n" +
                    string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotActInRole, string.Join(",", rejectedMachins.ToArray())));
            }
            //------------------------------------------------------

            using (new ReserveResource(targets.ToArray()))
            { }

            List<ActionOrder> result = new List<ActionOrder>();
            int index = 0;
            foreach (Machine info in targets)
            {
                // Orders are numbered 0, 1, 2 and so on in target order, and each carries the
                // DoNotCare condition. Each order's description gets the machine and snapshot
                // names appended.
                ActionOrder order = ActionOrder.CreateSnapshotOrder(Guid.Empty, index, info, targetSnapshot);
                order.Condition = PolicyActionCondition.DoNotCare.ToString();
                order.Description += string.Format(CultureInfo.CurrentCulture, " (Machine : {0}, Snapshot : {1})", info.Name, targetSnapshot.Name);
                Logger.DebugLogging(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "ActionOrder.CreateSnapshot: Machine is {0}", info.Name));
                // ActionOrderを格納
                result.Add(order);
                index++;
            }

            //ログ用メッセージを設定する
            if (targets.Count == 1)
            { // Machine指定
                // With a single target the log text names the machine; with several targets only
                // the snapshot name is logged.
                this.logParameter = string.Format(CultureInfo.CurrentCulture, "Machine : {0}, Snapshot : {1}", targets[0].Name, targetSnapshot.Name);
            }
            else
            { // Group指定
                this.logParameter = string.Format(CultureInfo.CurrentCulture, "Snapshot : {0}", targetSnapshot.Name);
            }

            //マシン数だけ処理を実施するので、requestIdは不要

            // ロールチェックで除外されたマシンが存在するならログをだす
            if (rejectedMachins != null && rejectedMachins.Count > 0)
            {
                //指定したマシン {0} はロール割り当てられていないため、スナップショットを取得できません。
                ManagementLog.InformationLog(EventData.ID, EventHistoryLevel.Unknown,
                    string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotActInRole, string.Join(",", rejectedMachins.ToArray())));
            }

            //MaxOfSnapshotチェックで除外されたマシンが存在するならログ出す
            if (isRoleAssignedUser == true && rejectedMachinesByMaxSnapshot != null && rejectedMachinesByMaxSnapshot.Count > 0)
            {
                //" Message="スナップショットが保持できる上限値に達しているため、スナップショットの作成ができず、スキップしました。　Expect="Skip because of reaching ceiling to take snapshot.  MaxOfSnapshot：{0}  targetMachines：{1}"
                ManagementLog.InformationLog(EventData.ID, EventHistoryLevel.Unknown,
                    string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotTakeSnapshotSoSkipped,
                    maxOfSnapshot.ToString(), string.Join(",", rejectedMachinesByMaxSnapshot.ToArray())));
            }

            // The information logs for skipped machines are written only once at least one order
            // exists, because the empty cases threw earlier.
            return result.ToArray();
        }

        protected override string GetResult(Job job)
        {
            // In sync mode, an exception recorded on the first action frame is rethrown to the
            // caller. Otherwise, or when there are no frames or no exception, the job id is
            // returned.
            if (this.IsSync == true && job.GetActionFrame().Length > 0)
            {
                Exception happendException = job.GetActionFrame()[0].HappenedException;
                if (happendException != null)
                {
                    throw happendException;
                }
            }
            return job.JobId;
        }
    }
}
