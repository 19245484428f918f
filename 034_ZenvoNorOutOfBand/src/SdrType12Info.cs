/*
 * Record class for MgmtCntlDevLocator; only the shared header from SdrRecordBase is parsed.
 */
namespace ZenvoNor.OutOfBand
{
    public class SdrType12Info : SdrRecordBase
    {
        public SdrType12Info(byte[] dump)
            : base(dump)
        {
        }
    }
}
