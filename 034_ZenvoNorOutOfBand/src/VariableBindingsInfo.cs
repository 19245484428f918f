/*
 * Parses the variable-bindings bytes of a PET trap into fields at fixed offsets, then rebuilds
 * from them the payload that the PET acknowledge command sends. Multi-byte fields are kept as raw
 * arrays in their big-endian wire order, and ToBytesAryForAck reverses them into little-endian
 * order. The constructor checks the length before AnalyzeDumpData reads any offset.
 */
using System;
using System.Linq;


namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// PET EventイベントのVariableBindingsの情報
    /// </summary>
    public class VariableBindingsInfo : CommandResultBase
    {
        /// <summary>
        /// Guid
        /// </summary>
        internal Byte[] Guid { get; set; }

        /// <summary>
        /// SequenceNumberのByte配列 BigEndian
        /// </summary>
        public Byte[] SequenceNumAry { get; internal set; }

        /// <summary>
        /// LocalTimeStampのByte配列 BigEndian
        /// </summary>
        public Byte[] LocalTimeStampAry { get; internal set; }

        /// <summary>
        /// Event Source TypeのByte
        /// </summary>
        public Byte EventSourceTypeByte { get; internal set; }

        /// <summary>
        /// Sensor DeviceのByte
        /// </summary>
        public Byte SensorDeviceByte { get; internal set; }

        /// <summary>
        /// Sensor NumberのByte
        /// </summary>
        public Byte SensorNumberByte { get; internal set; }

        /// <summary>
        /// Event DataのByte配列
        /// </summary>
        public Byte[] EventDataAry { get; internal set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dumpBytesAry"></param>
        public VariableBindingsInfo(Byte[] dumpBytesAry)
            : base(dumpBytesAry)
        {
            // Accepted lengths are 47 to 110 bytes inclusive. The highest offset read is 33, so
            // every accepted array covers all fields.
            if (dumpBytesAry.Length < 47 || dumpBytesAry.Length > 110)
            {
                throw new PimIpmiAnalyzeException(
                            "dumpBytesAry is invalid " + Utility.BytesToString(dumpBytesAry));
            }

            AnalyzeDumpData(dumpBytesAry); 
        }

        /// <summary>
        /// Variable Bindingsに格納された値の解析を行う
        /// </summary>
        /// <param name="dumpBytesAry"></param>
        internal virtual void AnalyzeDumpData(Byte[] dumpBytesAry)
        {
            try
            {
                // Fixed offsets: GUID 0-15, sequence number 16-17, timestamp 18-21, event source
                // type 25, sensor device 27, sensor number 28, event data 31-33. Bytes 22-24, 26
                // and 29-30, and everything after 33, are not read.
                var bbBE = ByteBuffer.BigEndian.Wrap(dumpBytesAry);

                Guid = bbBE.UnpackBytes(0, 16);                             //GUID領域は16byte
                SequenceNumAry = bbBE.UnpackBytes(16, 2);                   //Sequence Number領域は2byte
                LocalTimeStampAry = bbBE.UnpackBytes(18, 4);                //Local TimeStamp領域は4byte
                EventSourceTypeByte = bbBE.UnpackByte(25);                  //Event Source Type領域は1byte
                SensorDeviceByte = bbBE.UnpackByte(27);                     //Sensor Device領域は1byte
                SensorNumberByte = bbBE.UnpackByte(28);                     //Sensor Number領域は1byte
                EventDataAry = bbBE.UnpackBytes(31, 3);                     //Event Data領域は3byte

                Logging.Write(Loglevel.Verbose, String.Format("Guid = {0} SeqNum={1} TimeStamp={2} EvtSrcType={3:X2} SensDev={4:X2}",
                             Utility.BytesToString(Guid), Utility.BytesToString(SequenceNumAry), Utility.BytesToString(LocalTimeStampAry), EventSourceTypeByte, SensorDeviceByte));
                Logging.Write(Loglevel.Verbose, String.Format("SensNum = {0} EvtDataAry = {1}",
                             SensorNumberByte, Utility.BytesToString(EventDataAry)));
            }
            catch (Exception ex)
            {
                // Any failure while unpacking or logging is rethrown as PimIpmiAnalyzeException
                // with the original as the inner exception.
                throw new PimIpmiAnalyzeException("Exception " + ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Ack送信時に使用する入力Byte配列を作る
        /// </summary>
        /// <returns></returns>
        public Byte[] ToBytesAryForAck()
        {
            // Twelve bytes in all: the sequence number (2) and timestamp (4) reversed into
            // little-endian order, then the source type, sensor device and sensor number (1 each),
            // then the three event data bytes. Example: a sequence number 0x01,0x02 is packed as
            // 0x02,0x01.
            ByteBuffer bb = ByteBuffer.LittleEndian.Allocate(6 * 2);
            bb.PackByte(SequenceNumAry.Reverse().ToArray());
            bb.PackByte(LocalTimeStampAry.Reverse().ToArray());
            bb.PackByte(EventSourceTypeByte);
            bb.PackByte(SensorDeviceByte);
            bb.PackByte(SensorNumberByte);
            bb.PackByte(EventDataAry);

            return bb.Array;
        }
    }
}
