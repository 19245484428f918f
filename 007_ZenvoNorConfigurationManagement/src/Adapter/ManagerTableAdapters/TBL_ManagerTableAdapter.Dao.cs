namespace ZenvoNor.ConfigurationManagement.Adapter.ManagerTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_Manager that the Manager DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ManagerTableAdapter {
        internal IEnumerable<ZenvoNor.Model.Manager> Enumerate(ZenvoNor.Model.Machine model) {
            SqlCommand command = CreateCommand("SELECT mg.* FROM TBL_Manager AS mg INNER JOIN TBL_ManagerRelation AS rel ON mg.Identifier = rel.ManagerId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Manager> Enumerate(ZenvoNor.Model.Machine model, ZenvoNor.ManagerType managerType) {
            SqlCommand command = CreateCommand("SELECT mg.* FROM TBL_Manager AS mg INNER JOIN TBL_ManagerRelation AS rel ON mg.Identifier = rel.ManagerId WHERE (rel.TargetId = @TargetId) AND (mg.Type = @Type)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            AddParameter(command, "@Type", SqlDbType.Int, (int)managerType);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Manager> EnumerateByManagerType(ZenvoNor.ManagerType managerType) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Manager WHERE (Type = @Type)");
            AddParameter(command, "@Type", SqlDbType.Int, (int)managerType);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Manager> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT mg.* FROM TBL_Manager AS mg INNER JOIN TBL_ManagerRelation AS rel ON mg.Identifier = rel.ManagerId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Manager> EnumerateByTargetId(Guid targetId, ZenvoNor.ManagerType managerType) {
            SqlCommand command = CreateCommand("SELECT mg.* FROM TBL_Manager AS mg INNER JOIN TBL_ManagerRelation AS rel ON mg.Identifier = rel.ManagerId WHERE (rel.TargetId = @TargetId) AND (mg.Type = @Type)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@Type", SqlDbType.Int, (int)managerType);
            return Select(command);
        }

        internal ZenvoNor.Model.Manager FindByHostinfo(string hostName, int portNo) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Manager WHERE (HostName = @HostName) AND (PortNo = @PortNo)");
            AddParameter(command, "@HostName", SqlDbType.NVarChar, hostName);
            AddParameter(command, "@PortNo", SqlDbType.Int, portNo);
            foreach (ZenvoNor.Model.Manager row in Select(command)) {
                return row;
            }
            return null;
        }

        internal ZenvoNor.Model.Manager FindByHostName(string hostName, ZenvoNor.ManagerType[] managerTypes) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Manager WHERE (HostName = @HostName)");
            AddParameter(command, "@HostName", SqlDbType.NVarChar, hostName);
            string[] names = new string[managerTypes.Length];
            for (int i = 0; i < managerTypes.Length; i++) {
                names[i] = "@Type" + i;
                AddParameter(command, names[i], SqlDbType.Int, (int)managerTypes[i]);
            }
            command.CommandText += " AND (Type IN (" + string.Join(", ", names) + "))";
            foreach (ZenvoNor.Model.Manager row in Select(command)) {
                return row;
            }
            return null;
        }

        internal ZenvoNor.Model.Manager FindByInstalledMachine(ZenvoNor.Model.Machine model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Manager WHERE (InstalledMachineId = @InstalledMachineId)");
            AddParameter(command, "@InstalledMachineId", SqlDbType.UniqueIdentifier, model.Identifier);
            foreach (ZenvoNor.Model.Manager row in Select(command)) {
                return row;
            }
            return null;
        }

        internal ZenvoNor.Model.Manager FindByUrl(Uri url) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Manager WHERE (Url = @Url)");
            AddParameter(command, "@Url", SqlDbType.NVarChar, url.ToString());
            foreach (ZenvoNor.Model.Manager row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.Manager> Enumerate(ZenvoNor.Model.Manager model) {
            SqlCommand command = CreateCommand("SELECT mg.* FROM TBL_Manager AS mg INNER JOIN TBL_ManagerRelation AS rel ON mg.Identifier = rel.TargetId WHERE (rel.ManagerId = @ManagerId)");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal ZenvoNor.Model.Manager GetVMServer(ZenvoNor.Model.Machine model) {
            SqlCommand command = CreateCommand("SELECT mg.* FROM TBL_Manager AS mg INNER JOIN TBL_ManagerRelation AS rel ON mg.Identifier = rel.ManagerId WHERE (rel.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.Identifier);
            foreach (ZenvoNor.Model.Manager row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.Manager> EnumerateByTopManager(ZenvoNor.Model.Manager model) {
            SqlCommand command = CreateCommand("WITH tree(Identifier) AS (SELECT rel.TargetId FROM TBL_ManagerRelation AS rel WHERE (rel.ManagerId = @ManagerId) UNION ALL SELECT rel2.TargetId FROM TBL_ManagerRelation AS rel2 INNER JOIN tree ON rel2.ManagerId = tree.Identifier) SELECT mg.* FROM TBL_Manager AS mg WHERE mg.Identifier IN (SELECT Identifier FROM tree)");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Manager> EnumerateVMServer(ZenvoNor.Model.Manager model) {
            SqlCommand command = CreateCommand("SELECT mg.* FROM TBL_Manager AS mg INNER JOIN TBL_ManagerRelation AS rel ON mg.Identifier = rel.TargetId WHERE (rel.ManagerId = @ManagerId)");
            AddParameter(command, "@ManagerId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal int GetSameNameCountInParent(Guid parentGroupId, Guid selfId, string name) {
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM TBL_Manager AS mg INNER JOIN TBL_ManagerRelation AS rel ON mg.Identifier = rel.TargetId WHERE (rel.ManagerId = @ParentId) AND (mg.HostName = @Name) AND (mg.Identifier <> @SelfId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentGroupId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, name);
            AddParameter(command, "@SelfId", SqlDbType.UniqueIdentifier, selfId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        internal IEnumerable<string> EnumerateGroupNameInParent(Guid physicalGroupId) {
            SqlCommand command = CreateCommand("SELECT mg.HostName FROM TBL_Manager AS mg INNER JOIN TBL_ManagerRelation AS rel ON mg.Identifier = rel.TargetId WHERE rel.ManagerId IN (SELECT p.ManagerId FROM TBL_ManagerRelation AS p WHERE (p.TargetId = @Id)) ORDER BY mg.HostName");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, physicalGroupId);
            List<string> names = new List<string>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    names.Add(reader.IsDBNull(0) ? null : reader.GetString(0));
                }
            }
            return names;
        }

        internal IEnumerable<Guid> EnumerateAllGroupInParent(Guid parentGroupId) {
            SqlCommand command = CreateCommand("WITH tree(Identifier) AS (SELECT rel.TargetId FROM TBL_ManagerRelation AS rel WHERE (rel.ManagerId = @Id) UNION ALL SELECT rel2.TargetId FROM TBL_ManagerRelation AS rel2 INNER JOIN tree ON rel2.ManagerId = tree.Identifier) SELECT Identifier FROM tree");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, parentGroupId);
            List<Guid> ids = new List<Guid>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    ids.Add(reader.GetGuid(0));
                }
            }
            return ids;
        }

        internal IEnumerable<Guid> EnumerateAllGroupInParentByDataCenterId(Guid dataCenterId) {
            SqlCommand command = CreateCommand("WITH tree(Identifier) AS (SELECT @Id UNION ALL SELECT rel2.TargetId FROM TBL_ManagerRelation AS rel2 INNER JOIN tree ON rel2.ManagerId = tree.Identifier) SELECT Identifier FROM tree");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, dataCenterId);
            List<Guid> ids = new List<Guid>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    ids.Add(reader.GetGuid(0));
                }
            }
            return ids;
        }
    }
}
