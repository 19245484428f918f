/*
 * Reads a machine's System Event Log over IPMI: its fill level, a status band derived from that
 * level and, when the log is not empty, every record converted to a SELEntry. Both results live in
 * fields created once in the constructor, so the entry list is cleared before each read. Each
 * record is flagged Inverse by looking up which sensors of the physical machine the configuration
 * database marks as inverse. The match uses a sensor id built from sensor type and sensor number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.OutOfBand;
using ZenvoNor.Provider.Pim.Properties;
using System.Threading;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.Pim
{
    using Resources = ZenvoNor.Provider.Pim.Properties.Resources;
    [OperationAttribute]
    public class GetSELInformation : PimOperationBase, IGetSELInformation
    {
        private SELStatus _selState;
        private List<SELEntry> _entries;

        public SELStatus SELStatus
        {
            get { return _selState; }
        }

        public List<SELEntry> SELEntries
        {
            get { return _entries; }
        }

        public GetSELInformation(Manager manager, Machine machine)
            : base(manager, machine, true, new OutBandConnector(machine))
        {
            _selState = new SELStatus();
            _entries = new List<SELEntry>();
        }

        protected override void Worker()
        {
            try
            {
                PimProviderLog.TraceOperation(Name,
                    string.Format(Resources.TraceStart, TargetName, Owner, InvokeType));

                OutBandConnector connector = (OutBandConnector)Connectors[ConnectType.OutBand];
                connector.Execute(ExecuteType.All,
                    delegate()
                    {
                        SelRepositoryInfo selInfo = connector.Ipmi.Storage.GetSelInfo();
                        _selState.RecordCount = selInfo.SelTotal;
                        _selState.RecordPercentage = 0;

                        if (_selState.RecordCount != 0)
                        {
                            // SelTotal is taken as a record count of 16 bytes each, so the
                            // percentage is used bytes over used plus free bytes, rounded up. For
                            // example, 100 records with 400 bytes free give 1600*100 / (1600+400)
                            // = 80, which yields Warning.
                            double mul16 = selInfo.SelTotal * 16 * 100;
                            double total = selInfo.SelTotal * 16 + selInfo.FreeSpace;
                            _selState.RecordPercentage = (int)Math.Ceiling(mul16 / total);
                        }
                        // 90 and above is Critical, 75 to 89 is Warning and anything lower is
                        // Normal. An empty log keeps the 0 set above and is Normal.
                        if (_selState.RecordPercentage >= 90)
                            _selState.State = SelState.Critical;
                        else
                            if (_selState.RecordPercentage >= 75)
                                _selState.State = SelState.Warning;
                            else
                                _selState.State = SelState.Normal;

                        // Clearing before the empty-log return makes an empty SEL yield an empty
                        // list instead of leftover entries from an earlier run.
                        _entries.Clear();
                        if (_selState.RecordCount == 0)
                            return;

                        //-- 以下は、SELEntryの取得です。

                        // 安全のため、1台もマシン(SensorDataRecord)が登録されてなければ、失敗する。
                        if (!PimUtility.IsExistSensor(connector.PhysicalMachine))
                        {
                            PimProviderLog.TraceError(Name, Resources.ErrorSensorDataNotExist);
                            throw new OperationException(Resources.ErrorSensorDataNotExist);
                        }

                        // 安全のため、connector.PhysicalMachineがnullならExceptionをThrowする。
                        if (connector.PhysicalMachine == null)
                        {
                            PimProviderLog.TraceError(Name, Resources.ErrorPhysicalMachineNotExist);
                            throw new OperationException(Resources.ErrorPhysicalMachineNotExist);
                        }

                        // Holds the sensor ids of inverse sensors; a HashSet keeps the per-record
                        // Inverse check a constant-time lookup.
                        HashSet<ushort> inverses = new HashSet<ushort>();
                        // SensorごとにInverseであるか読込む
                        using (var tx = Cmdb.Default.GetTransaction())
                        {
                            // The transaction serves only this read and is disposed before any SEL
                            // records are fetched.
                            foreach (var sensor in tx.GetDao<ZenvoNor.ConfigurationManagement.Dao.Sensor>().GetInverseSensor(connector.PhysicalMachine.Identifier))
                            {
                                // This id must be built exactly as the one in the per-record
                                // Inverse check, from the sensor type byte and sensor number, or
                                // no record would match.
                                inverses.Add(PimUtility.CreateSensorId(sensor.SensorTypeByte, (byte)sensor.SensorNumber));
                            }
                        }

                        // All records are fetched in one call and copied field by field. Direction
                        // becomes AssertStateType through ParamConverter.
                        SelRecord[] records = connector.Ipmi.Storage.GetAllSelData();
                        foreach (SelRecord sel in records)
                        {
                            SELEntry selentry = new SELEntry();
                            selentry.RecordID = sel.RecordId;
                            selentry.TimeStamp = sel.TimeStamp;
                            selentry.AssertState = (AssertStateType)new ParamConverter(sel.Direction);
                            selentry.EventReadingType = sel.EventReadingType;
                            selentry.SensorType = sel.SensorTypeByte;
                            selentry.Inverse = inverses.Contains(PimUtility.CreateSensorId(sel.SensorTypeByte, sel.SensorNumber));
                            selentry.SensorNumber = sel.SensorNumber;
                            selentry.EventData = sel.EventData;
                            selentry.OemData = sel.OemData;
                            selentry.SelRecordType = sel.SelRecordType;
                            _entries.Add(selentry);
                        }
                    }
                );

                PimProviderLog.TraceOperation(Name, string.Format(Resources.TraceEnd, TargetName));
            }
            catch (ThreadAbortException)
            {
                PimProviderLog.TraceInfo(Name, string.Format(Resources.TraceOperationCanceled, OperationName, TargetName));
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(PimUtility.GetMethodName(), ex);
            }
        }
    }
}
