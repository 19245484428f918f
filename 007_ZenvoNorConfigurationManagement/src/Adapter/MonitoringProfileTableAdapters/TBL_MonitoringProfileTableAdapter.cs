namespace ZenvoNor.ConfigurationManagement.Adapter.MonitoringProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_MonitoringProfile: the element table's rows as ZenvoNor.Model.MonitoringProfile, with the queries
    /// that the MonitoringProfile DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_MonitoringProfileTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.MonitoringProfile>, IElementTableAdapter<ZenvoNor.Model.MonitoringProfile> {
        private const string Columns = "[TargetId], [TakeOverFlag], [Enabled], [Identifier], [Name], [Description], [ResourcePoolType], [TenantId]";

        internal TBL_MonitoringProfileTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_MonitoringProfile";
        }

        private IEnumerable<ZenvoNor.Model.MonitoringProfile> Select(SqlCommand command) {
            SetSortOrder(command);
            var profiles = new List<ZenvoNor.Model.MonitoringProfile>(Utility.EnumerateModel<ZenvoNor.Model.MonitoringProfile>(Utility.ReaderToModel<ZenvoNor.Model.MonitoringProfile>, command, ExtendedParameterDao));
            // a profile is read with its settings, as the DAO writes them
            foreach (var profile in profiles) {
                profile.MonitoringSettings = new List<ZenvoNor.Model.MonitoringSetting>(m_Session.GetDao<Dao.MonitoringSetting>().Enumerate(profile));
            }
            return profiles;
        }

        public int Create(ZenvoNor.Model.MonitoringProfile model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_MonitoringProfile] ([Identifier], [TargetId], [TakeOverFlag], [Enabled], [Name], [Description], [ResourcePoolType], [TenantId]) VALUES (@Identifier, @TargetId, @TakeOverFlag, @Enabled, @Name, @Description, @ResourcePoolType, @TenantId)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@TakeOverFlag", SqlDbType.Bit, model.TakeOverFlag);
            AddParameter(command, "@Enabled", SqlDbType.Bit, model.Enabled);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.MonitoringProfile model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_MonitoringProfile] SET [TargetId] = @TargetId, [TakeOverFlag] = @TakeOverFlag, [Enabled] = @Enabled, [Name] = @Name, [Description] = @Description, [ResourcePoolType] = @ResourcePoolType, [TenantId] = @TenantId WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@TakeOverFlag", SqlDbType.Bit, model.TakeOverFlag);
            AddParameter(command, "@Enabled", SqlDbType.Bit, model.Enabled);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            AddParameter(command, "@TenantId", SqlDbType.NVarChar, model.TenantId);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.MonitoringProfile model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_MonitoringProfile] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.MonitoringProfile> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_MonitoringProfile"));
        }

        public ZenvoNor.Model.MonitoringProfile Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MonitoringProfile WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.MonitoringProfile model in Select(command)) {
                return model;
            }
            return null;
        }

        internal ZenvoNor.Model.MonitoringProfile ReadByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_MonitoringProfile WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            foreach (ZenvoNor.Model.MonitoringProfile model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
