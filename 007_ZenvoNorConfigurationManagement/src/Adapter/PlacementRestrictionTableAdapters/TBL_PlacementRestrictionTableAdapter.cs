namespace ZenvoNor.ConfigurationManagement.Adapter.PlacementRestrictionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PlacementRestriction: the element table's rows as ZenvoNor.Model.PlacementRestriction, with the queries
    /// that the PlacementRestriction DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PlacementRestrictionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.PlacementRestriction>, IElementTableAdapter<ZenvoNor.Model.PlacementRestriction> {
        private const string Columns = "[Identifier], [GroupId], [SourceId], [TargetId], [Type], [Flag], [Priority]";

        internal TBL_PlacementRestrictionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PlacementRestriction";
        }

        private IEnumerable<ZenvoNor.Model.PlacementRestriction> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PlacementRestriction>(Utility.EnumerateModel(ModelReader.PlacementRestriction, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.PlacementRestriction model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PlacementRestriction] ([Identifier], [GroupId], [SourceId], [TargetId], [Type], [Flag], [Priority]) VALUES (@Identifier, @GroupId, @SourceId, @TargetId, @Type, @Flag, @Priority)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.GroupId);
            AddParameter(command, "@SourceId", SqlDbType.UniqueIdentifier, model.SourceId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Flag", SqlDbType.Int, model.Flag);
            AddParameter(command, "@Priority", SqlDbType.Int, model.Priority);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PlacementRestriction model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_PlacementRestriction] SET [GroupId] = @GroupId, [SourceId] = @SourceId, [TargetId] = @TargetId, [Type] = @Type, [Flag] = @Flag, [Priority] = @Priority WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@GroupId", SqlDbType.UniqueIdentifier, model.GroupId);
            AddParameter(command, "@SourceId", SqlDbType.UniqueIdentifier, model.SourceId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Flag", SqlDbType.Int, model.Flag);
            AddParameter(command, "@Priority", SqlDbType.Int, model.Priority);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.PlacementRestriction model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PlacementRestriction] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PlacementRestriction> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PlacementRestriction"));
        }

        public ZenvoNor.Model.PlacementRestriction Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PlacementRestriction WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.PlacementRestriction model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
