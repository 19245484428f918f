/*
 * Deletes selected accounts of a machine, building on MachineAccountControlBase. Lock must run
 * before Invoke: it write-locks each id from the "MachineAccountIds" parameter, takes the locks
 * through base.Lock, and only then reads the accounts into targetAccounts in a short transaction.
 * Invoke opens a new transaction, deletes each target account, registers success logs, and
 * commits. Progress moves to 50 after the first cancel check and to 100 at the end, and
 * cancellation is checked before each phase up to the commit.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZenvoNor;
    using static ZenvoNor.ActionSequence.ASLockManager;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using Resource = ZenvoNor.ActionSequence.Resource;

    #region DeleteMachineAccount

    /// <summary>
    /// 指定されたアカウントを削除します
    /// </summary>
    [Accessible]
    public class DeleteMachineAccount : MachineAccountControlBase
    {
        /// <summary>
        /// VMのアカウントID
        /// </summary>
        public const string MACHINEACCOUNTIDS = "MachineAccountIds";
        
        /// <summary>
        /// 削除対象のアカウント情報
        /// </summary>
        private MachineAccount[] targetAccounts;

        /// <summary>
        /// パートパラメータとして設定された、削除対象アカウントIDリスト
        /// </summary>
        private List<Guid> ParamOfMachineAccountIds
        {
            get
            {
                // A missing or null parameter yields an empty list, so Lock locks nothing and
                // Invoke finds no target accounts.
                if (!PartsParams.ContainsKey(MACHINEACCOUNTIDS) || PartsParams[MACHINEACCOUNTIDS] == null)
                {
                    return new List<Guid>();
                }

                // A new list is built from the stored Guid array on every access.
                return new List<Guid>(PartsParams[MACHINEACCOUNTIDS] as Guid[]);
            }
        }

        /// <summary>
        /// ログ用文字列のための用途を取得する
        /// </summary>
        protected override string LogOfPurpose
        {
            get
            {
                return Resource.DeleteMachineAccount_delete;
            }
        }

        /// <summary>
        /// ログ出力用の、削除対象アカウントの種別一覧文字列
        /// </summary>
        protected string LogOfDeleteAccountType
        {
            get
            {
                // Joins the type text of each target account with ", "; it is used in the start
                // log, so targetAccounts must already have been filled by Lock.
                return string.Join(", ", this.targetAccounts.Select(a => LogOfAccountType(a)));
            }
        }

        /// <summary>
        /// Initializes a new instance of the DeleteMachineAccount class.
        /// </summary>
        public DeleteMachineAccount()
            : base()
        {
            this.PartsDescription = Resource.DeleteMachineAccount_delete;
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINEACCOUNTIDS, typeof(Guid[])));
            this.PartsParamsDescription.Add(MACHINEACCOUNTIDS, new PartBase.ParamsDescription(Resource.DeleteMachineAccount_PartsDescriptionOfAccountIds));

            this.EventStart = 3120;
            this.EventEnd = 3121;
            this.EventCancel = 3122;
            this.EventError = 3123;
        }

        /// <summary>
        /// 削除対象を先に取得してロックを確保しておく
        /// </summary>
        public override void Lock()
        {
            foreach (Guid accountId in ParamOfMachineAccountIds)
            {
                LockTarget.AddLockTargetId(accountId, LockAction.Write, true);
            }

            // ここで排他制御
            base.Lock();

            // The accounts are read only after base.Lock, so the records are read while this part
            // holds their locks.
            using (Session = Cmdb.Default.GetTransaction())
            {
                AccountDao = Session.GetDao<ConfigurationManagement.Dao.MachineAccount>();
                OutputDebugLogForStart("Specify target Account to delete.");

                // Each id is read separately, and the array keeps the order of the parameter ids.
                this.targetAccounts = ParamOfMachineAccountIds.Select(
                    i => AccountDao.Read(i)
                ).ToArray();

                OutputDebugLogForEnd();
            }
        }

        /// <summary>
        /// メインロジック
        /// </summary>
        public override void Invoke()
        {
            OutputDebugLogForStart("{0}.{1}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

            using (Session = Cmdb.Default.GetTransaction())
            {
                // The first phase runs up to 50: once the cancel check passes, Progress is set to
                // 50 and the ceiling rises to 100 for the delete phase.
                MaxProgress = 50;
                OutputUsualLog(Resource.MachineAccountControl_Start, ZenvoNor.EventHistoryLevel.Standard, LogOfPurpose.ToLower(), LogOfDeleteAccountType);

                AccountDao = Session.GetDao<ConfigurationManagement.Dao.MachineAccount>();

                if (IsCanceled)
                {
                    ThrowCancelException();
                }
                
                Progress = MaxProgress;
                MaxProgress = 100;
                
                if (this.targetAccounts.Length > 0)
                {
                    OutputDebugLogForStart("Read DB Account.");
                    // All accounts of the machine are read so that their count can be compared
                    // with the number being deleted.
                    MachineAccount[] dbAccounts = AccountDao.Enumerate(ParamOfMachine.ElementId).ToArray();
                    OutputDebugLogForEnd();

                    if (IsCanceled)
                    {
                        ThrowCancelException();
                    }
                    
                    OutputDebugLogForStart("Delete Account.");
                    foreach (MachineAccount account in this.targetAccounts)
                    {
                        AccountDao.Delete(account);
                        RegistUsualLogAfterDbCommit(Resource.MachineAccountControl_Success, ZenvoNor.EventHistoryLevel.Standard, LogOfPurpose, LogOfAccountType(account));
                    }

                    // Equal counts, for example 3 stored and 3 targeted, are taken to mean the
                    // machine loses all its accounts, which adds one more log entry.
                    if (dbAccounts.Length == this.targetAccounts.Length)
                    {
                        RegistUsualLogAfterDbCommit(Resource.DeleteMachineAccount_DeleteAllAccount, ZenvoNor.EventHistoryLevel.Standard, LogOfMachine);
                    }

                    OutputDebugLogForEnd();

                    // ここからDBレコード確定不可フェーズ
                    if (IsCanceled)
                    {
                        // This is the last cancel check before the commit; the deletions above are
                        // applied only if Session.Commit is reached.
                        ThrowCancelException();
                    }
                    Session.Commit();
                    // Called only after Session.Commit returns, so a failed commit skips it.
                    OutputUsualLogAfterDbCommit();
                }
                else
                {
                    // With no target accounts, nothing is deleted or committed and only this
                    // message is logged.
                    OutputUsualLog(Resource.DeleteMachineAccount_Already, ZenvoNor.EventHistoryLevel.Standard, LogOfMachine);
                }
            }

            OutputDebugLogForEnd();
            Progress = MaxProgress;
        }
    }

    #endregion
}
