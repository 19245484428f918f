namespace ZenvoNor.ConfigurationManagement.Adapter.VolumeGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_VolumeGroup: the element table's rows as ZenvoNor.Model.VolumeGroup, with the queries
    /// that the VolumeGroup DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_VolumeGroupTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.VolumeGroup>, IElementTableAdapter<ZenvoNor.Model.VolumeGroup> {
        private const string Columns = "[Identifier], [Name], [Type], [RaidType], [ProductName], [SharedFlag], [Description]";

        internal TBL_VolumeGroupTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_VolumeGroup";
        }

        private IEnumerable<ZenvoNor.Model.VolumeGroup> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.VolumeGroup>(Utility.EnumerateModel(ModelReader.VolumeGroup, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.VolumeGroup model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_VolumeGroup] ([Identifier], [Name], [Type], [RaidType], [ProductName], [SharedFlag], [Description]) VALUES (@Identifier, @Name, @Type, @RaidType, @ProductName, @SharedFlag, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@RaidType", SqlDbType.Int, model.RaidType);
            AddParameter(command, "@ProductName", SqlDbType.NVarChar, model.ProductName);
            AddParameter(command, "@SharedFlag", SqlDbType.Bit, model.SharedFlag);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.VolumeGroup model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_VolumeGroup] SET [Name] = @Name, [Type] = @Type, [RaidType] = @RaidType, [ProductName] = @ProductName, [SharedFlag] = @SharedFlag, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@RaidType", SqlDbType.Int, model.RaidType);
            AddParameter(command, "@ProductName", SqlDbType.NVarChar, model.ProductName);
            AddParameter(command, "@SharedFlag", SqlDbType.Bit, model.SharedFlag);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.VolumeGroup model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_VolumeGroup] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.VolumeGroup> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_VolumeGroup"));
        }

        public ZenvoNor.Model.VolumeGroup Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_VolumeGroup WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.VolumeGroup model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
