/*
 * Creates one VLAN on a network device by building a network-profile request and running it
 * through a provider operation. Invoke first calls ValidateParameter, which fills the three fields
 * from PartsParams and checks them; every later method reads those fields, so that call must come
 * first. GetRootManager and GetVMSMachine each look up context for only one device type (root
 * switch or VM switch) and return null otherwise. CreateRequest turns the single supplied VLAN
 * into a NetworkProfile. The result goes to Provider.OperationFactory.ConfigureNetwork, and the
 * operation it returns is run through a ProviderOperation wrapper.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 仮想スイッチVLANの作成操作を定義するクラスです。
    /// </summary>
    [Accessible]
    public class CreateVirtualSwitchVLAN : PartBase
    {
        #region フィールド
        // ネットワークデバイス
        public const string NETWORKDEVICE = "NetworkDevice";

        //デバイスVLAN
        public const string DEVICEVLAN = "DeviceVlan";

        //プライベートVLAN
        public const string PRIVATEVLAN = "PrivateVlan";

        //ネットワークデバイス
        private NetworkDevice networkDevice;

        //デバイスVLAN
        private DeviceVlan deviceVlan;

        //プライベートVLAN
        private PrivateVlan privateVlan;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// CreateVirtualSwitchVLANクラスのコンストラクタです。
        /// </summary>
        public CreateVirtualSwitchVLAN()
        {
            #region 動的に操作名を設定
            // 操作名を指定
            this.PartsDescription = Resource.CreateDvsVLAN_PartsDescription;
            #endregion

            #region リクエストの追加
            // リクエスト定義の追加
            PartsParamsDescription.Add(NETWORKDEVICE, new ParamsDescription(Resource.CreateDvsVLAN_Param_NetworkDevice));
            PartsParametersDescription.Add(DEVICEVLAN, new ParamsDescription(Resource.CreateDvsVLAN_Param_DeviceVlan));
            PartsParametersDescription.Add(PRIVATEVLAN, new ParamsDescription(Resource.CreateDvsVLAN_Param_PrivateVlan));

            //オペレーションパラメータのチェック用リスト
            ParamKeyList.Add(new KeyValuePair<string, Type>(NETWORKDEVICE, typeof(NetworkDevice)));
            // Each key is paired with the type its value is expected to have. The VLAN keys are
            // listed even though a caller supplies only one of them; ValidateParameter enforces
            // that.
            ParamKeyList.Add(new KeyValuePair<string, Type>(DEVICEVLAN, typeof(DeviceVlan)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(PRIVATEVLAN, typeof(PrivateVlan)));
            #endregion

            #region サブコンポーネントのロック定義
            // Only the network device is registered as a lock target, with the Update action. The
            // VLAN objects are not locked.
            LockTarget.AddLockTargetKey(
                NETWORKDEVICE,
                ASLockManager.LockAction.Update,
                false
            );
            #endregion

            #region アクティビティに通知するイベント番号
            // 開始
            this.EventStart = 3068;

            // 正常終了
            this.EventEnd = 3069;

            // キャンセル
            this.EventCancel = 3070;

            // 異常終了
            this.EventError = 3071;

            #endregion
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 操作処理を実行します。
        /// </summary>
        public override void Invoke()
        {
            #region 引数の取得
            //引数の取得
            this.ValidateParameter();
            #endregion

            #region 操作取得
            //ルートマネージャの取得
            Manager rootManager = GetRootManager();
            // GetRootManager returns null for every device type except RootSwitch, so a null
            // result is only an error when the device is a root switch. For other types the null
            // is passed on to ConfigureNetwork.
            if (rootManager == null && networkDevice.Type == NetworkDeviceType.RootSwitch)
            {
                this.ThrowFailOperationException(Resource.ControlVirtualSwitchVLAN_CannotGetRootManager);
            }

            //vMSマシンの取得
            Machine vmsMachine = GetVMSMachine();
            // Same pattern for VM switches. After both checks, at most one of rootManager and
            // vmsMachine can be non-null, because each lookup runs for a different device type.
            // For other device types both are null, and OperationFactory decides whether it can
            // still build an operation.
            if (vmsMachine == null && networkDevice.Type == NetworkDeviceType.VMSwitch)
            {
                this.ThrowFailOperationException(Resource.ControlVirtualSwitchVLAN_CannotGetVMServer);
            }

            //リクエストの作成
            List<NetworkProfile> profileRequest = this.CreateRequest();

            //操作インスタンスの取得
            this.Operation = Provider.OperationFactory.ConfigureNetwork(rootManager, vmsMachine, networkDevice, null, profileRequest);

            //操作取得が失敗した場合
            if (this.Operation == null)
            {
                //例外
                this.ThrowNotSupportedException(Resource.CreateVLAN_NotSupport);
            }

            #endregion

            #region 操作呼出

            //プロバイダの呼出
            try
            {
                //操作のラップオブジェクト
                ProviderOperation providerOperation = new ProviderOperation(this);

                //操作の呼び出し
                providerOperation.InvokeOperation(this.Operation);
            }
            catch (Exception ex)
            {
                //ログ出力
                Logger(DLevel.ERROR, ex.GetType().Name);
                // The exception type and message are logged as two separate ERROR entries. The
                // status text then names the VLAN that was supplied. ValidateParameter guarantees
                // exactly one of the two VLANs is set, so deviceVlan is only read when privateVlan
                // is null. The bare throw rethrows the same exception object to the caller.
                Logger(DLevel.ERROR, ex.Message);

                //ステータスの生成
                this.StatusDescription = String.Format(Resource.CreateDvsVLAN_Fail, privateVlan == null ? deviceVlan.Name : privateVlan.Name);

                //上位に例外をスルー
                throw;
            }
            #endregion
        }

        /// <summary>
        /// パラメーターチェック処理を実行します。
        /// </summary>
        private void ValidateParameter()
        {
            //ネットワークデバイスのチェック
            networkDevice = PartsParams[NETWORKDEVICE] as NetworkDevice;
            // The "as" cast yields null both for a missing value and for a value of another type,
            // so both cases are rejected here.
            if (networkDevice == null)
            {
                this.ThrowArgumentException(Resource.Part_NetworkDeviceInfo);
            }

            //VLANのチェック
            deviceVlan = PartsParams[DEVICEVLAN] as DeviceVlan;
            privateVlan = PartsParams[PRIVATEVLAN] as PrivateVlan;
            // Exactly one of the two VLAN kinds must be given. Two nulls are rejected, and so are
            // two non-null values. For example, a DeviceVlan alone passes, while a DeviceVlan plus
            // a PrivateVlan fails.
            if ((deviceVlan == null && privateVlan == null)||(deviceVlan != null && privateVlan != null))
            {
                this.ThrowArgumentException(Resource.Part_DeviceVlanInfo);
            }

            //バリデーション
            if(privateVlan != null){
                //セカンダリーIDとプライマリーIDが同じ場合、タイプはPromiscusであるべき
                if (privateVlan.PrimaryId == privateVlan.SecondaryId)
                {
                    // When the ids match, the type must be Promiscuous. For example, PrimaryId 100
                    // with SecondaryId 100 is only accepted as Promiscuous.
                    if(privateVlan.PrivateType != PrivateVlanType.Promiscuous){
                        this.ThrowFailOperationException(Resource.PrivateVlanTypeError);
                    }
                }
                else
                {
                    // When the ids differ, Promiscuous is rejected. For example, PrimaryId 100
                    // with SecondaryId 101 must be another private type such as Community or
                    // Isolated.
                    if (privateVlan.PrivateType == PrivateVlanType.Promiscuous)
                    {
                        this.ThrowFailOperationException(Resource.PrivateVlanTypeErrorPromiscuous);
                    }
                }
                
            }
        }

        /// <summary>
        /// リクエストの作成
        /// </summary>
        private List<NetworkProfile> CreateRequest()
        {
            // Validation leaves exactly one VLAN field set, so this list ends up with exactly one
            // profile. Both checks below are still written independently of each other.
            List<NetworkProfile> requests = new List<NetworkProfile>(); ;

            //デバイスVLANとプライベートVLANを作成
            if (deviceVlan != null)
            {
                requests.Add(CreateVlanRequest(deviceVlan));
            }
            if (privateVlan != null)
            {
                requests.Add(CreateVlanRequest(privateVlan));
            }

            return requests;

        }

        /// <summary>
        /// デバイスVLANのリクエストを作成
        /// </summary>
        private NetworkProfile CreateVlanRequest(DeviceVlan deviceVlan)
        {
            //リクエストの作成
            NetworkProfile request = new NetworkProfile();
            // Every device-VLAN profile is an Add request attached to the target device by its
            // name.
            request.Name = deviceVlan.Name;
            request.Type = ZenvoNor.NetworkType.DeviceVlan;
            request.Request = ProfileRequest.Add;
            request.ConnectedDevice = networkDevice.Name;
            // The VLAN type decides which VLAN fields are filled. VMS sends a single VlanId.
            // VMSTrunk sends a range, with VlanId as its start and SecondaryId as ExtendVlanId.
            // ManagerService sends no ids. Any other type leaves ProfileVlanType and the ids at
            // NetworkProfile's defaults.
            switch (deviceVlan.Type)
            {
                case VlanType.VMS:
                    request.ProfileVlanType = ProfileVlanType.VlanNo;
                    request.VlanId = deviceVlan.VlanId;
                    break;
                case VlanType.VMSTrunk:
                    request.ProfileVlanType = ProfileVlanType.VlanTrunk;
                    request.VlanId = deviceVlan.VlanId;
                    request.ExtendVlanId = deviceVlan.SecondaryId;
                    break;
                case VlanType.ManagerService:
                    request.ProfileVlanType = ProfileVlanType.None;
                    break;
            }

            return request;
        }

        /// <summary>
        /// プライベートVLANのリクエストを作成
        /// </summary>
        private NetworkProfile CreateVlanRequest(PrivateVlan privateVlan)
        {
            //リクエストの作成
            NetworkProfile request = new NetworkProfile();
            // Private-VLAN profiles use the same Add request and connected-device fields as device
            // VLANs, but carry the PrivateVlan network type.
            request.Name = privateVlan.Name;
            request.Type = ZenvoNor.NetworkType.PrivateVlan;
            request.Request = ProfileRequest.Add;
            request.ConnectedDevice = networkDevice.Name;

            //共通のタグ
            request.ProfileVlanType = ProfileVlanType.VlanTrunk;
            //プロミスキャスのタグ
            if (privateVlan.PrivateType == PrivateVlanType.Promiscuous)
            {
                // ProfileVlanType is combined with |= as a set of flags. The private type adds one
                // flag on top of VlanTrunk. For example, Community becomes VlanTrunk |
                // PVlanCommunity. The three types are mutually exclusive, so at most one flag is
                // added; any other PrivateType leaves plain VlanTrunk.
                request.ProfileVlanType |= ProfileVlanType.PVlanPromiscuous;
            }
            //コミュニティのタグ
            if (privateVlan.PrivateType == PrivateVlanType.Community)
            {
                request.ProfileVlanType |= ProfileVlanType.PVlanCommunity;
            }
            //アイソレートのタグ
            if (privateVlan.PrivateType == PrivateVlanType.Isolated)
            {
                request.ProfileVlanType |= ProfileVlanType.PVlanIsolated;
            }

            // The primary id becomes VlanId and the secondary id becomes ExtendVlanId. For a
            // promiscuous VLAN, validation has already made these two values equal.
            request.VlanId = privateVlan.PrimaryId;
            request.ExtendVlanId = privateVlan.SecondaryId;

            return request;
        }

        /// <summary>
        /// 対象のマネージャを取得する
        /// </summary>
        private ZenvoNor.Model.Manager GetRootManager()
        {

            //対象のマネージャを取得
            if (networkDevice.Type == NetworkDeviceType.RootSwitch)
            {
                // CMDB接続トランザクション
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // The CMDB transaction is opened only for root switches. The using block
                    // disposes it on every return path below.
                    PhysicalGroup physicalGroup = null;

                    //物理グループを取得
                    foreach (PhysicalGroup group in transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>().Enumerate(networkDevice))
                    {
                        // Only the first group of type DataCenter that contains the device is
                        // used. Any later data-center groups are ignored.
                        if (group.Type == PhysicalGroupType.DataCenter)
                        {
                            physicalGroup = group;
                            break;
                        }
                    }

                    //データセンターが見つからない場合
                    if (physicalGroup == null)
                    {
                        //トレースログ
                        Logger(DLevel.Trace, "DataCenter was not found.");

                        //検索失敗
                        return null;
                    }

                    // The first manager in the data center with one of the six accepted types is
                    // returned. If several match, the enumeration order decides which one wins.
                    foreach (Manager item in transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>().Enumerate(physicalGroup))
                    {
                        //上位ルータ、RHEVマネージャ、ハイパーバイザ、ZoneController、DPM、SC-Express
                        if (item.Type == ManagerType.VMRouter || item.Type == ManagerType.RHEVM || item.Type == ManagerType.Hypervisor || item.Type == ManagerType.ZoneController || item.Type == ManagerType.DPM || item.Type == ManagerType.SCExpress)
                        {
                            //対象のマネージャを返却
                            return item;
                        }
                    }

                    //トレースログ
                    Logger(DLevel.Trace, "RootManager was not found.");

                    //見つからなかった場合
                    return null;

                }
            }
            else
            {
                // Non-root-switch devices get null here without any lookup. Invoke treats that
                // null as normal for such devices.
                return null;
            }


        }

        /// <summary>
        /// VMSが存在するマシンを取得
        /// </summary>
        private Machine GetVMSMachine()
        {
            //対象のマシンを取得
            if (networkDevice.Type == NetworkDeviceType.VMSwitch)
            {
                // The managers are looked up from the VM switch device itself, not through a
                // physical group.
                ManagerCollection vmsManagers = ZenvoNor.DataAccess.Manager.Enumerate(networkDevice);
                // An empty collection means no VMS manager is known. The null result lets Invoke
                // raise the VM-server error.
                if (vmsManagers.Count == 0)
                {
                    //トレースログ
                    Logger(DLevel.Trace, "VMSManager was not found.");

                    //見つからなかった場合
                    return null;
                }

                // If several managers are found, only the first is used. The machine is read by
                // that manager's InstalledMachineId.
                return ZenvoNor.DataAccess.Machine.Read(vmsManagers[0].InstalledMachineId);
            }
            else
            {
                return null;
            }
        }

        #endregion

    }
}
