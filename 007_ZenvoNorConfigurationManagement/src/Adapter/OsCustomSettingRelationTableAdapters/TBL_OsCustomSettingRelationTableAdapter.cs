namespace ZenvoNor.ConfigurationManagement.Adapter.OsCustomSettingRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_OsCustomSettingRelation: the relation rows as ZenvoNor.Model.OsCustomSettingRelation, keyed by OsCustomSettingId and TargetId, with the
    /// queries that the OsCustomSettingRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_OsCustomSettingRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.OsCustomSettingRelation>, IRelationTableAdapter<ZenvoNor.Model.OsCustomSettingRelation> {
        private const string Columns = "[TargetId], [OsCustomSettingId]";

        internal TBL_OsCustomSettingRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_OsCustomSettingRelation";
        }

        private IEnumerable<ZenvoNor.Model.OsCustomSettingRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.OsCustomSettingRelation>(Utility.EnumerateModel<ZenvoNor.Model.OsCustomSettingRelation>(Utility.ReaderToModel<ZenvoNor.Model.OsCustomSettingRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.OsCustomSettingRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_OsCustomSettingRelation] ([TargetId], [OsCustomSettingId]) VALUES (@TargetId, @OsCustomSettingId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@OsCustomSettingId", SqlDbType.UniqueIdentifier, model.OsCustomSettingId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.OsCustomSettingRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_OsCustomSettingRelation] WHERE ([OsCustomSettingId] = @OsCustomSettingId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@OsCustomSettingId", SqlDbType.UniqueIdentifier, model.OsCustomSettingId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.OsCustomSettingRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_OsCustomSettingRelation] WHERE ([OsCustomSettingId] = @OsCustomSettingId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@OsCustomSettingId", SqlDbType.UniqueIdentifier, model.OsCustomSettingId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.OsCustomSettingRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSettingRelation"));
        }

        public ZenvoNor.Model.OsCustomSettingRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OsCustomSettingRelation WHERE (OsCustomSettingId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.OsCustomSettingRelation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
