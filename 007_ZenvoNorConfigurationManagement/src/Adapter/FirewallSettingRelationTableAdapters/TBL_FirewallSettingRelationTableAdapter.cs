namespace ZenvoNor.ConfigurationManagement.Adapter.FirewallSettingRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_FirewallSettingRelation: the relation rows as ZenvoNor.Model.FirewallSettingRelation, keyed by FirewallSettingId and TargetId, with the
    /// queries that the FirewallSettingRelation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_FirewallSettingRelationTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.FirewallSettingRelation>, IRelationTableAdapter<ZenvoNor.Model.FirewallSettingRelation> {
        private const string Columns = "[Identifier], [FirewallSettingId], [TargetId], [RuleNumber]";

        internal TBL_FirewallSettingRelationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_FirewallSettingRelation";
        }

        private IEnumerable<ZenvoNor.Model.FirewallSettingRelation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.FirewallSettingRelation>(Utility.EnumerateModel<ZenvoNor.Model.FirewallSettingRelation>(Utility.ReaderToModel<ZenvoNor.Model.FirewallSettingRelation>, command, null));
        }

        public int Create(ZenvoNor.Model.FirewallSettingRelation model) {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_FirewallSettingRelation] ([FirewallSettingId], [TargetId], [RuleNumber]) VALUES (@FirewallSettingId, @TargetId, @RuleNumber)");
            AddParameter(command, "@FirewallSettingId", SqlDbType.UniqueIdentifier, model.FirewallSettingId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@RuleNumber", SqlDbType.Int, model.RuleNumber);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.FirewallSettingRelation model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_FirewallSettingRelation] SET [RuleNumber] = @RuleNumber WHERE ([FirewallSettingId] = @FirewallSettingId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@RuleNumber", SqlDbType.Int, model.RuleNumber);
            AddParameter(command, "@FirewallSettingId", SqlDbType.UniqueIdentifier, model.FirewallSettingId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.FirewallSettingRelation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_FirewallSettingRelation] WHERE ([FirewallSettingId] = @FirewallSettingId) AND ([TargetId] = @TargetId)");
            AddParameter(command, "@FirewallSettingId", SqlDbType.UniqueIdentifier, model.FirewallSettingId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.FirewallSettingRelation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_FirewallSettingRelation"));
        }

        public ZenvoNor.Model.FirewallSettingRelation Read(Guid PrimaryKey, Guid SecondaryKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_FirewallSettingRelation WHERE (FirewallSettingId = @PrimaryKey) AND (TargetId = @SecondaryKey)");
            AddParameter(command, "@PrimaryKey", SqlDbType.UniqueIdentifier, PrimaryKey);
            AddParameter(command, "@SecondaryKey", SqlDbType.UniqueIdentifier, SecondaryKey);
            foreach (ZenvoNor.Model.FirewallSettingRelation model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByFirewallSettingId(Guid firewallSettingId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_FirewallSettingRelation] WHERE ([FirewallSettingId] = @FirewallSettingId)");
            AddParameter(command, "@FirewallSettingId", SqlDbType.UniqueIdentifier, firewallSettingId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_FirewallSettingRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}
