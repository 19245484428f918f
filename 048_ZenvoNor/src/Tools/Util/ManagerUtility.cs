// The shell's helper class ZenvoNor.Tools.Util.ManagerUtility was not in the tree: written from its
// callers (the template, image, machine, VLAN and group commands), with the members that they call.
namespace ZenvoNor.Tools.Util
{
    using System;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using Manager = ZenvoNor.Model.Manager;

    /// <summary>
    /// Helpers of the shell about managers.
    /// </summary>
    internal static class ManagerUtility
    {
        /// <summary>
        /// Tells whether a manager runs on a virtual machine server (a host's own manager).
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <returns>true: a virtual machine server's manager.</returns>
        internal static bool IsVmserverManager(Manager manager)
        {
            if (manager == null)
            {
                return false;
            }

            switch (manager.Type)
            {
                case ManagerType.Esx:
                case ManagerType.Gsx:
                case ManagerType.StandaloneEsxManager:
                case ManagerType.XenHost:
                case ManagerType.HyperVHost:
                case ManagerType.KvmHost:
                case ManagerType.VM_SERVER_EXPRESS:
                case ManagerType.VM_SERVER:
                case ManagerType.INFRA_VIRTUAL:
                case ManagerType.XEN:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tells whether a manager is shown by a name (letter case ignored).
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <param name="name">Name.</param>
        /// <returns>true: the manager's name.</returns>
        internal static bool IsManagerByName(Manager manager, string name)
        {
            return manager != null && string.Equals(Utility.GetManagerName(manager), name, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Gets the machine a virtual machine server's manager of the given name runs on; else the
        /// one virtual machine server of that name or path in the virtual view.
        /// </summary>
        /// <param name="vmsName">Name of the server or of its manager.</param>
        /// <returns>The server machine's identifier; Guid.Empty when none, or more than one.</returns>
        internal static Guid GetVmsIdentifier(string vmsName)
        {
            foreach (Manager manager in Context.Instance.Proxy.EnumerateManager())
            {
                if (IsVmserverManager(manager) && IsManagerByName(manager, vmsName))
                {
                    return manager.InstalledMachineId;
                }
            }

            int hitCount;
            Guid id = Utility.GetVMServerIdByVmsName(vmsName, out hitCount);
            return hitCount == 1 ? id : Guid.Empty;
        }

        /// <summary>
        /// Tells whether an address is that of a registered deployment manager.
        /// </summary>
        /// <param name="ipAddress">IP address.</param>
        /// <returns>true: a deployment manager has the address.</returns>
        internal static bool IsDpmManager(string ipAddress)
        {
            foreach (Manager manager in Context.Instance.Proxy.EnumerateManager())
            {
                if ((manager.Type == ManagerType.DpmWinLinux || manager.Type == ManagerType.DpmHpux || manager.Type == ManagerType.DpmWebServer)
                    && manager.IpAddress != null && manager.IpAddress.ToString() == ipAddress)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
