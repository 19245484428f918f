/*
 * Splits the machine profile's storage profiles by Request into an add set and a remove set, then
 * runs AddStorage before RemoveStorage through Invoke, checking each result's Exception. Profiles
 * with any other request are logged, reported as a warning and skipped.
 */
using System;
using System.Reflection;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.SeldaTor;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using MachineProfile = ZenvoNor.Model.MachineProfile;
using StorageProfile = ZenvoNor.Model.StorageProfile;
using ComputerSystemProfile = ZenvoNor.Model.ComputerSystemProfile;
using ZenvoNor.Provider.SeldaTor.Wrapper;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// ディスクアレイに対してLDの追加・削除を行う
    /// </summary>
    public class ConfigureStorage : SeldaTorProviderBase, IConfigureStorage
    {
        /// <summary>
        /// Source of the storage profiles to classify and of the ComputerSystemProfile that is
        /// passed on to both sub-operations.
        /// </summary>
        private MachineProfile machineProfile;

        /// <summary>
        /// リソースとネットワークの管理情報取得
        /// サーバーからのプロファイル取得
        /// </summary>
        public MachineProfile MachineProfile
        {
            get { return machineProfile; }
        }

        /// <summary>
        /// ConfigureStorageクラスをコンストラクタ
        /// </summary>
        /// <param name="manager">管理情報に関するオブジェクト</param>
        /// <param name="machineProfile">サーバーからデータ取得</param>
        public ConfigureStorage(Manager manager, MachineProfile machineProfile)
            : base(manager, false)
        {
            this.machineProfile = machineProfile;
        }

        /// <summary>
        /// Configureストレージの処理を実行する
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceConfigureStorage, Resources.Start));
                MachineProfile addStorageProfile = new MachineProfile();
                addStorageProfile.ComputerSystemProfile = new ComputerSystemProfile();
                // Both new profiles end up referring to the source's ComputerSystemProfile object
                // rather than to the instance created on the line above.
                addStorageProfile.ComputerSystemProfile = machineProfile.ComputerSystemProfile;
                MachineProfile removeStorageProfile = new MachineProfile();
                removeStorageProfile.ComputerSystemProfile = new ComputerSystemProfile();
                removeStorageProfile.ComputerSystemProfile = machineProfile.ComputerSystemProfile;


                foreach (StorageProfile sProfile in machineProfile.StorageProfiles)
                {
                    // ELEMENTABLE profiles go to the add set and UNELEMENTABLE ones to the remove
                    // set.
                    if (true == sProfile.Request.Equals(ProfileRequest.ELEMENTABLE))
                    {
                        addStorageProfile.StorageProfiles.Add(sProfile);
                    }
                    else if (true == sProfile.Request.Equals(ProfileRequest.UNELEMENTABLE))
                    {
                        removeStorageProfile.StorageProfiles.Add(sProfile);
                    }
                    else
                    {
                        // An unrecognised request does not stop the run; the remaining profiles
                        // are still classified and processed.
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorInvalidSettingDiskVolume, sProfile.Name));
                        NotifyMessage(EventHistoryLevel.WARNING, string.Format(Resources.ErrorInvalidSettingDiskVolume, sProfile.Name));
                    }
                }

                //ボリュームの追加
                if (0 < addStorageProfile.StorageProfiles.Count)
                {
                    // Additions run first; a failure throws before any removal is attempted.
                    AddStorage addStorage = new AddStorage(Manager, addStorageProfile);
                    addStorage.CopyNotifiedEvents(this);
                    addStorage.Invoke();
                    if (addStorage.Exception != null)
                    {
                        throw addStorage.Exception;
                    }
                }


                //ボリュームの削除
                if (0 < removeStorageProfile.StorageProfiles.Count)
                {
                    // Removals run only after additions succeeded, or when there were no
                    // additions.
                    RemoveStorage removeStorage = new RemoveStorage(Manager, removeStorageProfile);
                    removeStorage.CopyNotifiedEvents(this);
                    removeStorage.Invoke();
                    if (removeStorage.Exception != null)
                    {
                        throw removeStorage.Exception;
                    }
                }

                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceConfigureStorage, Resources.End));
            }
            catch (Exception e)
            {
                // Exceptions from either sub-operation, rethrown above, are converted here through
                // ParseException.
                throw ParseException(Name, e);
            }
        }
    }
}
