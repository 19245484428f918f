/*
 * Reads the entry count and free space from a 14-byte reply.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    public class SelRepositoryInfo : CommandResultBase
    {
        
        public int SelTotal { get; internal set; }

        public int FreeSpace { get; internal set; }

        public SelRepositoryInfo(byte[] receiveMessage) : base(receiveMessage)
        {
            // The inherited receiveBytes must hold exactly 0x0E (14) bytes.
            if (receiveBytes.Length != 0x0E)
            {
                throw new PimIpmiAnalyzeException("Invalid Data Length " + Utility.BytesToString(receiveBytes));
            }

            AnalyzeResponseData(receiveMessage);
        }

        protected virtual void AnalyzeResponseData(Byte[] dumpData)
        {
            ByteBuffer buff = ByteBuffer.LittleEndian.Wrap(dumpData);

            // Byte 0 is skipped; both values are little-endian 16-bit fields, at offsets 1 and 3.
            SelTotal = buff.UnpackUInt16(0x01);
            FreeSpace = buff.UnpackUInt16(0x03);

            Logging.Write(Loglevel.DEBUG, "SelTotal = " + SelTotal);
            Logging.Write(Loglevel.DEBUG, "FreeSpace = " + FreeSpace);
        }
    }
}
