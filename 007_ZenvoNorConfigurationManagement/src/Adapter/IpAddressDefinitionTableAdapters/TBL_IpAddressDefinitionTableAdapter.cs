namespace ZenvoNor.ConfigurationManagement.Adapter.IpAddressDefinitionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_IpAddressDefinition: the element table's rows as ZenvoNor.Model.IpAddressDefinition, with the queries
    /// that the IpAddressDefinition DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_IpAddressDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.IpAddressDefinition>, IElementTableAdapter<ZenvoNor.Model.IpAddressDefinition> {
        private const string Columns = "[Identifier], [ServerDefinitionId], [NicNumber], [NicIndex], [IpAddress], [NetMask], [Gateway], [NetworkAddress], [Monitoring], [IpVersion], [Description], [AutoAssignFlag], [IpAddressPoolId], [SubnetPrefixLength]";

        internal TBL_IpAddressDefinitionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_IpAddressDefinition";
        }

        private IEnumerable<ZenvoNor.Model.IpAddressDefinition> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.IpAddressDefinition>(Utility.EnumerateModel(ModelReader.IpAddressDefinition, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.IpAddressDefinition model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_IpAddressDefinition] ([Identifier], [ServerDefinitionId], [NicNumber], [NicIndex], [IpAddress], [NetMask], [Gateway], [NetworkAddress], [Monitoring], [IpVersion], [Description], [AutoAssignFlag], [IpAddressPoolId], [SubnetPrefixLength]) VALUES (@Identifier, @ServerDefinitionId, @NicNumber, @NicIndex, @IpAddress, @NetMask, @Gateway, @NetworkAddress, @Monitoring, @IpVersion, @Description, @AutoAssignFlag, @IpAddressPoolId, @SubnetPrefixLength)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ServerDefinitionId", SqlDbType.UniqueIdentifier, model.ServerDefinitionId);
            AddParameter(command, "@NicNumber", SqlDbType.Int, model.NicNumber);
            AddParameter(command, "@NicIndex", SqlDbType.Int, model.NicIndex);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@NetMask", SqlDbType.NVarChar, model.NetMask);
            AddParameter(command, "@Gateway", SqlDbType.NVarChar, model.Gateway);
            AddParameter(command, "@NetworkAddress", SqlDbType.NVarChar, model.NetworkAddress);
            AddParameter(command, "@Monitoring", SqlDbType.Bit, model.Monitoring);
            AddParameter(command, "@IpVersion", SqlDbType.Int, model.IpVersion);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@AutoAssignFlag", SqlDbType.Bit, model.AutoAssignFlag);
            AddParameter(command, "@IpAddressPoolId", SqlDbType.UniqueIdentifier, model.IpAddressPoolId);
            AddParameter(command, "@SubnetPrefixLength", SqlDbType.Int, model.SubnetPrefixLength);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.IpAddressDefinition model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_IpAddressDefinition] SET [ServerDefinitionId] = @ServerDefinitionId, [NicNumber] = @NicNumber, [NicIndex] = @NicIndex, [IpAddress] = @IpAddress, [NetMask] = @NetMask, [Gateway] = @Gateway, [NetworkAddress] = @NetworkAddress, [Monitoring] = @Monitoring, [IpVersion] = @IpVersion, [Description] = @Description, [AutoAssignFlag] = @AutoAssignFlag, [IpAddressPoolId] = @IpAddressPoolId, [SubnetPrefixLength] = @SubnetPrefixLength WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ServerDefinitionId", SqlDbType.UniqueIdentifier, model.ServerDefinitionId);
            AddParameter(command, "@NicNumber", SqlDbType.Int, model.NicNumber);
            AddParameter(command, "@NicIndex", SqlDbType.Int, model.NicIndex);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@NetMask", SqlDbType.NVarChar, model.NetMask);
            AddParameter(command, "@Gateway", SqlDbType.NVarChar, model.Gateway);
            AddParameter(command, "@NetworkAddress", SqlDbType.NVarChar, model.NetworkAddress);
            AddParameter(command, "@Monitoring", SqlDbType.Bit, model.Monitoring);
            AddParameter(command, "@IpVersion", SqlDbType.Int, model.IpVersion);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@AutoAssignFlag", SqlDbType.Bit, model.AutoAssignFlag);
            AddParameter(command, "@IpAddressPoolId", SqlDbType.UniqueIdentifier, model.IpAddressPoolId);
            AddParameter(command, "@SubnetPrefixLength", SqlDbType.Int, model.SubnetPrefixLength);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.IpAddressDefinition model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_IpAddressDefinition] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.IpAddressDefinition> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressDefinition"));
        }

        public ZenvoNor.Model.IpAddressDefinition Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressDefinition WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.IpAddressDefinition model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
