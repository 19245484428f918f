/*
 * Reads and deletes sensor rows for a machine through a typed table adapter. The enumerate,
 * inverse and single reads go through the inherited EnumerateModel and ReadModel wrappers. The
 * max-reading-date query and the delete by sensor group call the adapter directly, outside those
 * command wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class Sensor : Element<ZenvoNor.Model.Sensor>
    {
        internal Sensor(ZenvoNor.ConfigurationManagement.Transaction session) :
            base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.SensorTableAdapters.TBL_SensorTableAdapter>();
        }

        public IEnumerable<ZenvoNor.Model.Sensor> EnumerateSensor(Guid machineId)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.Sensor>(() =>
            {
                Utility.ThrowArgumentException(Utility.GetMethodName(), machineId, "machineId");

                return ((ZenvoNor.ConfigurationManagement.Adapter.SensorTableAdapters.TBL_SensorTableAdapter)TableAdapter)
                                .Enumerate(machineId);
            }));
        }

        /// <summary>
        /// The machineId check runs at once here, not deferred inside a command as it is in
        /// EnumerateSensor.
        /// </summary>
        public DateTime GetMaxLastReadingDate(Guid machineId)
        {
            Utility.ThrowArgumentException(Utility.GetMethodName(), machineId, "machineId");
            return ((ZenvoNor.ConfigurationManagement.Adapter.SensorTableAdapters.TBL_SensorTableAdapter)TableAdapter).GetMaxLastReadingDate(machineId);
        }

        /// <summary>
        /// Copies the enumerated sensors into a new list and returns an array. The query result has
        /// therefore been fully enumerated before the method returns, and the caller gets a fixed
        /// snapshot.
        /// </summary>
        public ZenvoNor.Model.Sensor[] GetInverseSensor(Guid machineId)
        {
            var queryResult = EnumerateModel(new EnumerateCommand<ZenvoNor.Model.Sensor>(() =>
            {
                Utility.ThrowArgumentException(Utility.GetMethodName(), machineId, "machineId");

                return ((ZenvoNor.ConfigurationManagement.Adapter.SensorTableAdapters.TBL_SensorTableAdapter)TableAdapter)
                                .GetInverseSensor(machineId);
            }));

            var items = new List<ZenvoNor.Model.Sensor>();

            foreach (var item in queryResult)
            {
                items.Add(item);
            }

            return items.ToArray();
        }
        /// <summary>
        /// Not wrapped in a ModifyCommand; SensorGroup.DeleteSensorGroupAndSensor calls it from
        /// inside its own ModifyCommand.
        /// </summary>
        public void DeleteBySensorGroupId(Guid sensorGroupId)
        {
            Utility.ThrowArgumentException(Utility.GetMethodName(), sensorGroupId, "sensorGroupId");
            ((ZenvoNor.ConfigurationManagement.Adapter.SensorTableAdapters.TBL_SensorTableAdapter)TableAdapter)
                            .DeleteBySensorGroupId(sensorGroupId);
        }
        /// <summary>
        /// A sensor is identified by machine, sensor type and sensor number; only machineId is
        /// checked.
        /// </summary>
        public ZenvoNor.Model.Sensor Read(Guid machineId, Byte sensorType, Byte sensorNumber)
        {
            return ReadModel(new ReadCommand<ZenvoNor.Model.Sensor>(() =>
            {
                Utility.ThrowArgumentException(Utility.GetMethodName(), machineId, "machineId");
                return ((ZenvoNor.ConfigurationManagement.Adapter.SensorTableAdapters.TBL_SensorTableAdapter)TableAdapter)
                            .Read(machineId, sensorType, sensorNumber);
            }));
        }
    }
}
