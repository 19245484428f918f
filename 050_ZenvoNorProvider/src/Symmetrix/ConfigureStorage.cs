using System;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Reflection;

namespace ZenvoNor.Provider.Symmetrix
{
#if DUPLICATE_IConfigureStorage
    // duplicate of 036_ZenvoNorProvider/src/IConfigureStorage.cs
    /// <summary>
    /// ストレージ構成を編集するOperationのインターフェースです。
    /// </summary>
    public interface IConfigureStorage : IOperation
    {
        /// <summary>
        /// マシンプロファイル
        /// </summary>
        MachineProfile MachineProfile { get; }
    }
#endif

    /// <summary>
    /// ストレージ構成を編集するOperationクラスです。
    /// </summary>
    class ConfigureStorage : SymmetrixProviderBase, IConfigureStorage
    {
        #region Property
        /// <summary>
        /// マシンプロファイルを取得します。
        /// </summary>
        private MachineProfile machineProfile;
        public MachineProfile MachineProfile
        {
            get
            {
                return machineProfile;
            }
        }
        #endregion // Property

        #region Constractor
        /// <summary>
        /// コンストラクタです。
        /// Managerとマシンプロファイルを指定して、インスタンスを初期化します。
        /// </summary>
        public ConfigureStorage(Manager manager, MachineProfile machineProfile)
            : base(manager, false)
        {
            this.machineProfile = machineProfile;
        }
        #endregion // Constractor
        
        #region SymmetrixProviderbase Member
        /// <summary>
        /// ストレージ構成編集のメインルーチンを実装します。
        /// </summary>
        protected override void Worker()
        {
            try
            {
                // Storage profiles are split by Request into an add set and a delete set. Both
                // sets share the original ComputerSystemProfile.
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceConfigureStorage, Resources.Start));
                MachineProfile tmpAddMachineProfile = new MachineProfile();
                tmpAddMachineProfile.ComputerSystemProfile = new ComputerSystemProfile();
                tmpAddMachineProfile.ComputerSystemProfile = machineProfile.ComputerSystemProfile;
                MachineProfile tmpRemoveMachineProfile = new MachineProfile();
                tmpRemoveMachineProfile.ComputerSystemProfile = new ComputerSystemProfile();
                tmpRemoveMachineProfile.ComputerSystemProfile = machineProfile.ComputerSystemProfile;

                foreach (StorageProfile tmpStorageP in machineProfile.StorageProfiles)
                {
                    // A profile whose Request is neither Add nor Delete is logged and reported as
                    // an error. It is left out of both sets and does not stop the operation.
                    if (tmpStorageP.Request.Equals(ProfileRequest.Add))
                    {
                        tmpAddMachineProfile.StorageProfiles.Add(tmpStorageP);
                    }
                    else if (tmpStorageP.Request.Equals(ProfileRequest.Delete))
                    {
                        tmpRemoveMachineProfile.StorageProfiles.Add(tmpStorageP);
                    }
                    else
                    {
                        SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorInvalidSettingDiskVolume, tmpStorageP.Name));
                        base.NotifyMessage(EventHistoryLevel.ERROR, string.Format(Resources.ErrorInvalidSettingDiskVolume, tmpStorageP.Name));
                    }
                }
                // Adds run before removes. A failed add is rethrown, so no removal is attempted.
                // An empty set skips its sub-operation entirely.
                if (0 < tmpAddMachineProfile.StorageProfiles.Count)
                {
                    AddStorage _addStorage = new AddStorage(Manager, tmpAddMachineProfile);
                    // This operation's event notification is copied to the sub-operation before it
                    // is invoked.
                    _addStorage.CopyNotifiedEvents(this);
                    _addStorage.Invoke();
                    // Invoke does not throw on failure, so the sub-operation's Exception must be
                    // checked and rethrown here.
                    if (_addStorage.Exception != null)
                    {
                        throw _addStorage.Exception;
                    }
                }
                if (0 < tmpRemoveMachineProfile.StorageProfiles.Count)
                {
                    RemoveStorage _removeStorage = new RemoveStorage(Manager, tmpRemoveMachineProfile);
                    _removeStorage.CopyNotifiedEvents(this);
                    _removeStorage.Invoke();
                    if (_removeStorage.Exception != null)
                    {
                        throw _removeStorage.Exception;
                    }
                }
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceConfigureStorage, Resources.End));
            }
            catch (Exception e)
            {
                // Every failure, including rethrown sub-operation errors, leaves through
                // ParseException with this operation's Name.
                throw this.ParseException(this.Name, e);
            }
        }
        #endregion // SymmetrixProviderbase Member
    }
}
