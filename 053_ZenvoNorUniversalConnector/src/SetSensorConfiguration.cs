/*
 * Updates the exclusion status of chosen sensors on one machine; only Administrators pass the
 * Authority override. The constructor stores the machine identifier and configuration array in
 * ParameterList. After the base checks, ValidateParameter rejects null entries and Guid.Empty
 * sensor identifiers. InvokeImpl reserves the machine with LockResource and checks in one
 * transaction that every configured sensor belongs to one of that machine's sensor groups. It
 * updates each sensor, commits, and releases the reservation in a finally block.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

using System;
using System.Collections.Generic;

using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// センサコンフィグレーション設定
    /// </summary>
    internal class SetSensorConfiguration : OperationContract<object>
    {
        /// <summary>
        /// MachineIdentifierﾊﾟﾗﾒｰﾀｷｰ
        /// </summary>
        private const string MachineIdentifierParamKey = "machineIdentifier";

        /// <summary>
        /// SensorConfigurationﾊﾟﾗﾒｰﾀｷｰ
        /// </summary>
        private const string SensorConfigurationParamKey = "configuration";

        /// <summary>
        /// センサが見つかりません
        /// </summary>
        private const string SensorNotFoundResourceKey =
            "ArgumentExceptionMessageSensorNotFound";

        /// <summary>
        /// 認可
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machineIdentifier">物理ﾏｼﾝID</param>
        /// <param name="configuration">センサコンフィグレーション配列</param>
        internal SetSensorConfiguration(
            Guid machineIdentifier,
            SensorConfiguration[] configuration)
        {
            ParameterList[MachineIdentifierParamKey] = machineIdentifier;
            ParameterList[SensorConfigurationParamKey] = configuration;
        }

        /// <summary>
        /// サーバセンサコンフィグレーション設定実行
        /// </summary>
        /// <returns>なし</returns>
        protected override object InvokeImpl()
        {
            Guid machineIdentifier =
                (Guid)ParameterList[MachineIdentifierParamKey];
            SensorConfiguration[] configuration =
                ParameterList[SensorConfigurationParamKey] as SensorConfiguration[];

            // The reservation is taken before the try, so UnlockResource runs only once
            // LockResource has succeeded, and then runs on success and on every exception alike.
            Model.Reservation[] reservation =
                LockResource(new[] { machineIdentifier });

            try
            {
                using (Transaction transaction =
                    Cmdb.Default.GetTransaction())
                {
                    Dao.Machine machineDao =
                        transaction.GetDao<Dao.Machine>();

                    Model.Machine machine =
                        machineDao.Read(machineIdentifier);
                    // A machine carrying the Cluster flag is swapped for its physical machine,
                    // whose identifier is then used to enumerate sensor groups.
                    if ((machine.MachineSubType &
                            MachineSubType.Cluster) ==
                            MachineSubType.Cluster)
                    {
                        machine = machineDao.ReadPhysical(machine);
                    }

                    Dao.SensorGroup sensorGroup =
                        transaction.GetDao<Dao.SensorGroup>();
                    // These group identifiers decide which sensors may be changed: a sensor
                    // outside them is treated as not found even if it exists.
                    List<Guid> sensorGroupIdentifierList = new List<Guid>();
                    foreach (Model.SensorGroup eachSensorGroup in
                        sensorGroup.EnumerateSensorGroup(machine.Identifier))
                    {
                        sensorGroupIdentifierList.Add(
                            eachSensorGroup.Identifier);
                    }

                    Dao.Sensor sensor =
                        transaction.GetDao<Dao.Sensor>();

                    foreach (var eachConfiguration in configuration)
                    {
                        Model.Sensor targetSensor =
                            sensor.Read(eachConfiguration.SensorIdentifier);

                        // Each entry is checked in turn, so an invalid sensor after valid ones
                        // throws after some Update calls have run, but before Commit is reached.
                        if (targetSensor == null ||
                            !sensorGroupIdentifierList.Contains(
                            targetSensor.SensorGroupId))
                        {
                            throw new ArgumentException(
                                GetLocalizedMessage(
                                    SensorNotFoundResourceKey));
                        }

                        // Only ExclusionStatus is taken from the request; every other field of the
                        // stored sensor is written back as read.
                        targetSensor.ExclusionStatus =
                            eachConfiguration.ExclusionStatus;
                        sensor.Update(targetSensor);
                    }

                    // A single Commit covers all updates and is reached only when every entry has
                    // passed the membership check.
                    transaction.Commit();
                }
            }
            finally
            {
                UnlockResource(reservation);
            }

            // The result type is object, and null is the only value returned.
            return null;
        }

        /// <summary>
        /// ﾊﾟﾗﾒｰﾀﾁｪｯｸ
        /// </summary>
        protected override void ValidateParameter()
        {
            // The base checks run first, so their errors take precedence over the per-entry
            // checks.
            base.ValidateParameter();

            SensorConfiguration[] configuration =
                ParameterList[SensorConfigurationParamKey]
                    as SensorConfiguration[];

            // A null entry, or an entry whose SensorIdentifier equals Guid.Empty, raises an
            // ArgumentException naming the configuration key; the message does not say which entry
            // failed.
            foreach (var eachConfiguration in configuration)
            {
                // SensorConfigurationのチェック
                // nullまたは、Empty以外
                if (eachConfiguration == null || eachConfiguration.SensorIdentifier.Equals(Guid.Empty))
                {
                    throw new ArgumentException(
                        string.Format(
                            GetLocalizedMessage(
                                ArgumentExceptionResourceKey),
                            SensorConfigurationParamKey));
                }
            }
        }
    }
}
