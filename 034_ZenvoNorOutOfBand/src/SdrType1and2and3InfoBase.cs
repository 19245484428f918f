/*
 * Adds the record key and the ID-string and sensor-type properties shared by full, compact and
 * event-only records. The constructor takes the three bytes at offsets 5 to 7, and
 * RecordKeyBytes123 splits them into owner type, owner ID, channel, LUN and sensor number.
 * Subclasses supply the offsets of the other fields through the abstract properties.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    using System;

    public abstract class SdrType1and2and3InfoBase : SdrRecordBase
    {
        #region プロパティ
        public abstract string IdString { get; }

        public abstract Byte EventReadingType { get; }

        public abstract Byte SensorType { get; }

        public RecordKeyBytes123 RecordKey { get; internal set; }

        /// <summary>
        /// Throws PimIpmiAnalyzeException when RecordKey has not been set, rather than returning a
        /// default.
        /// </summary>
        public Byte SensorNumber
        {
            get
            {
                if (RecordKey == null)
                {
                    throw new PimIpmiAnalyzeException("RecordKey is null.");
                }

                return RecordKey.SensorNumber;
            }
        }

        #endregion プロパティ

        public SdrType1and2and3InfoBase(byte[] dump)
            : base(dump)
        {
            // Eight bytes are the minimum needed for the key at offsets 5, 6 and 7.
            if (dump.Length < 8)
            {
                throw new PimIpmiAnalyzeException("Invalid Data Length. Length = " + dump.Length);
            }

            RecordKey = new RecordKeyBytes123(ByteBuff.UnpackBytes(0x05, 0x03));
        }
    }

    public class RecordKeyBytes123
    {
        public SensorOwnerIdType SensorOwnerType { get; internal set; }

        public byte SensorOwnerId { get; internal set; }

        public byte ChannelNumber { get; internal set; }

        public byte SensorOwnerLun { get; internal set; }

        public byte SensorNumber { get; internal set; }
        
        public static byte SLAVE_ADDRESS_BMC = 0x20;

        public RecordKeyBytes123(byte[] dump)
        {
            if (dump == null)
            {
                throw new PimIpmiArgumentException(@"dump is null");
            }

            // The key must be exactly three bytes; the error message includes the bytes as text.
            if (dump.Length != 3)
            {
                throw new PimIpmiAnalyzeException(@"dump is Invalid. " + Utility.BytesToString(dump));
            }

            var buff = ByteBuffer.LittleEndian.Wrap(dump);

            // Bit 0 of the first byte selects the owner type, which decides below how the ID is
            // extracted.
            SensorOwnerType = (SensorOwnerIdType)buff.GetBit(0, 0);

            if (SensorOwnerType == SensorOwnerIdType.SystemSoftwareId)
            {
                SensorOwnerId = buff.GetBits(0, 7, 1);
            }
            else
            {
                // Keeps the whole byte with bit 0 cleared, so 0x21 becomes 0x20.
                SensorOwnerId = (byte)(buff.UnpackByte(0) & 0xFE);
            }

            // The channel and LUN both come from the second byte; the sensor number is the whole
            // third byte.
            ChannelNumber = buff.GetBits(1, 7, 4);
            SensorOwnerLun = buff.GetBits(1, 1, 0);
            SensorNumber = buff.UnpackByte(2);
        }
    }
}
