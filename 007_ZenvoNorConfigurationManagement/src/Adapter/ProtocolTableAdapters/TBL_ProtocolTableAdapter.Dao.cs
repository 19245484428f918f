namespace ZenvoNor.ConfigurationManagement.Adapter.ProtocolTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_Protocol that the Protocol DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ProtocolTableAdapter {
        internal int DeleteByAccountId(Guid parentId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Protocol] WHERE ([ParentId] = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.Protocol> Enumerate(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Protocol WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }

        internal ZenvoNor.Model.Protocol Read(Guid parentId, int connectType, int accountProtocol) {
            SqlCommand command = CreateCommand("SELECT pr.* FROM TBL_Protocol AS pr INNER JOIN TBL_MachineAccount AS ac ON pr.ParentId = ac.Identifier WHERE (ac.ParentId = @ParentId) AND (ac.Type = @Type) AND (pr.AccountProtocol = @AccountProtocol)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            AddParameter(command, "@Type", SqlDbType.Int, connectType);
            AddParameter(command, "@AccountProtocol", SqlDbType.Int, accountProtocol);
            foreach (ZenvoNor.Model.Protocol row in Select(command)) {
                return row;
            }
            return null;
        }

        internal ZenvoNor.Model.Protocol ReadAny(Guid parentId, int connectType, int accountProtocol) {
            SqlCommand command = CreateCommand("SELECT pr.* FROM TBL_Protocol AS pr INNER JOIN TBL_MachineAccount AS ac ON pr.ParentId = ac.Identifier WHERE (ac.ParentId = @ParentId) AND (pr.AccountProtocol = @AccountProtocol) AND (pr.Enable = @Enable) ORDER BY CASE WHEN ac.Type = @Type THEN 0 ELSE 1 END, ac.Type");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            AddParameter(command, "@Type", SqlDbType.Int, connectType);
            AddParameter(command, "@AccountProtocol", SqlDbType.Int, accountProtocol);
            AddParameter(command, "@Enable", SqlDbType.Bit, true);
            foreach (ZenvoNor.Model.Protocol row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
