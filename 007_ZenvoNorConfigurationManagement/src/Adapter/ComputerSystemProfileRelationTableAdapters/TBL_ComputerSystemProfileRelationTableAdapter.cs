namespace ZenvoNor.ConfigurationManagement.Adapter.ComputerSystemProfileRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ComputerSystemProfileRelation: the relation rows as ZenvoNor.Model.ComputerSystemProfileRelation, keyed by ComputerSystemProfileId and TargetId, with the
    /// queries that the ComputerSystemProfileRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ComputerSystemProfileRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.ComputerSystemProfileRelation>, IRelationTableAdapter<ZenvoNor.Model.ComputerSystemProfileRelation> {
        private const string Columns = "[ComputerSystemProfileId], [TargetId]";

        internal TBL_ComputerSystemProfileRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ComputerSystemProfileRelation";
        }

        private IEnumerable<ZenvoNor.Model.ComputerSystemProfileRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ComputerSystemProfileRelation>(Utility.EnumerateModel<ZenvoNor.Model.ComputerSystemProfileRelation>(Utility.ReaderToModel<ZenvoNor.Model.ComputerSystemProfileRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.ComputerSystemProfileRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ComputerSystemProfileRelation] ([ComputerSystemProfileId], [TargetId]) VALUES (@ComputerSystemProfileId, @TargetId)");
            AddParameter(command, "@ComputerSystemProfileId", SqlDbType.UniqueIdentifier, model.ComputerSystemProfileId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ComputerSystemProfileRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_ComputerSystemProfileRelation] WHERE ([ComputerSystemProfileId] = @ComputerSystemProfileId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@ComputerSystemProfileId", SqlDbType.UniqueIdentifier, model.ComputerSystemProfileId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.ComputerSystemProfileRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ComputerSystemProfileRelation] WHERE ([ComputerSystemProfileId] = @ComputerSystemProfileId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@ComputerSystemProfileId", SqlDbType.UniqueIdentifier, model.ComputerSystemProfileId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ComputerSystemProfileRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ComputerSystemProfileRelation"));
        }

        public ZenvoNor.Model.ComputerSystemProfileRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ComputerSystemProfileRelation WHERE (ComputerSystemProfileId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.ComputerSystemProfileRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByComputerSystemProfileId(Guid computerSystemProfileId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ComputerSystemProfileRelation] WHERE ([ComputerSystemProfileId] = @ComputerSystemProfileId)");
            AddParameter(command, "@ComputerSystemProfileId", SqlDbType.UniqueIdentifier, computerSystemProfileId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ComputerSystemProfileRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}
