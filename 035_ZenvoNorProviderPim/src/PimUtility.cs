using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.OutOfBand;

namespace ZenvoNor.Provider.Pim
{
    /// <summary>
    /// PIMプロバイダー共通の処理
    /// </summary>
    internal static class PimUtility
    {
        /// <summary>
        /// 呼び出し元のクラス名を返します（取得できなければ空文字列）。
        /// </summary>
        internal static string GetClassName()
        {
            try
            {
                System.Reflection.MethodBase mb = new System.Diagnostics.StackFrame(1).GetMethod();
                return mb.DeclaringType.Name;
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// 呼び出し元のメソッド名を返します（取得できなければ空文字列）。
        /// </summary>
        internal static string GetMethodName()
        {
            try
            {
                return new System.Diagnostics.StackFrame(1).GetMethod().Name;
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// 公開プロパティを「名前=値」の行にしてログ用の文字列にします（null は "null"）。
        /// </summary>
        internal static string ObjectToString(object obj)
        {
            if (obj == null)
                return "null";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (System.Reflection.PropertyInfo pi in obj.GetType().GetProperties())
            {
                if (pi.GetIndexParameters().Length != 0)
                    continue;
                object value;
                try { value = pi.GetValue(obj, null); }
                catch (Exception e) { value = e.GetType().Name; }
                sb.AppendFormat("{0}={1}", pi.Name, value == null ? "null" : value).AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// レジストリの整数値を読みます（IndicationUtility.TryGetValue）。値がないときは既定値、整数にならないときは既定値を返し false とします。
        /// </summary>
        internal static bool TryGetValue(Microsoft.Win32.RegistryKey regKey, string name, int defaultValue, out int value)
        {
            return ZenvoNor.Core.IndicationUtility.TryGetValue(regKey, name, defaultValue, out value);
        }

        /// <summary>
        /// BMC の System GUID（Get System GUID の応答バイト列）が対象マシンの UUID と一致するか調べます。
        /// 応答はそのままの順序と逆順（LSB 先頭）の両方で比べます。
        /// </summary>
        internal static bool IsMatchByUUID(Guid uuid, byte[] data)
        {
            if (data == null || data.Length != 16)
                return false;
            if (new Guid(data) == uuid)
                return true;
            byte[] reverse = (byte[])data.Clone();
            Array.Reverse(reverse);
            return new Guid(BitConverter.ToString(reverse).Replace("-", "")) == uuid;
        }
            /// <summary>
        /// 呼び出し履歴のうち、指定したクラスのいちばん外側のメソッド名を返します（なければ空文字列）。
        /// プロバイダーの入口（ファクトリーメソッド）をログに出すために使います。
        /// </summary>
        internal static string GetTopMethodName(string className)
        {
            string name = "";
            try
            {
                foreach (System.Diagnostics.StackFrame frame in new System.Diagnostics.StackTrace().GetFrames())
                {
                    System.Reflection.MethodBase mb = frame.GetMethod();
                    if (mb != null && mb.DeclaringType != null && mb.DeclaringType.Name == className)
                        name = mb.Name;
                }
            }
            catch
            {
            }
            return name;
        }

        /// <summary>
        /// BMC の Get Chassis Status で電源状態を読みます。
        /// </summary>
        internal static PowerStatus GetPowerStatus(IIpmiClient ipmi)
        {
            return ipmi.Chassis.GetChassisStatus().PowerState == Power.On ? PowerStatus.On : PowerStatus.Off;
        }

        /// <summary>
        /// マシンの電源状態を構成管理データベースに書き込みます（渡したマシンも書き換えます）。
        /// </summary>
        internal static void UpdateMachineStatus(Model.Machine machine, PowerStatus powerStatus)
        {
            machine.PowerStatus = powerStatus;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                tran.GetDao<ConfigurationManagement.Dao.Machine>().Update(machine);
                tran.Commit();
            }
        }

        /// <summary>
        /// センサータイプとセンサー番号から、マシンの中でセンサーを指す値を作ります。
        /// </summary>
        internal static ushort CreateSensorId(byte sensorType, byte sensorNumber)
        {
            return (ushort)((sensorType << 8) | sensorNumber);
        }

        /// <summary>
        /// マシンのセンサー（SDR）が構成管理データベースにあるか調べます。
        /// </summary>
        internal static bool IsExistSensor(Model.Machine machine)
        {
            if (machine == null)
                return false;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                foreach (Model.Sensor sensor in tran.GetDao<ConfigurationManagement.Dao.Sensor>().EnumerateSensor(machine.Identifier))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 16進文字列（Sensor.SDRBytes）をバイト列にします。
        /// </summary>
        internal static byte[] FromHexString(string hex)
        {
            if (string.IsNullOrEmpty(hex))
                return new byte[0];
            hex = hex.Replace("-", "").Replace(" ", "");
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return bytes;
        }

        /// <summary>
        /// 構成管理データベースへの書き込みを行います。予約を求められたときは、その間マシンを予約し、
        /// 予約できなければ OperationException とします。
        /// </summary>
        internal static object ReserveFilter(OutBandConnector connector, bool reserveMachine, Func<object> act)
        {
            if (!reserveMachine)
                return act();
            using (Reservation reservation = new Reservation(MappedFileMode.ReadWrite))
            {
                Model.Reservation res = new Model.Reservation(connector.Machine.Identifier, connector.Owner);
                if (!reservation.TryCreate(res))
                    throw new OperationException(string.Format(Properties.Resources.ErrorResourceReservationFailed, connector.TargetName));
                try
                {
                    return act();
                }
                finally
                {
                    reservation.Delete(res);
                }
            }
        }

        /// <summary>
        /// BMC の FRU とデバイス ID から、マシンの製品名・シリアル番号と製造者 ID・製品 ID を保存します。
        /// </summary>
        internal static void CreateMachineStaticData(OutBandConnector connector, bool reserveMachine)
        {
            FruRecord fru = connector.Ipmi.Storage.GetPrimaryFruRecord();
            DeviceIdInfo device = connector.Ipmi.App.GetDeviceId();
            string productName = null;
            string serialNo = null;
            if (fru.ProductInfoArea != null)
            {
                productName = fru.ProductInfoArea.ProductName;
                serialNo = fru.ProductInfoArea.SerialNum;
            }
            if (string.IsNullOrEmpty(productName) && fru.BoardInfoArea != null)
                productName = fru.BoardInfoArea.ProductName;
            if (string.IsNullOrEmpty(serialNo) && fru.ChassisInfoArea != null)
                serialNo = fru.ChassisInfoArea.ChassisSerialNumber;
            if (string.IsNullOrEmpty(serialNo) && fru.BoardInfoArea != null)
                serialNo = fru.BoardInfoArea.SerialNum;

            ReserveFilter(connector, reserveMachine, delegate()
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Machine machineDao = tran.GetDao<ConfigurationManagement.Dao.Machine>();
                    Model.Machine machine = machineDao.Read(connector.PhysicalMachine.Identifier) ?? connector.PhysicalMachine;
                    if (!string.IsNullOrEmpty(productName))
                        machine.ProductName = productName;
                    if (!string.IsNullOrEmpty(serialNo))
                        machine.SerialNo = serialNo;
                    machineDao.Update(machine);

                    ConfigurationManagement.Dao.MachineSettings settingsDao = tran.GetDao<ConfigurationManagement.Dao.MachineSettings>();
                    Model.MachineSettings settings = settingsDao.ReadByMachineId(machine.Identifier);
                    bool create = settings == null;
                    if (create)
                    {
                        settings = new Model.MachineSettings();
                        settings.Identifier = Guid.NewGuid();
                        settings.MachineId = machine.Identifier;
                    }
                    settings.ManufacturerId = device.ManufacturerId;
                    settings.ProductId = device.ProductId;
                    if (create)
                        settingsDao.Create(settings);
                    else
                        settingsDao.Update(settings);
                    tran.Commit();
                }
                return null;
            });
        }

        /// <summary>
        /// BMC の SDR リポジトリから、マシンのセンサーグループ（センサータイプごと）とセンサーを作ります。
        /// rebuild が false なら、センサーがまだないときだけ作ります。作り直すときは、利用者が決めた
        /// 除外設定を同じセンサー（タイプと番号）に引き継ぎます。
        /// </summary>
        internal static void CreateSensorDataRecord(OutBandConnector connector, bool reserveMachine, bool rebuild)
        {
            Model.Machine machine = connector.PhysicalMachine;
            if (!rebuild && IsExistSensor(machine))
                return;
            SdrType1and2InfoBase[] sdrs = connector.Ipmi.Storage.GetAllSensorSdrData();

            ReserveFilter(connector, reserveMachine, delegate()
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.SensorGroup groupDao = tran.GetDao<ConfigurationManagement.Dao.SensorGroup>();
                    ConfigurationManagement.Dao.Sensor sensorDao = tran.GetDao<ConfigurationManagement.Dao.Sensor>();
                    HashSet<ushort> excluded = new HashSet<ushort>();
                    foreach (Model.Sensor old in sensorDao.EnumerateSensor(machine.Identifier))
                    {
                        if (old.ExclusionStatus)
                            excluded.Add(CreateSensorId(old.SensorTypeByte, (byte)old.SensorNumber));
                    }
                    foreach (Model.SensorGroup group in new List<Model.SensorGroup>(groupDao.EnumerateSensorGroup(machine.Identifier)))
                        groupDao.DeleteSensorGroupAndSensor(group);

                    Dictionary<byte, Model.SensorGroup> groups = new Dictionary<byte, Model.SensorGroup>();
                    foreach (SdrType1and2InfoBase sdr in sdrs)
                    {
                        Model.SensorGroup group;
                        if (!groups.TryGetValue(sdr.SensorType, out group))
                        {
                            group = new Model.SensorGroup();
                            group.Identifier = Guid.NewGuid();
                            group.MachineId = machine.Identifier;
                            group.SensorTypeValue = sdr.SensorType;
                            group.Description = ((HardwarePartsStatusName)sdr.SensorType).ToString();
                            groupDao.Create(group);
                            groups.Add(sdr.SensorType, group);
                        }
                        Model.Sensor sensor = new Model.Sensor();
                        sensor.Identifier = Guid.NewGuid();
                        sensor.SensorGroupId = group.Identifier;
                        sensor.SensorNumber = sdr.SensorNumber;
                        sensor.RecordID = sdr.RecordId;
                        sensor.IDStrings = sdr.IdString;
                        sensor.SensorTypeValue = sdr.SensorType;
                        sensor.EventReading = sdr.EventReadingType;
                        sensor.BaseUnit = sdr.BaseUnit;
                        sensor.ModifierUnit = sdr.ModifierUnit;
                        sensor.SensorUnit = toSensorUnit(sdr.SensorUnit1);
                        sensor.Linearization = sdr.MiniSensorSdr.Linearization;
                        sensor.SDRBytes = BitConverter.ToString(sdr.MiniSensorSdr.Dump()).Replace("-", "");
                        SdrType1Info full = sdr as SdrType1Info;
                        if (full != null)
                        {
                            sensor.LowCritical = toText(full.LowerCriticalThreshold);
                            sensor.NonLowCritical = toText(full.LowerNonCriticalThreshold);
                            sensor.NonUpperCritical = toText(full.UpperNonCriticalThreshold);
                            sensor.UpperCritical = toText(full.UpperCriticalThreshold);
                            sensor.LowerNonrecoverable = toText(full.LowerNonRecoverableThreshold);
                            sensor.UpperNonrecoverable = toText(full.UpperNonRecoverableThreshold);
                            sensor.UpperCriticalRearm = toText(full.UpperCriticalRearm);
                            sensor.UpperWarningRearm = toText(full.UpperNonCriticalRearm);
                            sensor.LowerCriticalRearm = toText(full.LowerCriticalRearm);
                            sensor.LowerWarningRearm = toText(full.LowerNonCriticalRearm);
                            sensor.UpperNonrecoverableRearm = toText(full.UpperNonRecoverableRearm);
                            sensor.LowerNonrecoverableRearm = toText(full.LowerNonRecoverableRearm);
                        }
                        sensor.Status = SensorStatus.Unknown;
                        sensor.ExclusionStatus = excluded.Contains(CreateSensorId(sdr.SensorType, sdr.SensorNumber));
                        sensorDao.Create(sensor);
                    }
                    tran.Commit();
                }
                return null;
            });
        }

        /// <summary>
        /// SDR の Sensor Units 1（パーセント、レート単位、修飾単位）を SensorUnitType にします。
        /// </summary>
        private static SensorUnitType toSensorUnit(byte units1)
        {
            if ((units1 & 0x01) != 0)
                return SensorUnitType.Percentage;
            int rate = (units1 >> 3) & 0x07;
            if (rate >= 1 && rate <= 6)
                return (SensorUnitType)((int)SensorUnitType.PerMicros + rate - 1);
            int modifier = (units1 >> 1) & 0x03;
            if (modifier == 1)
                return SensorUnitType.DivideModifier;
            if (modifier == 2)
                return SensorUnitType.TimesModifier;
            return SensorUnitType.NoModifier;
        }

        private static string toText(double? value)
        {
            return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "";
        }

        /// <summary>
        /// センサーを読む条件です。既定は全センサー、イベントの調査ではそのセンサー（タイプと番号）、
        /// またはセンサータイプの一覧に合うセンサーです。
        /// </summary>
        internal class ReadingParameter
        {
            internal bool IsAll { get; private set; }
            internal byte SensorType { get; private set; }
            internal int SensorNumber { get; private set; }
            internal SensorStatus EventStatus { get; private set; }
            internal DateTime AcceptDate { get; private set; }
            internal List<byte> SensorTypes { get; private set; }
            internal IErrorSensor ErrorSensor { get; private set; }

            internal ReadingParameter()
                : this(true, 0, 0, SensorStatus.Unknown, DateTime.MinValue, null, null)
            {
            }

            internal ReadingParameter(IErrorSensor errorSensor)
                : this(true, 0, 0, SensorStatus.Unknown, DateTime.MinValue, null, errorSensor)
            {
            }

            internal ReadingParameter(bool isAll, byte sensorType, int sensorNumber, SensorStatus eventStatus, DateTime acceptDate, List<byte> sensorTypes, IErrorSensor errorSensor)
            {
                IsAll = isAll;
                SensorType = sensorType;
                SensorNumber = sensorNumber;
                EventStatus = eventStatus;
                AcceptDate = acceptDate;
                SensorTypes = sensorTypes;
                ErrorSensor = errorSensor;
            }

            internal bool Matches(Model.Sensor sensor)
            {
                if (IsAll)
                    return true;
                if (SensorTypes != null)
                    return SensorTypes.Contains(sensor.SensorTypeByte);
                return sensor.SensorTypeByte == SensorType && sensor.SensorNumber == SensorNumber;
            }
        }

        /// <summary>
        /// センサーを読んだ結果：監視対象のセンサーのうち最も悪い状態と、調査のメッセージです。
        /// </summary>
        internal class InvestigateSensorResult
        {
            internal SensorStatus Status { get; set; }
            internal string Message { get; set; }

            internal InvestigateSensorResult()
            {
                Status = SensorStatus.Unknown;
                Message = "";
            }
        }

        /// <summary>
        /// 条件に合うセンサーの現在値を BMC から読み、値・状態・読んだ時刻を構成管理データベースに保存します。
        /// investigate が true なら、読んだ状態をイベントの状態と比べ、違えばその旨を結果のメッセージにします。
        /// </summary>
        internal static InvestigateSensorResult SetSensorCurrent(OutBandConnector connector, ReadingParameter param, bool reserveMachine, bool investigate = false)
        {
            InvestigateSensorResult result = new InvestigateSensorResult();
            List<Model.Sensor> sensors = new List<Model.Sensor>();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                foreach (Model.Sensor sensor in tran.GetDao<ConfigurationManagement.Dao.Sensor>().EnumerateSensor(connector.PhysicalMachine.Identifier))
                {
                    if (param.Matches(sensor))
                        sensors.Add(sensor);
                }
            }

            bool read = false;
            foreach (Model.Sensor sensor in sensors)
            {
                if (param.ErrorSensor != null)
                    param.ErrorSensor.ErrorSensor = sensor;
                MiniSensorSdr sdr = new MiniSensorSdr();
                sdr.Load((byte)sensor.SensorNumber, FromHexString(sensor.SDRBytes));
                SensorReadingInfo info = connector.Ipmi.Sensor.GetSensorInfo(sdr);
                sensor.ReadingValue = info.ReadingValue.HasValue ? info.ReadingValue.Value.ToString(CultureInfo.InvariantCulture) : "";
                sensor.ReadingState = info.ReadingState.HasValue ? info.ReadingState.Value.ToString(CultureInfo.InvariantCulture) : "";
                sensor.Status = GetSensorStatus(sensor);
                sensor.LastReadingDate = DateTime.Now;
                if (!sensor.ExclusionStatus && sensor.Status != SensorStatus.Unknown)
                {
                    read = true;
                    if (result.Status == SensorStatus.Unknown || sensor.Status > result.Status)
                        result.Status = sensor.Status;
                }
            }
            if (param.ErrorSensor != null)
                param.ErrorSensor.ErrorSensor = null;

            ReserveFilter(connector, reserveMachine, delegate()
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.Sensor sensorDao = tran.GetDao<ConfigurationManagement.Dao.Sensor>();
                    foreach (Model.Sensor sensor in sensors)
                        sensorDao.Update(sensor);
                    tran.Commit();
                }
                return null;
            });

            if (investigate)
            {
                if (!read)
                    result.Message = Properties.Resources.ErrorInvestigateReadNull;
                else if (!param.IsAll && param.EventStatus != SensorStatus.Unknown && param.EventStatus != result.Status)
                    result.Message = string.Format(param.SensorTypes == null ? Properties.Resources.ErrorInvestigateCompPET : Properties.Resources.ErrorInvestigateCompOther,
                        param.EventStatus, result.Status);
            }
            return result;
        }

        /// <summary>
        /// 読んだ状態からセンサーの状態を決めます。しきい値型のセンサーは IPMI のしきい値ビット
        /// （下限/上限の警告・危険・回復不能）から、それ以外は値が読めれば Normal です。
        /// </summary>
        internal static SensorStatus GetSensorStatus(Model.Sensor sensor)
        {
            int? state = sensor.ReadingStateData;
            if (!state.HasValue)
                return SensorStatus.Unknown;
            if (sensor.EventReadingByte != 0x01)
                return SensorStatus.Normal;
            int bits = state.Value & 0x3F;
            if ((bits & 0x36) != 0)
                return SensorStatus.Critical;
            if ((bits & 0x09) != 0)
                return SensorStatus.Warning;
            return SensorStatus.Normal;
        }
    }
}
