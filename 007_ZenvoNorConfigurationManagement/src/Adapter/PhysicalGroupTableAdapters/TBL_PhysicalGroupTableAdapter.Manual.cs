/*
 * Reads physical group data for a table adapter. Each method picks a prepared SqlCommand from
 * CommandCollection, either by a named query index or by a literal position. It fills the command
 * with an identifier and, in the typed overloads, the PhysicalGroupType as an int, then hands it
 * to Utility helpers. ModelReader.PhysicalGroup turns rows into PhysicalGroup models and is also
 * given the ExtendedParameterDao. Single values come from the Scalar queries and are cast to
 * nullable types, while two iterator methods read columns straight from a reader inside the
 * session transaction with the large-transaction timeout.
 */
namespace ZenvoNor.ConfigurationManagement.Adapter.PhysicalGroupTableAdapters
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Data.SqlClient;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement.Properties;
    
    internal partial class TBL_PhysicalGroupTableAdapter : ElementTableAdapterBase<PhysicalGroup>
	{
        /// <summary>
        /// Runs the target-id query with targetId as its only parameter. EnumerateByDependency uses
        /// the same query when the dependency is BelongTarget.
        /// </summary>
        internal IEnumerable<PhysicalGroup> EnumerateByTargetId(Guid targetId)
        {
            SqlCommand c = Utility.GetCommandById(
                CommandCollection[TBL_PhysicalGroupTableAdapter.QueryIndex_GetDataByTargetId],
                targetId);
            return Utility.EnumerateModel<PhysicalGroup>(
                    (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                    c,
                    ExtendedParameterDao);
        }

        /// <summary>
        /// Typed variant: the enum is passed as its int value after targetId to the WithType query.
        /// </summary>
        internal IEnumerable<PhysicalGroup> EnumerateByTargetId(Guid targetId, PhysicalGroupType eType)
        {
            SqlCommand c = Utility.GetCommandById(
                CommandCollection[TBL_PhysicalGroupTableAdapter.QueryIndex_GetDataByTargetIdWithType],
                targetId, (int)eType);
            return Utility.EnumerateModel<PhysicalGroup>(
                    (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                    c,
                    ExtendedParameterDao);
        }

        /// <summary>
        /// 依存先を列挙します。
        /// </summary>
        /// <param name="identifier">フィルタ条件</param>
        /// <param name="dependency">依存関係</param>
        internal IEnumerable<PhysicalGroup> EnumerateByDependency(Guid identifier, Dependency dependency)
        {
            // Only BelongTarget selects the target-id query. Every other Dependency value,
            // including any added to the enum later, falls through to the physical-group-id query.
            SqlCommand c = null;
            // ターゲットに依存するものを列挙
            if (dependency == Dependency.BelongTarget)
            {
                c = Utility.GetCommandById(
                    CommandCollection[TBL_PhysicalGroupTableAdapter.QueryIndex_GetDataByTargetId],
                    identifier);
                return Utility.EnumerateModel<PhysicalGroup>(
                        (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                        c,
                        ExtendedParameterDao);
            }
            // 物理グループに依存するものを列挙
            else
            {
                // In this branch identifier is used as a physical group id, not a target id.
                c = Utility.GetCommandById(
                    CommandCollection[TBL_PhysicalGroupTableAdapter.QueryIndex_GetDataByPhysicalGroupId],
                    identifier);
                return Utility.EnumerateModel<PhysicalGroup>(
                        (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                        c,
                        ExtendedParameterDao);
            }
        }

        /// <summary>
        /// 依存先を列挙します。
        /// </summary>
        /// <param name="identifier">フィルタ条件</param>
        /// <param name="dependency">依存関係</param>
        internal IEnumerable<PhysicalGroup> EnumerateByDependency(Guid identifier, Dependency dependency, PhysicalGroupType eType)
        {
            // Mirrors the untyped overload, but both branches use the type-filtered queries and
            // append (int)eType. For BelongTarget the result matches
            // EnumerateByTargetId(identifier, eType).
            SqlCommand c = null;
            // ターゲットに依存するものを列挙
            if (dependency == Dependency.BelongTarget)
            {
                c = Utility.GetCommandById(
                    CommandCollection[TBL_PhysicalGroupTableAdapter.QueryIndex_GetDataByTargetIdWithType],
                    identifier, (int)eType);
                return Utility.EnumerateModel<PhysicalGroup>(
                        (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                        c,
                        ExtendedParameterDao);
            }
            // 物理グループに依存するものを列挙
            else
            {
                c = Utility.GetCommandById(
                    CommandCollection[TBL_PhysicalGroupTableAdapter.QueryIndex_GetDataByPhysicalGroupIdAndType],
                    identifier, (int)eType);
                return Utility.EnumerateModel<PhysicalGroup>(
                        (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                        c,
                        ExtendedParameterDao);
            }
        }

        /// <summary>
        /// 上位物理削除を列挙します。
        /// </summary>
        /// <param name="model">基底となるモデル</param>
        internal IEnumerable<PhysicalGroup> Enumerate(PhysicalGroup model)
        {
            // model must not be null, because its Identifier is read before any query runs. Only
            // the identifier is used, not the rest of the model.
            SqlCommand c = Utility.GetCommandById(
                CommandCollection[TBL_PhysicalGroupTableAdapter.QueryIndex_GetDataByReverse],
                model.Identifier);
            return Utility.EnumerateModel<PhysicalGroup>(
                    (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                    c,
                    ExtendedParameterDao);
        }

        /// <summary>
        /// 上位物理削除を列挙します。
        /// </summary>
        /// <param name="model">基底となるモデル</param>
        internal IEnumerable<PhysicalGroup> Enumerate(PhysicalGroup model, PhysicalGroupType eType)
        {
            // Same reverse lookup as the overload above, with the type appended as its int value.
            SqlCommand c = Utility.GetCommandById(
                CommandCollection[TBL_PhysicalGroupTableAdapter.QueryIndex_GetDataByReverseWithType],
                model.Identifier, (int)eType);
            return Utility.EnumerateModel<PhysicalGroup>(
                    (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                    c,
                    ExtendedParameterDao);
        }

        /// <summary>
        /// 上位グループを列挙します。
        /// </summary>
        internal IEnumerable<PhysicalGroup> EnumerateTop()
        {
            // No parameter is set: the stored command is passed as it is, so this query takes no
            // id.
            return Utility.EnumerateModel<PhysicalGroup>(
                    (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                    CommandCollection[TBL_PhysicalGroupTableAdapter.QueryIndex_GetDataByTopId],
                    ExtendedParameterDao);
        }

        /// <summary>
        /// 指定した物理グループ以下のすべての物理グループを列挙します。
        /// </summary>
        /// <param name="model">基底となるモデル</param>
        internal IEnumerable<PhysicalGroup> EnumerateAll(PhysicalGroup model)
        {
            // Uses the literal position 8 in CommandCollection instead of a named index, so
            // reordering the commands in that collection would run a different query without any
            // error here.
            SqlCommand c = Utility.GetCommandById(
                CommandCollection[8],
                model.Identifier);
            return Utility.EnumerateModel<PhysicalGroup>(
                    (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                    c,
                    ExtendedParameterDao);
        }

        /// <summary>
        /// 指定した物理グループ以下のすべての物理グループの識別子を列挙します。
        /// </summary>
        /// <param name="model">基底となるモデル</param>
        internal IEnumerable<Guid> EnumerateAllIdentifier(PhysicalGroup model)
        {
            // Position 9 in CommandCollection is read through Utility.EnumerateIdentifier from the
            // column named Identifier, so the query's result must contain that column name.
            SqlCommand c = Utility.GetCommandById(
                CommandCollection[9],
                model.Identifier);
            return Utility.EnumerateIdentifier(c, "Identifier");
        }

        /// <summary>
        /// 親グループに属す同名の物理グループ数を取得します。
        /// ※Relationは親子
        /// ※対象はGroupType == 1
        /// </summary>
        /// <param name="parentGroupId"></param>
        /// <param name="selfId">自身の物理グループID</param>
        /// <param name="name">物理グループ名</param>
        /// <returns></returns>
        public int GetSameNameCountInParent(Guid parentGroupId, Guid selfId, String name)
        {
            // name is checked for null before the query runs. The arguments go to
            // ScalarSameNameCountInParent in the order parent, name, self, which differs from this
            // method's parameter order.
            Utility.ThrowNullException(Utility.GetMethodName(), name, "name");
            return (int)ScalarSameNameCountInParent(parentGroupId, name, selfId);
        }

        /// <summary>
        /// 物理グループに属す物理グループを列挙する
        /// ※Relationは親子
        /// ※対象はGroupType == 1
        /// </summary>
        /// <param name="physicalGroupId"></param>
        /// <returns></returns>
        public IEnumerable<String> EnumerateGroupNameInParent(Guid physicalGroupId)
        {
            // Because this is an iterator, nothing runs until enumeration starts, and
            // Session.DbTransaction is read at that moment. The command and reader are disposed
            // only when enumeration ends or the enumerator is disposed, so callers should finish
            // or dispose it.
            using (SqlCommand c = Utility.GetCommand(CommandCollection[3], physicalGroupId))
            {
                // The command joins the session's current transaction and uses the
                // LargeTransactionTimeout setting.
                c.Transaction = Session.DbTransaction;
                c.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                using (SqlDataReader r = Utility.ExecuteReader(c))
                {
                    while (r.Read())
                    {
                        // The ordinal is looked up again for every row. GetString throws if a row
                        // holds a NULL name.
                        Int32 nameIndex = r.GetOrdinal("Name");
                        yield return r.GetString(nameIndex);
                    }
                }
            }
        }

        /// <summary>
        /// 親子関係を再帰的に辿りながら物理グループ識別子を取得します。
        /// </summary>
        /// <param name="parentGroupId">基となる物理グループの識別子</param>
        /// <param name="maxHierarchyNo">最大でどの階層まで検索するか</param>
        /// <returns>物理グループ識別子の IEnumerable&lt;Guid&gt; オブジェクトを返します。</returns>
        public IEnumerable<Guid> EnumerateAllGroupInParent(Guid parentGroupId, int maxHierarchyNo)
        {
            // Passes maxHierarchyNo, parentGroupId and three fixed integers to the command at
            // position 2, so callers can vary only the depth and the starting group. As an
            // iterator, no query runs until enumeration begins.
            using (SqlCommand c = Utility.GetCommand(CommandCollection[2], maxHierarchyNo, parentGroupId, 5, 2, 6))
            {
                c.Transaction = Session.DbTransaction;
                c.CommandTimeout = Settings.Default.LargeTransactionTimeout;
                using (var r = Utility.ExecuteReader(c))
                {
                    while (r.Read())
                    {
                        int index = r.GetOrdinal("Identifier");
                        // GetGuid needs a non-NULL value in the Identifier column of every row.
                        Guid id = r.GetGuid(index);
                        yield return id;
                    }
                }
            }
        }

        /// <summary>
        /// 親グループを取得します。
        /// </summary>
        /// <param name="physicalGroupId">物理グループ識別子</param>
        /// <returns></returns>
        public PhysicalGroup GetParentGroup(Guid physicalGroupId)
        {
            // ReadModel is used instead of EnumerateModel, so a single model is returned rather
            // than a sequence. The query is at position 7 in CommandCollection.
            SqlCommand c = Utility.GetCommand(CommandCollection[7], physicalGroupId);
            return Utility.ReadModel<PhysicalGroup>(
                (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                c,
                ExtendedParameterDao);
        }

        /// <summary>
        /// スマートグループの親グループ判定用のグループタイプを取得する
        /// </summary>
        public Int32? GetGroupTypeForSmartGroup(Guid groupId)
        {
            // The cast to Int32? lets a null scalar result come back as null.
            return (Int32?)ScalarGroupTypeForSmartGroup(groupId);
        }

        /// <summary>
        /// 親グループの識別子を取得します。
        /// </summary>
        /// <param name="physicalGroupId">物理グループ識別子</param>
        /// <returns>親物理グループの識別子を返します。</returns>
        public Guid? GetParentGroupId(Guid physicalGroupId)
        {
            // As above, the nullable cast passes a null scalar result through as null.
            return (Guid?)ScalarParentGroupId(physicalGroupId);
        }

        /// <summary>
        /// サーバグループに属す物理グループを列挙する
        /// </summary>
        /// <param name="model"></param>
        /// <param name="eType"></param>
        /// <returns></returns>
        internal IEnumerable<PhysicalGroup> Enumerate(ServerGroup model, PhysicalGroupType eType)
        {
            // Unlike most methods here, this uses Utility.GetCommand rather than GetCommandById,
            // with the server group identifier and the type as its int value.
            SqlCommand c = Utility.GetCommand(CommandCollection[QueryIndex_GetDataByServerGroupIdAndType],
                model.Identifier, (int)eType);
            return Utility.EnumerateModel<PhysicalGroup>(
                    (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                    c,
                    ExtendedParameterDao);
        }

        /// <summary>
        /// 管理サービスに属す物理グループ（ターゲット）を列挙する
        /// </summary>
        /// <param name="model"></param>
        /// <param name="eType"></param>
        /// <returns></returns>
        internal IEnumerable<PhysicalGroup> Enumerate(Manager model, PhysicalGroupType eType)
        {
            // Uses position 6 in CommandCollection, filled with the manager's identifier and the
            // type as its int value.
            SqlCommand c = Utility.GetCommandById(
                CommandCollection[6],
                model.Identifier, (int)eType);
            return Utility.EnumerateModel<PhysicalGroup>(
                    (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                    c,
                    ExtendedParameterDao);
        }

        /// <summary>
        /// 仮想ネットワーク制御の適用範囲に属す物理グループを列挙する
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal IEnumerable<PhysicalGroup> Enumerate(VirtualNetworkScope model)
        {
            // Only the scope's identifier is passed; the model must not be null.
            SqlCommand c = Utility.GetCommandById(
                CommandCollection[QueryIndex_GetDataByVirtualNetworkScope],
                model.Identifier);
            return Utility.EnumerateModel<PhysicalGroup>(
                    (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                    c,
                    ExtendedParameterDao);
        }

        /// <summary>
        /// グループIDを名称より取得する
        /// </summary>
        /// <param name="groupPath"></param>
        /// <returns></returns>
        public Guid? GetGroupIdByPath(string groupPath)
        {
            // groupPath is passed to the scalar query as given. The nullable cast returns null
            // when the scalar result is null.
            return (Guid?)ScalarGroupIdByPath(groupPath);
        }

        /// <summary>
        /// 条件に対しマッチするスマートグループパス一覧を返す
        /// </summary>
        /// <param name="groupPath"></param>
        /// <returns></returns>
        public Dictionary<Guid, string> EnumerateSmartGroupPath(string groupPath)
        {
            Dictionary<Guid, string> ret = new Dictionary<Guid, string>();
            SqlCommand c = Utility.GetCommand(CommandCollection[QueryIndex_GetDataBySmartGroupPath], groupPath);
            using (SqlDataReader r = Utility.ExecuteReader(c))
            {
                while (r.Read())
                {
                    Guid id = r.GetGuid(r.GetOrdinal("Identifier"));
                    string path = r.GetString(r.GetOrdinal("NodePath"));
                    // Rows are keyed by Identifier. If the same identifier appears in several
                    // rows, the later row's NodePath replaces the earlier one, and a query with no
                    // rows gives an empty dictionary.
                    ret[id] = path;
                }
                // The dictionary is fully built before returning, so unlike the iterator methods
                // the query runs when this method is called.
                return ret;
            }
        }
    }
}
