namespace ZenvoNor.ConfigurationManagement.Adapter.BackupRestoreOptionDetailTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_BackupRestoreOptionDetail: the element table's rows as ZenvoNor.Model.BackupRestoreOptionDetail, with the queries
    /// that the BackupRestoreOptionDetail DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_BackupRestoreOptionDetailTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.BackupRestoreOptionDetail>, IElementTableAdapter<ZenvoNor.Model.BackupRestoreOptionDetail> {
        private const string Columns = "[Identifier], [TargetId], [SoftWareId], [ScenarioPoint], [BackupImageId], [BackupDescription]";

        internal TBL_BackupRestoreOptionDetailTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_BackupRestoreOptionDetail";
        }

        private IEnumerable<ZenvoNor.Model.BackupRestoreOptionDetail> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.BackupRestoreOptionDetail>(Utility.EnumerateModel(ModelReader.BackupRestoreOptionDetail, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.BackupRestoreOptionDetail model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_BackupRestoreOptionDetail] ([Identifier], [TargetId], [SoftWareId], [ScenarioPoint], [BackupImageId], [BackupDescription]) VALUES (@Identifier, @TargetId, @SoftWareId, @ScenarioPoint, @BackupImageId, @BackupDescription)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@SoftWareId", SqlDbType.UniqueIdentifier, model.SoftWareId);
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, model.ScenarioPoint);
            AddParameter(command, "@BackupImageId", SqlDbType.UniqueIdentifier, model.BackupImageId);
            AddParameter(command, "@BackupDescription", SqlDbType.NVarChar, model.BackupDescription);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.BackupRestoreOptionDetail model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_BackupRestoreOptionDetail] SET [TargetId] = @TargetId, [SoftWareId] = @SoftWareId, [ScenarioPoint] = @ScenarioPoint, [BackupImageId] = @BackupImageId, [BackupDescription] = @BackupDescription WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@SoftWareId", SqlDbType.UniqueIdentifier, model.SoftWareId);
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, model.ScenarioPoint);
            AddParameter(command, "@BackupImageId", SqlDbType.UniqueIdentifier, model.BackupImageId);
            AddParameter(command, "@BackupDescription", SqlDbType.NVarChar, model.BackupDescription);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.BackupRestoreOptionDetail model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_BackupRestoreOptionDetail] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.BackupRestoreOptionDetail> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_BackupRestoreOptionDetail"));
        }

        public ZenvoNor.Model.BackupRestoreOptionDetail Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_BackupRestoreOptionDetail WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.BackupRestoreOptionDetail model in Select(command)) {
                return model;
            }
            return null;
        }

        internal int DeleteBySoftWareId(Guid softWareId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_BackupRestoreOptionDetail] WHERE ([SoftWareId] = @SoftWareId)");
            AddParameter(command, "@SoftWareId", SqlDbType.UniqueIdentifier, softWareId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_BackupRestoreOptionDetail] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}
