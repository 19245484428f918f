/*
 * Record class for DeviceRelativeEntity; only the shared header from SdrRecordBase is parsed.
 */
namespace ZenvoNor.OutOfBand
{
    public class SdrType9Info : SdrRecordBase
    {
        public SdrType9Info(byte[] dump)
            : base(dump)
        {
        }
    }
}
