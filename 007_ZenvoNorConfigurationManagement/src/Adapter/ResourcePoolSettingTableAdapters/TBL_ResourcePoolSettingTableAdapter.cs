namespace ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ResourcePoolSetting: the element table's rows as ZenvoNor.Model.ResourcePoolSetting, with the queries
    /// that the ResourcePoolSetting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ResourcePoolSettingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.ResourcePoolSetting>, IElementTableAdapter<ZenvoNor.Model.ResourcePoolSetting> {
        private const string Columns = "[Identifier], [ResourcePoolCompoundId], [Type], [VcpuAllocationValue]";

        internal TBL_ResourcePoolSettingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ResourcePoolSetting";
        }

        private IEnumerable<ZenvoNor.Model.ResourcePoolSetting> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ResourcePoolSetting>(Utility.EnumerateModel(ModelReader.ResourcePoolSetting, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.ResourcePoolSetting model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ResourcePoolSetting] ([Identifier], [ResourcePoolCompoundId], [Type], [VcpuAllocationValue]) VALUES (@Identifier, @ResourcePoolCompoundId, @Type, @VcpuAllocationValue)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ResourcePoolCompoundId", SqlDbType.UniqueIdentifier, model.ResourcePoolCompoundId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@VcpuAllocationValue", SqlDbType.Int, model.VcpuAllocationValue);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ResourcePoolSetting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_ResourcePoolSetting] SET [ResourcePoolCompoundId] = @ResourcePoolCompoundId, [Type] = @Type, [VcpuAllocationValue] = @VcpuAllocationValue WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ResourcePoolCompoundId", SqlDbType.UniqueIdentifier, model.ResourcePoolCompoundId);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@VcpuAllocationValue", SqlDbType.Int, model.VcpuAllocationValue);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ResourcePoolSetting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourcePoolSetting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ResourcePoolSetting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePoolSetting"));
        }

        public ZenvoNor.Model.ResourcePoolSetting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePoolSetting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.ResourcePoolSetting model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
