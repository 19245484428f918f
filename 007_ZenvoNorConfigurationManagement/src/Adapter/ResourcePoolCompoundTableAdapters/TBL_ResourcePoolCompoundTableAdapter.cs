namespace ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolCompoundTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ResourcePoolCompound: the element table's rows as ZenvoNor.Model.ResourcePoolCompound, with the queries
    /// that the ResourcePoolCompound DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ResourcePoolCompoundTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.ResourcePoolCompound>, IElementTableAdapter<ZenvoNor.Model.ResourcePoolCompound> {
        private const string Columns = "[Identifier], [ParentId], [Name], [Description], [ResourcePoolType], [OverCommit], [OwnerId]";

        internal TBL_ResourcePoolCompoundTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ResourcePoolCompound";
        }

        private IEnumerable<ZenvoNor.Model.ResourcePoolCompound> Select(SqlCommand command) {
            SetSortOrder(command);
            List<ZenvoNor.Model.ResourcePoolCompound> models = new List<ZenvoNor.Model.ResourcePoolCompound>(Utility.EnumerateModel(ModelReader.ResourcePoolCompound, command, ExtendedParameterDao));
            // A pool holds its resources and its vCPU setting, the rows the DAO's Create writes beside its own.
            foreach (ZenvoNor.Model.ResourcePoolCompound model in models) {
                model.ResourcePools = new List<ZenvoNor.Model.ResourcePool>(m_Session.GetAdapter<ResourcePoolTableAdapters.TBL_ResourcePoolTableAdapter>().Enumerate(model.Identifier)).ToArray();
                model.ResourcePoolSetting = m_Session.GetAdapter<ResourcePoolSettingTableAdapters.TBL_ResourcePoolSettingTableAdapter>().Read(model);
            }
            return models;
        }

        public int Create(ZenvoNor.Model.ResourcePoolCompound model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ResourcePoolCompound] ([Identifier], [ParentId], [Name], [Description], [ResourcePoolType], [OverCommit], [OwnerId]) VALUES (@Identifier, @ParentId, @Name, @Description, @ResourcePoolType, @OverCommit, @OwnerId)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            AddParameter(command, "@OverCommit", SqlDbType.Bit, model.OverCommit);
            AddParameter(command, "@OwnerId", SqlDbType.UniqueIdentifier, model.OwnerId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ResourcePoolCompound model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_ResourcePoolCompound] SET [ParentId] = @ParentId, [Name] = @Name, [Description] = @Description, [ResourcePoolType] = @ResourcePoolType, [OverCommit] = @OverCommit, [OwnerId] = @OwnerId WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ResourcePoolType", SqlDbType.Int, model.ResourcePoolType);
            AddParameter(command, "@OverCommit", SqlDbType.Bit, model.OverCommit);
            AddParameter(command, "@OwnerId", SqlDbType.UniqueIdentifier, model.OwnerId);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ResourcePoolCompound model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ResourcePoolCompound] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ResourcePoolCompound> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePoolCompound"));
        }

        public ZenvoNor.Model.ResourcePoolCompound Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePoolCompound WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.ResourcePoolCompound model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
