namespace ZenvoNor.ConfigurationManagement.Adapter.MachineSettingsTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_MachineSettings: the element table's rows as ZenvoNor.Model.MachineSettings, with the queries
    /// that the MachineSettings DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_MachineSettingsTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.MachineSettings>, IElementTableAdapter<ZenvoNor.Model.MachineSettings> {
        private const string Columns = "[Identifier], [MachineId], [NetworkName], [AssetNo], [Administrator], [Department], [ManufacturerId], [ProductId]";

        internal TBL_MachineSettingsTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_MachineSettings";
        }

        private IEnumerable<ZenvoNor.Model.MachineSettings> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.MachineSettings>(Utility.EnumerateModel(ModelReader.MachineSettings, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.MachineSettings model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_MachineSettings] ([Identifier], [MachineId], [NetworkName], [AssetNo], [Administrator], [Department], [ManufacturerId], [ProductId]) VALUES (@Identifier, @MachineId, @NetworkName, @AssetNo, @Administrator, @Department, @ManufacturerId, @ProductId)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@NetworkName", SqlDbType.NVarChar, model.NetworkName);
            AddParameter(command, "@AssetNo", SqlDbType.NVarChar, model.AssetNo);
            AddParameter(command, "@Administrator", SqlDbType.NVarChar, model.Administrator);
            AddParameter(command, "@Department", SqlDbType.NVarChar, model.Department);
            AddParameter(command, "@ManufacturerId", SqlDbType.Int, model.ManufacturerId);
            AddParameter(command, "@ProductId", SqlDbType.Int, model.ProductId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.MachineSettings model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_MachineSettings] SET [MachineId] = @MachineId, [NetworkName] = @NetworkName, [AssetNo] = @AssetNo, [Administrator] = @Administrator, [Department] = @Department, [ManufacturerId] = @ManufacturerId, [ProductId] = @ProductId WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@NetworkName", SqlDbType.NVarChar, model.NetworkName);
            AddParameter(command, "@AssetNo", SqlDbType.NVarChar, model.AssetNo);
            AddParameter(command, "@Administrator", SqlDbType.NVarChar, model.Administrator);
            AddParameter(command, "@Department", SqlDbType.NVarChar, model.Department);
            AddParameter(command, "@ManufacturerId", SqlDbType.Int, model.ManufacturerId);
            AddParameter(command, "@ProductId", SqlDbType.Int, model.ProductId);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.MachineSettings model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_MachineSettings] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.MachineSettings> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_MachineSettings"));
        }

        public ZenvoNor.Model.MachineSettings Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MachineSettings WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.MachineSettings model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
