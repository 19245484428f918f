/*
 *  CreateMachineAccount.cs
 * 
 *       ZenvoNor.ActionSequence.Parts
 */

using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using DLevel = ZenvoNor.DLevel;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// アカウント情報の新規作成を行う
    /// </summary>
    [Accessible]
    public class CreateMachineAccount : MachineAccountControlBase
    {
        /// <summary>
        /// 上書き対象リスト
        /// パラメータのKeyValue
        /// </summary>
        /// <remarks>
        /// STPの画面定義XMLで参照するため、publicで定義 
        /// </remarks>
        public const string ISOVERWRITE = "IsOverWrite";

        /// <summary>
        /// パラメータのプロトコル情報取得
        /// </summary>
        protected override List<Protocol> ParamOfProtocols
        {
            get
            {
                // A missing PROTOCOLS key and a null value both give an empty list, so callers
                // never receive null here.
                if (!PartsParams.ContainsKey(PROTOCOLS) || (PartsParams[PROTOCOLS] == null))
                {
                    return new List<Protocol>();
                }

                // The List constructor copies the array's elements, so adding or removing
                // protocols in the returned list leaves the stored parameter array unchanged.
                return new List<Protocol>(PartsParams[PROTOCOLS] as Protocol[]);
            }
        }

        /// <summary>
        /// パラメータの上書き取得
        /// </summary>
        protected bool ParamOfOverWrite { get { return (bool)PartsParams[ISOVERWRITE]; } }

        /// <summary>
        /// CreateMachineAccount処理でアカウント更新があるか。true:アカウントの作成・上書きが行われる
        /// </summary>
        protected override bool IsAccountChanged
        {
            // Both modes change the account: a plain create adds a record, and an overwrite
            // deletes the old record and creates a new one (see WriteAccount). So this is fixed at
            // true.
            get { return true; }
        }

        /// <summary>
        /// 実行時のログ出力用処理種別
        /// </summary>
        protected override string LogOfPurpose
        {
            get
            {
                // This reads the ISOVERWRITE parameter, so it needs PartsParams to be filled
                // first. For example, IsOverWrite = true logs the overwrite purpose, and false
                // logs the create purpose.
                if (ParamOfOverWrite == true)
                {
                    return Resource.CreateMachineAccount_overwrite;
                }
                else
                {
                    return Resource.CreateMachineAccount_create;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateMachineAccount"/> class.
        /// </summary>
        public CreateMachineAccount()
        {
            // The description starts as the create text whatever IsOverWrite later turns out to
            // be; only LogOfPurpose tells the two modes apart.
            PartsDescription = Resource.CreateMachineAccount_create;

            // These five keys and types are the parameters this part accepts. ISOVERWRITE is
            // declared here; the other four keys are constants this class inherits.
            ParamKeyList.Add(new KeyValuePair<string, Type>(ACCOUNT, typeof(MachineAccount)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET, typeof(TargetRange)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(PROTOCOLS, typeof(Protocol[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISFORCE, typeof(bool)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISOVERWRITE, typeof(bool)));

            // Each parameter key gets a matching description entry, keyed the same way as
            // ParamKeyList.
            PartsParamsDescription.Add(ACCOUNT, new ParamsDescription(Resource.MachineAccountControl_ParamDescription_Account));
            PartsParamsDescription.Add(TARGET, new ParamsDescription(Resource.MachineAccountControl_ParamDescription_TargetRange));
            PartsParamsDescription.Add(PROTOCOLS, new ParamsDescription(Resource.MachineAccountControl_ParamDescription_Protocols));
            PartsParamsDescription.Add(ISFORCE, new ParamsDescription(Resource.MachineAccountControl_ParamDescription_IsForce));
            PartsParamsDescription.Add(ISOVERWRITE, new ParamsDescription(Resource.CreateMachineAccount_ParamDescription_IsOverwrite));

            // ASログ出力のイベント設定
            EventStart = 3080;
            // The start, end, cancel and error event IDs form one consecutive block used for this
            // part's AS log output.
            EventEnd = 3081;
            EventCancel = 3082;
            EventError = 3083;
        }

        /// <summary>
        /// ロック処理
        /// </summary>
        public override void Lock()
        {
            // アカウントのロック取得
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                // The lookup runs inside its own transaction, which is disposed before base.Lock()
                // is called.
                Dao.MachineAccount dao = trans.GetDao<Dao.MachineAccount>();
                // マシンを条件にアカウント一覧を取得し、指定されたタイプに一致するアカウントを確認
                MachineAccount[] assignedAccount = dao.Enumerate(ParamOfMachine.Identifier).Where(a => a.Type == ParamOfAccount.Type).ToArray();

                // More than one account of the requested type on this machine is treated as a
                // failed operation, and nothing is locked.
                if (assignedAccount.Length > 1)
                {
                    ThrowFailOperationException(string.Format(Resource.UpdateMachineAccount_NotExist, LogOfAccountType(ParamOfAccount)));
                }

                // 対象アカウントが既存の場合はロック対象に追加する
                if (assignedAccount.Length == 1)
                {
                    // Exactly one match means an account will be overwritten, so its element ID
                    // becomes a READ lock target. With zero matches nothing extra is locked.
                    MachineAccount account = assignedAccount[0];
                    if (account != null)
                    {
                        LockTarget.AddLockTargetId(account.ElementId, ASLockManager.LockAction.READ, true);
                        // The ID is kept in lockAccountGuid as well as being registered in
                        // LockTarget.
                        lockAccountGuid = account.ElementId;
                    }
                }
            }

            // This runs after the existing account's ID has been added to LockTarget, so the base
            // lock pass sees it.
            base.Lock();
        }

        /// <summary>
        /// 処理の矛盾を判定する
        /// </summary>
        /// <param name="errDetail">エラー内容を返す場合の情報</param>
        /// <returns>処理が行えない場合はtrue</returns>
        protected override bool IsFunctionContradiction(out string errDetail)
        {
            // Start and end debug logs are paired through try/finally, so the end entry is written
            // even when an exception leaves the method.
            OutputDebugLogForStart("{0}.{1}", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            try
            {
                errDetail = null;

                // アカウントの対象範囲判定
                if (ParamOfTarget == TargetRange.GuestOS)
                {
                    // A GuestOS target range is rejected for account creation.
                    errDetail = string.Format(Resource.MachineAccountControl_InvalidTargetRange, LogOfAccountType(NewAccount));
                }

                // 上書きオプションが指定さていない場合で、指定されたタイプのアカウントが存在する場合
                if ((ParamOfOverWrite == false) && (DbAccount.Key != null) && (DbAccount.Value == true))
                {
                    // When both checks hold, this message replaces the target-range message, so
                    // only the last error found is reported.
                    errDetail = string.Format(Resource.CreateMachineAccount_Already, LogOfAccountType(NewAccount));
                }

                // A true return means the operation must not proceed, and errDetail carries the
                // reason.
                if (errDetail != null)
                {
                    return true;
                }

                return false;
            }
            finally
            {
                OutputDebugLogForEnd();
            }
        }

        /// <summary>
        /// アカウントを書き込む
        /// </summary>
        protected override void WriteAccount()
        {
            OutputDebugLogForStart("{0}.{1}", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            // If an account of this type already exists (overwrite mode), it is deleted before the
            // new one is created.
            if (DbAccount.Key != null)
            {
                AccountDao.Delete(DbAccount.Key);
                Logger(DLevel.MESSAGE, "Account is deleted! ({0})", LogOfAccountData(DbAccount.Key));
            }

            // 資格情報はUrlAccessに設定
            if (NewAccount.Type == ConnectType.WscriptAccess)
            {
                // For WscriptAccess accounts the credentials are flagged as URL access before
                // saving.
                NewAccount.UrlAccess = true;
            }

            // アカウント情報をDBにCreateする
            NewAccount.ElementId = Guid.Empty;
            // The identifier is reset just before Create. WriteProtocols later uses
            // NewAccount.ElementId as each protocol's ParentId, so the account must be written
            // before its protocols.
            AccountDao.Create(NewAccount);
            Logger(DLevel.MESSAGE, "Account is created!");

            OutputDebugLogForEnd();
        }

        /// <summary>
        /// プロトコルDB操作
        /// </summary>
        /// <param name="newProtocols">更新後プロトコル</param>
        protected override void WriteProtocols(KeyValuePair<Protocol, bool>[] newProtocols)
        {
            OutputDebugLogForStart("{0}.{1}", this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            // The overwrite flag is logged first so that each protocol write can be traced back to
            // the mode.
            Logger(DLevel.MESSAGE, "OverWrite = {0}", ParamOfOverWrite.ToString());
            try
            {
                // DB更新中にキャンセルされている場合は、後処理を行わないので、DBの書き込みも行わない
                if ((DbAccount.Key == null) && (this.CancelNewAccount == true))
                {
                    return;
                }

                foreach (KeyValuePair<Protocol, bool> newProtocol in newProtocols)
                {
                    // CancelNewAccount is checked on each pass. Uncancelled protocols are created
                    // fresh under the new account; once cancelled, a protocol only goes through
                    // UpdateProtocol.
                    if (this.CancelNewAccount == false)
                    {
                        // 処理がキャンセルされていない場合のみプロトコル情報を更新
                        newProtocol.Key.ParentId = NewAccount.ElementId;
                        // The protocol's ID is cleared so it is created as a new record, and
                        // ParentId ties it to the account just written.
                        newProtocol.Key.ElementId = Guid.Empty;
                        ProtocolDao.Create(newProtocol.Key);
                        Logger(DLevel.MESSAGE, "Protocol is created! ({0}, Status = {1})", newProtocol.Key.AccountProtocol.ToString(), newProtocol.Key.ConnectStatus.ToString());
                    }
                    else
                    {
                        // 処理がキャンセルされた場合は、対象プロトコルに対してのみ処理(キャンセル)する
                        UpdateProtocol(newProtocol.Key);
                    }
                }
            }
            finally
            {
                OutputDebugLogForEnd();
            }
        }
    }
}
