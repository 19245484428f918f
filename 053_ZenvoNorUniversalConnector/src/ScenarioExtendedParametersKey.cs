// The keys of a scenario's ExtendedParameters that the connector's backup/restore operations set and
// read (not in the tree; written from its callers: 053 BackupRestoreMachineWithOption and
// DistributeSoftwareToMachines; the same keys as 048 DeploySoftware and 008 DeploymentUtl write).
namespace ZenvoNor.Model
{
    public static class ScenarioExtendedParametersKey
    {
        public const string BackupDescription = "BackupDescription";
        public const string BackupImageName = "BackupImageName";
    }
}
