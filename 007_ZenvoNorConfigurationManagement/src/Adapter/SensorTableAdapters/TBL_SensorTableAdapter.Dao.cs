namespace ZenvoNor.ConfigurationManagement.Adapter.SensorTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_Sensor that the Sensor DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_SensorTableAdapter {
        internal int DeleteBySensorGroupId(Guid sensorGroupId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Sensor] WHERE ([SensorGroupId] = @SensorGroupId)");
            AddParameter(command, "@SensorGroupId", SqlDbType.UniqueIdentifier, sensorGroupId);
            return Execute(command);
        }

        internal IEnumerable<ZenvoNor.Model.Sensor> Enumerate(Guid machineId) {
            SqlCommand command = CreateCommand("SELECT sn.* FROM TBL_Sensor AS sn INNER JOIN TBL_SensorGroup AS sg ON sn.SensorGroupId = sg.Identifier WHERE (sg.MachineId = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            return Select(command);
        }

        internal ZenvoNor.Model.Sensor Read(Guid machineId, byte sensorType, byte sensorNumber) {
            SqlCommand command = CreateCommand("SELECT sn.* FROM TBL_Sensor AS sn INNER JOIN TBL_SensorGroup AS sg ON sn.SensorGroupId = sg.Identifier WHERE (sg.MachineId = @MachineId) AND (sn.SensorTypeValue = @SensorType) AND (sn.SensorNumber = @SensorNumber)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            AddParameter(command, "@SensorType", SqlDbType.Int, (int)sensorType);
            AddParameter(command, "@SensorNumber", SqlDbType.Int, (int)sensorNumber);
            foreach (ZenvoNor.Model.Sensor row in Select(command)) {
                return row;
            }
            return null;
        }
    
        /// <summary>The machine's sensors stored as inverse (Linearization 7, as the PIM provider reads them).</summary>
        internal IEnumerable<ZenvoNor.Model.Sensor> GetInverseSensor(Guid machineId) {
            SqlCommand command = CreateCommand("SELECT sn.* FROM TBL_Sensor AS sn INNER JOIN TBL_SensorGroup AS sg ON sn.SensorGroupId = sg.Identifier WHERE (sg.MachineId = @MachineId) AND (sn.Linearization = @Linearization)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            AddParameter(command, "@Linearization", SqlDbType.Int, 7);
            return Select(command);
        }
}
}
