/*
 * Updates one stored target (a network device, disk array or custom object) from the values
 * carried in a CustomObject, and can also replace its policy assignments. The constructor stores
 * the target id and the edit values in ParameterList. ValidateParameter rejects an Unknown type.
 * InvokeImpl then works inside a process-wide lock and a single transaction: it loads the target,
 * checks its type, reserves it, copies in the values through SetUpdateData, saves it, calls Relate
 * when a policy update was requested, and commits. SetUpdateData fills the IpAddress field, which
 * InvokeImpl later reads only for its event and debug logs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using BatchCollector = ZenvoNor.ConfigurationManagement.Dao.BatchCollector;
using DiskArray = ZenvoNor.Model.DiskArray;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;

namespace ZenvoNor.UniversalConnector
{
    using Reservation = ZenvoNor.Model.Reservation;
    using CustomObject = ZenvoNor.Model.CustomObject;
    /// <summary>
    /// API操作(UpdateObject)
    /// </summary>
    internal class UpdateObject : OperationContract<string>
    {

        #region 定数

        /// <summary>
        /// 共通部IDキー
        /// </summary>
        private const string KEY_DEVICE_ID = "targetId";

        /// <summary>
        /// ターゲット型
        /// </summary>
        private const string KEY_CUSTONOBJECT = "custonobject";

        #endregion

        #region フィールド

        /// <summary>
        /// ターゲットの種類
        /// </summary>
        private ElementType TargetType;

        /// <summary>
        /// ポリシー更新かどうか
        /// </summary>
        private bool IsPolicyUpdate;

        /// <summary>
        /// ログ追記用のIPアドレス
        /// </summary>
        private System.Net.IPAddress IpAddress;

        #endregion

        #region プロパティ

        /// <summary>
        /// 操作に必要な権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Middle; }
        }


        /// <summary>
        /// イベント記録対象とするか取得する
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetId">ターゲットID</param>
        /// <param name="type">ターゲットタイプ</param>
        /// <param name="co">ターゲットの編集情報</param>
        /// <param name="isPolicyUpdate">ポリシー更新時はtrue</param>
        public UpdateObject(Guid targetId, ElementType type, CustomObject co, bool isPolicyUpdate = false)
        {
            // The id and edit values are kept in ParameterList under these keys and read back by
            // InvokeImpl; the type and the policy flag are kept in fields instead.
            this.ParameterList[KEY_DEVICE_ID] = targetId;
            this.ParameterList[KEY_CUSTONOBJECT] = co;
            this.TargetType = type;
            this.IsPolicyUpdate = isPolicyUpdate;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 操作の引数の検証を行うフック
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // ターゲットの種類
            if (this.TargetType == ElementType.Unknown)
            {
                // Unknown is rejected here, before InvokeImpl runs, with the same not-found
                // message used when the database lookup finds nothing.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageTargetNotFound));
            }
        }

        /// <summary>
        /// ターゲットの情報を更新する
        /// </summary>
        protected override string InvokeImpl()
        {
            Guid targetId = (Guid)this.ParameterList[KEY_DEVICE_ID];
            CustomObject co = this.ParameterList[KEY_CUSTONOBJECT] as CustomObject;

            // 更新対象
            dynamic target = null;
            // Locking on the UniversalConnectorServer type object serializes every UpdateObject in
            // this process, and any other code that locks the same object, so the load,
            // reservation and save below never interleave between threads.
            lock (typeof(UniversalConnectorServer))
            {
                // This stays null until LockResource returns, so the finally block releases
                // reservations only when they were actually taken; a missing target or wrong type
                // fails before that point and has nothing to release.
                Reservation[] locks = null;

                try
                {
                    // トランザクションを開始してDAOを取得
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        BatchCollector dao = session.GetDao<BatchCollector>();

                        // 更新対象の情報を取得する
                        target = dao.GetTargetModel(targetId, TargetType);

                        // A null result means no stored model matches both the id and TargetType;
                        // it is reported as an ArgumentException rather than passed on.
                        if (target == null)
                        {
                            // ターゲットが見つからなかった場合は例外をスロー
                            Logger.DebugLogging(DLevel.ERROR, string.Format("Target is not found. GUID={0} Type={1}", targetId, TargetType));
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageTargetNotFound));

                        }

                        // 更新タイムスタンプの判定を変更したため更新対象をロック
                        // SetUpdateDataで値のセットをする前にロックする必要があるため、Redmine 7790により値をセットをする直前にロックするように修正したロジックを
                        // UniversalConnector向けに戻す対応を行った。
                        this.CheckAvailableType(target);
                        // The identifier is read from the loaded model rather than from targetId,
                        // and the returned reservations are kept in locks for the finally block.
                        locks = this.LockResource(new Guid[] { (Guid)target.Identifier });
                        // An unsupported type throws here after the reservation exists; the
                        // finally block still releases it, and Commit is never reached.
                        this.SetUpdateData(target, TargetType, co);

                        // ターゲット情報を更新する
                        dao.UpdateTargetModel(target, TargetType);

                        // co.Policies is applied only when the constructor flag is set; otherwise
                        // the update ignores those policies, although the debug log below still
                        // lists them.
                        if (IsPolicyUpdate)
                        {
                            // ポリシー更新時はPolicy割り当て情報を作成・更新
                            this.Relate(session, target, co.Policies);
                        }

                        // データベースに対してcommitをおこない、変更を反映させる
                        session.Commit();
                    }
                }
                finally
                {
                    // Release runs whether the transaction committed or an exception escaped, and
                    // it happens while the type lock is still held.
                    if (locks != null)
                    {
                        // ロック解除
                        this.UnlockResource(locks);
                    }
                }
            }

            // This point is reached only after a successful commit. When the target has no name,
            // the address captured by SetUpdateData is shown instead, and a missing EventHistory
            // yields an empty target description.
            this.InformationLog(EventHistoryLevel.INFO, string.Format(CultureInfo.CurrentCulture,
                    Resource.ActionMessageWithTarget,
                    EventData.EventHistory != null ? EventData.EventHistory.TargetInformation : "",
                    Resource.TargetDevice,
                    target.Name ?? IpAddress,
                    Resource.ActionUpdate));
            // Policy names appear whenever co.Policies is non-null, even if IsPolicyUpdate was
            // false; for policies A and B the text is Policy=A,B.
            Logger.DebugLogging(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "Update object name={0} IP={1} Policy={2}", 
                target.Name, IpAddress, co.Policies != null ? this.GetPolicyNames(co.Policies) : "no update"));

            // The operation produces no value; success returns null, and any failure surfaces as
            // an exception.
            return null;
        }

        /// <summary>
        /// 変更対象がUniversalConnectorが扱える型か確認
        /// </summary>
        /// <param name="target">確認対象</param>
        private void CheckAvailableType(object target)
        {
            // ターゲットの種類
            switch (this.TargetType)
            {
                // Only network devices get this extra check: they must be of the Universal
                // management type to be edited through this connector.
                case ElementType.NetworkDevice:
                    NetworkDevice device = target as NetworkDevice;
                    if (device == null || device.Type != NetworkDeviceType.Universal)
                    {
                        // ORと結合した場合に、存在しないターゲット（NULL）や管理種別が異なりUniversalConnector対象でない（NULL以外）の場合は、ターゲットが見つからないメッセージを返却する
                        Logger.DebugLogging(DLevel.ERROR, string.Format("Target is not found. GUID={0} Type={1}", ((dynamic)target).Identifier, this.TargetType));
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageTargetNotFound));
                    }
                    break;
                // Disk arrays, custom objects and any other types pass through unchecked;
                // SetUpdateData's default branch rejects the types it cannot handle.
                default:
                    break;
            }

        }

        /// <summary>
        /// 取得した対象情報の名前、アドレスに保持している値を設定
        /// </summary>
        /// <param name="target">ターゲット</param>
        /// <param name="type">ターゲットの種類</param>
        /// <param name="co">設定値情報</param>
        private void SetUpdateData(object target, ElementType type, CustomObject co)
        {
            // ターゲットの種類
            switch (type)
            {
                // Every branch follows the same rule. Name and Description are overwritten only
                // when co supplies a non-empty value, while the IP address is always copied, so a
                // null co.IPAddress clears the stored address. For example, co.Name "" with a
                // stored name "sw1" keeps "sw1".
                case ElementType.NetworkDevice:
                    NetworkDevice device = target as NetworkDevice;
                    if (!string.IsNullOrEmpty(co.Name))
                    {
                        device.Name = co.Name;
                    }
                    device.IpAddress = co.IPAddress;

                    if (!string.IsNullOrEmpty(co.Description))
                    {
                        device.Description = co.Description;
                    }
                    // The final address is cached for the log lines in InvokeImpl.
                    this.IpAddress = device.IpAddress;
                    break;
                    
                case ElementType.DiskArray:
                    DiskArray diskArray = target as DiskArray;
                    if (!string.IsNullOrEmpty(co.Name))
                    {
                        diskArray.Name = co.Name;
                    }
                    diskArray.IpAddress = co.IPAddress;

                    if (!string.IsNullOrEmpty(co.Description))
                    {
                        diskArray.Description = co.Description;
                    }
                    this.IpAddress = diskArray.IpAddress;
                    break;

				case ElementType.CustomObject:
					var customObject = target as CustomObject;
					if (!string.IsNullOrEmpty(co.Name))
					{
						customObject.Name = co.Name;
					}
					customObject.IPAddress = co.IPAddress;

					if (!string.IsNullOrEmpty(co.Description))
					{
						customObject.Description = co.Description;
					}
					this.IpAddress = customObject.IPAddress;
					break;
                
                default:
                    // Reaching here aborts the update before UpdateTargetModel runs, leaving the
                    // loaded model unsaved and the transaction uncommitted.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, type));
            }
        }

        
        
        /// <summary>
        /// Policy Nameをイベントに残すための文字列取得(Redmine#8391)
        /// </summary>
        /// <param name="policyList"></param>
        /// <returns></returns>
        private string GetPolicyNames(IList<Model.Policy> policyList)
        {   
            // Names are joined in list order with a comma and no spaces. An empty list yields an
            // empty string, and a null name adds an empty entry, because string.Join treats null
            // as empty.
            List<string> names = new List<string>();

            foreach (var policy in policyList)
            {
                names.Add(policy.Name);
            }
         
            return string.Join(",", names);
        }
        

        /// <summary>
        /// Policyの割り当て情報を作成・更新する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="target">ターゲット</param>
        /// <param name="policyList">ポリシーリスト</param>
        /// <remarks>補足</remarks>
        private void Relate(Transaction session, dynamic target, IList<Model.Policy> policyList)
        {
            // DAO取得
            ConfigurationManagement.Dao.Policy dao = session.GetDao<ConfigurationManagement.Dao.Policy>();

            // 既存の割り当てを削除
            dao.Disconnect(target, dao.Enumerate(target));

            // 割り当て情報を作成
            if (policyList.Count > 0)
            {
                // The existing assignments were already removed unconditionally above. An empty
                // policy list therefore leaves the target with no policies, while a non-empty one
                // replaces the old set entirely.
                dao.Connect(target, policyList);
            }
        }

         #endregion
    }
}
