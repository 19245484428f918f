/*
 * Record class for FruDevLocator; only the shared header from SdrRecordBase is parsed.
 */
namespace ZenvoNor.OutOfBand
{
    public class SdrType11Info : SdrRecordBase
    {
        public SdrType11Info(byte[] dump)
            : base(dump)
        {
        }
    }
}
