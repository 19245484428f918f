/*
 * Represents an event-only record. The sensor type and event reading type sit at 0x0A and 0x0B and
 * the ID string at 0x10, so at least 17 bytes are required; the key fields come from
 * SdrType1and2and3InfoBase.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    public class SdrType3Info : SdrType1and2and3InfoBase
    {
        public override byte SensorType
        {
            get { return ByteBuff.UnpackByte(0x0A); }
        }

        public override byte EventReadingType
        {
            get { return ByteBuff.UnpackByte(0x0B); }
        }

        public override string IdString { get { return Utility.GetIpmiEncodeString(ByteBuff.Array, 0x10); } }

        public SdrType3Info(byte[] dump)
            : base(dump)
        {
            if (ByteBuff.Length < 17)
            {
                throw new PimIpmiAnalyzeException("ByteBuff.Length is invalid. Length = " + ByteBuff.Length);
            }
           
            // This is logged at DEBUG, while full and compact records log at TRACE.
            Logging.Write(Utility.GetMethodName(), Loglevel.DEBUG, string.Format("SdrType3 IdString={0} SensorNumber={1:X2} RecordID={2:X4}", IdString, RecordKey.SensorNumber, RecordId));
        }
    }
}
