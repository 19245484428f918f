/*
 * Record class for Oem; only the shared header from SdrRecordBase is parsed.
 */
namespace ZenvoNor.OutOfBand
{
    public class SdrTypeOemInfo : SdrRecordBase
    {
        public SdrTypeOemInfo(byte[] dump)
            : base(dump)
        {
        }
    }
}
