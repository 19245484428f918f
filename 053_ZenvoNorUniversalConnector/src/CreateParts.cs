/*
 * Operation that stores a batch of parts records in the configuration database, requiring group
 * administrator authority and event logging. The constructor puts the array into ParameterList,
 * and InvokeImpl reads it back. InvokeImpl rejects any entry whose type and address already exist,
 * creates the rest in one transaction and commits. After the commit it writes one event history
 * entry listing every created address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 部位情報作成処理
    /// </summary>
    internal class CreateParts : OperationContract<string>
    {
        #region 定数定義
        /// <summary>
        /// 作成部位情報キー
        /// </summary>
        private const string KEY_PARTS = "parts";

        #endregion

        #region プロパティ
        /// <summary>
        /// 権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.GroupAdministrator; }
        }

        /// <summary>
        /// EventLogの使用
        /// </summary>
        protected override bool UseEvent
        {
            get
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parts">作成部位情報</param>
        public CreateParts(Parts[] parts)
        {
            // The array is kept under KEY_PARTS so that InvokeImpl can read it back from
            // ParameterList.
            ParameterList[KEY_PARTS] = parts;
        }

        /// <summary>
        /// 部位情報作成を行う
        /// </summary>
        protected override string InvokeImpl()
        {
            List<string> names = new List<string>();
            // Starts as Switch. If the array has no non-null entries it stays Switch, and the log
            // then uses the NIC target text, because only HBA selects the other text.
            PartsType type = PartsType.Switch;
            using (var tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var dao = tran.GetDao<ConfigurationManagement.Dao.Parts>();
                // Existing records are read once, before the loop. Each entry is therefore
                // compared with what the database held when this list was built.
                var exists = new List<Parts>(dao.Enumerate());
                foreach (Parts parts in ParameterList[KEY_PARTS] as Parts[])
                {
                    if (parts == null)
                    {
                        // Null entries are skipped and add nothing to the log.
                        continue;
                    }
                    // 同じアドレスが既に使われていないかチェックする
                    if (exists.Exists(item => item.Type == parts.Type && string.Equals(item.Address, parts.Address)))
                    {
                        throw new ArgumentException(string.Format(
                            System.Globalization.CultureInfo.CurrentUICulture,
                            Resource.ArgumentExceptionDuplicated,
                            parts.Address));
                    }
                    dao.Create(parts);
                    names.Add(parts.Address);
                    // The type of the last created entry decides the log target. For entries NIC
                    // then HBA, the log names HBA data.
                    type = parts.Type;
                }
                tran.Commit();
            }
            // This runs only after Commit, so a duplicate throws before anything is logged.
            base.InformationLog(EventHistoryLevel.RequiredOutput,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                (type == PartsType.HBA) ? Resource.TargetHbaData : Resource.TargetNicData,
                string.Join(",", names),
                Resource.ActionCreate));

            // The operation produces no result value, so callers receive null.
            return null;
        }
    }
}
