// FilePermission: the access bits of a deployed file (DeployFilePermission.FilePermission), one
// group of read/write/execute bits per byte (owner: bits 16-23, group: 8-15, others: 0-7), as
// RunScenario's convertPermission packs them into an octal mode. Not in the tree; written from
// its callers (WinlinuxDpmProvider.RunScenario), with only the members they read.
namespace ZenvoNor.Provider.DpmProvider
{
    [System.Flags]
    internal enum FilePermission
    {
        Write = 2,
        Read = 4,
        ReadAndExecute = 5,
        Modify = 6,
        FullControl = 7,
    }
}
