namespace ZenvoNor.ConfigurationManagement.Adapter.TrafficShapingPolicyTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_TrafficShapingPolicy: the element table's rows as ZenvoNor.Model.TrafficShapingPolicy, with the queries
    /// that the TrafficShapingPolicy DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_TrafficShapingPolicyTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.TrafficShapingPolicy>, IElementTableAdapter<ZenvoNor.Model.TrafficShapingPolicy> {
        private const string Columns = "[Identifier], [TargetId], [Type], [AverageBandwidth], [PeakBandwidth], [BurstSize]";

        internal TBL_TrafficShapingPolicyTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_TrafficShapingPolicy";
        }

        private IEnumerable<ZenvoNor.Model.TrafficShapingPolicy> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.TrafficShapingPolicy>(Utility.EnumerateModel(ModelReader.TrafficShapingPolicy, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.TrafficShapingPolicy model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_TrafficShapingPolicy] ([Identifier]) VALUES (@Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.TrafficShapingPolicy model) {
            // Every column is part of the key, so there is nothing to change; the row count tells whether it exists.
            SqlCommand command = CreateCommand("SELECT COUNT(*) FROM [TBL_TrafficShapingPolicy] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            using (command) {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int Delete(ZenvoNor.Model.TrafficShapingPolicy model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_TrafficShapingPolicy] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.TrafficShapingPolicy> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_TrafficShapingPolicy"));
        }

        public ZenvoNor.Model.TrafficShapingPolicy Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_TrafficShapingPolicy WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.TrafficShapingPolicy model in Select(command)) {
                return model;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.TrafficShapingPolicy> EnumerateByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_TrafficShapingPolicy WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Select(command);
        }
    }
}
