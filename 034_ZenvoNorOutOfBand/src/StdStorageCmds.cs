/*
 * Reads and clears the BMC's storage areas (the SEL, the SDR repository and FRU inventory data)
 * over the storage network function. SEL and SDR listing both use GetMultipleRecord, which starts
 * at record ID 0x0000 and follows each record's next-ID link until 0xFFFF. An SDR record is read
 * as a five-byte header and then 16-byte chunks under a reservation ID, which is renewed and
 * retried when the BMC reports it invalid. FRU data is sized from its common header, then read in
 * 16-byte pieces with the first byte of each response stripped. Public methods log, rethrow
 * PimIpmiClientException and wrap other exceptions in PimIpmiSystemException.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using IdType = ZenvoNor.OutOfBand.SensorOwnerIdType;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// Storageに関するコマンドを実行するクラス
    /// </summary>
    public class StdStorageCmds : CommandBase, IStorageCmds
    {
        /// <summary>
        /// Largest chunk requested per Get SDR call after the header. The last chunk is shortened
        /// to whatever remains.
        /// </summary>
        private static byte READ_SDR_SIZE = 0x10;
        /// <summary>
        /// The completion code GetSdr treats as an invalid reservation; it re-reserves and retries
        /// on it.
        /// </summary>
        private static byte CMPCODE_INVALID_RESERVE = 0xC5;
        /// <summary>
        /// Start and stop record IDs passed to GetMultipleRecord. The stop value is never fetched
        /// itself.
        /// </summary>
        private static ushort FIRST_RECORD = 0x0000;
        private static ushort END_RECORD = 0xFFFF;

        private const Netfn netfn = Netfn.Storage;
        private const byte GET_SDR = 0x23;
        private const byte RESERVE_SDR_REPOSITORY = 0x22;
        private const byte READ_FRU_DATA = 0x11;
        private const byte CLEAR_SEL = 0x47;
        private const byte GET_SEL_ENTRY = 0x43;
        private const byte GET_SEL_INFO = 0x40;
        private const byte RESERVE_SEL = 0x42;

        /// <summary>
        /// The setting is multiplied by 1000 for Thread.Sleep, so a setting of 2 gives a 2000 ms
        /// wait between SDR retries.
        /// </summary>
        internal static int GetSdrRetryWaitTime
        {
            get { return ZenvoNor.OutOfBand.Properties.Settings.Default.GetSdrRetryWaitTime * 1000; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="rmcp"></param>
        public StdStorageCmds(IRmcpClientControl rmcp)
            : base(rmcp)
        {
        }

        /// <summary>
        /// GetSelEntryコマンドを実行する
        /// </summary>
        /// <param name="recordId"></param>
        /// <returns></returns>
        protected virtual SelRecord GetSelEntry(UInt16 recordID)
        {
            // This overload always sends reservation ID 0x0000.
            return this.GetSelEntry(0x0000, recordID);
        }

        /// <summary>
        /// GetSelEntryコマンドを実行する
        /// </summary>
        /// <param name="revID"></param>
        /// <param name="recordId"></param>
        /// <returns></returns>
        protected virtual SelRecord GetSelEntry(UInt16 revID, UInt16 recordID)
        {
            try
            {
                // Parsing of the raw response is left to SelRecord. Failures are logged here, so
                // GetAllSelData receives exceptions that are already logged and wrapped.
                return new SelRecord(this.GetSelEntryRawData(revID, recordID));
            }
            catch (PimIpmiClientException e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw;
            }
            catch (Exception e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw new PimIpmiSystemException(Utility.GetMethodName(), e);
            }
        }

        /// <summary>
        /// GetSelEntryコマンドを実行する
        /// </summary>
        /// <param name="revID"></param>
        /// <param name="recordId"></param>
        /// <returns></returns>
        protected virtual byte[] GetSelEntryRawData(UInt16 revID, UInt16 recordID)
        {
            // Request layout, little-endian: reservation ID (2 bytes), record ID (2 bytes), offset
            // 0, and 0xFF as the read count. The full response is returned unparsed.
            ByteBuffer bb = ByteBuffer.LittleEndian.Allocate(6)
                .PackUInt16(revID)
                .PackUInt16(recordID)
                .PackByte(0x00)
                .PackByte(0xFF);  //maximum amount of event data that the BMC can transfer

            return this.SendCommand(Netfn.Storage, GET_SEL_ENTRY, bb.Array);
        }

        /// <summary>
        /// GetSelInfoコマンドを実行する
        /// </summary>
        /// <returns></returns>
        public SelRepositoryInfo GetSelInfo()
        {
            try
            {
                Logging.Start(Utility.GetMethodName(),
                    Loglevel.Occur);

                // Get SEL Info takes no request data, so null is passed as the payload.
                SelRepositoryInfo ret = new SelRepositoryInfo(this.SendCommand(Netfn.Storage, GET_SEL_INFO, null));

                Logging.End(Utility.GetMethodName(), Loglevel.Occur);

                return ret;
            }
            catch (PimIpmiClientException e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw;
            }
            catch (Exception e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw new PimIpmiSystemException(Utility.GetMethodName(), e);
            }
        }

        /// <summary>
        /// ReserveSelコマンドを実行する
        /// </summary>
        /// <returns></returns>
        protected UInt16 ReserveSel()
        {
            byte[] res = null;

            try
            {
                res = this.SendCommand(Netfn.Storage, RESERVE_SEL, null);
            }
            catch (PimIpmiCmpCodeException e)
            {
                // Completion code 0xC1 is treated as the command being unsupported. A warning is
                // logged and 0 is returned as the reservation ID, which ClearSel then sends as is.
                // Other completion codes propagate.
                if (e.CompletionCode == 0xC1)
                {
                    //Reserveコマンドが実装されていない場合はskip
                    Logging.Write(Utility.GetMethodName(), Loglevel.Warning,
                         "Not implemented the Reserve SEL Command");
                    return 0;
                }
                else
                {
                    throw;
                }
            }

            // Exactly two response bytes are required. Utility.GetUShort combines them into the
            // reservation ID.
            if (res == null || res.Length != 2)
            {
                throw new PimIpmiAnalyzeException(
                    "Receive Data is Invalid " + Utility.BytesToString(res));
            }

            UInt16 ret = Utility.GetUShort(res[0], res[1]);

            return ret;
        }

        /// <summary>
        /// ClearSelコマンドを実行する
        /// </summary>
        /// <param name="cntl"></param>
        /// <returns></returns>
        public ErasureProgress ClearSel(ClearControl cntl)
        {
            try
            {
                Logging.Start(Utility.GetMethodName(), Loglevel.Occur);

                //ReserveCancelコマンドの実装がどこにもなかったので、
                //Reserveのみで実装。
                ushort reservationId = this.ReserveSel();

                // Clear SEL request: the reservation ID (little-endian), the ASCII bytes 'C', 'L',
                // 'R', then the control byte from cntl, six bytes in all.
                ByteBuffer bb = ByteBuffer.LittleEndian.Allocate(6)
                    .PackUInt16(reservationId)
                    .PackByte((byte)'C', (byte)'L', (byte)'R')
                    .PackByte((byte)cntl);

                byte[] ret = SendCommand(Netfn.Storage, CLEAR_SEL, bb.Array);

                // The response must be one byte whose low four bits name a defined ErasureProgress
                // value; the high bits are masked off. Example: 0x21 & 0xF = 0x01, which is
                // accepted only if ErasureProgress defines 1.
                if (ret == null || ret.Length != 1 || !Enum.IsDefined(typeof(ErasureProgress), (byte)(ret[0] & 0xF)))
                {
                    throw new PimIpmiAnalyzeException(
                        string.Format("ErasureProgress Cast Error.{0}", Utility.BytesToString(ret)));
                }

                ErasureProgress erase = (ErasureProgress)((byte)(ret[0] & 0xF));
                Logging.End(Utility.GetMethodName(), Loglevel.Occur, "Progress " + erase);

                return erase;
            }
            catch (PimIpmiClientException e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw;
            }
            catch (Exception e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw new PimIpmiSystemException(Utility.GetMethodName(), e);
            }
        }

        /// <summary>
        /// GetAllSelDataコマンドを実行する
        /// </summary>
        /// <returns></returns>
        public SelRecord[] GetAllSelData()
        {
            Logging.Start(Utility.GetMethodName(),
                Loglevel.Occur);
            
            // Walks the SEL from the first record to the 0xFFFF terminator. The records are then
            // sorted with SelRecord's default comparison, so the result order follows that
            // comparison rather than the BMC's link order.
            SelRecord[] ret = GetMultipleRecord<SelRecord>(
                FIRST_RECORD, 
                END_RECORD, 
                (UInt16 x) => GetSelEntry(x), 
                (SelRecord x) => (ushort)x.NextRecordId);
            Array.Sort(ret);

            Logging.End(Utility.GetMethodName(), Loglevel.Occur);
            
            return ret;
        }

        /// <summary>
        /// GetFruInfoコマンドを実行する
        /// </summary>
        /// <returns></returns>
        public FruRecord GetPrimaryFruRecord()
        {
            try
            {
                Logging.Start(Utility.GetMethodName(),
                    Loglevel.Occur);

                // FRU device ID 0 is read as the primary record.
                FruRecord fruRecord = GetFruRecord(0);

                Logging.End(Utility.GetMethodName(), Loglevel.Occur);

                return fruRecord;
            }
            catch (PimIpmiClientException e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw;
            }
            catch (Exception e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw new PimIpmiSystemException(Utility.GetMethodName(), e);
            }
        }

        /// <summary>
        /// GetFruInfoコマンドを実行する
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected virtual FruRecord GetFruRecord(byte id)
        {
            return new FruRecord(this.GetFruRecordRawData(id));
        }

        /// <summary>
        /// GetFruRecordRawDataコマンドを実行する
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected virtual byte[] GetFruRecordRawData(byte id)
        {
            // The length comes from CalcRecordLength, so two header reads happen before the record
            // itself is fetched from offset 0 and handed to FruRecord.
            int fruDataSize = this.CalcRecordLength(id);

            Logging.Start(Utility.GetMethodName(), Loglevel.Verbose, " fruDataSize = " + fruDataSize);

            return this.ReadRecordRawData(id, fruDataSize);
        }

        /// <summary>
        /// 1レコードのサイズを算出する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private int CalcRecordLength(byte id)
        {
            // The first eight bytes of FRU data are read, and they must pass Utility.Checksum
            // before any offset in them is used.
            byte[] commonHeaderAry = this.ReadFruDataPartial(id, 0, 8);

            Logging.Write(Loglevel.Debug, "Common Header Array : " + Utility.BytesToString(commonHeaderAry));
            
            if (!Utility.Checksum(commonHeaderAry))
            {
                Logging.Write(Loglevel.Error,"Common Header Checksum Error.");
                throw new PimIpmiAnalyzeException("check sum error");
            }

            int internalUseAreaLength = 0;
            // Header bytes 2 to 4 each hold an offset in 8-byte units, and the largest non-zero
            // one is kept. Example: bytes 0x01, 0x00, 0x03 give max(8, 24) = 24.
            for (int section = 2; section < 5; section++)
            {
                if (commonHeaderAry[section] != 0)
                {
                    internalUseAreaLength = System.Math.Max(internalUseAreaLength, commonHeaderAry[section] * 8);
                }
            }

            // If all three bytes are zero there is no area to size, and an analyze error is
            // thrown.
            if (internalUseAreaLength == 0)
            {
                throw new PimIpmiAnalyzeException("FRU Record, no data record " + Utility.BytesToString(commonHeaderAry));
            }

            //RecordHeaderは5byte
            //DataHeaderは2byte読む
            //上から5byte[3]はPointerであり、このデータの大きさを算出
            byte[] dataHeaderAry = this.ReadFruDataPartial(id, (ushort)internalUseAreaLength, 2);

            // Two bytes are read at the chosen offset. The second is that area's length in 8-byte
            // units, which is added to the offset. Example: offset 24 and length byte 0x05 give 5
            // * 8 + 24 = 64 bytes to read from offset 0.
            int ret = dataHeaderAry[1] * 8 + internalUseAreaLength;

            return ret;
        }

        /// <summary>
        /// Record部のデータを読み込む
        /// </summary>
        /// <param name="fruDataSize"></param>
        /// <returns></returns>
        protected byte[] ReadRecordRawData(byte id, int size)
        {
            List<byte> ret = new List<byte>();
            //小さくすると通信回数が増えるが、大きくするとネットワークに影響が出る可能性がある
            byte READ_FRU_SIZE = 0x10;
            // Collects data from offset 0 in pieces of at most 16 bytes, using the count already
            // gathered as the next offset. Example: size 40 gives reads of 16, 16 and 8 bytes at
            // offsets 0, 16 and 32.
            while (ret.Count < size)
            {
                int lastSize = System.Math.Min(READ_FRU_SIZE, size - ret.Count);

                byte[] FruDataAry = this.ReadFruDataPartial(id, (ushort)ret.Count, (byte)lastSize);

                ret.AddRange(FruDataAry);

                Logging.Write(Utility.GetMethodName(), Loglevel.Debug, "Read Data : " + Utility.BytesToString(FruDataAry));
            }

            return ret.ToArray();
        }

        /// <summary>
        /// ReadFruDataコマンドを一部実行する
        /// </summary>
        /// <param name="id"></param>
        /// <param name="offset"></param>
        /// <param name="readCount"></param>
        /// <returns></returns>
        private byte[] ReadFruDataPartial(byte id, UInt16 offset, byte readCount)
        {
            // Read FRU Data request: FRU device ID, 16-bit little-endian offset, and byte count.
            ByteBuffer writeData = ByteBuffer.LittleEndian.Allocate(4)
                                        .PackByte(id)
                                        .PackUInt16(offset)
                                        .PackByte(readCount);

            byte[] res = this.SendCommand(Netfn.Storage, READ_FRU_DATA, writeData.Array);

            // The first response byte is dropped, and the rest is returned as the data read.
            return Utility.GetDumpSubsetBySize(res, 1, res.Length - 1);
        }

        /// <summary>
        /// ReserveSdrRepositoryコマンドを実行する
        /// </summary>
        /// <returns></returns>
        protected UInt16 ReserveSdrRepository()
        {
            // Reserve SDR Repository takes no request data. The answer must be exactly two bytes,
            // read as a little-endian reservation ID.
            byte[] res = this.SendCommand(Netfn.Storage, RESERVE_SDR_REPOSITORY, null);

            if (res == null || res.Length != 2)
            {
                throw new PimIpmiAnalyzeException(
                    "Receive Data is Invalid " + Utility.BytesToString(res));
            }
            return ByteBuffer.LittleEndian.Wrap(res).UnpackUInt16(0);
        }

        /// <summary>
        /// GetSdrコマンドを実行する
        /// </summary>
        /// <param name="recordID"></param>
        /// <returns></returns>
        protected internal SdrRecordBase GetSdr(UInt16 recordID)
        {
            List<byte> recordData = new List<byte>();

            // The first request uses reservation ID 0 and asks for five bytes from offset 0,
            // enough to reach the record's length byte at index 4.
            ByteBuffer bb = ByteBuffer.LittleEndian.Allocate(6)
                                .PackUInt16(0x0000) //Reservation ID
                                .PackUInt16(recordID) //RecordID
                                .PackByte(0x00) //Offset
                                .PackByte(0x05); //制御部のみ取得

            byte[] res = SendCommand(Netfn.Storage, GET_SDR, bb.Array);

            // Every Get SDR response starts with two bytes of next record ID. They are stripped
            // here, and only the last response's pair is used at the end.
            recordData.AddRange(Utility.GetDumpSubsetBySize(res, 2, res.Length - 2));

            //ManagementControllerIdString対応
            //StringTypeCode + DataSizeと辿ればサイズが求まる
            //1byte目 制御部の最初
            //2byte目 レコード長さ
            //5byte目 レコード終端部
            int recordLen = recordData[4] + 5;

            //Setup
            bb.Move(0).PackUInt16(ReserveSdrRepository());
            // A fresh reservation ID replaces the zero in bytes 0-1, and the size byte becomes 16
            // for the chunked reads. The record length is the length byte at index 4 plus the five
            // header bytes.
            bb.Move(5).PackByte(READ_SDR_SIZE);

            // The offset byte is the count already collected. Example: a length byte of 43 gives
            // recordLen 48, and chunks of 16, 16 and 11 bytes are read at offsets 5, 21 and 37.
            while (recordData.Count < recordLen)
            {
                //Busyなどがここで起こるので、リトライする・

                //リトライも実はプロパティで調整する
                for (int i = 0; i <= ZenvoNor.OutOfBand.Properties.Settings.Default.GetSdrRetryTime; i++)
                {
                    // Each attempt rewrites the offset in the shared request buffer. The size is
                    // shortened only once fewer than 16 bytes remain, which is always the final
                    // chunk, so it never has to be restored.
                    try
                    {
                        //パケット作る
                        bb.Move(4).PackByte((byte)recordData.Count);

                        if ((recordLen - recordData.Count) < READ_SDR_SIZE)
                        {
                            bb.Move(5).PackByte((byte)(recordLen - recordData.Count));
                        }

                        res = SendCommand(Netfn.Storage, GET_SDR, bb.Array);
                    }
                    catch (PimIpmiCmpCodeException e)
                    {
                        // An invalid-reservation code leads to a wait, a new reservation and a
                        // retry. The loop allows GetSdrRetryTime + 1 attempts, so a setting of 3
                        // gives up to four attempts and three waits before the exception is
                        // rethrown. Any other completion code is rethrown at once.
                        if (e.CompletionCode == CMPCODE_INVALID_RESERVE)
                        {
                            //失敗したら待って再実行
                            if (i == ZenvoNor.OutOfBand.Properties.Settings.Default.GetSdrRetryTime)
                            {
                                throw;
                            }

                            Thread.Sleep(GetSdrRetryWaitTime);

                            Logging.Write(Loglevel.Warning, "Get SDR Retry : " + i + " wait " + GetSdrRetryWaitTime + " msec");
                                                        
                            bb.Move(0).PackUInt16(ReserveSdrRepository());
                            continue;
                        }

                        Utility.CheckThreadAbortException(e);
                        throw;
                    }
                    // Reached only after a successful send. Leaving the retry loop lets the chunk
                    // be appended below.
                    break;
                }

                recordData.AddRange(Utility.GetDumpSubsetBySize(res, 2, res.Length - 2));
            }

            // The record is built from the assembled bytes. Its next ID comes from the first two
            // bytes of the last response received.
            SdrRecordBase ret = SdrRecordBase.AnalizeSdrData(recordData.ToArray());
            ret.NextRecordId = Utility.GetUShort(res[0], res[1]);

            return ret;
        }

        /// <summary>
        /// GetAllSdrDataコマンドを実行する
        /// </summary>
        /// <returns></returns>
        public SdrRecordBase[] GetAllSdrData()
        {
            try
            {
                Logging.Start(Utility.GetMethodName(),
                    Loglevel.Occur);

                SdrRecordBase[] ret = this.GetMultipleRecord<SdrRecordBase>(FIRST_RECORD, END_RECORD, (UInt16 x) => GetSdr(x), (SdrRecordBase x) => (ushort)x.NextRecordId);

                Logging.End(Utility.GetMethodName(), Loglevel.Occur);

                return ret;
            }
            catch (PimIpmiClientException e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw;
            }
            catch (Exception e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw new PimIpmiSystemException(Utility.GetMethodName(), e);
            }
        }

        /// <summary>
        /// GetAllSensorSdrDataコマンドを実行する
        /// </summary>
        /// <returns></returns>
        public SdrType1and2InfoBase[] GetAllSensorSdrData()
        {
            try
            {
                Logging.Start(Utility.GetMethodName(),
                    Loglevel.Occur);

                // All SDRs are read before filtering, so any read failure aborts this call.
                SdrRecordBase[] ret = GetAllSdrData();

                // Keeps full and compact sensor records owned over I2C by
                // RecordKeyBytes123.SLAVE_ADDRESS_BMC. Of those, it keeps only threshold sensors,
                // or discrete sensors whose settable/readable threshold mask is not disabled.
                SdrType1and2InfoBase[] type12 = ret.Where<SdrRecordBase>(p => { return ((p.RecordType == SdrRecordType.FullSensor) || (p.RecordType == SdrRecordType.CompactSensor)); })
                                                    .Select<SdrRecordBase, SdrType1and2InfoBase>((e) => { return (SdrType1and2InfoBase)e; })
                                                    .Where((SdrType1and2InfoBase e) => { return (e.RecordKey.SensorOwnerType == IdType.I2C && e.RecordKey.SensorOwnerId == RecordKeyBytes123.SLAVE_ADDRESS_BMC); })
                                                    .Where((SdrType1and2InfoBase e) => { return (e.MiniSensorSdr.EvtReadingType == EvtReadingType.Threshold || !e.DiscreteReadingSettableReadableThresholdMask.IsDisabled()); })
                                                    .ToArray<SdrType1and2InfoBase>();

                Logging.End(Utility.GetMethodName(), Loglevel.Occur);

                return type12;
            }
            catch (PimIpmiClientException e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw;
            }
            catch (Exception e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw new PimIpmiSystemException(Utility.GetMethodName(), e);
            }
        }

        /// <remarks>
        /// レコード番号を調査する処理を
        /// あるリコード種類で行っていたものを共通化したもの
        /// </remarks>
        internal TResult[] GetMultipleRecord<TResult>(UInt16 start, UInt16 end, Func<UInt16, TResult> fetch, Func<TResult, UInt16> nextId)
        {
            // Fetches the record at the current ID, stores it, then follows nextId, stopping when
            // the next ID equals end. An exception from fetch propagates and the records collected
            // so far are discarded.
            List<TResult> rids = new List<TResult>();
            UInt16 next = start;
            while (next != end)
            {
                TResult rec = fetch(next);
                rids.Add(rec);
                next = nextId(rec);
            }

            return rids.ToArray();
        }
    }

}
