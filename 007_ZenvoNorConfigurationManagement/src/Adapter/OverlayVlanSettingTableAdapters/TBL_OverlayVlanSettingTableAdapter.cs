namespace ZenvoNor.ConfigurationManagement.Adapter.OverlayVlanSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_OverlayVlanSetting: the element table's rows as ZenvoNor.Model.OverlayVlanSetting, with the queries
    /// that the OverlayVlanSetting DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_OverlayVlanSettingTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.OverlayVlanSetting>, IElementTableAdapter<ZenvoNor.Model.OverlayVlanSetting> {
        private const string Columns = "[Identifier], [TargetId], [Name], [Type], [Description], [ExtendId], [MulticastAddress]";

        internal TBL_OverlayVlanSettingTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_OverlayVlanSetting";
        }

        private IEnumerable<ZenvoNor.Model.OverlayVlanSetting> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.OverlayVlanSetting>(Utility.EnumerateModel(ModelReader.OverlayVlanSetting, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.OverlayVlanSetting model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_OverlayVlanSetting] ([Identifier], [TargetId], [Name], [Type], [Description], [ExtendId], [MulticastAddress]) VALUES (@Identifier, @TargetId, @Name, @Type, @Description, @ExtendId, @MulticastAddress)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ExtendId", SqlDbType.BigInt, model.ExtendId);
            AddParameter(command, "@MulticastAddress", SqlDbType.NVarChar, model.MulticastAddress);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.OverlayVlanSetting model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_OverlayVlanSetting] SET [TargetId] = @TargetId, [Name] = @Name, [Type] = @Type, [Description] = @Description, [ExtendId] = @ExtendId, [MulticastAddress] = @MulticastAddress WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@ExtendId", SqlDbType.BigInt, model.ExtendId);
            AddParameter(command, "@MulticastAddress", SqlDbType.NVarChar, model.MulticastAddress);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.OverlayVlanSetting model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_OverlayVlanSetting] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.OverlayVlanSetting> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_OverlayVlanSetting"));
        }

        public ZenvoNor.Model.OverlayVlanSetting Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_OverlayVlanSetting WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.OverlayVlanSetting model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
