/*
 * Classifies a Manager by its Type and derives a name for it, using only static, stateless methods
 * that turn a null manager into false or an empty string instead of throwing. The two type checks
 * are independent of each other, and the name lookup falls back from host name to IP address to
 * URL.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// マネージャ共通クラス
    /// </summary>
    class ManagerUtility
    {
        /// <summary>
        /// vm management server managerクラス判別処理
        /// </summary>
        /// <param name="manager">manager</param>
        /// <returns>bool</returns>
        public static bool IsVMServerManager(Manager manager)
        {
            // Returning early on null keeps the type lookup below from reading a missing manager.
            if (manager == null)
            {
                return false;
            }

            // VM管理サーバタイプ判定
            // VM_SERVER_EXPRESS = 4
            // VM_SERVER = 5
            // HYPERVCLUSTER = 11
            // INFRA_VIRTUAL = 18
            // XEN = 23
            // (this version's Esx, Gsx, XenHost, HyperVHost and KvmHost: the DAO's FixedValue.VMServers)
            if (System.Array.IndexOf(FixedValue.VMServers, manager.Type) < 0)
            {
                // Array.IndexOf gives -1 when Type is not in FixedValue.VMServers, so a negative
                // result means this is not a VM server manager.
                return false;
            }

            return true;
        }

        /// <summary>
        /// virtual manager classクラス判別処理
        /// </summary>
        /// <param name="manager">manager</param>
        /// <returns>bool</returns>
        public static bool IsVirtualManager(Manager manager)
        {
            if (manager == null)
            {
                return false;
            }

            // VM Managerタイプ判定
            // VMWAREVCENTER = 10
            // SCVMM = 16
            // EXSI = 17
            // VIRTUAL = 20
            // VCFOUNDATION = 22
            // VIRTUAL_EXPRESS = 3
            if ((manager.Type != ManagerType.VIRTUAL_EXPRESS) &&
               (manager.Type != ManagerType.VMWAREVCENTER) &&
               (manager.Type != ManagerType.SCVMM) &&
               (manager.Type != ManagerType.EXSI) &&
               (manager.Type != ManagerType.VIRTUAL) &&
               (manager.Type != ManagerType.VCFOUNDATION) )      
            {
                // This is reached only when Type matches none of the six virtual-manager types
                // listed.
                return false;
            }

            return true;
        }

        /// <summary>
        /// managerネーム取得処理（内部使用）
        /// </summary>
        /// <param name="manager">manager</param>
        /// <returns>string</returns>
        public static string GetManagerNameInternal(Manager manager)
        {
            if (manager == null)
            {
                // A null manager gets the same empty name as a manager with no identifying field
                // set.
                return "";
            }

            Logger.DebugLogging(DLevel.DEBUG, "Manager HostName  : " + manager.HostName);
            Logger.DebugLogging(DLevel.DEBUG, "Manager IpAddress : " + manager.IpAddress);
            Logger.DebugLogging(DLevel.DEBUG, "Manager Url       : " + manager.Url);

            string managerName = "";
            // HostName wins only if it is non-empty, while IpAddress and Url are checked only for
            // null; for example, an empty HostName with IpAddress set returns the address text.
            if (!string.IsNullOrEmpty(manager.HostName))
            {
                managerName = manager.HostName;
            }
            else if (manager.IpAddress != null)
            {
                managerName = manager.IpAddress.ToString();
            }
            else if (manager.Url != null)
            {
                managerName = manager.Url.ToString();
            }

            // This is logged at TRACE even when empty, so a blank value here means all three
            // fields were missing.
            Logger.DebugLogging(DLevel.TRACE, "Manager Name  : " + managerName);
            return managerName;
        }
    }
}
