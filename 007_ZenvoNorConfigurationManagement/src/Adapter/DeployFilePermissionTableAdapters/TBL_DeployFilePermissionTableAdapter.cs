namespace ZenvoNor.ConfigurationManagement.Adapter.DeployFilePermissionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_DeployFilePermission: the element table's rows as ZenvoNor.Model.DeployFilePermission, with the queries
    /// that the DeployFilePermission DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_DeployFilePermissionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DeployFilePermission>, IElementTableAdapter<ZenvoNor.Model.DeployFilePermission> {
        private const string Columns = "[Identifier], [ScenarioImageId], [TargetId], [ScenarioPoint], [Priority], [DeployPath], [OperationType], [OperatingSystemType], [UserName], [FilePermission], [DirectoryPermission]";

        internal TBL_DeployFilePermissionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DeployFilePermission";
        }

        private IEnumerable<ZenvoNor.Model.DeployFilePermission> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.DeployFilePermission>(Utility.EnumerateModel(ModelReader.DeployFilePermission, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.DeployFilePermission model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_DeployFilePermission] ([Identifier], [ScenarioImageId], [TargetId], [ScenarioPoint], [Priority], [DeployPath], [OperationType], [OperatingSystemType], [UserName], [FilePermission], [DirectoryPermission]) VALUES (@Identifier, @ScenarioImageId, @TargetId, @ScenarioPoint, @Priority, @DeployPath, @OperationType, @OperatingSystemType, @UserName, @FilePermission, @DirectoryPermission)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, model.ScenarioImageId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, model.ScenarioPoint);
            AddParameter(command, "@Priority", SqlDbType.Int, model.Priority);
            AddParameter(command, "@DeployPath", SqlDbType.NVarChar, model.DeployPath);
            AddParameter(command, "@OperationType", SqlDbType.Int, model.OperationType);
            AddParameter(command, "@OperatingSystemType", SqlDbType.Int, model.OperatingSystemType);
            AddParameter(command, "@UserName", SqlDbType.NVarChar, model.UserName);
            AddParameter(command, "@FilePermission", SqlDbType.Int, model.FilePermission);
            AddParameter(command, "@DirectoryPermission", SqlDbType.Int, model.DirectoryPermission);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.DeployFilePermission model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_DeployFilePermission] SET [ScenarioImageId] = @ScenarioImageId, [TargetId] = @TargetId, [ScenarioPoint] = @ScenarioPoint, [Priority] = @Priority, [DeployPath] = @DeployPath, [OperationType] = @OperationType, [OperatingSystemType] = @OperatingSystemType, [UserName] = @UserName, [FilePermission] = @FilePermission, [DirectoryPermission] = @DirectoryPermission WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, model.ScenarioImageId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@ScenarioPoint", SqlDbType.Int, model.ScenarioPoint);
            AddParameter(command, "@Priority", SqlDbType.Int, model.Priority);
            AddParameter(command, "@DeployPath", SqlDbType.NVarChar, model.DeployPath);
            AddParameter(command, "@OperationType", SqlDbType.Int, model.OperationType);
            AddParameter(command, "@OperatingSystemType", SqlDbType.Int, model.OperatingSystemType);
            AddParameter(command, "@UserName", SqlDbType.NVarChar, model.UserName);
            AddParameter(command, "@FilePermission", SqlDbType.Int, model.FilePermission);
            AddParameter(command, "@DirectoryPermission", SqlDbType.Int, model.DirectoryPermission);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.DeployFilePermission model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_DeployFilePermission] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.DeployFilePermission> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_DeployFilePermission"));
        }

        public ZenvoNor.Model.DeployFilePermission Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DeployFilePermission WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.DeployFilePermission model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
