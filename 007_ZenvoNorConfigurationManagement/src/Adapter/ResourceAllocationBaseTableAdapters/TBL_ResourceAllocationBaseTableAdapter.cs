namespace ZenvoNor.ConfigurationManagement.Adapter.ResourceAllocationBaseTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ResourceAllocationBase: the element table's rows as ZenvoNor.Model.ResourceAllocationBase, with the queries
    /// that the ResourceAllocationBase DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ResourceAllocationBaseTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.ResourceAllocationBase>, IElementTableAdapter<ZenvoNor.Model.ResourceAllocationBase> {
        private const string Columns = "[Identifier], [ParentId], [Name], [ResourceType], [ResourceSubType], [AllocationUnits], [Address], [VirtualQuantity], [Weight], [Limit], [Reservation], [Description]";

        internal TBL_ResourceAllocationBaseTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ResourceAllocationBase";
        }

        private IEnumerable<ZenvoNor.Model.ResourceAllocationBase> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ResourceAllocationBase>(Utility.EnumerateModel(ModelReader.ResourceAllocationBase, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.ResourceAllocationBase model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ResourceAllocationBase] ([Identifier], [ParentId], [Name], [ResourceType], [ResourceSubType], [AllocationUnits], [Address], [VirtualQuantity], [Weight], [Limit], [Reservation], [Description]) VALUES (@Identifier, @ParentId, @Name, @ResourceType, @ResourceSubType, @AllocationUnits, @Address, @VirtualQuantity, @Weight, @Limit, @Reservation, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@ResourceType", SqlDbType.Int, model.ResourceType);
            AddParameter(command, "@ResourceSubType", SqlDbType.NVarChar, model.ResourceSubType);
            AddParameter(command, "@AllocationUnits", SqlDbType.NVarChar, model.AllocationUnits);
            AddParameter(command, "@Address", SqlDbType.NVarChar, model.Address);
            AddParameter(command, "@VirtualQuantity", SqlDbType.Int, model.VirtualQuantity);
            AddParameter(command, "@Weight", SqlDbType.Int, model.Weight);
            AddParameter(command, "@Limit", SqlDbType.Int, model.Limit);
            AddParameter(command, "@Reservation", SqlDbType.Int, model.Reservation);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ResourceAllocationBase model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_ResourceAllocationBase] SET [ParentId] = @ParentId, [Name] = @Name, [ResourceType] = @ResourceType, [ResourceSubType] = @ResourceSubType, [AllocationUnits] = @AllocationUnits, [Address] = @Address, [VirtualQuantity] = @VirtualQuantity, [Weight] = @Weight, [Limit] = @Limit, [Reservation] = @Reservation, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@ResourceType", SqlDbType.Int, model.ResourceType);
            AddParameter(command, "@ResourceSubType", SqlDbType.NVarChar, model.ResourceSubType);
            AddParameter(command, "@AllocationUnits", SqlDbType.NVarChar, model.AllocationUnits);
            AddParameter(command, "@Address", SqlDbType.NVarChar, model.Address);
            AddParameter(command, "@VirtualQuantity", SqlDbType.Int, model.VirtualQuantity);
            AddParameter(command, "@Weight", SqlDbType.Int, model.Weight);
            AddParameter(command, "@Limit", SqlDbType.Int, model.Limit);
            AddParameter(command, "@Reservation", SqlDbType.Int, model.Reservation);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ResourceAllocationBase model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourceAllocationBase] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ResourceAllocationBase> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ResourceAllocationBase"));
        }

        public ZenvoNor.Model.ResourceAllocationBase Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourceAllocationBase WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.ResourceAllocationBase model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
