/*
 * Applies a list of network profiles to a SwitchBlade manager by running one nested VLAN operation
 * per profile. A Create request builds a tagged VLAN from the profile's name and VLAN ID. A Delete
 * request loads the stored VLAN by the profile's target GUID and hands it to a delete operation.
 * Profiles are handled in list order, the first failing sub-operation stops the rest, and progress
 * is recorded after each profile and finally at 100.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// 通信定義を構成する。
    /// </summary>
    public class ConfigureNetwork : SwitchBladeOperationBase, IConfigureNetwork
    {
        #region 生成
        /// <summary>
        /// 新しいConfigureNetworkオブジェクトを作成する。
        /// </summary>
        /// <param name="manager">マネージャ情報</param>
        /// <param name="machine">機器情報</param>
        /// <param name="device">ネットワーク装置</param>
        /// <param name="datacenter">配置情報</param>
        /// <param name="profiles">プロファイル情報</param>
        public ConfigureNetwork(
            Manager manager,
            Machine machine,
            NetworkDevice device,
            PhysicalGroup datacenter,
            IList<NetworkProfile> profiles)
            : base(manager)
        {
            // Only the reference is stored, so later changes the caller makes to the list are seen
            // by Worker and NetworkProfiles.
            this.profiles = profiles;
        }
        #endregion

        #region オーバーライド
        /// <summary>
        /// 0．プロファイル不正チェック
        /// 1．通信定義設定(SwitchBlade)
        /// 1-1．進捗記録(内包処理数に応じて)
        /// 2．進捗記録
        /// </summary>
        protected override void Worker()
        {
            //プロファイル不正チェック
            ThrowArgumentExceptionByIllegalProfile(profiles); //0

            //実行数
            Int32 count = 100 / (profiles.Count + 1);

            // count is an integer share of 100 over the profile count plus one. For example, 3
            // profiles give 100 / 4 = 25. An empty list gives 100, the loop is skipped and only
            // the final 100 is recorded. The same count value is passed after every profile.
            foreach (NetworkProfile profile in profiles) //1
            {
                // Requests other than Create and Delete match no case. They change nothing but
                // still record progress.
                switch (profile.Request)
                {
                    case ProfileRequest.Create:
                        DeviceVlan devicevlan = new DeviceVlan();
                        devicevlan.Name = profile.Name;
                        devicevlan.VlanId = profile.VlanId;
                        devicevlan.Type = VlanType.TaggedVlan;
                        // The nested operation is given this Manager and a null device.
                        CreateVLAN createvlanoperation = new CreateVLAN(Manager, null, devicevlan);
                        createvlanoperation.Invoke();
                        // A failure inside the nested operation is read from its Exception
                        // property and raised here, so profiles after this one are not processed.
                        // The Delete branch below does the same.
                        if (createvlanoperation.Exception != null)
                        {
                            throw createvlanoperation.Exception;
                        }
                        break;
                    case ProfileRequest.Delete:
                        DeviceVlan delete = null;
                        // The stored VLAN is only read, so this short transaction is disposed
                        // without a commit before the record is handed to DeleteVLAN.
                        using(var t = Cmdb.Default.GetTransaction()){
                            var dao = t.GetDao<ConfigurationManagement.Dao.DeviceVlan>();
                            delete = dao.Read(profile.TargetGuid);
                        }
                        DeleteVLAN deletevlanoperation = new DeleteVLAN(Manager, null, delete);
                        deletevlanoperation.Invoke();
                        if (deletevlanoperation.Exception != null)
                        {
                            throw deletevlanoperation.Exception;
                        }
                        break;
                }

                //1-1．進捗記録(内包処理数に応じて)
                SetProgressPercentage(
                    NetworkUtility.GetMethodName(),
                    count);
            }

            //進捗記録
            SetProgressPercentage(
                NetworkUtility.GetMethodName(),
                100); //2
        }

        /// <summary>
        /// 機器情報を取得する。
        /// </summary>
        public Machine Machine
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// ネットワーク装置を取得する。
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// 配置情報を取得する。
        /// </summary>
        public PhysicalGroup Datacenter
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// プロファイル情報を取得する。
        /// </summary>
        public IList<NetworkProfile> NetworkProfiles
        {
            get
            {
                return profiles;
            }
        }
        #endregion

        /// <summary>
        /// プロファイル情報
        /// </summary>
        private IList<NetworkProfile> profiles;
    }
}
