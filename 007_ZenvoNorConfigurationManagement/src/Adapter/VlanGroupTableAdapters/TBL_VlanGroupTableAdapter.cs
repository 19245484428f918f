namespace ZenvoNor.ConfigurationManagement.Adapter.VlanGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_VlanGroup: the element table's rows as ZenvoNor.Model.VlanGroup, with the queries
    /// that the VlanGroup DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_VlanGroupTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.VlanGroup>, IElementTableAdapter<ZenvoNor.Model.VlanGroup> {
        private const string Columns = "[Identifier], [Name], [NicNumber], [Description], [TagType]";

        internal TBL_VlanGroupTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_VlanGroup";
        }

        private IEnumerable<ZenvoNor.Model.VlanGroup> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.VlanGroup>(Utility.EnumerateModel(ModelReader.VlanGroup, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.VlanGroup model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_VlanGroup] ([Identifier], [Name], [NicNumber], [Description], [TagType]) VALUES (@Identifier, @Name, @NicNumber, @Description, @TagType)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@NicNumber", SqlDbType.Int, model.NicNumber);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@TagType", SqlDbType.Bit, model.TagType);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.VlanGroup model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_VlanGroup] SET [Name] = @Name, [NicNumber] = @NicNumber, [Description] = @Description, [TagType] = @TagType WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@NicNumber", SqlDbType.Int, model.NicNumber);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@TagType", SqlDbType.Bit, model.TagType);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.VlanGroup model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VlanGroup] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.VlanGroup> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_VlanGroup"));
        }

        public ZenvoNor.Model.VlanGroup Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VlanGroup WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.VlanGroup model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
