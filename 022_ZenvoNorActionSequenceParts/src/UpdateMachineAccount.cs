/*
 * Updates a stored machine account and its connection protocols as one part of an action sequence,
 * building on MachineAccountControlBase. The Protocols parameter pairs each Protocol with a flag,
 * and the lazily cached properties split it into kept and delete-flagged lists.
 * DbProtocolsForDelete maps each delete-flagged type to the ID of the matching protocol already in
 * the database. Lock locks the account by its AccountId. The base class drives the write steps
 * through the overridden members. WriteAccount updates the account row only when the purpose is
 * update. WriteProtocols creates, recreates or updates each protocol, then deletes the database
 * protocols flagged for deletion unless the new account is cancelled.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ZenvoNor.ActionSequence.Parts
{
    [ComVisible(true)]
    public class UpdateMachineAccount : MachineAccountControlBase
    {
        #region[オーバーライド必須・必須ではないメンバ]
        /// <summary>アカウントIdを表す定数(オプション)</summary>
        protected const string ACCOUNTID = "AccountId";
        /// <summary>アカウントを除く任意のプロトコル指定引数(デフォルトは指定無し)</summary>
        private List<Protocol> paramOfProtocols;
        /// <summary>削除対象として指定されたプロトコル</summary>
        private List<Protocol> paramOfProtocolsForDelete;
        /// <summary>削除処理の現状が存在するデータベース内のプロトコルIdを格納する辞書</summary>
        private Dictionary<AccountProtocolType, Guid> dbProtocolsForDelete;
        /// <summary>更新対象のアカウントのGUIDを返す。</summary>
        protected virtual Guid ParamOfMachineAccountId
        {
            // This is an unboxing cast. The AccountId parameter must hold a Guid, because a null
            // or other-typed value cannot be unboxed to Guid.
            get { return (Guid)PartsParams[ACCOUNTID]; }
        }
        /// <summary>削除対象を除くリソース更新時に使用する引数のプロトコルを返す。</summary>
        protected override List<Protocol> ParamOfProtocols
        {
            get
            {
                // The result is computed once from PartsParams and cached. Later changes to the
                // Protocols parameter are not seen after the first read.
                if (paramOfProtocols == null)
                {
                    paramOfProtocols = selectParamOfProtocols(false);
                }
                return paramOfProtocols;
            }
        }
        /// <summary>リソース更新時に使用する引数のプロトコルを削除対象も含めて返す。</summary>
        protected List<Protocol> ParamOfProtocolsForDelete
        {
            get
            {
                if (paramOfProtocolsForDelete == null)
                {
                    paramOfProtocolsForDelete = selectParamOfProtocols(true);
                }
                return paramOfProtocolsForDelete;
            }
        }
        /// <summary>削除のデータベース上の現状を接続情報から抽出</summary>
        protected Dictionary<AccountProtocolType, Guid> DbProtocolsForDelete
        {
            get
            {
                if (dbProtocolsForDelete != null)
                {
                    return dbProtocolsForDelete;
                }
                dbProtocolsForDelete = new Dictionary<AccountProtocolType, Guid>();
                Protocol dbProtocol;
                foreach (Protocol deleteTarget in ParamOfProtocolsForDelete)
                {
                    // Each delete-flagged type is matched against DbProtocols, using the first
                    // stored protocol of that type. Types that are not stored are left out, and a
                    // type flagged twice is added only once. For example, flags on types A and B
                    // with only A stored give a single entry: A mapped to its ElementId.
                    dbProtocol = DbProtocols.Find(p => p.AccountProtocol == deleteTarget.AccountProtocol);
                    // ParamOfProtocolsForDelete and DbProtocols are read on first access only, and
                    // the map is cached after that.
                    if (dbProtocol != null && !dbProtocolsForDelete.ContainsKey(dbProtocol.AccountProtocol))
                    {
                        dbProtocolsForDelete[dbProtocol.AccountProtocol] = dbProtocol.ElementId;
                    }
                }
                return dbProtocolsForDelete;
            }
        }
        /// <summary>
        /// Protocolの配列から削除指定がisDeleteと一致するものを取得して返す。
        /// </summary>
        private List<Protocol> selectParamOfProtocols(bool isDelete)
        {
            KeyValuePair<Protocol, bool>[] protocolArray;
            // A missing or null Protocols parameter is treated as an empty array. Both the kept
            // list and the delete list are then empty.
            if (PartsParams.ContainsKey(PROTOCOLS) && PartsParams[PROTOCOLS] != null)
            {
                protocolArray = PartsParams[PROTOCOLS] as KeyValuePair<Protocol, bool>[];
            }
            else
            {
                protocolArray = new KeyValuePair<Protocol, bool>[0];
            }
            List<Protocol> selected = new List<Protocol>();
            foreach (KeyValuePair<Protocol, bool> prot in protocolArray)
            {
                // In this array, a true flag marks a protocol for deletion. Passing false selects
                // the protocols to keep or update, and passing true selects those to delete.
                if (prot.Value == isDelete)
                {
                    selected.Add(prot.Key);
                }
            }
            return selected;
        }
        /// <summary>
        /// アカウントの更新実行目的を表すログを返す。
        /// 例：UPDATE、CHECK
        /// </summary>
        protected override string LogOfPurpose
        {
            get
            {
                // The purpose is "check" only when Hostname, UserName and Password are all null.
                // Setting any one of them makes it "update". WriteAccount compares against this
                // returned string.
                if (ParamOfAccount.Hostname == null && ParamOfAccount.UserName == null && ParamOfAccount.Password == null)
                {
                    return Resource.UpdateMachineAccount_check;
                }
                else
                {
                    return Resource.UpdateMachineAccount_update;
                }
            }
        }
        #endregion
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UpdateMachineAccount()
        {
            PartsDescription = Resource.UpdateMachineAccount_update;

            // AccountId identifies the stored account to change. The MachineAccount parameter
            // carries the new values.
            ParamKeyList.Add(new KeyValuePair<string, Type>(ACCOUNTID, typeof(Guid)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ACCOUNT, typeof(MachineAccount)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET, typeof(TargetRange)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(PROTOCOLS, typeof(KeyValuePair<Protocol, bool>[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISFORCE, typeof(bool)));

            PartsParamsDescription.Add(ACCOUNTID, new ParamsDescription(Resource.MachineAccountControl_ParamDescription_AccountId));
            PartsParamsDescription.Add(ACCOUNT, new ParamsDescription(Resource.MachineAccountControl_ParamDescription_Account));
            PartsParamsDescription.Add(TARGET, new ParamsDescription(Resource.MachineAccountControl_ParamDescription_TargetRange));
            PartsParamsDescription.Add(PROTOCOLS, new ParamsDescription(Resource.MachineAccountControl_ParamDescription_Protocols));
            PartsParamsDescription.Add(ISFORCE, new ParamsDescription(Resource.MachineAccountControl_ParamDescription_IsForce));

            EventStart = 3296;
            EventEnd = 3297;
            EventCancel = 3298;
            EventError = 3299;
        }

        #region[オーバーライド必須メンバ]
        /// <summary>
        /// リソースをロックする。
        /// MachineAccount(UpdateMachineAccount_update)の場合はアカウントのロックを行う。
        /// </summary>
        public override void Lock()
        {
            // 更新前のアカウントのGUIDを取得
            if (ParamOfMachineAccountId == Guid.Empty)
            {
                // An empty AccountId is rejected before any lock target is registered.
                ThrowFailOperationException(String.Format(Resource.UpdateMachineAccount_NotExist, LogOfAccountType(ParamOfAccount)));
            }
            LockTarget.AddLockTargetId(ParamOfMachineAccountId, ASLockManager.LockAction.WriteWithCheckStatus, true);

            // The locked ID is recorded in lockAccountGuid before the base lock step runs.
            lockAccountGuid = ParamOfMachineAccountId;

            base.Lock();
        }

        /// <summary>
        /// 各プロトコルのIPAddressが混在しないかを検査する。
        /// </summary>
        /// <param name="errDetail">エラーの場合に問題の詳細を格納する。</param>
        /// <returns>プロトコル同士のIPAddressに矛盾がある場合にtrue。</returns>
        protected override bool IsFunctionContradiction(out string errDetail)
        {
            /* Updateでは片方が指定できないのは良使用とは矛盾しない。（判定はサーバ側で行っている。)
             * Add、Removeの指定を組み合わせたとしても、更新を適用した時点で複数の用途が発生することはない。
             */
            errDetail = null;
            // Always false. Update never reports a contradiction between protocols, so errDetail
            // is always null.
            return false;
        }

        /// <summary>
        /// TARGETRANGEと絡め捨てした結果、削除処理のみが有効に働いたりすることを防止している。
        /// </summary>
        protected override List<Protocol> GetProtocolsForTargetRange(TargetRange targetRange)
        {
            List<Protocol> targetRangeProtocols = new List<Protocol>();
            targetRangeProtocols.AddRange(base.GetProtocolsForTargetRange(targetRange));
            // For All, the Management-range protocols are appended to the base result.
            // Delete-flagged types found in the database are then removed. For example, All gives
            // A and B, Management adds C, and a stored, delete-flagged B leaves A and C.
            if (targetRange == TargetRange.All)
            {
                targetRangeProtocols.AddRange(base.GetProtocolsForTargetRange(TargetRange.Management));
            }
            /* MTD2.3.3より、PartsParamsからのProtocol読出で"ParamOfProtocolsForDelete"の結果を使用した場合に
        　     TARGETRANGEが指定されていないプロトコルを削除するよう要求しているにも関わらず、
         *     範囲外のプロトコルが削除対象になる事象が発生した。
        　    対応として、結果を振り落とすようにする。 */
            targetRangeProtocols.RemoveAll(p => DbProtocolsForDelete.ContainsKey(p.AccountProtocol));
            return targetRangeProtocols;
        }

        /// <summary>
        /// マシン認証アカウント情報をDatabase上に反映する。
        /// </summary>
        protected override void WriteAccount()
        {
            OutputDebugLogForStart("{0}.{1}", GetType().Name, MethodBase.GetCurrentMethod().Name);

            // 更新のみ行なう
            if (LogOfPurpose == Resource.UpdateMachineAccount_update)
            {
                // This runs only for the update purpose. A changed account is written through
                // AccountDao.Update, and an unchanged one keeps the old row with a debug log
                // entry.
                if (IsAccountChanged)
                {
                    AccountDao.Update(NewAccount);
                    Logger(DLevel.INFO, "Account is updated!");
                }
                else
                {
                    RegistUsualLogAfterDbCommit(Resource.UpdateMachineAccount_TakeOverOldAccount, EventHistoryLevel.Debug);
                }
            }

            OutputDebugLogForEnd();
        }
        /// <summary>
        /// コレクションのProtocolによりマシン認証アカウント情報を処理する。
        /// </summary>
        /// <param name="newProtocols"></param>
        protected override void WriteProtocols(KeyValuePair<Protocol, bool>[] newProtocols)
        {
            OutputDebugLogForStart("{0}.{1}", GetType().Name, MethodBase.GetCurrentMethod().Name);
            OutputDebugLogForStart("Stage of createing or updateing protocols.");
            bool isThisProt_UpdateTarget;
            foreach (KeyValuePair<Protocol, bool> proto in newProtocols)
            {
                // Within this method, the flag on each entry marks a protocol that already exists
                // and should be updated. False means it is to be created.
                isThisProt_UpdateTarget = proto.Value;
                // 強制Edit & 接続めデータベース更新によるDeleteの立場EDIT
                if (!CancelNewAccount && IsAccountChanged)
                {
                    // When the account changed and is not cancelled, an existing protocol is
                    // deleted. Its flag is then cleared so it falls through to the create path,
                    // which re-parents it to NewAccount.
                    if (isThisProt_UpdateTarget)
                    {
                        ProtocolDao.Delete(proto.Key);
                        Logger(DLevel.INFO, "Protocol is deleted to recreate! ({0})", proto.Key.AccountProtocol.ToString());
                        isThisProt_UpdateTarget = false;
                    }
                }
                if (!isThisProt_UpdateTarget)
                {
                    if (!CancelNewAccount)
                    {
                        // ParentId is set before Create, so each new protocol row belongs to
                        // NewAccount.ElementId.
                        proto.Key.ParentId = NewAccount.ElementId;
                        ProtocolDao.Create(proto.Key);
                        Logger(DLevel.INFO, "Protocol is created! ({0}, Status = {1})", proto.Key.AccountProtocol.ToString(), proto.Key.ConnectStatus.ToString());
                    }
                }
                else
                {
                    // This is reached only by existing protocols that were not recreated,
                    // including when CancelNewAccount is set. Creation is skipped when the new
                    // account is cancelled.
                    UpdateProtocol(proto.Key);
                }
            }
            OutputDebugLogForEnd();
            // A cancelled new account returns here, so no delete-flagged database protocol is
            // removed.
            if (CancelNewAccount)
            {
                return;
            }
            else
            {
                // One Protocol object is reused for every deletion. Only its ElementId and
                // AccountProtocol are set for each entry in DbProtocolsForDelete before
                // ProtocolDao.Delete.
                Protocol deleteProto = new Protocol();
                foreach (AccountProtocolType protoType in DbProtocolsForDelete.Keys)
                {
                    OutputDebugLogForStart("Delete protocol({0}) for User Request", protoType.ToString());
                    deleteProto.ElementId = DbProtocolsForDelete[protoType];
                    deleteProto.AccountProtocol = protoType;
                    ProtocolDao.Delete(deleteProto);
                    RegistUsualLogAfterDbCommit(Resource.UpdateMachineAccount_DeleteProtocol, EventHistoryLevel.Debug, LogOfProtocolType(deleteProto));
                    OutputDebugLogForEnd();
                }
            }
            OutputDebugLogForEnd();
        }
        #endregion
    }
}
