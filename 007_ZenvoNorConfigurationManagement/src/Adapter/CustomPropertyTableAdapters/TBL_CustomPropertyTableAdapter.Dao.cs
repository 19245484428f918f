namespace ZenvoNor.ConfigurationManagement.Adapter.CustomPropertyTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_CustomProperty that the CustomProperty DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_CustomPropertyTableAdapter {
        internal IEnumerable<ZenvoNor.Model.CustomProperty> Enumerate(ZenvoNor.CustomPropertyType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomProperty WHERE (Type = @Type)");
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.CustomProperty> EnumerateByTarget(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomProperty WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.CustomProperty> EnumerateByTarget(Guid targetId, ZenvoNor.CustomPropertyType type) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomProperty WHERE (TargetId = @TargetId) AND (Type = @Type)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Select(command);
        }

        internal int DeleteByTarget(Guid targetId, ZenvoNor.CustomPropertyType type) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_CustomProperty] WHERE ([TargetId] = @TargetId) AND ([Type] = @Type)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@Type", SqlDbType.Int, (int)type);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_CustomProperty] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        internal ZenvoNor.Model.CustomProperty Read(Guid targetId, string name) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_CustomProperty WHERE (TargetId = @TargetId) AND (Name = @Name)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, name);
            foreach (ZenvoNor.Model.CustomProperty row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
