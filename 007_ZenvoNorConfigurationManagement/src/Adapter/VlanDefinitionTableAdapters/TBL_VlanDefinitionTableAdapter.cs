namespace ZenvoNor.ConfigurationManagement.Adapter.VlanDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_VlanDefinition: the element table's rows as ZenvoNor.Model.VlanDefinition, with the queries
    /// that the VlanDefinition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_VlanDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.VlanDefinition>, IElementTableAdapter<ZenvoNor.Model.VlanDefinition> {
        private const string Columns = "[Identifier], [NetworkId], [Name], [Type], [PrivateType], [PrimaryId], [SecondaryId], [PortGroupType], [SwitchName], [SwitchType]";

        internal TBL_VlanDefinitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_VlanDefinition";
        }

        private IEnumerable<ZenvoNor.Model.VlanDefinition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.VlanDefinition>(Utility.EnumerateModel(ModelReader.VlanDefinition, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.VlanDefinition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_VlanDefinition] ([Identifier], [NetworkId], [Name], [Type], [PrivateType], [PrimaryId], [SecondaryId], [PortGroupType], [SwitchName], [SwitchType]) VALUES (@Identifier, @NetworkId, @Name, @Type, @PrivateType, @PrimaryId, @SecondaryId, @PortGroupType, @SwitchName, @SwitchType)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@PrivateType", SqlDbType.Int, model.PrivateType);
            AddParameter(command, "@PrimaryId", SqlDbType.Int, model.PrimaryId);
            AddParameter(command, "@SecondaryId", SqlDbType.Int, model.SecondaryId);
            AddParameter(command, "@PortGroupType", SqlDbType.Int, model.PortGroupType);
            AddParameter(command, "@SwitchName", SqlDbType.NVarChar, model.SwitchName);
            AddParameter(command, "@SwitchType", SqlDbType.Int, model.SwitchType);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.VlanDefinition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_VlanDefinition] SET [NetworkId] = @NetworkId, [Name] = @Name, [Type] = @Type, [PrivateType] = @PrivateType, [PrimaryId] = @PrimaryId, [SecondaryId] = @SecondaryId, [PortGroupType] = @PortGroupType, [SwitchName] = @SwitchName, [SwitchType] = @SwitchType WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@NetworkId", SqlDbType.UniqueIdentifier, model.NetworkId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@PrivateType", SqlDbType.Int, model.PrivateType);
            AddParameter(command, "@PrimaryId", SqlDbType.Int, model.PrimaryId);
            AddParameter(command, "@SecondaryId", SqlDbType.Int, model.SecondaryId);
            AddParameter(command, "@PortGroupType", SqlDbType.Int, model.PortGroupType);
            AddParameter(command, "@SwitchName", SqlDbType.NVarChar, model.SwitchName);
            AddParameter(command, "@SwitchType", SqlDbType.Int, model.SwitchType);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.VlanDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VlanDefinition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.VlanDefinition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_VlanDefinition"));
        }

        public ZenvoNor.Model.VlanDefinition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VlanDefinition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.VlanDefinition model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
