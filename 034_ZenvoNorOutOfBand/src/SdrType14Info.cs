/*
 * Record class for BmcMsgChanInfo; only the shared header from SdrRecordBase is parsed.
 */
namespace ZenvoNor.OutOfBand
{
    public class SdrType14Info : SdrRecordBase
    {
        public SdrType14Info(byte[] dump)
            : base(dump)
        {
        }
    }
}
