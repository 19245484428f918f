/*
 * Parses the common header of a sensor data record and picks the concrete record class from its
 * type byte. AnalizeSdrData reads byte 3, rejects values that are not defined in SdrRecordType,
 * and constructs the matching subclass. Every subclass constructor chains to the constructor here,
 * which wraps the bytes in a little-endian ByteBuffer. Subclasses then read their own fields by
 * offset through ByteBuff.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    public abstract class SdrRecordBase : CommandResultBase
    {
        #region プロパティ

        /// <summary>
        /// This is the shared little-endian view over the whole record, and subclasses read every
        /// field from it by offset.
        /// </summary>
        protected ByteBuffer ByteBuff { get; set; }

        public int RecordId { get; internal set; }

        public int NextRecordId { get; internal set; }

        public SdrRecordType RecordType { get; internal set; }

        #endregion プロパティ

        public SdrRecordBase(byte[] bytesArray)
            : base(bytesArray)
        {
            // Five bytes cover the two-byte record ID at offset 0 and the type byte at offset 3.
            if (bytesArray.Length < 5)
            {
                throw new PimIpmiAnalyzeException("Invalid Data Length. Length = " + bytesArray.Length);
            }

            ByteBuff = ByteBuffer.LittleEndian.Wrap(bytesArray);
            // The ID is read from bytes 0 and 1 in little-endian order, so 0x34, 0x12 gives
            // RecordId 0x1234.
            RecordId = ByteBuff.UnpackUInt16(0x00);
            RecordType = (SdrRecordType)ByteBuff.UnpackByte(0x03);
        }

        /// <summary>
        /// Returns the subclass for the type byte at offset 3, or null when a defined type has no
        /// case below. A null array raises PimIpmiArgumentException, and an undefined type raises
        /// PimIpmiAnalyzeException with the byte in hex.
        /// </summary>
        internal static SdrRecordBase AnalizeSdrData(byte[] bytesArray)
        {
            if (bytesArray == null)
            {
                throw new PimIpmiArgumentException(@"bytesArray is null");
            }

            SdrRecordBase pim211SdrInfo = null;

            // This rejects the record before any subclass constructor runs; the message shows the
            // type byte as two hex digits.
            if (!Enum.IsDefined(typeof(SdrRecordType), bytesArray[0x03]))
            {
                throw new PimIpmiAnalyzeException(@"Invalid SDR Record Type. Type = " + string.Format(@"{0:X2}", bytesArray[0x03]));
            }
           
            // Each case passes the same array to a subclass constructor, which runs the base
            // constructor here first, so header parsing and length checks happen inside the case.
            switch ((SdrRecordType)bytesArray[0x03])
            {
                case SdrRecordType.FullSensor:
                    {
                        pim211SdrInfo = new SdrType1Info(bytesArray);
                        break;
                    }
                case SdrRecordType.CompactSensor:
                    {
                        pim211SdrInfo = new SdrType2Info(bytesArray);
                        break;
                    }
                case SdrRecordType.EventOnly:
                    {
                        pim211SdrInfo = new SdrType3Info(bytesArray);
                        break;
                    }
                case SdrRecordType.EntityAssociation:
                    {
                        pim211SdrInfo = new SdrType8Info(bytesArray);
                        break;
                    }
                case SdrRecordType.DeviceRelativeEntity:
                    {
                        pim211SdrInfo = new SdrType9Info(bytesArray);
                        break;
                    }
                case SdrRecordType.GenericDevLocator:
                    {
                        pim211SdrInfo = new SdrType10Info(bytesArray);
                        break;
                    }
                case SdrRecordType.FruDevLocator:
                    {
                        pim211SdrInfo = new SdrType11Info(bytesArray);
                        break;
                    }
                case SdrRecordType.MgmtCntlDevLocator:
                    {
                        pim211SdrInfo = new SdrType12Info(bytesArray);
                        break;
                    }
                case SdrRecordType.MgmtCntlConfirm:
                    {
                        pim211SdrInfo = new SdrType13Info(bytesArray);
                        break;
                    }
                case SdrRecordType.BmcMsgChanInfo:
                    {
                        pim211SdrInfo = new SdrType14Info(bytesArray);
                        break;
                    }
                case SdrRecordType.Oem:
                    {
                        pim211SdrInfo = new SdrTypeOemInfo(bytesArray);
                        break;
                    }
               // Only values that pass IsDefined but have no case reach here, and the method then
               // returns null.
               default:
                    {
                        break;
                    }
            }

            return pim211SdrInfo;
        }
    }
}
