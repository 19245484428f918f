namespace ZenvoNor.ConfigurationManagement.Adapter.DatastoreSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DatastoreSetting: the element table's rows as ZenvoNor.Model.DatastoreSetting, with the queries
    /// that the DatastoreSetting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DatastoreSettingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DatastoreSetting>, IElementTableAdapter<ZenvoNor.Model.DatastoreSetting> {
        private const string Columns = "[Identifier], [TargetId], [Name], [Priority], [CandidateFlag], [Description]";

        internal TBL_DatastoreSettingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DatastoreSetting";
        }

        private IEnumerable<ZenvoNor.Model.DatastoreSetting> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DatastoreSetting>(Utility.EnumerateModel(ModelReader.DatastoreSetting, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.DatastoreSetting model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DatastoreSetting] ([Identifier], [TargetId], [Name], [Priority], [CandidateFlag], [Description]) VALUES (@Identifier, @TargetId, @Name, @Priority, @CandidateFlag, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Priority", SqlDbType.Int, model.Priority);
            AddParameter(command, "@CandidateFlag", SqlDbType.Bit, model.CandidateFlag);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DatastoreSetting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DatastoreSetting] SET [TargetId] = @TargetId, [Name] = @Name, [Priority] = @Priority, [CandidateFlag] = @CandidateFlag, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Priority", SqlDbType.Int, model.Priority);
            AddParameter(command, "@CandidateFlag", SqlDbType.Bit, model.CandidateFlag);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DatastoreSetting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DatastoreSetting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DatastoreSetting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DatastoreSetting"));
        }

        public ZenvoNor.Model.DatastoreSetting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DatastoreSetting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DatastoreSetting model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
