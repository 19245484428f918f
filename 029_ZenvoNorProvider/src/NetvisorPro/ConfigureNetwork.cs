/*
 * Applies a list of network profiles to the managed network by creating or deleting one VLAN per
 * profile, in list order. Each profile becomes a CreateVLAN or DeleteVLAN operation on the same
 * manager, and that operation is run synchronously with Invoke. Any exception the operation
 * records is rethrown, which stops the remaining profiles while earlier ones stay applied.
 * Progress is reported after each profile and finally as 100.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// NetvisorProネットワーク設定クラスです。
    /// </summary>
    public class ConfigureNetwork : NetvisorProOperationBase, IConfigureNetwork
    {

        /// <summary>
        /// Held by reference as passed in; Worker iterates it and NetworkProfiles returns the same
        /// list.
        /// </summary>
        private IList<NetworkProfile> profiles;
        /// <summary>
        /// インスタンスを初期化する。
        /// </summary>
        /// <param name="manager">ネットワーク機器の管理サーバ情報。</param>
        /// <param name="machine">適用先の物理サーバ。</param>
        /// <param name="device">物理サーバから見えるをネットワーク機器。</param>
        /// <param name="datacenter">適用先の物理サーバが置かれているデータセンター。</param>
        /// <param name="profiles">適用プロファイルリスト。</param>
        public ConfigureNetwork(Manager manager, Machine machine, NetworkDevice device, PhysicalGroup datacenter, IList<NetworkProfile> profiles)
            : base(manager)
        {
            this.profiles = profiles;
        }

        #region Execution Logic
        /// <summary>
        /// ネットワーク機器に対してネットワーク設定を行う。
        /// </summary>
        protected override void Worker()
        {
            // Validation runs before the loop so that, if it throws, no profile is applied.
            ThrowArgumentExceptionByIllegalProfile(profiles);
            // Integer progress step per profile: 3 profiles give 100 / 4 = 25, an empty list gives
            // 100 / 1 = 100, and 100 or more profiles give 0.
            int interval = 100 / (profiles.Count + 1);

            foreach (var profile in profiles)
            {
                // A request other than Create or Delete matches no case, so nothing is changed for
                // that profile, but progress is still reported.
                switch (profile.Request)
                {
                    case ProfileRequest.Create:
                        DeviceVlan createVlan = new DeviceVlan();
                        createVlan.Name = profile.Name;
                        createVlan.VlanId = profile.VlanId;
                        // Every VLAN created from a profile is of type User, and no device is
                        // passed to the operation.
                        createVlan.Type = VlanType.User;
                        CreateVLAN cmdCreate = new CreateVLAN(this.Manager, null, createVlan);
                        cmdCreate.Invoke();
                        // Invoke leaves a failure in Exception instead of throwing here, so it is
                        // checked and rethrown to abort the loop.
                        if (cmdCreate.Exception != null)
                        {
                            throw cmdCreate.Exception;
                        }
                        break;
                    case ProfileRequest.Delete:
                        DeviceVlan deleteVlan = null;
                        // The transaction only reads the stored VLAN by TargetGuid and is disposed
                        // without a commit before the device call.
                        using (var trans = Cmdb.Default.GetTransaction())
                        {
                            var dao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlan>();
                            deleteVlan = dao.Read(profile.TargetGuid);
                        }
                        DeleteVLAN cmdDelete = new DeleteVLAN(this.Manager, null, deleteVlan);
                        cmdDelete.Invoke();
                        if (cmdDelete.Exception != null)
                        {
                            throw cmdDelete.Exception;
                        }
                        break;
                }
                base.SetProgressPercentage(NetworkUtility.GetMethodName(), interval);

            }
            // After all profiles, progress is set to 100 whatever the per-step values added up to.
            base.SetProgressPercentage(NetworkUtility.GetMethodName(), 100);

        }
        #endregion Execution Logic

        #region Public Properties

        /// <summary>
        /// このプロパティは、固定で null を返却します。
        /// </summary>
        public Machine Machine
        {
            get { return null; }
        }

        /// <summary>
        /// このプロパティは、固定で null を返却します。
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get { return null; }
        }

        /// <summary>
        /// このプロパティは、固定で null を返却します。
        /// </summary>
        public PhysicalGroup Datacenter
        {
            get { return null; }
        }

        public IList<NetworkProfile> NetworkProfiles
        {
            get { return this.profiles; }
        }
        #endregion
    }
}
