namespace ZenvoNor.ConfigurationManagement.Adapter.SensorTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_Sensor: the element table's rows as ZenvoNor.Model.Sensor, with the queries
    /// that the Sensor DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_SensorTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Sensor>, IElementTableAdapter<ZenvoNor.Model.Sensor> {
        private const string Columns = "[Identifier], [SensorGroupId], [SensorNumber], [RecordID], [IDStrings], [LowCritical], [NonLowCritical], [NonUpperCritical], [UpperCritical], [SDRBytes], [SensorTypeValue], [EventReading], [BaseUnit], [SensorUnit], [ModifierUnit], [Linearization], [ReadingValue], [ReadingState], [Status], [ExclusionStatus], [LastReadingDate], [UpperCriticalRearm], [UpperWarningRearm], [LowerCriticalRearm], [LowerWarningRearm], [UpperNonrecoverable], [UpperNonrecoverableRearm], [LowerNonrecoverable], [LowerNonrecoverableRearm]";

        internal TBL_SensorTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_Sensor";
        }

        private IEnumerable<ZenvoNor.Model.Sensor> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Sensor>(Utility.EnumerateModel(ModelReader.Sensor, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.Sensor model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_Sensor] ([Identifier], [SensorGroupId], [SensorNumber], [RecordID], [IDStrings], [LowCritical], [NonLowCritical], [NonUpperCritical], [UpperCritical], [SDRBytes], [SensorTypeValue], [EventReading], [BaseUnit], [SensorUnit], [ModifierUnit], [Linearization], [ReadingValue], [ReadingState], [Status], [ExclusionStatus], [LastReadingDate], [UpperCriticalRearm], [UpperWarningRearm], [LowerCriticalRearm], [LowerWarningRearm], [UpperNonrecoverable], [UpperNonrecoverableRearm], [LowerNonrecoverable], [LowerNonrecoverableRearm]) VALUES (@Identifier, @SensorGroupId, @SensorNumber, @RecordID, @IDStrings, @LowCritical, @NonLowCritical, @NonUpperCritical, @UpperCritical, @SDRBytes, @SensorTypeValue, @EventReading, @BaseUnit, @SensorUnit, @ModifierUnit, @Linearization, @ReadingValue, @ReadingState, @Status, @ExclusionStatus, @LastReadingDate, @UpperCriticalRearm, @UpperWarningRearm, @LowerCriticalRearm, @LowerWarningRearm, @UpperNonrecoverable, @UpperNonrecoverableRearm, @LowerNonrecoverable, @LowerNonrecoverableRearm)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@SensorGroupId", SqlDbType.UniqueIdentifier, model.SensorGroupId);
            AddParameter(command, "@SensorNumber", SqlDbType.Int, model.SensorNumber);
            AddParameter(command, "@RecordID", SqlDbType.Int, model.RecordID);
            AddParameter(command, "@IDStrings", SqlDbType.NVarChar, model.IDStrings);
            AddParameter(command, "@LowCritical", SqlDbType.NVarChar, model.LowCritical);
            AddParameter(command, "@NonLowCritical", SqlDbType.NVarChar, model.NonLowCritical);
            AddParameter(command, "@NonUpperCritical", SqlDbType.NVarChar, model.NonUpperCritical);
            AddParameter(command, "@UpperCritical", SqlDbType.NVarChar, model.UpperCritical);
            AddParameter(command, "@SDRBytes", SqlDbType.NVarChar, model.SDRBytes);
            AddParameter(command, "@SensorTypeValue", SqlDbType.Int, model.SensorTypeValue);
            AddParameter(command, "@EventReading", SqlDbType.Int, model.EventReading);
            AddParameter(command, "@BaseUnit", SqlDbType.Int, model.BaseUnit);
            AddParameter(command, "@SensorUnit", SqlDbType.Int, model.SensorUnit);
            AddParameter(command, "@ModifierUnit", SqlDbType.Int, model.ModifierUnit);
            AddParameter(command, "@Linearization", SqlDbType.Int, model.Linearization);
            AddParameter(command, "@ReadingValue", SqlDbType.NVarChar, model.ReadingValue);
            AddParameter(command, "@ReadingState", SqlDbType.NVarChar, model.ReadingState);
            AddParameter(command, "@Status", SqlDbType.Int, model.Status);
            AddParameter(command, "@ExclusionStatus", SqlDbType.Bit, model.ExclusionStatus);
            AddParameter(command, "@LastReadingDate", SqlDbType.DateTime, model.LastReadingDate);
            AddParameter(command, "@UpperCriticalRearm", SqlDbType.NVarChar, model.UpperCriticalRearm);
            AddParameter(command, "@UpperWarningRearm", SqlDbType.NVarChar, model.UpperWarningRearm);
            AddParameter(command, "@LowerCriticalRearm", SqlDbType.NVarChar, model.LowerCriticalRearm);
            AddParameter(command, "@LowerWarningRearm", SqlDbType.NVarChar, model.LowerWarningRearm);
            AddParameter(command, "@UpperNonrecoverable", SqlDbType.NVarChar, model.UpperNonrecoverable);
            AddParameter(command, "@UpperNonrecoverableRearm", SqlDbType.NVarChar, model.UpperNonrecoverableRearm);
            AddParameter(command, "@LowerNonrecoverable", SqlDbType.NVarChar, model.LowerNonrecoverable);
            AddParameter(command, "@LowerNonrecoverableRearm", SqlDbType.NVarChar, model.LowerNonrecoverableRearm);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.Sensor model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Sensor] SET [SensorGroupId] = @SensorGroupId, [SensorNumber] = @SensorNumber, [RecordID] = @RecordID, [IDStrings] = @IDStrings, [LowCritical] = @LowCritical, [NonLowCritical] = @NonLowCritical, [NonUpperCritical] = @NonUpperCritical, [UpperCritical] = @UpperCritical, [SDRBytes] = @SDRBytes, [SensorTypeValue] = @SensorTypeValue, [EventReading] = @EventReading, [BaseUnit] = @BaseUnit, [SensorUnit] = @SensorUnit, [ModifierUnit] = @ModifierUnit, [Linearization] = @Linearization, [ReadingValue] = @ReadingValue, [ReadingState] = @ReadingState, [Status] = @Status, [ExclusionStatus] = @ExclusionStatus, [LastReadingDate] = @LastReadingDate, [UpperCriticalRearm] = @UpperCriticalRearm, [UpperWarningRearm] = @UpperWarningRearm, [LowerCriticalRearm] = @LowerCriticalRearm, [LowerWarningRearm] = @LowerWarningRearm, [UpperNonrecoverable] = @UpperNonrecoverable, [UpperNonrecoverableRearm] = @UpperNonrecoverableRearm, [LowerNonrecoverable] = @LowerNonrecoverable, [LowerNonrecoverableRearm] = @LowerNonrecoverableRearm WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@SensorGroupId", SqlDbType.UniqueIdentifier, model.SensorGroupId);
            AddParameter(command, "@SensorNumber", SqlDbType.Int, model.SensorNumber);
            AddParameter(command, "@RecordID", SqlDbType.Int, model.RecordID);
            AddParameter(command, "@IDStrings", SqlDbType.NVarChar, model.IDStrings);
            AddParameter(command, "@LowCritical", SqlDbType.NVarChar, model.LowCritical);
            AddParameter(command, "@NonLowCritical", SqlDbType.NVarChar, model.NonLowCritical);
            AddParameter(command, "@NonUpperCritical", SqlDbType.NVarChar, model.NonUpperCritical);
            AddParameter(command, "@UpperCritical", SqlDbType.NVarChar, model.UpperCritical);
            AddParameter(command, "@SDRBytes", SqlDbType.NVarChar, model.SDRBytes);
            AddParameter(command, "@SensorTypeValue", SqlDbType.Int, model.SensorTypeValue);
            AddParameter(command, "@EventReading", SqlDbType.Int, model.EventReading);
            AddParameter(command, "@BaseUnit", SqlDbType.Int, model.BaseUnit);
            AddParameter(command, "@SensorUnit", SqlDbType.Int, model.SensorUnit);
            AddParameter(command, "@ModifierUnit", SqlDbType.Int, model.ModifierUnit);
            AddParameter(command, "@Linearization", SqlDbType.Int, model.Linearization);
            AddParameter(command, "@ReadingValue", SqlDbType.NVarChar, model.ReadingValue);
            AddParameter(command, "@ReadingState", SqlDbType.NVarChar, model.ReadingState);
            AddParameter(command, "@Status", SqlDbType.Int, model.Status);
            AddParameter(command, "@ExclusionStatus", SqlDbType.Bit, model.ExclusionStatus);
            AddParameter(command, "@LastReadingDate", SqlDbType.DateTime, model.LastReadingDate);
            AddParameter(command, "@UpperCriticalRearm", SqlDbType.NVarChar, model.UpperCriticalRearm);
            AddParameter(command, "@UpperWarningRearm", SqlDbType.NVarChar, model.UpperWarningRearm);
            AddParameter(command, "@LowerCriticalRearm", SqlDbType.NVarChar, model.LowerCriticalRearm);
            AddParameter(command, "@LowerWarningRearm", SqlDbType.NVarChar, model.LowerWarningRearm);
            AddParameter(command, "@UpperNonrecoverable", SqlDbType.NVarChar, model.UpperNonrecoverable);
            AddParameter(command, "@UpperNonrecoverableRearm", SqlDbType.NVarChar, model.UpperNonrecoverableRearm);
            AddParameter(command, "@LowerNonrecoverable", SqlDbType.NVarChar, model.LowerNonrecoverable);
            AddParameter(command, "@LowerNonrecoverableRearm", SqlDbType.NVarChar, model.LowerNonrecoverableRearm);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.Sensor model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Sensor] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.Sensor> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_Sensor"));
        }

        public ZenvoNor.Model.Sensor Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Sensor WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.Sensor model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
