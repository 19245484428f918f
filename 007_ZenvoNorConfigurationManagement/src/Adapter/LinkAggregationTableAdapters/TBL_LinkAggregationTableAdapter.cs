namespace ZenvoNor.ConfigurationManagement.Adapter.LinkAggregationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_LinkAggregation: the element table's rows as ZenvoNor.Model.LinkAggregation, with the queries
    /// that the LinkAggregation DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_LinkAggregationTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.LinkAggregation>, IElementTableAdapter<ZenvoNor.Model.LinkAggregation> {
        private const string Columns = "[Identifier], [Name], [IpAddress], [MacAddress], [Description]";

        internal TBL_LinkAggregationTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_LinkAggregation";
        }

        private IEnumerable<ZenvoNor.Model.LinkAggregation> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.LinkAggregation>(Utility.EnumerateModel(ModelReader.LinkAggregation, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.LinkAggregation model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_LinkAggregation] ([Identifier], [Name], [IpAddress], [MacAddress], [Description]) VALUES (@Identifier, @Name, @IpAddress, @MacAddress, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@MacAddress", SqlDbType.NVarChar, model.MacAddress);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.LinkAggregation model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_LinkAggregation] SET [Name] = @Name, [IpAddress] = @IpAddress, [MacAddress] = @MacAddress, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, model.IpAddress);
            AddParameter(command, "@MacAddress", SqlDbType.NVarChar, model.MacAddress);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.LinkAggregation model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_LinkAggregation] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.LinkAggregation> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_LinkAggregation"));
        }

        public ZenvoNor.Model.LinkAggregation Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_LinkAggregation WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.LinkAggregation model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
