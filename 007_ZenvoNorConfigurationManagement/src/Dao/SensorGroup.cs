/*
 * Reads a machine's sensor groups with their sensors attached, and deletes a group together with
 * its sensors. EnumerateSensorDetail pairs this DAO's group query with the Sensor DAO from the
 * same session. The delete removes the sensors before the group row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class SensorGroup : Element<ZenvoNor.Model.SensorGroup>
    {
        internal SensorGroup(ZenvoNor.ConfigurationManagement.Transaction session) :
            base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.SensorGroupTableAdapters.TBL_SensorGroupTableAdapter>();
        }

        public IEnumerable<ZenvoNor.Model.SensorGroup> EnumerateSensorGroup(Guid machineId)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.SensorGroup>(() =>
            {
                Utility.ThrowArgumentException(Utility.GetMethodName(), machineId, "machineId");

                return ((ZenvoNor.ConfigurationManagement.Adapter.SensorGroupTableAdapters.TBL_SensorGroupTableAdapter)TableAdapter)
                                .EnumerateSensorGroup(machineId);
            }));
        }

        /// <summary>
        /// This iterator scans the whole sensor list for each group and keeps the sensors whose
        /// SensorGroupId equals the group's Identifier. Example: groups A and B with sensors in A,
        /// A and B give A two sensors and B one. A group with no sensors gets an empty array, and
        /// sensors that match no group are not returned.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.SensorGroup> EnumerateSensorDetail(Guid machineId)
        {
            var sensorGroupList = EnumerateSensorGroup(machineId);
            var sensorDao = Session.GetDao<Sensor>();
            var sensorList = sensorDao.EnumerateSensor(machineId);
            foreach (var sensorGroup in sensorGroupList)
            {
                List<ZenvoNor.Model.Sensor> sensorRet = new List<ZenvoNor.Model.Sensor>();
                foreach (var item in sensorList)
                {
                    Guid reference = sensorGroup.Identifier;
                    if (reference.Equals(item.SensorGroupId))
                    {
                        sensorRet.Add(item);
                    }
                }
                sensorGroup.SensorList = sensorRet.ToArray();
                yield return sensorGroup;
            }

        }
        /// <summary>
        /// Inside a ModifyCommand, the sensors are deleted by group id first; then base.Delete
        /// removes the group row itself.
        /// </summary>
        public void DeleteSensorGroupAndSensor(ZenvoNor.Model.SensorGroup model)
        {
            ModifyModel(new ModifyCommand(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowArgumentException(Utility.GetMethodName(), model.Identifier, "model.Identifier");
                var sensorDao = Session.GetDao<Sensor>();
                sensorDao.DeleteBySensorGroupId(model.Identifier);
            }));
            base.Delete(model);
        }
    }
}
