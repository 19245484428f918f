namespace ZenvoNor.ConfigurationManagement.Adapter.InstalledSoftwareTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_InstalledSoftware: the element table's rows as ZenvoNor.Model.InstalledSoftware, with the queries
    /// that the InstalledSoftware DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_InstalledSoftwareTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.InstalledSoftware>, IElementTableAdapter<ZenvoNor.Model.InstalledSoftware> {
        private const string Columns = "[Identifier], [TargetId], [Type], [Name], [Version], [Description]";

        internal TBL_InstalledSoftwareTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_InstalledSoftware";
        }

        private IEnumerable<ZenvoNor.Model.InstalledSoftware> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.InstalledSoftware>(Utility.EnumerateModel(ModelReader.InstalledSoftware, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.InstalledSoftware model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_InstalledSoftware] ([Identifier], [TargetId], [Type], [Name], [Version], [Description]) VALUES (@Identifier, @TargetId, @Type, @Name, @Version, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Version", SqlDbType.NVarChar, model.Version);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.InstalledSoftware model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_InstalledSoftware] SET [TargetId] = @TargetId, [Type] = @Type, [Name] = @Name, [Version] = @Version, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Version", SqlDbType.NVarChar, model.Version);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.InstalledSoftware model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_InstalledSoftware] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.InstalledSoftware> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_InstalledSoftware"));
        }

        public ZenvoNor.Model.InstalledSoftware Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_InstalledSoftware WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.InstalledSoftware model in Select(command)) {
                return model;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.InstalledSoftware> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_InstalledSoftware WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }
    }
}
