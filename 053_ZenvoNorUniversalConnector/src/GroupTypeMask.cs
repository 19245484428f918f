// The capability bits of a physical group that the smart group commands test (another version's mask; not in the
// tree). Written from its callers (DeleteSmartGroupEx): the work-area candidate bit, which they compare with 1.
namespace ZenvoNor.UniversalConnector
{
    internal enum GroupTypeMask
    {
        WorkAreaCandidate = 1,
    }
}
