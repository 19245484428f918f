/*
 * Classifies management software by manager type into virtual managers, standalone virtual
 * managers, VM server hosts and DPM. Each check on a Manager object returns false for null and
 * otherwise delegates to the overload on ZenvoNor.ManagerType, which holds the actual list. Every
 * standalone type is also a virtual manager, while the host and DPM sets share no member with the
 * virtual manager set.
 */
using System;
using ZenvoNor.WebConnector.Base.Extensions;
using Model = ZenvoNor.Model;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
	/// <summary>
    /// 対象サーバに関する拡張メソッドを定義します。
	/// </summary>
	public static partial class ModelExtensions
	{
        /// <summary>
        /// 指定した管理ソフトウェアが仮想マネージャか確認します。
        /// </summary>
        /// <param name="manager">管理ソフトウェアの情報。</param>
        /// <returns>管理ソフトウェアが仮想マネージャの場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsVirtualManager(this Model.Manager manager)
        {
            // A null manager counts as not a virtual manager rather than throwing.
            if (manager == null) { return false; }
            // Delegating keeps the type list in one place, so adding a manager type only needs the
            // overload below changed.
            return manager.Type.IsVirtualManager();
        }

        /// <summary>
        /// 指定した管理ソフトウェアが単独の仮想マネージャか確認します。
        /// </summary>
        /// <param name="manager">管理ソフトウェアの情報。</param>
        /// <returns>管理ソフトウェアが単独の仮想マネージャの場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsStandaloneVirtualManager(this Model.Manager manager)
        {
            if (manager == null) { return false; }
            return manager.Type.IsStandaloneVirtualManager();
        }

        /// <summary>
        /// 指定した管理ソフトウェアが仮想サーバか確認します。
        /// </summary>
        /// <param name="manager">管理ソフトウェアの情報。</param>
        /// <returns>管理ソフトウェアが仮想サーバの場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsVMServerManager(this Model.Manager manager)
        {
            if (manager == null) { return false; }
            // Checks the manager's Type, so a Manager object and its bare ManagerType always agree
            // for non-null input.
            return manager.Type.IsVMServerManager();
        }

        /// <summary>
        /// 指定した管理ソフトウェアがDPMか確認します。
        /// </summary>
        /// <param name="manager">管理ソフトウェアの情報。</param>
        /// <returns>管理ソフトウェアがDPMの場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsDpmManager(this Model.Manager manager)
        {
            if (manager == null) { return false; }
            return manager.Type.IsDpmManager();
        }

        /// <summary>
        /// 指定した管理ソフトウェアの種別が仮想マネージャか確認します。
        /// </summary>
        /// <param name="managerType">管理ソフトウェアの種別。</param>
        /// <returns>管理ソフトウェアが仮想マネージャの種別である場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsVirtualManager(this ZenvoNor.ManagerType managerType)
        {
            // Six types qualify. VirtualCenter, XenManager and HyperVCluster are virtual managers
            // but not standalone, so IsVirtualManager can be true where IsStandaloneVirtualManager
            // is false.
            switch (managerType)
            {
                case ZenvoNor.ManagerType.VirtualCenter:
                case ZenvoNor.ManagerType.XenManager:
                case ZenvoNor.ManagerType.StandaloneEsxManager:
                case ZenvoNor.ManagerType.HyperVManager:
                case ZenvoNor.ManagerType.HyperVCluster:
                case ZenvoNor.ManagerType.KvmManager:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 指定した管理ソフトウェアの種別が単独の仮想マネージャか確認します。
        /// </summary>
        /// <param name="managerType">管理ソフトウェアの種別。</param>
        /// <returns>管理ソフトウェアが単独の仮想マネージャの種別である場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsStandaloneVirtualManager(this ZenvoNor.ManagerType managerType)
        {
            // Returns true only for StandaloneEsxManager, HyperVManager and KvmManager.
            // HyperVCluster, for example, takes the false branch although it is a virtual manager.
            if (managerType != ZenvoNor.ManagerType.StandaloneEsxManager
                && managerType != ZenvoNor.ManagerType.HyperVManager
                && managerType != ZenvoNor.ManagerType.KvmManager)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定した管理ソフトウェアの種別が仮想サーバか確認します。
        /// </summary>
        /// <param name="managerType">管理ソフトウェアの種別。</param>
        /// <returns>管理ソフトウェアが仮想サーバの種別である場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsVMServerManager(this ZenvoNor.ManagerType managerType)
        {
            // True for the five host types Esx, Gsx, XenHost, HyperVHost and KvmHost; every
            // manager type accepted by IsVirtualManager falls through to false.
            if (managerType != ZenvoNor.ManagerType.Esx
                && managerType != ZenvoNor.ManagerType.Gsx
                && managerType != ZenvoNor.ManagerType.XenHost
                && managerType != ZenvoNor.ManagerType.HyperVHost
                && managerType != ZenvoNor.ManagerType.KvmHost)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 指定した管理ソフトウェアの種別がDPMか確認します。
        /// </summary>
        /// <param name="managerType">管理ソフトウェアの種別。</param>
        /// <returns>管理ソフトウェアがDPMである場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsDpmManager(this ZenvoNor.ManagerType managerType)
        {
            // True for DpmHpux, DpmWinLinux and DpmWebServer only; any other value, including
            // those in the other three sets, returns false.
            if (managerType != ZenvoNor.ManagerType.DpmHpux
                && managerType != ZenvoNor.ManagerType.DpmWinLinux
                && managerType != ZenvoNor.ManagerType.DpmWebServer)
            {
                return false;
            }
            return true;
        }
	}
}
