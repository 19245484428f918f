/*
 * Serves as the provider entry point for EM managers. IsResponsible decides whether a manager
 * belongs here, and each factory method returns a new operation object built from its arguments,
 * so no operation is shared between calls. The storage operations chain together: CollectAll runs
 * CollectStorage on the same thread, and ConfigureStorage splits one profile into AddStorage and
 * RemoveStorage runs. The Module attribute names the provider and ties it to
 * OptionLicenses.Storage.
 */
using System;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Symmetrix
{
    /// <summary>
    /// 各操作の基底Providerのエントリポイントです。
    /// </summary>
    [Module("SymmetrixProvider", RequiredLicenses = OptionLicenses.Storage)]
    public class SymmetrixProvider : ProviderBase,
        IAddManagerFactory, IRemoveManagerFactory, IModifyManagerFactory,
        IAddStorageFactory, IRemoveStorageFactory, IConfigureStorageFactory,
        ICollectAllFactory, IRefreshAllFactory, ICollectStorageFactory, IRefreshHardwareFactory,
        ICollectManagerFactory, IOperationFactory
    {
        #region ProviderBase Member
        /// <summary>
        /// 本Providerが担当する管理対象かどうかを返します。
        /// 担当する場合はTrueを返します。
        /// </summary>
        /// <param name="manager">Manager</param>
        public override bool IsResponsible(Manager manager)
        {
            // Only ManagerType.EM is accepted; every other manager type returns false.
            // CollectStorage also enumerates EM managers only.
            if (manager.Type == ManagerType.EM)
                return true;
            else
                return false;
        }
        #endregion ProviderBase Member

        #region IAddManagerFactory
        /// <summary>
        /// IAddManagerの実装を提供します。
        /// </summary>
        public IAddManager AddManager(Manager manager)
        {
            // Each call builds a fresh operation; the factory keeps no state between calls.
            return new AddManager(manager);
        }
        #endregion // IAddManagerFactory

        #region IRemoveManagerFactory
        /// <summary>
        /// IRemoveManagerの実装を提供します。
        /// </summary>
        public IRemoveManager RemoveManager(Manager manager)
        {
            return new RemoveManager(manager);
        }
        #endregion // IRemoveManagerFactory

        #region IModifyManagerFactory
        /// <summary>
        /// IModifyManagerの実装を提供します。
        /// </summary>
        /// <param name="manager">Managerインスタンス</param>
        /// <param name="updatePassword">パスワードの更新有無</param> 
        public IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            // The updatePassword argument is not passed on; ModifyManager is built from the
            // manager alone.
            return new ModifyManager(manager);
        }
        #endregion // IModifyManagerFactory

        #region IAddStorageFactory
        /// <summary>
        /// IAddStorageの実装を提供します。
        /// </summary>
        public IAddStorage AddStorage(Manager manager, MachineProfile machineProfile)
        {
            // The manager and profile are stored as given. Worker masks volumes through symmask,
            // then records new controller–volume relations in one transaction.
            return new AddStorage(manager, machineProfile);
        }
        #endregion // IAddStorageFactory

        #region IRemoveStorageFactory
        /// <summary>
        /// IRemoveStorageの実装を提供します。
        /// </summary>
        public IRemoveStorage RemoveStorage(Manager manager, MachineProfile machineProfile)
        {
            return new RemoveStorage(manager, machineProfile);
        }
        #endregion // IRemoveStorageFactory

        #region ICollectAllFactory
        /// <summary>
        /// ICollectAllの実装を提供します。
        /// </summary>
        public ICollectAll CollectAll()
        {
            // The returned operation takes no manager. It runs CollectStorage and reports that
            // run's result through OperationCompleted.
            return new CollectAll();
        }
        #endregion // ICollectAllFactory

        #region IRefreshAllFactory
        /// <summary>
        /// IRefreshAllの実装を提供します。
        /// </summary>
        public IRefreshAll RefreshAll()
        {
            return new RefreshAll();
        }
        #endregion // IRefreshAllFactory

        #region ICollectStorageFactory
        /// <summary>
        /// ICollectStorageの実装を提供します。
        /// </summary>
        public ICollectStorage CollectStorage()
        {
            // No manager is passed because Worker reads all EM managers itself and collects them
            // one at a time under a shared lock.
            return new CollectStorage();
        }
        #endregion // ICollectStorageFactory

        #region IRefreshHardwareFactory
        /// <summary>
        /// IRefreshHardwareの実装を提供します。
        /// </summary>
        public IRefreshHardware RefreshHardware(ModelBase hardware)
        {
            return new RefreshHardware(hardware);
        }
        #endregion // IRefreshHardwareFactory

        #region ICollectManagerFactory
        /// <summary>
        /// ICollectManagerの実装を提供します。
        /// </summary>
        public ICollectManager CollectManager(Manager manager)
        {
            return new CollectManager(manager);
        }
        #endregion // ICollectManagerFactory

        #region IConfigureStorageFactory
        /// <summary>
        /// IConfigureStorageの実装を提供します。
        /// </summary>
        public IConfigureStorage ConfigureStorage(Manager manager, MachineProfile machineProfile)
        {
            // ConfigureStorage sorts the profile's storage entries by Request and runs the add set
            // before the delete set, both with this manager.
            return new ConfigureStorage(manager, machineProfile);
        }
        #endregion // IConfigureStorageFactory

    }  // end of class
} //end of namespace
