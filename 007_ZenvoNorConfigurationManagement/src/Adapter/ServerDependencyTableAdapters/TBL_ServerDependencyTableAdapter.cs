namespace ZenvoNor.ConfigurationManagement.Adapter.ServerDependencyTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ServerDependency: the element table's rows as ZenvoNor.Model.ServerDependency, with the queries
    /// that the ServerDependency DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ServerDependencyTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.ServerDependency>, IElementTableAdapter<ZenvoNor.Model.ServerDependency> {
        private const string Columns = "[Identifier], [DependencySettingId], [SourceId], [DestinationId]";

        internal TBL_ServerDependencyTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ServerDependency";
        }

        private IEnumerable<ZenvoNor.Model.ServerDependency> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ServerDependency>(Utility.EnumerateModel(ModelReader.ServerDependency, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.ServerDependency model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ServerDependency] ([Identifier], [DependencySettingId], [SourceId], [DestinationId]) VALUES (@Identifier, @DependencySettingId, @SourceId, @DestinationId)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@DependencySettingId", SqlDbType.UniqueIdentifier, model.DependencySettingId);
            AddParameter(command, "@SourceId", SqlDbType.UniqueIdentifier, model.SourceId);
            AddParameter(command, "@DestinationId", SqlDbType.UniqueIdentifier, model.DestinationId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ServerDependency model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_ServerDependency] SET [DependencySettingId] = @DependencySettingId, [SourceId] = @SourceId, [DestinationId] = @DestinationId WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@DependencySettingId", SqlDbType.UniqueIdentifier, model.DependencySettingId);
            AddParameter(command, "@SourceId", SqlDbType.UniqueIdentifier, model.SourceId);
            AddParameter(command, "@DestinationId", SqlDbType.UniqueIdentifier, model.DestinationId);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ServerDependency model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ServerDependency] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ServerDependency> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ServerDependency"));
        }

        public ZenvoNor.Model.ServerDependency Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ServerDependency WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.ServerDependency model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByDependencySetting(Guid dependencySettingId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ServerDependency] WHERE ([DependencySettingId] = @DependencySettingId)");
            AddParameter(command, "@DependencySettingId", SqlDbType.UniqueIdentifier, dependencySettingId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.ServerDependency> EnumerateByDependencySetting(Guid dependencySettingId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ServerDependency WHERE (DependencySettingId = @DependencySettingId)");
            AddParameter(command, "@DependencySettingId", SqlDbType.UniqueIdentifier, dependencySettingId);
            return Select(command);
        }
    }
}
