namespace ZenvoNor.ConfigurationManagement.Adapter.ProtocolTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_Protocol: the element table's rows as ZenvoNor.Model.Protocol, with the queries
    /// that the Protocol DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_ProtocolTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Protocol>, IElementTableAdapter<ZenvoNor.Model.Protocol> {
        private const string Columns = "[Identifier], [ParentId], [AccountProtocol], [PortNo], [ProtocolOption], [EndPointType], [Version], [Enable], [ConnectStatus], [TimeOfLastChange], [Secure], [AuthType], [Encryption], [MonitoringEnable]";

        internal TBL_ProtocolTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_Protocol";
        }

        private IEnumerable<ZenvoNor.Model.Protocol> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Protocol>(Utility.EnumerateModel(ModelReader.Protocol, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.Protocol model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_Protocol] ([Identifier], [ParentId], [AccountProtocol], [PortNo], [ProtocolOption], [EndPointType], [Version], [Enable], [ConnectStatus], [TimeOfLastChange], [Secure], [AuthType], [Encryption], [MonitoringEnable]) VALUES (@Identifier, @ParentId, @AccountProtocol, @PortNo, @ProtocolOption, @EndPointType, @Version, @Enable, @ConnectStatus, @TimeOfLastChange, @Secure, @AuthType, @Encryption, @MonitoringEnable)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@AccountProtocol", SqlDbType.Int, model.AccountProtocol);
            AddParameter(command, "@PortNo", SqlDbType.Int, model.PortNo);
            AddParameter(command, "@ProtocolOption", SqlDbType.Int, model.ProtocolOption);
            AddParameter(command, "@EndPointType", SqlDbType.Int, model.EndPointType);
            AddParameter(command, "@Version", SqlDbType.NVarChar, model.Version);
            AddParameter(command, "@Enable", SqlDbType.Bit, model.Enable);
            AddParameter(command, "@ConnectStatus", SqlDbType.Int, model.ConnectStatus);
            AddParameter(command, "@TimeOfLastChange", SqlDbType.DateTime, model.TimeOfLastChange);
            AddParameter(command, "@Secure", SqlDbType.Bit, model.Secure);
            AddParameter(command, "@AuthType", SqlDbType.Int, model.AuthType);
            AddParameter(command, "@Encryption", SqlDbType.Int, model.Encryption);
            AddParameter(command, "@MonitoringEnable", SqlDbType.Bit, model.MonitoringEnable);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.Protocol model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Protocol] SET [ParentId] = @ParentId, [AccountProtocol] = @AccountProtocol, [PortNo] = @PortNo, [ProtocolOption] = @ProtocolOption, [EndPointType] = @EndPointType, [Version] = @Version, [Enable] = @Enable, [ConnectStatus] = @ConnectStatus, [TimeOfLastChange] = @TimeOfLastChange, [Secure] = @Secure, [AuthType] = @AuthType, [Encryption] = @Encryption, [MonitoringEnable] = @MonitoringEnable WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.ParentId);
            AddParameter(command, "@AccountProtocol", SqlDbType.Int, model.AccountProtocol);
            AddParameter(command, "@PortNo", SqlDbType.Int, model.PortNo);
            AddParameter(command, "@ProtocolOption", SqlDbType.Int, model.ProtocolOption);
            AddParameter(command, "@EndPointType", SqlDbType.Int, model.EndPointType);
            AddParameter(command, "@Version", SqlDbType.NVarChar, model.Version);
            AddParameter(command, "@Enable", SqlDbType.Bit, model.Enable);
            AddParameter(command, "@ConnectStatus", SqlDbType.Int, model.ConnectStatus);
            AddParameter(command, "@TimeOfLastChange", SqlDbType.DateTime, model.TimeOfLastChange);
            AddParameter(command, "@Secure", SqlDbType.Bit, model.Secure);
            AddParameter(command, "@AuthType", SqlDbType.Int, model.AuthType);
            AddParameter(command, "@Encryption", SqlDbType.Int, model.Encryption);
            AddParameter(command, "@MonitoringEnable", SqlDbType.Bit, model.MonitoringEnable);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.Protocol model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Protocol] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.Protocol> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_Protocol"));
        }

        public ZenvoNor.Model.Protocol Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Protocol WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.Protocol model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
