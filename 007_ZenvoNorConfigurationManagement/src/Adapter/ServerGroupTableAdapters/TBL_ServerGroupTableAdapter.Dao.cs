/*
 * Data access for server-group records: write methods flatten a ServerGroup model into the
 * positional arguments of generated update and delete calls, and read methods take a prepared
 * SqlCommand from CommandCollection, by fixed index or by a QueryIndex_ constant, bind an id or
 * value through Utility, and hand it to Utility.ReadModel or Utility.EnumerateModel. Those helpers
 * get a delegate that turns each row into a model through ModelReader.ServerGroup and the base
 * class's ReadAll, plus this adapter's ExtendedParameterDao. A few methods build recursive SQL
 * text by hand on the current Session. Others return only identifiers, counts or a path map. The
 * hierarchy helpers chain EnumerateAllGroupInParent with one Read per returned id to filter groups
 * by type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ComponentModel;
using System.ComponentModel.Design;
using ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Adapter.ServerGroupTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    internal partial class TBL_ServerGroupTableAdapter : ElementTableAdapterBase<Model.ServerGroup> {

        /// <summary>
        /// Writes every editable column of the model, including DefaultPassword, through UpdateById
        /// and returns its result. Enums go in as their int values, and each IP address is sent as
        /// its string form or as null when unset. The current thread id and DateTime.Now are added
        /// as stamps, and Identifier goes last as the row key, so the argument order must match
        /// UpdateById's signature exactly.
        /// </summary>
        public int Update(Model.ServerGroup model)
        {
            return UpdateById(
                model.Name,
                model.ParentGroupId,
                (int)model.OperatingSystemType,
                (int)model.PoolServerSearchMode,
                model.Priority,
                (model.DpmWebIpAddress == null) ? null : model.DpmWebIpAddress.ToString(),
                (model.DpmManagerIpAddress == null) ? null : model.DpmManagerIpAddress.ToString(),
                model.SanBootFlag,
                model.Description,
                (int)model.Type,
                model.ResourceGroupId,
                model.DefaultAccount,
                model.DefaultPassword,
                (int)model.SubType,
                model.MinRunningCount,
                model.MaxRunningCount,
                model.ScaleOutCount,
                model.ScaleInCount,
                model.TenantId,
                model.ScaleOutGroup,
                (int)model.ScaleInMode,
                (int)model.VmsLicenseMode,
                model.MailTo,
                model.UseHigherPolicy, 
                Utility.GetThreadID(),
                DateTime.Now,
                model.Identifier);
        }

        /// <summary>
        /// Same argument list as Update except DefaultPassword, which is left out. Use it when the
        /// caller's model holds no password value that should be written.
        /// </summary>
        public int UpdateWithoutPassword(Model.ServerGroup model)
        {
            return UpdateByIdWithoutPassword(
                model.Name,
                model.ParentGroupId,
                (int)model.OperatingSystemType,
                (int)model.PoolServerSearchMode,
                model.Priority,
                (model.DpmWebIpAddress == null) ? null : model.DpmWebIpAddress.ToString(),
                (model.DpmManagerIpAddress == null) ? null : model.DpmManagerIpAddress.ToString(),
                model.SanBootFlag,
                model.Description,
                (int)model.Type,
                model.ResourceGroupId,
                model.DefaultAccount,
                (int)model.SubType,
                model.MinRunningCount,
                model.MaxRunningCount,
                model.ScaleOutCount,
                model.ScaleInCount,
                model.TenantId,
                model.ScaleOutGroup,
                (int)model.ScaleInMode,
                (int)model.VmsLicenseMode,
                model.MailTo,
                model.UseHigherPolicy,
                Utility.GetThreadID(),
                DateTime.Now,
                model.Identifier);
        }

        /// <summary>
        /// Only the model's Identifier is used; every other field is ignored.
        /// </summary>
        public int Delete(Model.ServerGroup model)
        {
            return DeleteById(model.Identifier);
        }

        /// <summary>
        /// Reads one group by id with prepared command 6. Utility.ReadModel runs the command and
        /// passes rows to the delegate below.
        /// </summary>
        public Model.ServerGroup Read(Guid ElementId)
        {
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[6], ElementId);
            return Utility.ReadModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    // ModelReader.ServerGroup maps the current row using the extended-parameter
                    // DAO, and ReadAll from the base class completes the model. Every read method
                    // in this adapter uses this same mapping.
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        /// <summary>
        /// Lists groups with prepared command 0. No parameter is bound before it runs.
        /// </summary>
        public IEnumerable<Model.ServerGroup> Enumerate()
        {
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , this.CommandCollection[0], this.ExtendedParameterDao);
        }

        /// <summary>
        /// Uses the top-group query as stored, with no parameter bound.
        /// </summary>
        internal IEnumerable<Model.ServerGroup> EnumerateTop()
        {
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , this.CommandCollection[QueryIndex_GetDataByTopId], this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> Enumerate(Model.ServerGroup model)
        {
            // Command 9 gets the given model's Identifier as its id parameter.
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[9], model.Identifier);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal Model.ServerGroup Read(Model.Machine model) {
            // Binds the machine's ElementId, reached through a cast to ModelBase, while
            // EnumeratePool below binds the machine's Identifier instead.
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByRunningMachineId], ((Model.ModelBase)model).ElementId);
            return Utility.ReadModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        // For Pool Group for Machine
        internal IEnumerable<Model.ServerGroup> EnumeratePool(Model.Machine model) {
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByPoolMachineId], model.Identifier);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> Enumerate(Guid targetId)
        {
            // The target id is bound directly. Callers pass the id itself rather than a model.
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByTargetId], targetId);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> Enumerate(Model.Scenario model, ScenarioPoint scenarioPoint)
        {
            // Binds the scenario's Identifier and the scenarioPoint as a second parameter, in that
            // order.
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByScenarioId], model.Identifier, scenarioPoint);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        /// <summary>
        /// メソッド名 :テナント情報取得メソッド
        /// 
        /// 機能概要   :指定した条件に応じて、テナント情報テーブルから、レコードを取得する。
        /// 
        /// パラメータ :ServerGroupType
        /// 概要 :賃貸のグループタイプ
        /// 
        /// 戻り値    :プールグループリスト
        /// </summary>
        internal IEnumerable<Model.ServerGroup> Enumerate(ServerGroupType eType)
        {
            // GetCommand is used instead of GetCommandById, and the enum is passed as its int
            // value.
            SqlCommand sqlCommmand = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataByType], (int)eType);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        /// <summary>
        /// メソッド名 :テナント情報取得メソッド
        /// 
        /// 機能概要   :指定した条件に応じて、テナント情報テーブルから、レコードを取得する。
        /// 
        /// パラメータ :ResourceId
        /// 概要 :リソースID
        /// 
        /// 戻り値    :プールグループリスト（リソースに属するグループ）
        /// </summary>
        internal IEnumerable<Model.ServerGroup> EnumerateRelated(Model.ServerGroup model)
        {
            // Binds the given group's Identifier to the by-resource query.
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByResource], model.Identifier);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> EnumerateAll(Model.ServerGroup model)
        {
            // Binds the group's Identifier to the query named for all related groups.
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByServerGroupAll], model.Identifier);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Guid> EnumerateAllIdentifier(Model.ServerGroup model)
        {
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByServerGroupAllIdentifier], model.Identifier);
            // Only the Identifier column is read from each row, so no model mapping or extended
            // parameters are involved.
            return Utility.EnumerateIdentifier(sqlCommmand, "Identifier");
        }

        internal IEnumerable<Model.ServerGroup> Enumerate(IEnumerable<System.Guid> ids)
        {
            // Builds a command for the TBL_ServerGroup table over the given ids on the current
            // Session, ordered by m_SortKey. It does not use a prepared query from
            // CommandCollection.
            SqlCommand sqlCommmand = Utility.EnumerateModelCommand(Session, "TBL_ServerGroup", ids, m_SortKey);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> EnumerateAllByScenarioId(Model.Scenario model)
        {
            // Binds the scenario's Identifier to the all-by-scenario query, unlike the
            // point-filtered overload above.
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByScenarioIdAll], model.Identifier);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> Enumerate(Model.ResourcePoolCompound model)
        {
            // Binds the resource pool compound's Identifier.
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByResourceId], model.Identifier);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> EnumerateAssigned(Guid resourceId)
        {
            // Prepared command 3 with the resource id bound as its id parameter.
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[3], resourceId);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        public int GetSameNameCountInParent(Guid parentGroupId, Guid selfId, string name)
        {
            // A null name throws here, before any query runs.
            Utility.ThrowNullException(Utility.GetMethodName(), name, "name");
            // The scalar call takes its arguments in the order parentGroupId, name, selfId, which
            // differs from this method's own parameter order. The object result is cast straight
            // to int.
            return (int)ScalarSameNameCountInParent(parentGroupId, name, selfId);
        }

        /// <summary>
        /// An iterator, so nothing runs until the caller enumerates. It issues one Read per group
        /// id returned by EnumerateAllGroupInParent, passing the same hierarchy argument of -2 as
        /// EnumerateVmModelGroupInParent. Only names of Physical groups are yielded.
        /// </summary>
        public IEnumerable<string> EnumerateGroupNameInParent(Guid physicalGroupId)
        {
            foreach (Guid parentGroupId in EnumerateAllGroupInParent(physicalGroupId, -2))
            {
                Model.ServerGroup serverGroup = this.Read(parentGroupId);
                if (serverGroup.Type == ServerGroupType.Physical)
                {
                    yield return serverGroup.Name;
                }
            }
        }

        public IEnumerable<Guid> EnumerateAllGroupInParent(Guid parentGroupId, int maxHierarchyNo)
        {
            // Prepared command 2 gets maxHierarchyNo first and the parent id second, and only the
            // Identifier column is returned.
            SqlCommand sqlCommmand = Utility.GetCommand(this.CommandCollection[2], maxHierarchyNo, parentGroupId);
            return Utility.EnumerateIdentifier(sqlCommmand, "Identifier");
        }

        internal IEnumerable<Model.ServerGroup> EnumerateMonitoringModel()
        {
            // The monitoring query runs with no parameters.
            SqlCommand sqlCommmand = Utility.GetCommand(this.CommandCollection[QueryIndex_GetMonitoringModel]);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> EnumerateTenantGroup(ServerGroupSubType subType)
        {
            // The sub-type filter is passed as its int value.
            SqlCommand sqlCommmand = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataBySubType], (int)subType);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        /// <summary>
        /// An iterator like EnumerateGroupNameInParent: for each id in the hierarchy it reads the
        /// full group and yields the id only when the group is Virtual with sub-type VmModel.
        /// </summary>
        internal IEnumerable<Guid> EnumerateVmModelGroupInParent(Guid parentGroupId)
        {
            int maxHierarchyNo = -2;
            foreach (Guid guid in EnumerateAllGroupInParent(parentGroupId, maxHierarchyNo))
            {
                Model.ServerGroup serverGroup = this.Read(guid);
                if(serverGroup.Type == ServerGroupType.Virtual &&
                        serverGroup.SubType == ServerGroupSubType.VmModel)
                {
                    yield return serverGroup.Identifier;
                }
            }
        }

        internal Model.ServerGroup ReadTop(Guid groupId)
        {
            // Binds the given group id to the top-group query and returns a single model.
            SqlCommand sqlCommmand = Utility.GetCommandById(CommandCollection[QueryIndex_GetTopGroup], groupId);
            return Utility.ReadModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> FindByTenantId(string tenantId)
        {
            // The tenant id is passed as a string value, not as a Guid.
            SqlCommand sqlCommmand = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataByTenantId], tenantId);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }


        public Nullable<Guid> GetGroupIdByPath(string groupPath)
        {
            // Casts the scalar result to Guid?, so a null result comes back as a null Guid.
            return (Nullable<Guid>)ScalarGroupIdByPath(groupPath);
        }

        /// <summary>
        /// Maps each matched group's Identifier to its NodePath. No matching rows gives an empty
        /// dictionary.
        /// </summary>
        public Dictionary<Guid, string> EnumerateSmartGroupPath(string groupPath)
        {
            Dictionary<Guid, string> dic = new Dictionary<Guid, string>();
            SqlCommand sqlCommand = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataBySmartGroupPath], groupPath);
            // The using block disposes the reader even though the method returns from inside it.
            using (SqlDataReader reader = Utility.ExecuteReader(sqlCommand))
            {
                while (reader.Read())
                {
                    Guid identifier = reader.GetGuid(reader.GetOrdinal("Identifier"));
                    string nodePath = reader.GetString(reader.GetOrdinal("NodePath"));

                    // The indexer assignment means a repeated Identifier overwrites the earlier
                    // path instead of throwing, as Add would.
                    dic[identifier] = nodePath;
                }
                return dic;
            }
        }

        internal IEnumerable<Model.ServerGroup> EnumerateTenantByScenarioId(Guid resourceId, ResourcePoolType type)
        {
            // The four EnumerateTenantBy methods bind the resource id and then the pool type as an
            // int. They differ only in which prepared query they use.
            SqlCommand sqlCommmand = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataByTenantByScenarioId], resourceId, (int)type);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> EnumerateTenantByMachineProfileId(Guid resourceId, ResourcePoolType type)
        {
            // Same shape as EnumerateTenantByScenarioId, using the machine-profile query.
            SqlCommand sqlCommmand = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataByTenantByMachineProfileId], resourceId, (int)type);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> EnumerateTenantByCustomProfileId(Guid resourceId, ResourcePoolType type)
        {
            // Same shape, using the custom-profile query.
            SqlCommand sqlCommmand = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataByTenantByCustomProfileId], resourceId, (int)type);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerGroup> EnumerateTenantByNetworkId(Guid resourceId, ResourcePoolType type)
        {
            // Same shape, using the network query.
            SqlCommand sqlCommmand = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataByTenantByNetworkId], resourceId, (int)type);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }


        /// <summary>
        /// Finds the group that owns the given resource pool compound, or a group below it, by
        /// building a recursive query by hand. The anchor row is the group named as the compound's
        /// OwnerId. Each recursive step adds the groups whose ParentGroupId points at a group
        /// already found, and the final select keeps rows whose Type is 2.
        /// </summary>
        internal Model.ServerGroup GetOwnerGroup(Guid resourcePoolCompoundId)
        {
            // CreateQuery makes a command on the current Session, and its CommandText is set
            // directly from the text built below.
            SqlCommand cmd = Utility.CreateQuery(this.Session);
            System.Text.StringBuilder stb = new System.Text.StringBuilder();
            stb.AppendFormat("WITH ServerGroupEntries AS ");
            stb.AppendFormat("( ");
            stb.AppendFormat("SELECT sg.* ");
            stb.AppendFormat("FROM TBL_ServerGroup AS sg INNER JOIN ");
            stb.AppendFormat("TBL_ResourcePoolCompound AS rpc ON sg.Identifier = rpc.OwnerId ");
            // The compound id is written into the SQL as a quoted literal rather than bound as a
            // parameter.
            stb.AppendFormat("WHERE (rpc.Identifier IN ('{0}')) ", resourcePoolCompoundId.ToString());
            stb.AppendFormat("UNION ALL ");
            stb.AppendFormat("SELECT sg.* ");
            stb.AppendFormat("FROM TBL_ServerGroup AS sg ");
            stb.AppendFormat("INNER JOIN ServerGroupEntries AS parent ON ");
            stb.AppendFormat("sg.ParentGroupId = parent.Identifier ");
            stb.AppendFormat(") ");
            stb.AppendFormat("SELECT * FROM ServerGroupEntries ");
            // The Type value 2 is fixed here, whereas EnumerateVmsGroup takes the same filter from
            // its argument.
            stb.AppendFormat("WHERE Type = 2");
            cmd.CommandText = stb.ToString();
            // ReadModel is used because a single owner group is expected, unlike the list returned
            // by EnumerateVmsGroup.
            return Utility.ReadModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , cmd, this.ExtendedParameterDao);
        }

        /// <summary>
        /// Runs the same recursive query as GetOwnerGroup over the compound's owner group and its
        /// descendants, but filters by the given type and returns every matching row.
        /// </summary>
        internal IEnumerable<Model.ServerGroup> EnumerateVmsGroup(Guid resourcePoolCompoundId, ServerGroupType type)
        {
            SqlCommand cmd = Utility.CreateQuery(this.Session);
            System.Text.StringBuilder stb = new System.Text.StringBuilder();
            stb.AppendFormat("WITH ServerGroupEntries AS ");
            stb.AppendFormat("( ");
            stb.AppendFormat("SELECT sg.* ");
            stb.AppendFormat("FROM TBL_ServerGroup AS sg INNER JOIN ");
            stb.AppendFormat("TBL_ResourcePoolCompound AS rpc ON sg.Identifier = rpc.OwnerId ");
            stb.AppendFormat("WHERE (rpc.Identifier IN ('{0}')) ", resourcePoolCompoundId.ToString());
            stb.AppendFormat("UNION ALL ");
            stb.AppendFormat("SELECT sg.* ");
            stb.AppendFormat("FROM TBL_ServerGroup AS sg ");
            stb.AppendFormat("INNER JOIN ServerGroupEntries AS parent ON ");
            stb.AppendFormat("sg.ParentGroupId = parent.Identifier ");
            stb.AppendFormat(") ");
            stb.AppendFormat("SELECT * FROM ServerGroupEntries ");
            // The type is written into the text as its int value, for example 2 for the value
            // GetOwnerGroup uses.
            stb.AppendFormat("WHERE Type = {0}", (int)type);
            cmd.CommandText = stb.ToString();

            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , cmd, this.ExtendedParameterDao);
        }

        internal int GetPoolGroupCount(Guid machineId)
        {
            // The machine id is bound twice because the count query takes it for two parameters.
            SqlCommand cmd = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetPoolGroupCountByMachineId], machineId, machineId);
            // Runs the command directly with ExecuteScalar instead of through a Utility helper.
            Object objCount = cmd.ExecuteScalar();
            // A null result, which ExecuteScalar gives when no row comes back, is reported as
            // zero.
            if(objCount == null) {
                return 0;
            }
            return (int)objCount;
        }

        internal IEnumerable<Model.ServerGroup> EnumerateByName(string name)
        {
            // A null name throws before the by-name query, prepared command 8, is built.
            Utility.ThrowNullException(Utility.GetMethodName(), name, "name");
            SqlCommand sqlCommmand = Utility.GetCommand(this.CommandCollection[8], name);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        internal int GetGroupInDpmCount(Guid modelGroupId)
        {
            // The scalar result is cast straight to int.
            return (int)ScalarGroupInDpmCount(modelGroupId);
        }

        internal int GetDpmServerCount(Guid modelGroupId)
        {
            // Same pattern as GetGroupInDpmCount, using the server-count scalar query.
            return (int)ScalarDpmServerCount(modelGroupId);
        }

        internal IEnumerable<Model.ServerGroup> EnumerateByIpAddressPool(Model.IpAddressPool model)
        {
            // Prepared command 7 is bound through GetCommand, not GetCommandById, with the pool's
            // Identifier.
            SqlCommand sqlCommmand = Utility.GetCommand(this.CommandCollection[7], model.Identifier);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }
        /// <summary>
        /// メソッド名 :ディスクボリューム情報取得メソッド
        /// 
        /// 機能概要   :指定した条件に応じて、ディスクボリューム情報テーブルから、レコードを取得する。
        /// 
        /// パラメータ :ディスクボリュームNo.
        /// 
        /// 戻り値    :ディスクボリューム情報
        /// </summary>
        internal IEnumerable<Model.ServerGroup> EnumerateByDiskVolume(Model.DiskVolume model)
        {
            // Prepared command 4 gets the disk volume's Identifier as its id parameter.
            SqlCommand sqlCommmand = Utility.GetCommandById(this.CommandCollection[4], model.Identifier);
            return Utility.EnumerateModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }

        /// <summary>
        /// メソッド名 :デフォルトモデル取得メソッド
        /// 
        /// 機能概要   :グループに関連付けられているデフォルトモデルの取得を行う。
        /// 
        /// パラメータ :グループId
        /// 
        /// 戻り値    :サーバグループ情報
        /// </summary>
        internal Model.ServerGroup GetDefaultModel(Guid groupId)
        {
            // Passes the group id and a fixed second argument of 4 to the default-model query, and
            // returns a single model.
            SqlCommand sqlCommmand = Utility.GetCommand(CommandCollection[QueryIndex_GetDefaultModel], groupId, 4);
            return Utility.ReadModel<Model.ServerGroup>(
                delegate(SqlDataReader reader, ExtendedParameter epDao)
                {
                    return ReadAll(ModelReader.ServerGroup(reader, epDao));
                }
                , sqlCommmand, this.ExtendedParameterDao);
        }
    }

}
