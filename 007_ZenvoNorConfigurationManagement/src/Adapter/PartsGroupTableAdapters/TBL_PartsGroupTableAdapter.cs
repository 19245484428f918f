namespace ZenvoNor.ConfigurationManagement.Adapter.PartsGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_PartsGroup: the element table's rows as ZenvoNor.Model.PartsGroup, with the queries
    /// that the PartsGroup DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_PartsGroupTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.PartsGroup>, IElementTableAdapter<ZenvoNor.Model.PartsGroup> {
        private const string Columns = "[Identifier], [Uuid], [Name], [Type], [Description], [Size], [HardwareStatus], [PowerStatus], [ManagedStatus], [Number], [SubstanceFlag], [CpuSockets], [CpuThreads], [CpuCores], [LogicalCpus]";

        internal TBL_PartsGroupTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_PartsGroup";
        }

        private IEnumerable<ZenvoNor.Model.PartsGroup> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.PartsGroup>(Utility.EnumerateModel(ModelReader.PartsGroup, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.PartsGroup model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_PartsGroup] ([Identifier], [Uuid], [Name], [Type], [Description], [Size], [HardwareStatus], [PowerStatus], [ManagedStatus], [Number], [SubstanceFlag], [CpuSockets], [CpuThreads], [CpuCores], [LogicalCpus]) VALUES (@Identifier, @Uuid, @Name, @Type, @Description, @Size, @HardwareStatus, @PowerStatus, @ManagedStatus, @Number, @SubstanceFlag, @CpuSockets, @CpuThreads, @CpuCores, @LogicalCpus)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Size", SqlDbType.NVarChar, model.Size);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            AddParameter(command, "@PowerStatus", SqlDbType.Int, model.PowerStatus);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@SubstanceFlag", SqlDbType.Bit, model.SubstanceFlag);
            AddParameter(command, "@CpuSockets", SqlDbType.Int, model.CpuSockets);
            AddParameter(command, "@CpuThreads", SqlDbType.Int, model.CpuThreads);
            AddParameter(command, "@CpuCores", SqlDbType.Int, model.CpuCores);
            AddParameter(command, "@LogicalCpus", SqlDbType.Int, model.LogicalCpus);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.PartsGroup model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_PartsGroup] SET [Uuid] = @Uuid, [Name] = @Name, [Type] = @Type, [Description] = @Description, [Size] = @Size, [HardwareStatus] = @HardwareStatus, [PowerStatus] = @PowerStatus, [ManagedStatus] = @ManagedStatus, [Number] = @Number, [SubstanceFlag] = @SubstanceFlag, [CpuSockets] = @CpuSockets, [CpuThreads] = @CpuThreads, [CpuCores] = @CpuCores, [LogicalCpus] = @LogicalCpus WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@Name", SqlDbType.NVarChar, model.Name);
            AddParameter(command, "@Type", SqlDbType.Int, model.Type);
            AddParameter(command, "@Description", SqlDbType.NVarChar, model.Description);
            AddParameter(command, "@Size", SqlDbType.NVarChar, model.Size);
            AddParameter(command, "@HardwareStatus", SqlDbType.Int, model.HardwareStatus);
            AddParameter(command, "@PowerStatus", SqlDbType.Int, model.PowerStatus);
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, model.ManagedStatus);
            AddParameter(command, "@Number", SqlDbType.Int, model.Number);
            AddParameter(command, "@SubstanceFlag", SqlDbType.Bit, model.SubstanceFlag);
            AddParameter(command, "@CpuSockets", SqlDbType.Int, model.CpuSockets);
            AddParameter(command, "@CpuThreads", SqlDbType.Int, model.CpuThreads);
            AddParameter(command, "@CpuCores", SqlDbType.Int, model.CpuCores);
            AddParameter(command, "@LogicalCpus", SqlDbType.Int, model.LogicalCpus);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.PartsGroup model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_PartsGroup] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_PartsGroup"));
        }

        public ZenvoNor.Model.PartsGroup Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_PartsGroup WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.PartsGroup model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
