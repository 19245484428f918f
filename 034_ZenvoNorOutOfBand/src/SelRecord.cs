/*
 * Decodes one system event log entry, returned together with the ID of the entry that follows it.
 * The constructor takes an 18-byte reply, reads the next ID from the first two bytes, and passes
 * the remaining 16 bytes to AnalyzeResponseData. That method classifies the record type byte and
 * then reads a timestamp, system event fields or OEM bytes, depending on the class. CompareTo
 * orders entries by descending RecordId.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    public class SelRecord : CommandResultBase, IComparable
    {

        public int RecordId { get; internal set; }

        public int NextRecordId { get; internal set; }

        public DateTime TimeStamp { get; internal set; }

        public byte SensorTypeByte { get; internal set; }

        public byte Direction { get; internal set; }

        public byte EventReadingType { get; internal set; }

        public byte[] OemData { get; internal set; }

        public byte[] EventData { get; internal set; }

        public byte SelRecordType { get; internal set; }
        
        public byte SensorNumber { get; internal set; }

        public SelRecord(byte[] receiveMessage)
            : base(receiveMessage)
        {
            // 0x12 is 18 bytes: two bytes of next record ID plus a 16-byte entry.
            if (receiveMessage.Length != 0x12)
            {
                throw new PimIpmiAnalyzeException("Receive Data is invalid length");
            }
            
            this.NextRecordId = Utility.GetUShort(receiveMessage[0x00], receiveMessage[0x01]);

            // Offsets in the analysis methods are relative to this 16-byte slice.
            this.AnalyzeResponseData(Utility.GetDumpSubsetBySize(receiveMessage, 0x02, receiveMessage.Length - 0x02));

        }

        private void AnalyzeResponseData(byte[] dump)
        {
            ByteBuffer buff = ByteBuffer.LittleEndian.Wrap(dump);

            this.RecordId = buff.UnpackUInt16(0x00);
            this.SelRecordType = buff.UnpackByte(0x02);

            // TimeStamp is set on every path: MinValue for non-timestamped OEM records and unknown
            // types, otherwise decoded below.
            RecordType recordType = this.CheckRecordType(this.SelRecordType);

            if (recordType == RecordType.OemNonTimestamp)
            {
                this.TimeStamp = DateTime.MinValue;
                this.AnalyzeOemNonTimestamp(buff);
                return;
            }

            if (recordType == RecordType.Unknown)
            {
                this.TimeStamp = DateTime.MinValue;
                return;
            }

            // Bytes 3 to 6 are seconds since 1970-01-01, so 86400 gives 1970-01-02 00:00:00. The
            // resulting DateTime has Kind Unspecified.
            UInt64 utc = buff.UnpackUInt32(0x03);
            this.TimeStamp = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(utc);

            if (recordType == RecordType.OemTimestamp)
            {
                this.AnalyzeOemTimestamp(buff);
                return;
            }

            // Only type 0x02 reaches this call.
            this.AnalyzeSystemEventRecord(buff);
        }

        /// <summary>
        /// Maps 0x02 to SystemEvent, 0xC0 to 0xDF to OemTimestamp and 0xE0 to 0xFF to
        /// OemNonTimestamp; any other value is logged and returned as Unknown.
        /// </summary>
        private RecordType CheckRecordType(byte selRecordType)
        {
            if (this.SelRecordType == 0x02)
            {
                return RecordType.SystemEvent;
            }

            if (this.SelRecordType >= 0xC0 && this.SelRecordType <= 0xDF)
            {
                return RecordType.OemTimestamp;
            }

            if (this.SelRecordType >= 0xE0 && this.SelRecordType <= 0xFF)
            {
                return RecordType.OemNonTimestamp;
            }

            Logging.Write(Utility.GetMethodName(), Loglevel.DEFAULT, "Unknown Record Type " + string.Format("{0:X2}", selRecordType));

            return RecordType.Unknown;
        }

        internal virtual void AnalyzeSystemEventRecord(ByteBuffer buff)
        {
            Byte eventDirMask = 0x80;
            Byte eventMessageFormatVersion = 0x04;

            // When the version is not 0x04, all event fields stay at their defaults.
            if (buff.UnpackByte(0x09) != eventMessageFormatVersion)
            {
                Logging.Write(Utility.GetMethodName(), Loglevel.DEFAULT, "Event Message format version is missmatch. " + string.Format("{0:X2}", buff.UnpackByte(0x09)));
                return;
            }

            this.SensorTypeByte = buff.UnpackByte(0x0A);
            // Keeps only bit 7, so Direction is either 0x00 or 0x80.
            this.Direction = (byte)(buff.UnpackByte(0x0C) & eventDirMask);
            this.EventReadingType = buff.GetBits(0x0C, 0x06, 0);
            // Three event data bytes at 0x0D to 0x0F end the entry.
            this.EventData = buff.UnpackBytes(0x0D, 0x03);
            this.SensorNumber = buff.UnpackByte(0x0B);

            Logging.Write(Utility.GetMethodName(), Loglevel.TRACE, string.Format(@"Dir={0:X2} EvtData={1} EvtType={2:X2} Oem={3} RecordId={4}RecordType={5:X2} SensType={6:X2} Time={7}",
                this.Direction, Utility.BytesToString(this.EventData), this.EventReadingType, Utility.BytesToString(this.OemData), this.RecordId, this.SelRecordType, this.SensorTypeByte, this.TimeStamp));
        }

        internal virtual void AnalyzeOemNonTimestamp(ByteBuffer buff)
        {
            Logging.Start(Utility.GetMethodName(), Loglevel.INFO, "dump = " + Utility.BytesToString(buff.Array));

            // Thirteen bytes from offset 3 run to the end of the 16-byte entry.
            OemData = buff.UnpackBytes(0x03, 13);
        }

        internal virtual void AnalyzeOemTimestamp(ByteBuffer buff)
        {
            Logging.Start(Utility.GetMethodName(), Loglevel.INFO, "dump = " + Utility.BytesToString(buff.Array));

            // Nine bytes after the timestamp, from offset 7 to the end.
            OemData = buff.UnpackBytes(0x07, 9);
        }

        #region IComparable メンバ

        /// <summary>
        /// A larger RecordId compares as smaller, so sorting puts higher IDs first; for example, ID
        /// 5 compared with ID 3 returns -1. Passing an argument that is not a SelRecord throws
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            SelRecord info = (SelRecord)obj;

            if (this.RecordId < info.RecordId)
            {
                return 1;
            }
            else if (this.RecordId == info.RecordId)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        #endregion
    }
}
