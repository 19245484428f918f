namespace ZenvoNor.ConfigurationManagement.Adapter.IpAddressRangeTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_IpAddressRange: the element table's rows as ZenvoNor.Model.IpAddressRange, with the queries
    /// that the IpAddressRange DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_IpAddressRangeTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.IpAddressRange>, IElementTableAdapter<ZenvoNor.Model.IpAddressRange> {
        private const string Columns = "[Identifier], [IpAddressPoolId], [Name], [StartAddress], [EndAddress], [Type], [PublicStartAddress], [PublicEndAddress]";

        internal TBL_IpAddressRangeTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_IpAddressRange";
        }

        private IEnumerable<ZenvoNor.Model.IpAddressRange> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.IpAddressRange>(Utility.EnumerateModel(ModelReader.IpAddressRange, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.IpAddressRange model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_IpAddressRange] ([Identifier], [IpAddressPoolId], [Name], [StartAddress], [EndAddress], [Type], [PublicStartAddress], [PublicEndAddress]) VALUES (@Identifier, @IpAddressPoolId, @Name, @StartAddress, @EndAddress, @Type, @PublicStartAddress, @PublicEndAddress)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@IpAddressPoolId", SqlDbType.UniqueIdentifier, model.IpAddressPoolId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@StartAddress", SqlDbType.NVarChar, model.StartAddress);
            AddParameter(command, "@EndAddress", SqlDbType.NVarChar, model.EndAddress);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@PublicStartAddress", SqlDbType.NVarChar, model.PublicStartAddress);
            AddParameter(command, "@PublicEndAddress", SqlDbType.NVarChar, model.PublicEndAddress);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.IpAddressRange model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_IpAddressRange] SET [IpAddressPoolId] = @IpAddressPoolId, [Name] = @Name, [StartAddress] = @StartAddress, [EndAddress] = @EndAddress, [Type] = @Type, [PublicStartAddress] = @PublicStartAddress, [PublicEndAddress] = @PublicEndAddress WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@IpAddressPoolId", SqlDbType.UniqueIdentifier, model.IpAddressPoolId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@StartAddress", SqlDbType.NVarChar, model.StartAddress);
            AddParameter(command, "@EndAddress", SqlDbType.NVarChar, model.EndAddress);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@PublicStartAddress", SqlDbType.NVarChar, model.PublicStartAddress);
            AddParameter(command, "@PublicEndAddress", SqlDbType.NVarChar, model.PublicEndAddress);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.IpAddressRange model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_IpAddressRange] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.IpAddressRange> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressRange"));
        }

        public ZenvoNor.Model.IpAddressRange Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_IpAddressRange WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.IpAddressRange model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
