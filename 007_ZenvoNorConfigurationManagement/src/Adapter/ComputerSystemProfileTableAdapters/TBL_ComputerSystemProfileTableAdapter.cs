namespace ZenvoNor.ConfigurationManagement.Adapter.ComputerSystemProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ComputerSystemProfile: the element table's rows as ZenvoNor.Model.ComputerSystemProfile, with the queries
    /// that the ComputerSystemProfile DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ComputerSystemProfileTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.ComputerSystemProfile>, IElementTableAdapter<ZenvoNor.Model.ComputerSystemProfile> {
        private const string Columns = "[Identifier], [Uuid], [Name], [Cost], [OsType], [OperatingSystem], [ProfileName], [NamedFlag], [ResourcePoolType], [TenantId], [Description]";

        internal TBL_ComputerSystemProfileTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ComputerSystemProfile";
        }

        private IEnumerable<ZenvoNor.Model.ComputerSystemProfile> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ComputerSystemProfile>(Utility.EnumerateModel(ModelReader.ComputerSystemProfile, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.ComputerSystemProfile model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ComputerSystemProfile] ([Identifier], [Uuid], [Name], [Cost], [OsType], [OperatingSystem], [ProfileName], [NamedFlag], [ResourcePoolType], [TenantId], [Description]) VALUES (@Identifier, @Uuid, @Name, @Cost, @OsType, @OperatingSystem, @ProfileName, @NamedFlag, @ResourcePoolType, @TenantId, @Description)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Cost", SqlDbType.Int, model.Cost);
            AddParameter(command, "@OsType", SqlDbType.Int, model.OsType);
            AddParameter(command, "@OperatingSystem", SqlDbType.NVarChar, model.OperatingSystem);
            AddParameter(command, "@ProfileName", SqlDbType.NVarChar, model.ProfileName);
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, model.NamedFlag);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ComputerSystemProfile model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_ComputerSystemProfile] SET [Uuid] = @Uuid, [Name] = @Name, [Cost] = @Cost, [OsType] = @OsType, [OperatingSystem] = @OperatingSystem, [ProfileName] = @ProfileName, [NamedFlag] = @NamedFlag, [ResourcePoolType] = @ResourcePoolType, [TenantId] = @TenantId, [Description] = @Description WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Cost", SqlDbType.Int, model.Cost);
            AddParameter(command, "@OsType", SqlDbType.Int, model.OsType);
            AddParameter(command, "@OperatingSystem", SqlDbType.NVarChar, model.OperatingSystem);
            AddParameter(command, "@ProfileName", SqlDbType.NVarChar, model.ProfileName);
            AddParameter(command, "@NamedFlag", SqlDbType.Bit, model.NamedFlag);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ComputerSystemProfile model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ComputerSystemProfile] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ComputerSystemProfile> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ComputerSystemProfile"));
        }

        public ZenvoNor.Model.ComputerSystemProfile Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ComputerSystemProfile WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.ComputerSystemProfile model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
