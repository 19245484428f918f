/*
 * Serves managers of type VM_VMWARE_ESX35 by building the worker objects the host framework asks
 * for, logging on load and dropping all connections on unload. Most factory methods first look up
 * a related manager with DbUtil.GetVirtualManager and branch on its type. A VM_VMWARE_VCS result
 * selects the classes in the VMware namespace, while other results select the StandaloneEsx
 * classes or, for export, the given manager itself. A failed lookup makes these methods return
 * null rather than throw. Collection is the exception and always builds the same collector without
 * any lookup.
 */
using System;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.Esx
{
    /// <summary>
    /// VMWare VMServerを操作するProviderクラスです。
    /// </summary>
    [Module("EsxProvider", RequiredLicenses = ZenvoNor.OptionLicenses.BlackOut1)]
    public class EsxProvider : ProviderBase, IModifyManagerFactory, ICollectManagerFactory, IGetConnectionStatusFactory, IExportTemplateFactory, IOperationFactory
    {
        #region IProvider メンバ
        /// <summary>
        /// プロバイダが管理ツールを扱えるかどうかを返します。
        /// </summary>
        /// <param name="manager">管理ツールの情報が格納されたManagerインスタンス。</param>
        /// <returns>扱えるならtrue、扱えないならfalseを返します。</returns>
        public override bool IsResponsible(Manager manager)
        {
            // Only the ESX35 type is claimed, so managers of any other type, including VCS and
            // standalone ESX, are left to other providers.
            return manager.Type == ManagerType.VM_VMWARE_ESX35;
        }

        /// <summary>
        /// プラグインがロードされた時に呼び出されます。
        /// </summary>
        public override bool Load()
        {
            VMwareLogger.Trace1.Log("called");
            return base.Load();
        }

        /// <summary>
        /// プラグインがアンロードされた時に呼び出されます。
        /// </summary>
        public override bool Unload()
        {
            VMwareLogger.Trace1.Log("called");
            // Connections are closed before base.Unload runs, so none stay open after the plugin
            // is released.
            Connection.DisconnectAll();
            return base.Unload();
        }

        #endregion

        #region IModifyManagerFactory メンバ

        /// <summary>
        /// 管理ツールの変更処理を行うクラスのインスタンスを生成して返します。
        /// </summary>
        /// <param name="manager">管理ツールの情報が格納されたManagerインスタンス。</param>
        /// <param name="updatePassword">パスワードを更新するかどうか。</param>
        /// <returns>IModifyManagerを実装したインスタンス。</returns>
        public IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            Manager targetManager = DbUtil.GetVirtualManager(manager);

            // With no related manager there is no factory object, and callers receive null.
            if (targetManager == null)
            {
                return null;
            }

            // A VCS result selects the VCS-based modifier, which still receives the original
            // manager rather than targetManager.
            if (targetManager.Type == ManagerType.VM_VMWARE_VCS)
            {
                return new Provider.VM.VMware.ModifyManager(manager, updatePassword);
            }
            
            // Any other resolved type, not only standalone ESX, falls through to the StandaloneEsx
            // modifier.
            return new ZenvoNor.Provider.VM.VMware.StandaloneEsx.ModifyManager( manager, updatePassword );
        }
        #endregion

        #region ICollectManagerFactory メンバ

        /// <summary>
        /// コレクト処理を行うクラスのインスタンスを生成して返します。
        /// </summary>
        /// <param name="manager">管理ツールの情報が格納されたManagerインスタンス。</param>
        /// <returns>ICollectManagerを実装したインスタンス。</returns>
        public ICollectManager CollectManager(Manager manager)
        {
            // The collector is built straight from the given manager, with no lookup of a related
            // manager.
            return new CollectManager(manager);
        }

        #endregion

        #region IGetConnectionStatusFactory メンバ

        /// <summary>
        /// コネクションステータス取得処理を行うクラスのインスタンスを生成して返します。
        /// </summary>
        /// <param name="manager">管理ツールの情報が格納されたManagerインスタンス。</param>
        /// <returns>IGetConnectionStatusを実装したインスタンス。</returns>
        public IGetConnectionStatus GetConnectionStatus(Manager manager)
        {
            // Unlike the other factories, this one rejects non-ESX35 managers before doing the
            // lookup.
            if (manager.Type != ManagerType.VM_VMWARE_ESX35)
            {
                return null;
            }

            Manager targetManager = DbUtil.GetVirtualManager(manager);

            if (targetManager == null)
            {
                return null;
            }

            if (targetManager.Type == ManagerType.VM_VMWARE_VCS)
            {
                // Both variants receive the resolved manager first and the original ESX manager
                // second.
                return new Provider.VM.VMware.GetVMServerConnectionStatus(targetManager, manager);
            }
            return new ZenvoNor.Provider.VM.VMware.StandaloneEsx.GetVMServerConnectionStatus( targetManager, manager );
        }

        #endregion

        #region IExportTemplateFactory メンバ

        /// <summary>
        /// テンプレートエクスポートを行うクラスのインスタンスを生成して返します。
        /// </summary>
        /// <param name="manager">管理ツールの情報が格納されたManagerインスタンス。</param>
        /// <param name="template">テンプレートの情報が格納されたScenarioインスタンス。</param>
        /// <param name="format">エクスポートされるフォーマット名。</param>
        /// <param name="contents">エクスポートするファイルの一覧。</param>
        /// <returns>IExportTemplateを実装したインスタンス。</returns>
        public IExportTemplate ExportTemplate(Manager manager, Scenario template, VirtualMachineFormat format, DirectoryContents contents)
        {
            Manager targetManager = DbUtil.GetVirtualManager(manager);

            if (targetManager == null)
            {
                return null;
            }

            // Export supports only VCS or standalone ESX, so any other resolved type yields null.
            if (targetManager.Type != ManagerType.VM_VMWARE_VCS && targetManager.Type != ManagerType.VM_VMWARE_STANDALONE_ESX)
            {
                return null;
            }

            // For standalone ESX the resolved manager is replaced by the ESX manager itself, which
            // makes the first and last ExportTemplate arguments the same object, while for VCS the
            // first argument stays the vCenter manager.
            if (targetManager.Type == ManagerType.VM_VMWARE_STANDALONE_ESX)
            {
                targetManager = manager;
            }

            return new ExportTemplate(targetManager, template, format, contents, manager);
        }

        #endregion

    }


}
