namespace ZenvoNor.ConfigurationManagement.Adapter.DependencySettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DependencySetting: the element table's rows as ZenvoNor.Model.DependencySetting, with the queries
    /// that the DependencySetting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DependencySettingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DependencySetting>, IElementTableAdapter<ZenvoNor.Model.DependencySetting> {
        private const string Columns = "[Identifier], [Name], [Enabled], [AutoDependency], [WeakDependency]";

        internal TBL_DependencySettingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DependencySetting";
        }

        private IEnumerable<ZenvoNor.Model.DependencySetting> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DependencySetting>(Utility.EnumerateModel(ModelReader.DependencySetting, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.DependencySetting model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DependencySetting] ([Identifier], [Name], [Enabled], [AutoDependency], [WeakDependency]) VALUES (@Identifier, @Name, @Enabled, @AutoDependency, @WeakDependency)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Enabled", SqlDbType.Int, model.Enabled);
            AddParameter(command, "@AutoDependency", SqlDbType.Int, model.AutoDependency);
            AddParameter(command, "@WeakDependency", SqlDbType.Int, model.WeakDependency);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DependencySetting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DependencySetting] SET [Name] = @Name, [Enabled] = @Enabled, [AutoDependency] = @AutoDependency, [WeakDependency] = @WeakDependency WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Enabled", SqlDbType.Int, model.Enabled);
            AddParameter(command, "@AutoDependency", SqlDbType.Int, model.AutoDependency);
            AddParameter(command, "@WeakDependency", SqlDbType.Int, model.WeakDependency);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DependencySetting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DependencySetting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DependencySetting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DependencySetting"));
        }

        public ZenvoNor.Model.DependencySetting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DependencySetting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DependencySetting model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
