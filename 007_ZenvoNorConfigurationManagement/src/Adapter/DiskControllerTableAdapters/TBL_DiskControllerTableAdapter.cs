namespace ZenvoNor.ConfigurationManagement.Adapter.DiskControllerTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DiskController: the element table's rows as ZenvoNor.Model.DiskController, with the queries
    /// that the DiskController DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DiskControllerTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DiskController>, IElementTableAdapter<ZenvoNor.Model.DiskController> {
        private const string Columns = "[Identifier], [Name], [Number], [HostName], [Address1], [Address2], [WwnMode], [DiskArrayId], [Description], [BusNumber], [Type], [Uuid]";

        internal TBL_DiskControllerTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DiskController";
        }

        private IEnumerable<ZenvoNor.Model.DiskController> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DiskController>(Utility.EnumerateModel(ModelReader.DiskController, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.DiskController model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DiskController] ([Identifier], [Name], [Number], [HostName], [Address1], [Address2], [WwnMode], [DiskArrayId], [Description], [BusNumber], [Type], [Uuid]) VALUES (@Identifier, @Name, @Number, @HostName, @Address1, @Address2, @WwnMode, @DiskArrayId, @Description, @BusNumber, @Type, @Uuid)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@HostName", SqlDbType.NVarChar, model.HostName);
            AddParameter(command, "@Address1", SqlDbType.NVarChar, model.Address1);
            AddParameter(command, "@Address2", SqlDbType.NVarChar, model.Address2);
            AddParameter(command, "@WwnMode", SqlDbType.Int, model.WwnMode);
            AddParameter(command, "@DiskArrayId", SqlDbType.UniqueIdentifier, model.DiskArrayId);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@BusNumber", SqlDbType.Int, model.BusNumber);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DiskController model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DiskController] SET [Name] = @Name, [Number] = @Number, [HostName] = @HostName, [Address1] = @Address1, [Address2] = @Address2, [WwnMode] = @WwnMode, [DiskArrayId] = @DiskArrayId, [Description] = @Description, [BusNumber] = @BusNumber, [Type] = @Type, [Uuid] = @Uuid WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@HostName", SqlDbType.NVarChar, model.HostName);
            AddParameter(command, "@Address1", SqlDbType.NVarChar, model.Address1);
            AddParameter(command, "@Address2", SqlDbType.NVarChar, model.Address2);
            AddParameter(command, "@WwnMode", SqlDbType.Int, model.WwnMode);
            AddParameter(command, "@DiskArrayId", SqlDbType.UniqueIdentifier, model.DiskArrayId);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@BusNumber", SqlDbType.Int, model.BusNumber);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DiskController model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DiskController] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DiskController> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DiskController"));
        }

        public ZenvoNor.Model.DiskController Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskController WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DiskController model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
