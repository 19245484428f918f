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
    }
}
