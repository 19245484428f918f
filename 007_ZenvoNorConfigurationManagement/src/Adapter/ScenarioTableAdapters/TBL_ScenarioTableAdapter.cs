namespace ZenvoNor.ConfigurationManagement.Adapter.ScenarioTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_Scenario: the element table's rows as ZenvoNor.Model.Scenario, with the queries
    /// that the Scenario DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ScenarioTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Scenario>, IElementTableAdapter<ZenvoNor.Model.Scenario> {
        private const string Columns = "[Identifier], [Uuid], [Name], [Location], [Type], [DuplicateId], [Cost], [ManagedName], [Description], [ManagedStatus], [TargetScope], [ScenarioPolicy], [MachineId], [ScenarioImageId], [Path], [ManagedSubStatus], [ResourcePoolType], [TenantId], [UniversalIdentifier]";

        internal TBL_ScenarioTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_Scenario";
        }

        private IEnumerable<ZenvoNor.Model.Scenario> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Scenario>(Utility.EnumerateModel(ModelReader.Scenario, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.Scenario model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_Scenario] ([Identifier], [Uuid], [Name], [Location], [Type], [DuplicateId], [Cost], [ManagedName], [Description], [ManagedStatus], [TargetScope], [ScenarioPolicy], [MachineId], [ScenarioImageId], [Path], [ManagedSubStatus], [ResourcePoolType], [TenantId], [UniversalIdentifier]) VALUES (@Identifier, @Uuid, @Name, @Location, @Type, @DuplicateId, @Cost, @ManagedName, @Description, @ManagedStatus, @TargetScope, @ScenarioPolicy, @MachineId, @ScenarioImageId, @Path, @ManagedSubStatus, @ResourcePoolType, @TenantId, @UniversalIdentifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Location", SqlDbType.NVarChar, model.Location);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@DuplicateId", SqlDbType.UniqueIdentifier, model.DuplicateId);
            AddParameter(command, "@Cost", SqlDbType.Int, model.Cost);
            AddParameter(command, "@ManagedName", SqlDbType.NVarChar, model.ManagedName);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@TargetScope", SqlDbType.Int, model.TargetScope);
            AddParameter(command, "@ScenarioPolicy", SqlDbType.Int, model.ScenarioPolicy);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, model.ScenarioImageId);
            AddParameter(command, "@Path", SqlDbType.NVarChar, model.Path);
            AddParameter(command, "@ManagedSubStatus", SqlDbType.Int, model.ManagedSubStatus);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            AddParameter(command, "@UniversalIdentifier", SqlDbType.UniqueIdentifier, model.UniversalIdentifier);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.Scenario model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Scenario] SET [Uuid] = @Uuid, [Name] = @Name, [Location] = @Location, [Type] = @Type, [DuplicateId] = @DuplicateId, [Cost] = @Cost, [ManagedName] = @ManagedName, [Description] = @Description, [ManagedStatus] = @ManagedStatus, [TargetScope] = @TargetScope, [ScenarioPolicy] = @ScenarioPolicy, [MachineId] = @MachineId, [ScenarioImageId] = @ScenarioImageId, [Path] = @Path, [ManagedSubStatus] = @ManagedSubStatus, [ResourcePoolType] = @ResourcePoolType, [TenantId] = @TenantId, [UniversalIdentifier] = @UniversalIdentifier WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Location", SqlDbType.NVarChar, model.Location);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@DuplicateId", SqlDbType.UniqueIdentifier, model.DuplicateId);
            AddParameter(command, "@Cost", SqlDbType.Int, model.Cost);
            AddParameter(command, "@ManagedName", SqlDbType.NVarChar, model.ManagedName);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@TargetScope", SqlDbType.Int, model.TargetScope);
            AddParameter(command, "@ScenarioPolicy", SqlDbType.Int, model.ScenarioPolicy);
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, model.MachineId);
            AddParameter(command, "@ScenarioImageId", SqlDbType.UniqueIdentifier, model.ScenarioImageId);
            AddParameter(command, "@Path", SqlDbType.NVarChar, model.Path);
            AddParameter(command, "@ManagedSubStatus", SqlDbType.Int, model.ManagedSubStatus);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            AddParameter(command, "@UniversalIdentifier", SqlDbType.UniqueIdentifier, model.UniversalIdentifier);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.Scenario model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Scenario] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.Scenario> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_Scenario"));
        }

        public ZenvoNor.Model.Scenario Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Scenario WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.Scenario model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
