/*
 * Collects fixed constants and shared static lists: manager and physical group type sets, flag
 * masks, registry key and value names, default scenario names, LDAP search filters and bounds for
 * a max-limit value.
 */
namespace ZenvoNor
{
    public class FixedNumber
    {
        public const string PrimaryNicIndex = "1";
    }

    public class FixedValue
    {
        /// <summary>
        /// These static arrays are shared across the process, so changing an element changes it for
        /// every reader.
        /// </summary>
        public static ManagerType[] VMServers = new ManagerType[] { ManagerType.Esx, ManagerType.Gsx, ManagerType.XenHost, ManagerType.HyperVHost, ManagerType.KvmHost };
        public static PhysicalGroupType[] TreePhysicalGroup = new PhysicalGroupType[] { PhysicalGroupType.Rack, PhysicalGroupType.UserSetting };

        public static string[] CustomMachineProfileNames = new string[] { "Small", "Medium", "Large" };

        /// <summary>
        /// VM Managersが存在するMachineType
        /// </summary>
        public const MachineType MachineTypeManagersExistMask = MachineType.Unitary | MachineType.Blade | MachineType.Partition
                                                                                    | MachineType.VirtualMachine | MachineType.VMServer;

        /// <summary>
        /// 管理者(本体)になることができるManagedSubStatus
        /// </summary>
        public const ManagedSubStatus ManagingOwnersMask = ManagedSubStatus.User | ManagedSubStatus.Esm
                                                                                 | ManagedSubStatus.Pim | ManagedSubStatus.Dpm
                                                                                 | ManagedSubStatus.Storage  | ManagedSubStatus.Network
                                                                                 | ManagedSubStatus.VM | ManagedSubStatus.Reserved23;

        /// <summary>
        /// Unlike RegRootPath, this key ends with a backslash, so a name can be appended without
        /// adding a separator.
        /// </summary>
        public const string DpmProviderRegKey = @"SOFTWARE\CALTETIX\PVM\DPMProvider\";
        public const string DefaultBackupScenarioRegKey = "DefaultBackupScenarioName";
        public const string DefaultBackupScenarioName = "System_Backup";

        public const string DefaultRestoreScenarioRegKey = "DefaultRestoreScenarioName";
        public const string DefaultRestoreScenarioName = "System_Restore_Unicast";


        /// <summary>IPアドレスの丸め込み数</summary>
        public const uint ROUND_IPADDRESSNUM = 100 * 1000;

        #region Registry Configuration

        public const string RegRootPath = @"SOFTWARE\CALTETIX\PVM";
        public const string REGKEY_LDAP_ROOT = @"SOFTWARE\CALTETIX\PVM\base\LDAP";
        public const string REGKEY_CONFIG_FILEPATH = "ConfigFilePath";

        public const string LdapConfigFileName = "LdapConfig.xml";
    
        #endregion Registry Configuration

        #region ESMPRO/AC

        public const string EsmproAcUserName = "ac_user";

        #endregion ESMPRO/AC

        #region Maxlimit Valid Value

        public const int Minimun_Maxlimit = 1;
        public const int Maximum_Maxlimit = 100000;

        #endregion Maxlimit Valid Value

        #region SearchFilter (AD/OpenLDAP)

        /// <summary>
        /// The filters use LDAP syntax. The AD group filter has a {0} placeholder to be filled with
        /// the group's common name through string.Format; the other filters are used as they are.
        /// </summary>
        public const string SearchFilter_AD_Group = "(&(objectclass=group)(cn={0}))";
        public const string SearchFilter_AD_User = "(&(objectCategory=person)(objectClass=user))";

        public const string SearchFilter_OLDAP_Group = "(objectClass=posixGroup)";
        public const string SearchFilter_OLDAP_User = "(objectclass=account)";

        #endregion SearchFilter (AD/OpenLDAP)

        /// <summary>
        /// This is a combined flag value, so a single type is tested with a bitwise AND; as a
        /// static field rather than a const, it can be reassigned at run time.
        /// </summary>
        public static OperatingSystemType OSTargetLicenseType = OperatingSystemType.WindowsServer | OperatingSystemType.Linux | OperatingSystemType.WindowsClient;
    }
}
