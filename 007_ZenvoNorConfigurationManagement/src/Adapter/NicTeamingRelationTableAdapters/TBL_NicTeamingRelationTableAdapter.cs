namespace ZenvoNor.ConfigurationManagement.Adapter.NicTeamingRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_NicTeamingRelation: the relation rows as ZenvoNor.Model.NicTeamingRelation, keyed by VirtualNicId and RealNicId, with the
    /// queries that the NicTeamingRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_NicTeamingRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.NicTeamingRelation>, IRelationTableAdapter<ZenvoNor.Model.NicTeamingRelation> {
        private const string Columns = "[VirtualNicId], [RealNicId]";

        internal TBL_NicTeamingRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_NicTeamingRelation";
        }

        private IEnumerable<ZenvoNor.Model.NicTeamingRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.NicTeamingRelation>(Utility.EnumerateModel<ZenvoNor.Model.NicTeamingRelation>(Utility.ReaderToModel<ZenvoNor.Model.NicTeamingRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.NicTeamingRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_NicTeamingRelation] ([VirtualNicId], [RealNicId]) VALUES (@VirtualNicId, @RealNicId)");
            AddParameter(command, "@VirtualNicId", SqlDbType.UniqueIdentifier, model.VirtualNicId);
            AddParameter(command, "@RealNicId", SqlDbType.UniqueIdentifier, model.RealNicId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.NicTeamingRelation model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_NicTeamingRelation] WHERE ([VirtualNicId] = @VirtualNicId) AND ([RealNicId] = @RealNicId)");
            AddParameter(command, "@VirtualNicId", SqlDbType.UniqueIdentifier, model.VirtualNicId);
            AddParameter(command, "@RealNicId", SqlDbType.UniqueIdentifier, model.RealNicId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.NicTeamingRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NicTeamingRelation] WHERE ([VirtualNicId] = @VirtualNicId) AND ([RealNicId] = @RealNicId)");
            AddParameter(command, "@VirtualNicId", SqlDbType.UniqueIdentifier, model.VirtualNicId);
            AddParameter(command, "@RealNicId", SqlDbType.UniqueIdentifier, model.RealNicId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.NicTeamingRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_NicTeamingRelation"));
        }

        public ZenvoNor.Model.NicTeamingRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NicTeamingRelation WHERE (VirtualNicId = @PrimaryKey) AND (RealNicId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.NicTeamingRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByVirtualNicId(Guid virtualNicId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NicTeamingRelation] WHERE ([VirtualNicId] = @VirtualNicId)");
            AddParameter(command, "@VirtualNicId", SqlDbType.UniqueIdentifier, virtualNicId);
            return Execute(command);
        }

        internal int DeleteByRealNicId(Guid realNicId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NicTeamingRelation] WHERE ([RealNicId] = @RealNicId)");
            AddParameter(command, "@RealNicId", SqlDbType.UniqueIdentifier, realNicId);
            return Execute(command);
        }
    }
}
