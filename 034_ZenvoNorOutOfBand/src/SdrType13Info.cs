/*
 * Record class for MgmtCntlConfirm; only the shared header from SdrRecordBase is parsed.
 */
namespace ZenvoNor.OutOfBand
{
    public class SdrType13Info : SdrRecordBase
    {
        public SdrType13Info(byte[] dump)
            : base(dump)
        {
        }
    }
}
