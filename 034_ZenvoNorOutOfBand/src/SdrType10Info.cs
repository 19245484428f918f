/*
 * Record class for GenericDevLocator; only the shared header from SdrRecordBase is parsed.
 */
namespace ZenvoNor.OutOfBand
{
   public class SdrType10Info : SdrRecordBase
    {
        public SdrType10Info(byte[] dump)
            : base(dump)
        {
        }
    }
}
