namespace ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ResourcePool: the element table's rows as ZenvoNor.Model.ResourcePool, with the queries
    /// that the ResourcePool DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ResourcePoolTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.ResourcePool>, IElementTableAdapter<ZenvoNor.Model.ResourcePool> {
        private const string Columns = "[Identifier], [ResourcePoolCompoundId], [Type], [AllocationUnits], [Capacity], [CurrentlyConsumed], [MaxConsumableResource], [Reserved], [Used], [Excluded], [AllocationCondition]";

        internal TBL_ResourcePoolTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ResourcePool";
        }

        private IEnumerable<ZenvoNor.Model.ResourcePool> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ResourcePool>(Utility.EnumerateModel(ModelReader.ResourcePool, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.ResourcePool model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ResourcePool] ([Identifier], [ResourcePoolCompoundId], [Type], [AllocationUnits], [Capacity], [CurrentlyConsumed], [MaxConsumableResource], [Reserved], [Used], [Excluded], [AllocationCondition]) VALUES (@Identifier, @ResourcePoolCompoundId, @Type, @AllocationUnits, @Capacity, @CurrentlyConsumed, @MaxConsumableResource, @Reserved, @Used, @Excluded, @AllocationCondition)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ResourcePoolCompoundId", SqlDbType.UniqueIdentifier, model.ResourcePoolCompoundId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@AllocationUnits", SqlDbType.NVarChar, model.AllocationUnits);
            AddParameter(command, "@Capacity", SqlDbType.BigInt, model.Capacity);
            AddParameter(command, "@CurrentlyConsumed", SqlDbType.BigInt, model.CurrentlyConsumed);
            AddParameter(command, "@MaxConsumableResource", SqlDbType.BigInt, model.MaxConsumableResource);
            AddParameter(command, "@Reserved", SqlDbType.BigInt, model.Reserved);
            AddParameter(command, "@Used", SqlDbType.BigInt, model.Used);
            AddParameter(command, "@Excluded", SqlDbType.Bit, model.Excluded);
            AddParameter(command, "@AllocationCondition", SqlDbType.NVarChar, model.AllocationCondition);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ResourcePool model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_ResourcePool] SET [ResourcePoolCompoundId] = @ResourcePoolCompoundId, [Type] = @Type, [AllocationUnits] = @AllocationUnits, [Capacity] = @Capacity, [CurrentlyConsumed] = @CurrentlyConsumed, [MaxConsumableResource] = @MaxConsumableResource, [Reserved] = @Reserved, [Used] = @Used, [Excluded] = @Excluded, [AllocationCondition] = @AllocationCondition WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ResourcePoolCompoundId", SqlDbType.UniqueIdentifier, model.ResourcePoolCompoundId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@AllocationUnits", SqlDbType.NVarChar, model.AllocationUnits);
            AddParameter(command, "@Capacity", SqlDbType.BigInt, model.Capacity);
            AddParameter(command, "@CurrentlyConsumed", SqlDbType.BigInt, model.CurrentlyConsumed);
            AddParameter(command, "@MaxConsumableResource", SqlDbType.BigInt, model.MaxConsumableResource);
            AddParameter(command, "@Reserved", SqlDbType.BigInt, model.Reserved);
            AddParameter(command, "@Used", SqlDbType.BigInt, model.Used);
            AddParameter(command, "@Excluded", SqlDbType.Bit, model.Excluded);
            AddParameter(command, "@AllocationCondition", SqlDbType.NVarChar, model.AllocationCondition);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ResourcePool model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourcePool] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ResourcePool> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePool"));
        }

        public ZenvoNor.Model.ResourcePool Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePool WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.ResourcePool model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
