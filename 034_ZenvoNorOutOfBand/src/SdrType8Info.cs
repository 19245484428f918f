/*
 * Record class for EntityAssociation; only the shared header from SdrRecordBase is parsed.
 */
namespace ZenvoNor.OutOfBand
{
    public class SdrType8Info : SdrRecordBase
    {
        public SdrType8Info(byte[] dump):base(dump)
        {
        }
    }
}
