/*
 * Lists datastore details for the used server definitions under a group, one entry per datastore
 * setting name. Qualifying settings are gathered in a dictionary keyed by name within one
 * transaction, and the dictionary values are returned.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System.Collections;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// EnumerateStoragePool オペレーションを表します。
    /// </summary>
    /// <remarks>
    /// 指定グループ以下にバインドしている物理サーバのうち、OSリソースに
    /// バインドしている物理サーバのストレージプールリソースを列挙するオペレーション
    /// </remarks>
    internal class EnumerateStoragePool : OperationContract<IEnumerable<DatastoreDetail>>
    {
        /// <summary>
        /// The same key string is used to store the value in the constructor and to read it in
        /// InvokeImpl, so both uses must stay identical.
        /// </summary>
        private const string groupIdParamKey = "grouopId";

        /// <summary>
        /// 操作の実行に必要な権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.OpAdmin; } }

        /// <summary>
        /// EnumerateStoragePool オペレーションの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="grouopId">
        /// 指定グループ ID
        /// </param>
        public EnumerateStoragePool(Guid grouopId)
        {
            ParameterList[groupIdParamKey] = grouopId;
        }
               
        /// <summary>
        /// 操作を実行します。
        /// </summary>
        /// <returns>
        /// データストア設定一覧
        /// </returns>
        /// <remarks>
        /// 指定グループ以下の物理サーバ（OSリソースバインド済み）のうちデータストア設定一覧を返します
        /// </remarks>
        protected override IEnumerable<DatastoreDetail> InvokeImpl()
        {
            // Keying by Name makes the first qualifying setting with a given name win over any
            // later ones.
            var dic = new Dictionary<string, DatastoreDetail>();
            Guid groupId = (Guid)ParameterList[groupIdParamKey];

            using (var session = Cmdb.Default.GetTransaction())
            {
                // グループDao取得
                var groupDao = session.GetDao<Dao.ServerGroup>();

                // 設計書Dao取得
                var definitionDao = session.GetDao<Dao.ServerDefinition>();

                var group = groupDao.Read(groupId);

                // A missing group throws an ArgumentException whose message names no argument.
                if (group == null)
                {
                    throw new ArgumentException(string.Format(
                        Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                }

                // グループ以下の設計書を取得する
                foreach (var definition in definitionDao.Enumerate(group))
                {
                    // Definitions with UsedFlag false add nothing, even if they have candidate
                    // settings.
                    if (!definition.UsedFlag)
                    {
                        // 未使用ならSKIP
                        continue;
                    }
                    // データストア設定一覧
                    foreach (var setting in StorageUtility.EnumerateDatastoreSettingByHostId(session, definition.Identifier))
                    {
                        // Settings whose name is already taken, or whose CandidateFlag is false,
                        // are skipped.
                        if (dic.ContainsKey(setting.Name) || !setting.CandidateFlag)
                        {
                            // すでに存在している場合はスルー
                            continue;
                        }

                        // A setting without a partition, or with DesiredMax 0, is skipped without
                        // taking its name. A later setting with the same name can therefore still
                        // fill that slot: if "A" comes first with DesiredMax 0 and then with 100,
                        // the second "A" is stored.
                        if(setting.DiskPartition != null && setting.DiskPartition.DesiredMax != 0)
                            dic.Add(setting.Name, StorageUtility.ConvertDatastoreDetail(session, setting));
                    }
                }
            }
            // The dictionary's Values collection is returned; Dictionary gives no ordering
            // guarantee for it.
            return dic.Values;
        }
    }
}
