namespace ZenvoNor.ConfigurationManagement.Adapter.ServiceProfileTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ServiceProfile: the element table's rows as ZenvoNor.Model.ServiceProfile, with the queries
    /// that the ServiceProfile DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ServiceProfileTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.ServiceProfile>, IElementTableAdapter<ZenvoNor.Model.ServiceProfile> {
        private const string Columns = "[Identifier], [ParentId], [ServiceStartDate], [ServiceEndDate], [Owner], [Actor], [DemandUserId], [DemandDate]";

        internal TBL_ServiceProfileTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_ServiceProfile";
        }

        private IEnumerable<ZenvoNor.Model.ServiceProfile> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ServiceProfile>(Utility.EnumerateModel(ModelReader.ServiceProfile, command, ExtendedParameterDao));
        }

        private static void AddValues(SqlCommand command, ZenvoNor.Model.ServiceProfile model) {
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@ServiceStartDate", SqlDbType.DateTime, model.ServiceStartDate);
            AddParameter(command, "@ServiceEndDate", SqlDbType.DateTime, model.ServiceEndDate);
            AddParameter(command, "@Owner", SqlDbType.NVarChar, model.Owner);
            AddParameter(command, "@Actor", SqlDbType.NVarChar, model.Actor);
            AddParameter(command, "@DemandUserId", SqlDbType.UniqueIdentifier, model.DemandUserId);
            AddParameter(command, "@DemandDate", SqlDbType.DateTime, model.DemandDate);
        }

        public int Create(ZenvoNor.Model.ServiceProfile model) {
            if (model.Identifier == Guid.Empty) {
                model.Identifier = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ServiceProfile] (" + Columns + ") VALUES (@Identifier, @ParentId, @ServiceStartDate, @ServiceEndDate, @Owner, @Actor, @DemandUserId, @DemandDate)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            AddValues(command, model);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ServiceProfile model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_ServiceProfile] SET [ParentId] = @ParentId, [ServiceStartDate] = @ServiceStartDate, [ServiceEndDate] = @ServiceEndDate, [Owner] = @Owner, [Actor] = @Actor, [DemandUserId] = @DemandUserId, [DemandDate] = @DemandDate WHERE ([Identifier] = @Identifier)");
            AddValues(command, model);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ServiceProfile model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ServiceProfile] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ServiceProfile> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_ServiceProfile"));
        }

        public ZenvoNor.Model.ServiceProfile Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ServiceProfile WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.ServiceProfile model in Select(command)) {
                return model;
            }
            return null;
        }

        /// <summary>
        /// The service profile of a server definition: the row whose ParentId is the definition's identifier.
        /// </summary>
        internal ZenvoNor.Model.ServiceProfile Read(ZenvoNor.Model.ServerDefinition sdef) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ServiceProfile WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, sdef.Identifier);
            foreach (ZenvoNor.Model.ServiceProfile model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
