// ChangeValue: the kind of change a DPM change notice (DpmChgInfo.ChgTgtType) reports. Not in the
// tree; written from its caller (WinlinuxDpmProvider's change-notice handler), with the kinds it reads.
namespace ZenvoNor.Provider.DpmProvider
{
    internal enum ChangeValue : uint
    {
        Server = 0,
        Scenario = 1,
        Machine = 2,
        Agent = 3,
        InstalledSoftware = 4,
    }
}
