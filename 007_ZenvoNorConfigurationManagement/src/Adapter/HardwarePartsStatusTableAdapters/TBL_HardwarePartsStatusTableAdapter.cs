namespace ZenvoNor.ConfigurationManagement.Adapter.HardwarePartsStatusTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_HardwarePartsStatus: the element table's rows as ZenvoNor.Model.HardwarePartsStatus, with the queries
    /// that the HardwarePartsStatus DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_HardwarePartsStatusTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.HardwarePartsStatus>, IElementTableAdapter<ZenvoNor.Model.HardwarePartsStatus> {
        private const string Columns = "[Identifier], [TargetId], [HardwarePartsName], [Status], [UpdateDate]";

        internal TBL_HardwarePartsStatusTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_HardwarePartsStatus";
        }

        private IEnumerable<ZenvoNor.Model.HardwarePartsStatus> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.HardwarePartsStatus>(Utility.EnumerateModel(ModelReader.HardwarePartsStatus, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.HardwarePartsStatus model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_HardwarePartsStatus] ([Identifier], [TargetId], [HardwarePartsName], [Status], [UpdateDate]) VALUES (@Identifier, @TargetId, @HardwarePartsName, @Status, @UpdateDate)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@HardwarePartsName", SqlDbType.NVarChar, model.HardwarePartsName);
            AddParameter(command, "@Status", SqlDbType.NVarChar, model.Status);
            AddParameter(command, "@UpdateDate", SqlDbType.DateTime, model.UpdateDate);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.HardwarePartsStatus model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_HardwarePartsStatus] SET [TargetId] = @TargetId, [HardwarePartsName] = @HardwarePartsName, [Status] = @Status, [UpdateDate] = @UpdateDate WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@HardwarePartsName", SqlDbType.NVarChar, model.HardwarePartsName);
            AddParameter(command, "@Status", SqlDbType.NVarChar, model.Status);
            AddParameter(command, "@UpdateDate", SqlDbType.DateTime, model.UpdateDate);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.HardwarePartsStatus model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_HardwarePartsStatus] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.HardwarePartsStatus> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_HardwarePartsStatus"));
        }

        public ZenvoNor.Model.HardwarePartsStatus Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_HardwarePartsStatus WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.HardwarePartsStatus model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
