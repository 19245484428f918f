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
            // Null managers return false, as do the other checks below.
            if (manager == null) { return false; }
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
        public static Boolean IsVirtualManager(this Model.ManagerType managerType)
        {
            switch (managerType)
            {
                // Standalone and cluster managers both count as virtual managers; host types do
                // not.
                case Model.ManagerType.VirtualCenter:
                case Model.ManagerType.XenManager:
                case Model.ManagerType.StandaloneEsxManager:
                case Model.ManagerType.HyperVManager:
                case Model.ManagerType.HyperVCluster:
                case Model.ManagerType.KvmManager:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 指定した管理ソフトウェアの種別が単独の仮想マネージャか確認します。
        /// </summary>
        /// <param name="managerType">管理ソフトウェアの種別。</param>
        /// <returns>管理ソフトウェアが単独の仮想マネージャの種別である場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsStandaloneVirtualManager(this Model.ManagerType managerType)
        {
            // A subset of IsVirtualManager: the three standalone types, excluding VirtualCenter,
            // XenManager and HyperVCluster.
            if (managerType != Model.ManagerType.StandaloneEsxManager
                && managerType != Model.ManagerType.HyperVManager
                && managerType != Model.ManagerType.KvmManager)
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
        public static Boolean IsVMServerManager(this Model.ManagerType managerType)
        {
            // Host-level manager types, kept separate from the manager types above.
            if (managerType != Model.ManagerType.Esx
                && managerType != Model.ManagerType.Gsx
                && managerType != Model.ManagerType.XenHost
                && managerType != Model.ManagerType.HyperVHost
                && managerType != Model.ManagerType.KvmHost)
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
        public static Boolean IsDpmManager(this Model.ManagerType managerType)
        {
            if (managerType != Model.ManagerType.DpmHpux
                && managerType != Model.ManagerType.DpmWinLinux
                && managerType != Model.ManagerType.DpmWebServer)
            {
                return false;
            }
            return true;
        }
	}
}
