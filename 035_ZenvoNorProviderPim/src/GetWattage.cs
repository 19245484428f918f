/*
 * Reads a machine's current power reading from the first suitable sensor in its stored sensor
 * records. Worker checks that the physical machine and its sensor data exist and loads the sensor
 * list from the configuration database. It then connects to the BMC and tries the matching sensors
 * one by one, decoding each stored SDR and reading it live. Wattage stays null when every matching
 * sensor fails to read, and the operation fails when no sensor matches at all.
 */
using System;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.OutOfBand;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;


namespace ZenvoNor.Provider.Pim
{
  /// <summary>
  /// OperationBaseを継承し、電力の取得を行うクラスです。
  /// </summary>
  [Operation, ClassFeatureQualifier(TALTANORSupportFeatures.GetPowerInfo)]
  public class GetWattage
    : PimOperationBase, IGetWattage, ISupportCheckMachine
  {
    /// <summary>
    /// Wattage
    /// </summary>
    Double? _wattage;

    /// <summary>
    /// Wattageプロパティ
    /// </summary>
    public Double? Wattage
    {
      get { return _wattage; }
    }

    /// <summary>
    /// These unit codes are compared with each sensor's BaseUnit and ModifierUnit to pick a power
    /// sensor.
    /// </summary>
    private readonly int WattageBaseUnit = 6;
    private readonly int VABaseUnit = 9;
    private readonly int JBaseUnit = 7;
    private readonly int SecondBaseUnit = 22;
    private readonly int VoltsBaseUnit = 4;
    private readonly int AmpBaseUnit = 5;

    public readonly byte SensorType;
    public readonly int SensorNumber;
    public Machine SupportCheckMachine
    {
      get
      {
        return Machine;
      }
    }


    /// <summary>
    /// 新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="manager">Manager</param>
    /// <param name="machine">対象マシン</param>
    public GetWattage(Manager manager, Machine machine)
      : base(manager, machine, true, new OutBandConnector(machine))
    {
      this._wattage = null;
    }

    /// <summary>
    /// マシンのWattageを取得します
    /// </summary>
    protected override void Worker()
    {
      try
      {
        bool readRrr = false;
        bool isFound = false;
        OutBandConnector conn = (OutBandConnector)Connectors[ConnectType.PIM];
        conn.IsTrace = false;
        System.Collections.Generic.HashSet<Model.Sensor> sensorList = null;
        conn.Initialize();
        // Both checks run before the database read and before any BMC connection, and each fails
        // with OperationException.
        if (conn.PhysicalMachine == null)
        {
          PimProviderLog.TraceError(Name, string.Format("Machine:{1}. {0}", Properties.Resources.ErrorPhysicalMachineNotExist, conn.Machine.Name));
          throw new OperationException(Properties.Resources.ErrorPhysicalMachineNotExist);
        }
        if (!PimUtility.IsExistSensor(conn.PhysicalMachine))
        {
          PimProviderLog.TraceError(Name, Properties.Resources.ErrorSensorDataNotExist);
          throw new OperationException(Properties.Resources.ErrorSensorDataNotExist);
        }
        using (Transaction trans = Cmdb.Default.GetTransaction())
        {
          // The sensors are copied into a set inside the transaction, so they stay usable after it
          // is disposed; a HashSet gives no iteration order, so which matching sensor is tried
          // first is not fixed.
          sensorList = new System.Collections.Generic.HashSet<Model.Sensor>(trans.GetDao<ConfigurationManagement.Dao.Sensor>().EnumerateSensor(conn.PhysicalMachine.Identifier));
        }
        conn.Execute(ExecuteType.Ping | ExecuteType.Connect | ExecuteType.MachineMatching | ExecuteType.Disconnect,
          () =>
          {
            foreach (var sensor in sensorList)
            {
              // A sensor matches on the watt or VA base unit alone, on the joule unit with the
              // second modifier and a percentage unit, or on the volts unit with the amp modifier
              // and an amps unit.
              if (sensor.BaseUnit == this.WattageBaseUnit || sensor.BaseUnit == this.VABaseUnit ||
                ((sensor.BaseUnit == this.JBaseUnit && sensor.ModifierUnit == SecondBaseUnit && sensor.SensorUnit == SensorUnitType.Percentage) || (sensor.BaseUnit == this.VoltsBaseUnit && sensor.ModifierUnit == this.AmpBaseUnit && sensor.SensorUnit == SensorUnitType.Amps)))
              {
                try
                {
                  MiniSensorSdr msSdr = new MiniSensorSdr();
                  // Convert.ToByte throws OverflowException for a sensor number above 255; that is
                  // not an IPMI client exception, so it leaves the loop and is converted by the
                  // outer catch.
                  msSdr.Load(Convert.ToByte(sensor.SensorNumber), PimUtility.FromHexString(sensor.SDRBytes));
                  SensorReadingInfo curSensorInfo = conn.Ipmi.Sensor.GetSensorInfo(msSdr);
                  this._wattage = curSensorInfo.ReadingValue;
                  isFound = true;
                  // The first successful read ends the search.
                  break;
                }
                catch (PimIpmiClientException ex)
                {
                  // RMCP client exceptions are rethrown at once; any other IPMI client error marks
                  // this sensor as failed, and the loop moves on to the next match.
                  if (ex is PimRmcpClientException)
                  {
                    throw;
                  }
                  readRrr = true;
                  PimProviderLog.TraceDetail(conn.Owner, string.Format("Machine:{2}. Sensor Reading Failure. [Type:0x{0:X2}][Number:{1}]", sensor.SensorTypeByte, sensor.SensorNumber, conn.Machine.Name), ex);
                  this._wattage = null;
                  isFound = true;
                }
              }
            }
          }
        );
        if (!isFound)
        {
          PimProviderLog.TraceDetail(conn.Owner, string.Format("Machine:{0}. No Power Consumption sensor.", conn.Machine.Name));
          throw new OperationException(Properties.Resources.ErrorSensorDataNotExist);
        }
        // Example: if a failing match is visited before a readable one, the second read sets
        // Wattage, yet readRrr is still true and this trace is written anyway.
        if (readRrr)
        {
          PimProviderLog.Trace(conn.Owner, string.Format("Power Consumption sensors failed to current reading. [Machine:{0}]", conn.Machine.Name));
        }
      }
      catch (ThreadAbortException)
      {
        PimProviderLog.TraceInfo(Name, string.Format(Properties.Resources.TraceOperationCanceled, this.OperationName, TargetName));
        base.OperationCompleted(true, null);
      }
      catch (Exception ex)
      {
        throw ParseException(PimUtility.GetMethodName(), ex);
      }
    }
  }
}
