/*
 * Describes every sensor of one machine, grouped by sensor category, with localized threshold and
 * reading strings. Inside one CMDB transaction, InvokeImpl gathers the sensor groups, the
 * machine's settings and the latest reading time. After the transaction closes, it builds a
 * PropertyManager from the settings' manufacturer and product plus the caller's Culture. Each
 * group then becomes a SensorCategoryInformation whose SensorInformation entries carry values
 * formatted by that manager.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;

using System;
using System.Collections.Generic;

using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// センサー列挙
    /// </summary>
    internal class EnumerateSensor : OperationContract<IEnumerable<SensorCategoryInformation>>
    {
        /// <summary>
        /// MachineIdentifierﾊﾟﾗﾒｰﾀｷｰ
        /// </summary>
        private const string MachineIdentifierParamKey = "machineIdentifier";

        /// <summary>
        /// 認可
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineIdentifier">物理ﾏｼﾝID</param>
        public EnumerateSensor(Guid machineIdentifier)
        {
            // Stored boxed in ParameterList; InvokeImpl unboxes it with a Guid cast.
            ParameterList[MachineIdentifierParamKey] = machineIdentifier;
        }

        /// <summary>
        /// センサー列挙実行
        /// </summary>
        /// <returns>ｾﾝｻｰ詳細情報</returns>
        protected override IEnumerable<SensorCategoryInformation> InvokeImpl()
        {
            Guid machineIdentifier =
                (Guid)ParameterList[MachineIdentifierParamKey];

            // These defaults stand in until the CMDB answers. A fresh MachineSettings is used when
            // the machine has no settings record, and default(DateTime) remains as LastReadingDate
            // when no reading time can be read.
            Model.MachineSettings config = new Model.MachineSettings();
            List<SensorCategoryInformation> result =
                new List<SensorCategoryInformation>();
            List<Model.SensorGroup> sensorGroupList = new List<Model.SensorGroup>();
            DateTime maxLastReadingDate = new DateTime();

            using (Transaction transaction =
                Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao =
                    transaction.GetDao<Dao.Machine>();

                Model.Machine machine = machineDao.Read(machineIdentifier);
                // The flag test masks MachineSubType, so Cluster combined with other flags still
                // matches. Such a machine is replaced by the physical machine that ReadPhysical
                // returns, and that physical identifier drives every later lookup.
                if ((machine.MachineSubType &
                        MachineSubType.Cluster) ==
                        MachineSubType.Cluster)
                {
                    machine = machineDao.ReadPhysical(machine);
                }

                Dao.SensorGroup sensorGroup =
                    transaction.GetDao<Dao.SensorGroup>();
                sensorGroupList.AddRange(sensorGroup.EnumerateSensorDetail(
                    machine.Identifier));
                // With no sensor groups, the empty list is returned straight away, skipping the
                // settings and date reads; leaving the using block disposes the transaction.
                if (sensorGroupList.Count <= 0)
                {
                    return result;
                }

                Dao.MachineSettings machineSettings =
                    transaction.GetDao<Dao.MachineSettings>();
                Model.MachineSettings usedMachineSettings =
                        machineSettings.ReadByMachineId(machine.Identifier);
                if (usedMachineSettings != null)
                {
                    config = usedMachineSettings;
                }

                Dao.Sensor sensor =
                    transaction.GetDao<Dao.Sensor>();
                try
                {
                    // Any exception from this read is swallowed and treated as the machine having
                    // no reading data, so maxLastReadingDate keeps its default.
                    maxLastReadingDate = sensor.GetMaxLastReadingDate(
                        machine.Identifier);
                }
                catch
                {
                    // データがなし。
                }
            }

            // The settings' ManufacturerId is cast to the ManufacturerId enum; with the fallback
            // settings object, the manager gets whatever defaults MachineSettings has.
            PropertyManager propertyManager =
                new PropertyManager((ManufacturerId)config.ManufacturerId,
                    config.ProductId, Culture);

            foreach (Model.SensorGroup sensor in sensorGroupList)
            {
                List<SensorInformation> sensorsList =
                    new List<SensorInformation>();

                // A group whose SensorList is null still produces a category, just with an empty
                // sensor array.
                if (sensor.SensorList != null)
                {
                    foreach (Model.Sensor eachSensor in sensor.SensorList)
                    {
                        // The indexer lookups below throw KeyNotFoundException if the returned
                        // dictionary lacks any of the seven keys used: LowCritical,
                        // NonLowCritical, Current, UpperCritical, NonUpperCritical,
                        // LowNonRecoverable and UpperNonRecoverable.
                        Dictionary<string, string> sensorValues =
                            propertyManager.GetLocalizedSensorValue(
                                eachSensor);

                        // Each threshold string is the localized value followed by its rearm value
                        // in parentheses when one exists. For example, a LowCritical of 5 with
                        // LowerCriticalRearm 7 becomes 5 (7), while an empty rearm leaves it as 5.
                        // Current carries no rearm suffix.
                        SensorInformation sensors = new SensorInformation
                        {
                            SensorIdentifier = eachSensor.Identifier,
                            SensorName = eachSensor.IDStrings,
                            LowCritical = sensorValues["LowCritical"] +
                                (string.IsNullOrEmpty(
                                eachSensor.LowerCriticalRearm) ? "" :
                                string.Format(" ({0})",
                                    eachSensor.LowerCriticalRearm)),
                            NonLowCritical = sensorValues["NonLowCritical"] +
                                (string.IsNullOrEmpty(
                                eachSensor.LowerWarningRearm) ? "" :
                                string.Format(" ({0})",
                                    eachSensor.LowerWarningRearm)),
                            Current = sensorValues["Current"],
                            UpperCritical = sensorValues["UpperCritical"] +
                                (string.IsNullOrEmpty(
                                    eachSensor.UpperCriticalRearm) ? "" :
                                    string.Format(" ({0})",
                                    eachSensor.UpperCriticalRearm)),
                            NonUpperCritical =
                                sensorValues["NonUpperCritical"] +
                                (string.IsNullOrEmpty(
                                eachSensor.UpperWarningRearm) ? "" :
                                string.Format(" ({0})",
                                eachSensor.UpperWarningRearm)),
                            ExclusionStatus = eachSensor.ExclusionStatus,
                            Status = eachSensor.Status,
                            LowerNonrecoverable =
                                sensorValues["LowNonRecoverable"] +
                                (string.IsNullOrEmpty(
                                eachSensor.LowerNonrecoverableRearm) ? "" :
                                string.Format(" ({0})",
                                    eachSensor.LowerNonrecoverableRearm)),
                            UpperNonrecoverable =
                                sensorValues["UpperNonRecoverable"] +
                                (string.IsNullOrEmpty(
                                    eachSensor.UpperNonrecoverableRearm) ?
                                    "" : string.Format(" ({0})",
                                    eachSensor.UpperNonrecoverableRearm))
                        };
                        sensorsList.Add(sensors);
                    }
                }

                // Every category receives the same LastReadingDate, the single value read for the
                // whole machine, not one per group.
                SensorCategoryInformation sensorCategory =
                    new SensorCategoryInformation
                    {
                        SensorType =
                            propertyManager.GetLocalizedSensorCategoryName(
                            sensor),
                        SensorList = sensorsList.ToArray(),
                        LastReadingDate = maxLastReadingDate
                    };
                result.Add(sensorCategory);
            }

            return result;
        }
    }
}
