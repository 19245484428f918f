/*
 * Lists the datastore settings assigned to one server or server group as DatastoreDetail objects.
 * The constructor keeps the type and ID in fields only. ValidateParameter requires a nonempty ID
 * and a server or group type, and InvokeImpl picks the group or host enumeration and converts
 * every setting within one transaction.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using DatastoreSetting = ZenvoNor.Model.DatastoreSetting;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// データストア割当情報詳細取得情報の列挙.
    /// 本クラスは、UniversalConnectorサーバが受け付けたグループに割当てたデータストア割当情報詳細取得情報の列挙処理を行います.
    /// </summary>
    internal class EnumerateDatastoreDetail : OperationContract<IEnumerable<DatastoreDetail>>
    {
        // UniversalConnectorServer向けインターフェイスメンバ
        private Guid targetId; // targetTypeがServerの場合はサーバID/Groupの場合はグループIDを格納.
        // 非公開メンバ
        private ElementType targetType;

        /// <summary>
        /// アクセス権限.参照
        /// </summary>        
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Reference; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">対象タイプ</param>
        /// <param name="tragteId">ターゲットID</param>
        public EnumerateDatastoreDetail(ElementType type, Guid tragteId)
        {
            // Not stored in ParameterList; ValidateParameter and InvokeImpl read these fields
            // directly.
            this.targetId = tragteId;
            this.targetType = type;
        }

        /// <summary>
        /// パラメータの検証に失敗した場合はArgumentexceptionを発生させます.
        /// IDはどちらも必須。種別は「グループ」または「ホスト」
        /// </summary>
        protected override void ValidateParameter()
        {
            // targetId: 対象ID
            if (targetId == Guid.Empty)
            {
                // The empty ID is checked before the type, so a request with both wrong reports
                // targetId.
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessage, "targetId"));
            }
            if (this.targetType != ElementType.ServerDefinition &&
                this.targetType != ElementType.ServerGroup)
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessage, "targetType"));
            }
        }

        /// <summary>
        /// データストア割当情報詳細取得情報の列挙処理
        /// </summary>
        /// <returns>データストア割当情報詳細取得情報一覧</returns>
        protected override IEnumerable<DatastoreDetail> InvokeImpl()
        {
            List<DatastoreDetail> values = new List<DatastoreDetail>();
            IEnumerable<DatastoreSetting> settings = null;
            using (var session = Cmdb.Default.GetTransaction())
            {
                switch (this.targetType)
                {
                    case ElementType.ServerGroup:
                        settings = StorageUtility.EnumerateDatastoreSettingByGroupId(session, this.targetId);
                        break;
                    case ElementType.ServerDefinition:
                        settings = StorageUtility.EnumerateDatastoreSettingByHostId(session, this.targetId);
                        break;
                    default:
                        // Any other type yields an empty list rather than null.
                        return new List<DatastoreDetail>();
                }

                if (settings == null)
                {
                    // A null enumeration from StorageUtility is treated as no settings.
                    return new List<DatastoreDetail>();
                }

                foreach (DatastoreSetting setting in settings)
                {
                    // The conversion uses the open session, so it stays inside the using block;
                    // each setting produces one detail, in enumeration order.
                    values.Add(StorageUtility.ConvertDatastoreDetail(session,setting));                    
                }
            }
            return values;
        }
    }
}
