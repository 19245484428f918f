/*
 * Represents a compact sensor record of 32 to 48 bytes. All sensor fields come from
 * SdrType1and2InfoBase, and the ID string starts at offset 0x1F (31), which the minimum length
 * covers.
 */
using System;


namespace ZenvoNor.OutOfBand
{
    public class SdrType2Info : SdrType1and2InfoBase
    {
        public override string IdString { get { return Utility.GetIpmiEncodeString(ByteBuff.Array, 0x1F); } }

        public SdrType2Info(byte[] dump)
            : base(dump)
        {
            if (ByteBuff.Length < 32 || ByteBuff.Length > 48)
            {
                throw new PimIpmiAnalyzeException("Invalid Data Length. Length = " + ByteBuff.Length);
            }

            Logging.Write(Utility.GetMethodName(), Loglevel.TRACE, string.Format("SdrType2 IdString={0} SensorNumber={1:X2} RecordID={2:X4}", IdString, RecordKey.SensorNumber, RecordId));
        }
    }
}
