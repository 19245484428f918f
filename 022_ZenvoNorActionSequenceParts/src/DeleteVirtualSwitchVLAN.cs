/*
 * A Part that removes one VLAN, either a DeviceVlan or a PrivateVlan, from a virtual switch
 * network device by sending a Remove network profile to the provider. ValidateParameter requires
 * the NetworkDevice and exactly one of the two VLAN parameters, and reloads that VLAN. Depending
 * on the device type, Invoke looks up a parent manager (for DistributedVirtualSwitch) or the
 * machine hosting the VMS manager (for VplusVSwitch), builds the profile list, and passes
 * everything to OperationFactory.ConfigureNetwork. On provider failure it logs the exception, sets
 * a status naming the VLAN and rethrows.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// DVSのVLAN設定解除処理を行うクラスです。
    /// </summary>
    [Accessible]
    public class DeleteVirtualSwitchVLAN : PartBase
    {
        /// <summary>パラメータキー：NetworkDeviceの名称</summary>
        public const string NETWORKDEVICE = "NetworkDevice";
        /// <summary>パラメータキー：DeviceVLANの名称</summary>
        public const string DEVICEVLAN = "DeviceVlan";
        /// <summary>パラメータキー：PrivateVLANの名称</summary>
        public const string PRIVATEVLAN = "PrivateVlan";
        /// <summary>パラメータ：NetworkDevice</summary>
        private NetworkDevice networkDevice = null;
        /// <summary>パラメータ：DeviceVLAN</summary>
        private DeviceVlan deviceVlan = null;
        /// <summary>パラメータ：PrivateVLAN</summary>
        private PrivateVlan privateVlan = null;

        /// <summary>
        /// <see cref="DeleteVirtualSwitchVLAN" />クラスのインスタンスを初期化します。
        /// </summary>
        public DeleteVirtualSwitchVLAN()
        {
            this.PartsDescription = Resource.DeleteDvsVLAN_PartsDescription;

            // パラメータ設定
            this.PartsParamsDescription.Add(NETWORKDEVICE, new ParamsDescription(Resource.DeleteDvsVLAN_Param_NetworkDevice));
            this.PartsParametersDescription.Add(DEVICEVLAN, new ParamsDescription(Resource.DeleteDvsVLAN_Param_DeviceVlan));
            this.PartsParametersDescription.Add(PRIVATEVLAN, new ParamsDescription(Resource.DeleteDvsVLAN_Param_PrivateVlan));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(NETWORKDEVICE, typeof(NetworkDevice)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(DEVICEVLAN, typeof(DeviceVlan)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(PRIVATEVLAN, typeof(PrivateVlan)));

            // The device is locked with UPDATE rather than DELETE; only its VLAN configuration
            // changes, the device itself is not removed.
            LockTarget.AddLockTargetKey(NETWORKDEVICE, LockAction.UPDATE, false);

            this.EventStart = 3104;
            this.EventEnd = 3105;
            this.EventCancel = 3106;
            this.EventError = 3107;
        }

        /// <summary>
        /// Partの処理。
        /// </summary>
        public override void Invoke()
        {
            //パラメータチェック
            ValidateParameter();

            //管理対象親(上位VCenter管理対象)を取得
            Manager rMgr = this.GetRootManager();
            // GetRootManager returns null for every other device type, so a null result only
            // counts as a failure when the device is a DistributedVirtualSwitch.
            if (rMgr == null && networkDevice.Type == NetworkDeviceType.DistributedVirtualSwitch)
            {
                //取得できない場合は処理失敗
                ThrowFailOperationException(Resource.ControlVirtualSwitchVLAN_CannotGetRootManager);
            }
            Machine vsrsMchine = this.GetVMSMachine();
            // Likewise GetVMSMachine returns null for non-VplusVSwitch devices; for a device of
            // neither type, both rMgr and vsrsMchine stay null and are passed on as null.
            if (vsrsMchine == null && networkDevice.Type == NetworkDeviceType.VplusVSwitch)
            {
                //取得できない場合は処理失敗
                ThrowFailOperationException(Resource.ControlVirtualSwitchVLAN_CannotGetVMServer);
            }

            //VLAN削除要求の作成
            List<NetworkProfile> profiles = this.DeleteRequest();
            // The fourth argument is null; the removal is expressed only through the profiles
            // list.
            Operation = OperationFactory.ConfigureNetwork(rMgr, vsrsMchine, networkDevice, null, profiles);
            //プロバイダートライ
            if (Operation == null)
            {
                ThrowNotSupportedException(Resource.DeleteVLAN_NotSupport);
            }
            try
            {
                ProviderOperation op = new ProviderOperation(this);
                op.InvokeOperation(Operation);
            }
            catch (Exception ex)
            {
                Logger(DLevel.TRACE, ex.GetType().Name);
                Logger(DLevel.TRACE, ex.Message);
                // Validation guarantees exactly one VLAN is set, so the name comes from
                // privateVlan when present and otherwise from deviceVlan.
                StatusDescription = string.Format(Resource.DeleteDvsVLAN_Fail, (this.privateVlan != null) ? this.privateVlan.Name : this.deviceVlan.Name);
                // throw; rethrows the original exception after the status is set, keeping its
                // stack trace.
                throw;
            }
        }

        /// <summary>
        /// パラメータの検証を行います。
        /// </summary>
        /// <exception cref="ArgumentException">引数の値が不正</exception>
        private void ValidateParameter()
        {
            //NetWorkDevice
            this.networkDevice = (this.PartsParams[NETWORKDEVICE]) as NetworkDevice;
            if (this.networkDevice == null)
            {
                ThrowArgumentException(Resource.Part_NetworkDeviceInfo);
            }
            //DeviceVlanまたはPrivateVlan
            this.deviceVlan = (this.PartsParams[DEVICEVLAN]) as DeviceVlan;
            this.privateVlan = (this.PartsParams[PRIVATEVLAN]) as PrivateVlan;
            // Rejects both-null and both-set: a DeviceVlan with no PrivateVlan passes, while
            // supplying both fails.
            if (
                ((this.deviceVlan == null) && (this.privateVlan == null))
                || ((this.deviceVlan != null) && (this.privateVlan != null))
                )
            {
                //DeviceVlan/PrivateVlanのうち片方のみを設定する必要がある
                ThrowArgumentException(Resource.Part_DeviceVlanInfo);
            }

            if (privateVlan != null)
            {
                // Reload refreshes the field in place so the Remove request and the failure status
                // use current data; false means the VLAN no longer exists.
                if (!Reload<PrivateVlan>(ref this.privateVlan))
                {
                    // 事前に取得してる情報がなくなってる場合は処理失敗
                    ThrowFailStatusException(Resource.DataRead_InformationNotFound, PRIVATEVLAN);
                }
            }
            else
            {
                if (!Reload<DeviceVlan>(ref this.deviceVlan))
                {
                    // 事前に取得してる情報がなくなってる場合は処理失敗
                    ThrowFailStatusException(Resource.DataRead_InformationNotFound, DEVICEVLAN);
                }
            }
        }

        /// <summary>
        /// VLAN削除リクエストのリストを作成する。
        /// </summary>
        private List<NetworkProfile> DeleteRequest()
        {
            // Given the validation, the list holds exactly one profile, though both checks run
            // independently.
            List<NetworkProfile> list = new List<NetworkProfile>();
            if (deviceVlan != null) { list.Add(DeleteVlanRequest(deviceVlan)); }
            if (privateVlan != null) { list.Add(DeleteVlanRequest(privateVlan)); }
            return list;
        }
        /// <summary>
        /// DeviceVlan削除要求モデルを作成する
        /// </summary>
        /// <param name="deviceVlan">削除DeviceVlanモデル</param>
        private NetworkProfile DeleteVlanRequest(DeviceVlan deviceVlan)
        {
            return new NetworkProfile()
            {
                TargetGuid = deviceVlan.Identifier,
                Type = NetworkType.DeviceVlan,
                Request = ProfileRequest.Remove
            };
        }
        /// <summary>
        /// PrivateVlan削除要求モデルを作成する
        /// </summary>
        /// <param name="privateVlan">削除PrivateVlanモデル</param>
        private NetworkProfile DeleteVlanRequest(PrivateVlan privateVlan)
        {
            // Differs from the DeviceVlan request only in its type and the extra Private
            // ProfileVlanType.
            return new NetworkProfile()
            {
                TargetGuid = privateVlan.Identifier,
                Type = NetworkType.PrivateVlan,
                Request = ProfileRequest.Remove,
                ProfileVlanType = ProfileVlanType.Private
            };
        }

        /// <summary>
        /// 上位VCenter取得（下位Vspere以下で必要）
        /// </summary>
        /// <returns>上位VCenter管理対象モデル。上位VCenter管理対象の取得に失敗した場合はnull。</returns>
        private Manager GetRootManager()
        {
            // Only distributed virtual switches need a parent manager; other types get null
            // without any log line.
            if (this.networkDevice.Type != NetworkDeviceType.DistributedVirtualSwitch)
            {
                return null;
            }
            PhysicalGroup pGroup = null;
            Manager rManager = null;
            // The transaction is only read from and is disposed by using without a commit.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                //NetworkDeviceがぶら下がる物理グループを取得
                foreach (PhysicalGroup pg in trans.GetDao<ConfigurationManagement.Dao.PhysicalGroup>().Enumerate(this.networkDevice))
                {
                    // The first Region-type physical group enumerated for the device is used; any
                    // later ones are ignored.
                    if (pg.Type == PhysicalGroupType.Region)
                    {
                        pGroup = pg;
                        break;
                    }
                }
                if (pGroup == null)
                {
                    Logger(DLevel.ERROR, "DataCenter was not found.");
                    // rManager is still null here, so a missing region yields null after the error
                    // log.
                    return rManager;
                }
                foreach (Manager mgr in trans.GetDao<ConfigurationManagement.Dao.Manager>().Enumerate(pGroup))
                {
                    // The first manager in the region whose type is one of these six is taken as
                    // the parent.
                    if (mgr.Type == ManagerType.VSphere
                        || mgr.Type == ManagerType.WindowsServerSystemCenter
                        || mgr.Type == ManagerType.VSphereLinkedMode
                        || mgr.Type == ManagerType.WindowsServerSystemCenter2012
                        || mgr.Type == ManagerType.VSphere6
                        || mgr.Type == ManagerType.VSphere6LinkedMode)
                    {
                        rManager = mgr;
                        break;
                    }
                }
                if (rManager == null)
                {
                    Logger(DLevel.ERROR, "RootManager was not found.");
                }
            }
            return rManager;
        }

        /// <summary>
        /// VMS管理対象が搭載されているマシン取得（VplusVSwitch以下のネットワークデバイスで必要）
        /// </summary>
        /// <returns>VMS管理対象が搭載されているマシンモデル。取得できない場合はnull。</returns>
        private Machine GetVMSMachine()
        {
            if (this.networkDevice.Type != NetworkDeviceType.VplusVSwitch)
            {
                return null;
            }
            // Managers are enumerated for the network device itself, and only the first one's
            // installed machine is read.
            ManagerCollection mgrs = DataAccess.Manager.Enumerate(networkDevice);
            if (mgrs.Count == 0)
            {
                Logger(DLevel.ERROR, "VMSManager was not found.");
                return null;
            }
            return DataAccess.Machine.Read(mgrs[0].InstalledMachineId);
        }
    }
}
