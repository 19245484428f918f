namespace ZenvoNor.ConfigurationManagement.Adapter.NotSupportedFeatureTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_NotSupportedFeature: the element table's rows as ZenvoNor.Model.NotSupportedFeature, with the queries
    /// that the NotSupportedFeature DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_NotSupportedFeatureTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.NotSupportedFeature>, IElementTableAdapter<ZenvoNor.Model.NotSupportedFeature> {
        private const string Columns = "[Identifier], [MachineName], [ParentId]";

        internal TBL_NotSupportedFeatureTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_NotSupportedFeature";
        }

        private IEnumerable<ZenvoNor.Model.NotSupportedFeature> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.NotSupportedFeature>(Utility.EnumerateModel<ZenvoNor.Model.NotSupportedFeature>(Utility.ReaderToModel<ZenvoNor.Model.NotSupportedFeature>, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.NotSupportedFeature model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_NotSupportedFeature] ([Identifier], [MachineName], [ParentId]) VALUES (@Identifier, @MachineName, @ParentId)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@MachineName", SqlDbType.NVarChar, model.MachineName);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.NotSupportedFeature model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_NotSupportedFeature] SET [MachineName] = @MachineName, [ParentId] = @ParentId WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@MachineName", SqlDbType.NVarChar, model.MachineName);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.NotSupportedFeature model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NotSupportedFeature] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.NotSupportedFeature> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_NotSupportedFeature"));
        }

        public ZenvoNor.Model.NotSupportedFeature Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_NotSupportedFeature WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.NotSupportedFeature model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteByParentId(Guid parentId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_NotSupportedFeature] WHERE ([ParentId] = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Execute(command);
        }
    }
}
