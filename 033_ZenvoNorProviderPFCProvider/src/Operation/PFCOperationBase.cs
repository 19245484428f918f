/*
 * Runs a provider operation against a PFC controller's REST interface and gives derived operations
 * the building blocks for it. Worker validates the Manager and calls the derived MainOperation,
 * inside a process-wide lock when asked to. It then records the connection status in the CMDB and
 * turns failures into logged OperationException or ConnectionException. Each REST helper formats
 * an https URI from the Manager's address and port plus VTN and node names, sends it through one
 * per-instance adapter, and query helpers parse that adapter's latest response with XmlTextReader.
 * Other helpers reserve and release CMDB models, report progress and messages, and convert
 * template definitions into bridge, router, link and routing objects for the create helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider.PFCProvider.Adapter;
using ZenvoNor.Provider.PFCProvider.Reader;

namespace ZenvoNor.Provider.PFCProvider.Operation
{
    /// <summary>
    /// Derived classes implement MainOperation and call the protected helpers from it. The
    /// constructor's lockOperation decides whether Worker serializes that call with other locking
    /// operations.
    /// </summary>
    public abstract class PFCOperationBase : OperationBase
    {
        #region 定数
        /// <summary>
        /// Owner tag passed to CmdbUtility on both reserve and unreserve, so models reserved here
        /// are released under the same value.
        /// </summary>
        protected const string OWNER = "PFCProvider";

        /// <summary>
        /// In every URI format {0} receives Manager.IpAddress and {1} Manager.PortNo. The calling
        /// helper fills the remaining placeholders in order, mostly with VTN, node and interface
        /// names, which string.Format inserts as they are, with no URL escaping.
        /// </summary>
        private const string URI_POST_VTN_FORMAT = "https://{0}:{1}/vtns";
        private const string URI_DEL_VTN_FORMAT = "https://{0}:{1}/vtns/{2}";
        private const string URI_POST_VBR_FORMAT = "https://{0}:{1}/vtns/{2}/vbridges";
        private const string URI_DEL_VBR_FORMAT = "https://{0}:{1}/vtns/{2}/vbridges/{3}";
        private const string URI_POST_VLAN_FORMAT = "https://{0}:{1}/vtns/{2}/vbridges/{3}/vlanmaps";
        /// <summary>
        /// Used by RemoveVlanFromBridge: {4} takes the VLAN's Description and {5} its VlanId.
        /// Description "map1" with VlanId 10 on vtn1 and vbr1 ends the URI in
        /// /vtns/vtn1/vbridges/vbr1/vlanmaps/map1?vlan_id=10.
        /// </summary>
        private const string URI_DEL_VLAN_FORMAT = "https://{0}:{1}/vtns/{2}/vbridges/{3}/vlanmaps/{4}?vlan_id={5}";
        private const string URI_POST_VRT_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters";
        private const string URI_DEL_VRT_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}";
        private const string URI_POST_VBRIF_FORMAT = "https://{0}:{1}/vtns/{2}/vbridges/{3}/interfaces";
        private const string URI_POST_VRTIF_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}/interfaces";
        private const string URI_PUT_VRTIP_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}/interfaces/{4}/ipaddress";
        private const string URI_PUT_VRTMAC_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}/interfaces/{4}/macaddress";
        /// <summary>
        /// {4} is the router interface name and {5} the port's MacAddress, as
        /// RemoveInterfaceMacAddress supplies them.
        /// </summary>
        private const string URI_DEL_VRTMAC_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}/interfaces/{4}/macaddress?macaddr={5}";
        private const string URI_POST_VRTRT_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}/static_iproutes";
        private const string URI_DEL_VRTRT_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}/static_iproutes/{4}?ipaddr={5}&netmask={6}&nexthopaddr={7}";
        private const string URI_POST_VLINK_FORMAT = "https://{0}:{1}/vtns/{2}/vlinks";
        private const string URI_DEL_VLINK_FORMAT = "https://{0}:{1}/vtns/{2}/vlinks/{3}";
        /// <summary>
        /// Target of Commit, which PUTs here with an empty body; this passes ValidateRequest
        /// because it only demands a body for POST.
        /// </summary>
        private const string URI_PUT_CONFIGFILE = "https://{0}:{1}/pfc/startup_configuration";
        private const string URI_GET_VERSION_FORMAT = "https://{0}:{1}/pfc_webapi_version";
        /// <summary>
        /// Same path as URI_POST_VTN_FORMAT; the two differ only in the HTTP method that Send is
        /// given.
        /// </summary>
        private const string URI_GET_VTN_FORMAT = "https://{0}:{1}/vtns";
        private const string URI_GET_VBR_FORMAT = "https://{0}:{1}/vtns/{2}/vbridges";
        private const string URI_GET_VBR_IP_FORMAT = "https://{0}:{1}/vtns/{2}/vbridges/{3}/ipaddress";
        private const string URI_GET_VBR_VLAN_FORMAT = "https://{0}:{1}/vtns/{2}/vbridges/{3}/vlanmaps";
        private const string URI_GET_VRT_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters";
        private const string URI_GET_VRT_IP_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}/interfaces/{4}/ipaddress";
        private const string URI_GET_VRT_MAC_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}/interfaces/{4}/macaddress";
        /// <summary>
        /// GetRouterIpRouting reads this with isStatic false and URI_GET_VRT_SRT_FORMAT below with
        /// isStatic true.
        /// </summary>
        private const string URI_GET_VRT_RT_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}/iproutes";
        private const string URI_GET_VRT_SRT_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}/static_iproutes";
        private const string URI_GET_VEX_FORMAT = "https://{0}:{1}/vtns/{2}/vexternals";
        /// <summary>
        /// Queried by GetExternalVlan; its response becomes the single DeviceVlan that
        /// GetVirtualExternalInfo maps to each interface of a virtual external.
        /// </summary>
        private const string URI_GET_VEX_VLAN_FORMAT = "https://{0}:{1}/vtns/{2}/vexternals/{3}/ofsmap";
        private const string URI_GET_VBR_IF_FORMAT = "https://{0}:{1}/vtns/{2}/vbridges/{3}/interfaces";
        private const string URI_GET_VRT_IF_FORMAT = "https://{0}:{1}/vtns/{2}/vrouters/{3}/interfaces";
        private const string URI_GET_VEX_IF_FORMAT = "https://{0}:{1}/vtns/{2}/vexternals/{3}/interfaces";
        private const string URI_GET_VLINK_FORMAT = "https://{0}:{1}/vtns/{2}/vlinks";
        private const string URI_GET_VLINK_NODE_FORMAT = "https://{0}:{1}/vtns/{2}/vlinks/{3}";
        #endregion // 定数

        #region 排他用変数
        // 操作の排他に使用するオブジェクト
        private static object operationLockObject = new object();
        #endregion // 排他用変数

        /// <summary>
        /// Started by LoggingStart and stopped by LoggingEnd, both virtual. LoggingEnd runs only
        /// after MainOperation succeeds, so when an operation fails the stopwatch is not stopped.
        /// </summary>
        protected Stopwatch stopwatch;
        protected string ProductName = "ProgrammableFlow Controller";
        protected string ProductVersion = "1.0";

        #region フィールド(メンバ変数)
        /// <summary>
        /// One adapter per operation instance. Every Send goes through it and GetResponse reads its
        /// ResponseMessage, so a query helper reads the response right after its own Send and
        /// before any other request.
        /// </summary>
        private PFCAdapter adapter;
        /// <summary>
        /// Copied from the constructor's lockOperation; when true, Worker runs MainOperation under
        /// the static lock object that every instance shares.
        /// </summary>
        private bool isLockOperation;
        /// <summary>
        /// Inserted into the ErrorOperation messages that Worker builds when MainOperation fails.
        /// </summary>
        private string operationName;
        #endregion // フィールド(メンバ変数)

        #region コンストラクタ
        /// <summary>
        /// Always passes false as the base constructor's second argument, whatever lockOperation
        /// is.
        /// </summary>
        public PFCOperationBase(Manager manager, bool lockOperation, string operationName) : base(manager, false)
        {
            adapter = new PFCAdapter();
            stopwatch = new Stopwatch();
            isLockOperation = lockOperation;
            this.operationName = operationName;
        }
        #endregion // コンストラクタ

        #region OperationBase member
        /// <summary>
        /// Fixed sequence: start timing, validate, report 25 percent, run MainOperation, mark the
        /// connection Normal, stop timing, report 100 percent. ValidateParameter runs before the
        /// try, so its ArgumentException reaches the caller unwrapped and the connection status is
        /// left alone. Every catch branch ends in a Throw helper that always throws, so the last
        /// two steps run only on success.
        /// </summary>
        protected override void Worker()
        {
            LoggingStart();

            // 1. 引数のチェック
            ValidateParameter();
            SetProgressPercentage(ProviderUtility.GetMethodName(), 25);
            try
            {
                if (isLockOperation)
                {
                    // The lock object is static, so operations built with lockOperation true run
                    // MainOperation one at a time across all instances in the process. Operations
                    // built with false never wait on it and can run alongside them.
                    lock (operationLockObject)
                    {
                        // 2. メインの処理
                        MainOperation();
                    }
                }
                else
                {
                    // 2. メインの処理
                    MainOperation();
                }
                // Reached only if MainOperation returned normally. ChangeConnectionStatus does
                // nothing when the in-memory Manager already shows Normal, so repeated successes
                // cause no database write.
                ChangeConnectionStatus(ConnectionStatus.Normal);
            }
            catch (WebApiException wae)
            {
                // An error reported by the controller becomes an OperationException whose text
                // XmlTextReader.ReadWebApiErrorMessage derives from the error code. The
                // WebApiException itself is not attached as the inner exception.
                ThrowOperationException(ProviderUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorOperation, this.operationName, XmlTextReader.ReadWebApiErrorMessage(wae.ErrorCode)));
            }
            catch (ConnectionException ce)
            {
                // The status is set to ClamorInvalid before the exception is raised, so the stored
                // Manager records the failed connection even though the operation aborts. The
                // message names Manager.HostName.
                ChangeConnectionStatus(ConnectionStatus.ClamorInvalid);
                ThrowConnectionException(ProviderUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorConnectionSubsystem, Manager.HostName), ce);
            }
            catch (Exception ex)
            {
                // An exception not matched above, such as a FormatException from CreateRequestData
                // or an ArgumentException from ValidateRequest, is wrapped in a new
                // OperationException. The original is kept as the inner exception and its Message
                // goes into the text.
                ThrowOperationException(ProviderUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorOperation, this.operationName, ex.Message), ex);
            }

            LoggingEnd();
            SetProgressPercentage(ProviderUtility.GetMethodName(), 100);
        }
        #endregion // OperationBase member

        #region 処理本体
        /// <summary>
        /// 即時処理を実施
        /// </summary>
        /// <throws cref="ArgumentNullException">
        ///     ・指定された引数がnullです。
        /// </throws>
        /// <throws cref="ArgumentException">
        ///     ・指定された文字列が空文字である。
        ///     ・指定されたネットワーク機器の種類が未定義あるいは管轄外のものである。
        /// </throws>
        /// <throws cref="FormatException">
        ///     ・指定されたIPアドレスが不正な形式です。
        /// </throws> 
        /// <throws cref="ArgumentOutOfRangeException">
        ///     ・指定された値が有効な範囲の値ではない。
        /// </throws>
        /// <throws cref="InvalidArgumentException"> 
        ///     ・指定された引数の値が不正です。（引数の値の組み合わせで不正な場合など）
        /// </throws>
        /// <throws cref="InsufficientLicenseException">
        ///     ・機器ライセンスが不足しています。
        /// </throws>
        /// <throws cref="OperationException"> 
        ///      ・エラー発生
        /// </throws>
        /// <throws cref="ConnectionException">
        ///     ・サブシステムへの接続エラー
        /// </throws>
        protected abstract void MainOperation();
        #endregion // 処理本体

        #region ログ関連
        /// <summary>
        /// Virtual hooks around Worker; an override that still wants timing has to keep the Start
        /// and Stop calls on stopwatch.
        /// </summary>
        protected virtual void LoggingStart()
        {
            stopwatch.Start();
        }

        protected virtual void LoggingEnd()
        {
            stopwatch.Stop();
        }
        #endregion // ログ関連

        #region 入力チェック
        /// <summary>
        /// メソッドの引数のチェックを実施する
        /// </summary>
        protected virtual void ValidateParameter()
        {
            // Every REST helper reads Manager for credentials, address and port, so a null Manager
            // is rejected here. ThrowArgumentException logs it, notifies at ERROR level and throws
            // ArgumentException.
            if (Manager == null)
                ThrowArgumentException(ProviderUtility.GetMethodName(),
                    string.Format(Resources.ErrorArgumentException, "Manager"));
        }
        #endregion

        #region REST API 共通処理
        /// <summary>
        /// Common path for every REST call: build the request from the manager's credentials,
        /// method, URI and body, check it, then hand it to the adapter. Any exception from these
        /// steps propagates to the caller and, inside MainOperation, to Worker's catch blocks.
        /// </summary>
        private void Send(Manager manager, MethodType type, string uri, string body)
        {
            RequestData requestdata = CreateRequestData(manager, type, uri, body);
            ValidateRequest(requestdata);
            adapter.SendRestRequest(requestdata);
        }

        /// <summary>
        /// Returns whatever the adapter currently holds as ResponseMessage, which is meaningful
        /// only directly after a Send.
        /// </summary>
        private string GetResponse()
        {
            return adapter.ResponseMessage;
        }

        /// <summary>
        /// Only an absolute URI is accepted; if Uri.TryCreate fails, the string goes into a
        /// FormatException that Worker later wraps in an OperationException. The manager's UserId
        /// and Password go with every request, and the body is stored unchanged, an empty string
        /// included.
        /// </summary>
        private RequestData CreateRequestData(Manager manager, MethodType type, string uri, string body)
        {
            Uri SendUri;
            if (!Uri.TryCreate(uri, UriKind.Absolute, out SendUri))
            {
                throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorIllegalUri, uri));
            }
            return new RequestData(manager.UserId, manager.Password, type, SendUri)
            {
                BodyMessage = body
            };
        }

        /// <summary>
        /// Rejects a request with no URI, and a POST with a null or empty body. GET, PUT and DELETE
        /// may carry an empty body, as every query, delete and Commit helper here does.
        /// </summary>
        private void ValidateRequest(RequestData request)
        {
            // リクエストの設定チェック
            if (request.SendUri == null ||
                string.IsNullOrEmpty(request.SendUri.ToString()))
            {
                throw new ArgumentException(string.Format(
                    Resources.ErrorArgumentException, Resources.SendURI));
            }

            if (request.MethodType == MethodType.POST)
            {
                if (string.IsNullOrEmpty(request.BodyMessage))
                {
                    throw new ArgumentException(string.Format(
                        Resources.ErrorArgumentException, Resources.RequestBody));
                }
            }
        }
        #endregion // REST API 共通処理

        #region VTN作成
        /// <summary>
        /// POSTs the XML that XmlTextCreater builds from the VTN to the collection path. Later
        /// helpers address the VTN only through vtn.Name in their paths.
        /// </summary>
        protected void CreateVTN(VirtualTenantNetwork vtn)
        {
            Send(this.Manager, MethodType.POST, string.Format(URI_POST_VTN_FORMAT, Manager.IpAddress, Manager.PortNo),
                XmlTextCreater.ConvertToCreateVtn(vtn).ToString());
        }
        #endregion // VTN作成

        #region VTN削除
        /// <summary>
        /// DELETE by name with an empty body, which ValidateRequest allows for methods other than
        /// POST.
        /// </summary>
        protected void RemoveVTN(VirtualTenantNetwork vtn)
        {
            Send(this.Manager, MethodType.DELETE, string.Format(URI_DEL_VTN_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name), "");
        }
        #endregion // VTN削除

        #region 仮想ブリッジ作成
        /// <summary>
        /// The body is built from vbr alone, so the owning VTN is identified only through the path.
        /// </summary>
        protected void CreateBridge(VirtualTenantNetwork vtn, NetworkDevice vbr)
        {
            Send(this.Manager, MethodType.POST, string.Format(URI_POST_VBR_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name),
                XmlTextCreater.ConvertToCreateBridge(vbr).ToString());
        }
        #endregion // 仮想ブリッジ作成

        #region 仮想ブリッジ削除
        protected void RemoveBridge(VirtualTenantNetwork vtn, NetworkDevice vbr)
        {
            Send(this.Manager, MethodType.DELETE, string.Format(URI_DEL_VBR_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vbr.Name), "");
        }
        #endregion // 仮想ブリッジ削除

        #region VLAN Map作成
        /// <summary>
        /// The VLAN map body comes from vlan alone; the bridge and the VTN are identified through
        /// the path.
        /// </summary>
        protected void SetVlanToBridge(VirtualTenantNetwork vtn, NetworkDevice vbr, DeviceVlan vlan)
        {
            Send(this.Manager, MethodType.POST, string.Format(URI_POST_VLAN_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vbr.Name),
                XmlTextCreater.ConvertToCreateVlanMap(vlan).ToString());
        }
        #endregion // VLAN Map作成

        #region VLAN Map削除
        /// <summary>
        /// Uses vlan.Description as the map's path segment and vlan.VlanId as the vlan_id query
        /// value; URI_DEL_VLAN_FORMAT carries a worked path.
        /// </summary>
        protected void RemoveVlanFromBridge(VirtualTenantNetwork vtn, NetworkDevice vbr, DeviceVlan vlan)
        {
            Send(this.Manager, MethodType.DELETE, string.Format(URI_DEL_VLAN_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vbr.Name, vlan.Description, vlan.VlanId), string.Empty);
        }
        #endregion // VLAN Map削除

        #region インタフェース作成（仮想ブリッジ）
        /// <summary>
        /// Shares XmlTextCreater.ConvertToCreateInterface with CreateRouterInterface; only the
        /// collection path differs.
        /// </summary>
        protected void CreateBridgeInterface(VirtualTenantNetwork vtn, NetworkDevice vbr, DevicePort port)
        {
            Send(this.Manager, MethodType.POST, string.Format(URI_POST_VBRIF_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vbr.Name),
                XmlTextCreater.ConvertToCreateInterface(port).ToString());
        }
        #endregion // インタフェース作成（仮想ブリッジ）

        #region 仮想ルータ作成
        /// <summary>
        /// Same pattern as CreateBridge, posting to the vrouters collection of the VTN.
        /// </summary>
        protected void CreateRouter(VirtualTenantNetwork vtn, NetworkDevice vrt)
        {
            Send(this.Manager, MethodType.POST, string.Format(URI_POST_VRT_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name),
                XmlTextCreater.ConvertToCreateRouter(vrt).ToString());
        }
        #endregion // 仮想ルータ作成

        #region 仮想ルータ削除
        protected void RemoveRouter(VirtualTenantNetwork vtn, NetworkDevice vrt)
        {
            Send(this.Manager, MethodType.DELETE, string.Format(URI_DEL_VRT_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vrt.Name), "");
        }
        #endregion // 仮想ルータ削除

        #region インタフェース作成（仮想ルータ）
        protected void CreateRouterInterface(VirtualTenantNetwork vtn, NetworkDevice vrt, DevicePort port)
        {
            Send(this.Manager, MethodType.POST, string.Format(URI_POST_VRTIF_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vrt.Name),
                XmlTextCreater.ConvertToCreateInterface(port).ToString());
        }
        #endregion // インタフェース作成（仮想ルータ）

        #region インタフェースのIPアドレス設定
        /// <summary>
        /// PUT to the interface's ipaddress resource. The interface is addressed by port.Name, and
        /// the body holds the address data that XmlTextCreater takes from port.
        /// </summary>
        protected void SetInterfaceIpAddress(VirtualTenantNetwork vtn, NetworkDevice vrt, DevicePort port)
        {
            Send(this.Manager, MethodType.PUT,
                string.Format(URI_PUT_VRTIP_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vrt.Name, port.Name),
                XmlTextCreater.ConvertToSetIpAddress(port).ToString());
        }
        #endregion // インタフェースのIPアドレス設定

        #region インタフェースのMACアドレス設定
        /// <summary>
        /// Same form as SetInterfaceIpAddress, for the macaddress resource.
        /// </summary>
        protected void SetInterfaceMacAddress(VirtualTenantNetwork vtn, NetworkDevice vrt, DevicePort port)
        {
            Send(this.Manager, MethodType.PUT,
                string.Format(URI_PUT_VRTMAC_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vrt.Name, port.Name),
                XmlTextCreater.ConvertToSetMacAddress(port).ToString());
        }
        #endregion // インタフェースのMACアドレス設定

        #region インタフェースのMACアドレス削除
        /// <summary>
        /// Puts port.MacAddress into the macaddr query, so the port passed in has to carry the
        /// address to remove.
        /// </summary>
        protected void RemoveInterfaceMacAddress(VirtualTenantNetwork vtn, NetworkDevice vrt, DevicePort port)
        {
            Send(this.Manager, MethodType.DELETE,
                string.Format(URI_DEL_VRTMAC_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vrt.Name, port.Name, port.MacAddress),
                string.Empty);
        }
        #endregion // インタフェースのMACアドレス削除

        #region スタティックルーティング作成
        /// <summary>
        /// The body comes from routing alone; the router is addressed through vtn.Name and vrt.Name
        /// in the path.
        /// </summary>
        protected void CreateRouting(VirtualTenantNetwork vtn, NetworkDevice vrt, DeviceRouting routing)
        {
            Send(this.Manager, MethodType.POST, string.Format(URI_POST_VRTRT_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vrt.Name),
                XmlTextCreater.ConvertToCreateRouting(routing).ToString());
        }
        #endregion // スタティックルーティング作成

        #region スタティックルーティング削除
        /// <summary>
        /// The route is identified by its Description in the path and by destination, mask and next
        /// hop in the query, each IPAddress inserted as its ToString text. URI_DEL_VRTRT_FORMAT
        /// shows a worked example.
        /// </summary>
        protected void DeleteRouting(VirtualTenantNetwork vtn, NetworkDevice vrt, DeviceRouting routing)
        {
            Send(this.Manager, MethodType.DELETE, string.Format(URI_DEL_VRTRT_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vrt.Name,
                routing.Description, routing.DestinationAddress, routing.DestinationMask, routing.RoutingGateway), string.Empty);
        }
        #endregion // スタティックルーティング削除

        #region 仮想リンク作成
        /// <summary>
        /// Reads the link's name from the POST response and writes it back into the VirtualLink
        /// passed in, so RemoveVirtualLink can later address the same link by link.Name.
        /// </summary>
        protected void CreateVirtualLink(VirtualTenantNetwork vtn, VirtualLink link)
        {
            Send(this.Manager, MethodType.POST, string.Format(URI_POST_VLINK_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name),
                XmlTextCreater.ConvertToCreateVirtualLink(link).ToString());
            // 作成された仮想リンク名を格納する
            link.Name = XmlTextReader.ConvertToVirtualLinkName(GetResponse());
        }
        #endregion // 仮想リンク作成

        #region 仮想リンク削除
        /// <summary>
        /// Depends on link.Name, which for links made here is the name that CreateVirtualLink
        /// stored from the controller's reply.
        /// </summary>
        protected void RemoveVirtualLink(VirtualTenantNetwork vtn, VirtualLink link)
        {
            Send(this.Manager, MethodType.DELETE, string.Format(URI_DEL_VLINK_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, link.Name), string.Empty);
        }
        #endregion // 仮想リンク削除

        #region コンフィグレーション保存
        /// <summary>
        /// PUT with no body to the startup configuration resource. No other helper here calls it,
        /// so a derived operation has to call it itself after its changes when it wants them saved.
        /// </summary>
        protected void Commit()
        {
            Send(this.Manager, MethodType.PUT, string.Format(URI_PUT_CONFIGFILE, Manager.IpAddress, Manager.PortNo), string.Empty);
        }
        #endregion // コンフィグレーション保存

        #region PFC情報
        #region PFCバージョン取得
        /// <summary>
        /// Parses the reply of its own GET at once, before any other Send can be issued.
        /// </summary>
        protected string GetPfcVersion()
        {
            Send(this.Manager, MethodType.GET, string.Format(URI_GET_VERSION_FORMAT, Manager.IpAddress, Manager.PortNo), string.Empty);

            return XmlTextReader.ConvertToWebApiVersion(GetResponse());
        }
        #endregion // PFCバージョン取得

        #region VTN情報取得
        /// <summary>
        /// 仮想化ネットワーク状態を取得し、VirtualTenantNetworkInfoのリストに格納する。
        /// </summary>
        /// <returns>
        /// VirtualTenantNetworkInfoのリスト
        /// </returns>
        protected List<VirtualTenantNetworkInfo> GetVirtualTenantNetworkInfo()
        {
            List<VirtualTenantNetworkInfo> vtnInfoList = new List<VirtualTenantNetworkInfo>();
            VirtualTenantNetworkInfo vtnInfo;

            foreach (VirtualTenantNetwork vtn in GetVirtualTenantNetwork())
            {
                vtnInfo = new VirtualTenantNetworkInfo();
                vtnInfo.VirtualTenantNetwork = vtn;
                vtnInfo.VirtualBridgeList = GetVirtualBridgeInfo(vtn);
                vtnInfo.VirtualRouterList = GetVirtualRouterInfo(vtn);
                // VirtualNodeList receives the virtual externals of the VTN.
                vtnInfo.VirtualNodeList = GetVirtualExternalInfo(vtn);
                vtnInfo.VirtualLinkList = GetVirtualLink(vtn);

                vtnInfoList.Add(vtnInfo);
            }

            return vtnInfoList;
        }

        /// <summary>
        /// PFCのWebAPI情報に存在するVTN情報を取得する
        /// </summary>
        /// <returns></returns>
        protected List<VirtualTenantNetwork> GetVirtualTenantNetwork()
        {
            Send(this.Manager, MethodType.GET, string.Format(URI_GET_VTN_FORMAT, Manager.IpAddress, Manager.PortNo), string.Empty);

            return XmlTextReader.ConvertToVirtualTenantNetwork(GetResponse());
        }
        #endregion // VTN情報取得

        #region 仮想ブリッジ情報
        /// <summary>
        /// 仮想ブリッジの情報等を取得する
        /// </summary>
        /// <param name="vtn"></param>
        /// <returns></returns>
        private List<VirtualBridgeInfo> GetVirtualBridgeInfo(VirtualTenantNetwork vtn)
        {
            List<VirtualBridgeInfo> virtualBridgeList = new List<VirtualBridgeInfo>();
            VirtualBridgeInfo virtualBridge;
            IPandNetmask ipandNetmask;
            foreach (NetworkDevice vbr in GetBridge(vtn))
            {
                virtualBridge = new VirtualBridgeInfo();
                virtualBridge.Bridge = vbr;
                ipandNetmask = GetBridgeIpAddress(vtn, vbr);
                // The IP query may yield nothing. IpAddress and Netmask are copied only when it
                // returns an address; otherwise the bridge keeps what the bridge-list parse gave
                // it.
                if (ipandNetmask != null
                    && ipandNetmask.IpAddress != null)
                {
                    // virtualBridge.Bridge is the same object as vbr, so this writes into the
                    // NetworkDevice taken from the GetBridge list.
                    virtualBridge.Bridge.IpAddress = ipandNetmask.IpAddress;
                    virtualBridge.Bridge.Netmask = ipandNetmask.Netmask;
                }
                virtualBridge.InterfaceList = GetVirtualNodeInterface(vtn, vbr.Name, NodeType.Bridge);
                virtualBridge.VlanList = GetBridgeVlan(vtn, vbr);
                virtualBridgeList.Add(virtualBridge);
            }
            return virtualBridgeList;
        }

        protected List<NetworkDevice> GetBridge(VirtualTenantNetwork vtn)
        {
            Send(this.Manager, MethodType.GET,
                 string.Format(URI_GET_VBR_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name),
                 string.Empty);

            return XmlTextReader.ConvertToVirtualBridgeInfo(GetResponse());
        }

        private IPandNetmask GetBridgeIpAddress(VirtualTenantNetwork vtn, NetworkDevice vbr)
        {
            Send(this.Manager, MethodType.GET,
                 string.Format(URI_GET_VBR_IP_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vbr.Name),
                 string.Empty);

            return XmlTextReader.ConvertToIpAddress(GetResponse());
        }

        private List<DeviceVlan> GetBridgeVlan(VirtualTenantNetwork vtn, NetworkDevice vbr)
        {
            Send(this.Manager, MethodType.GET,
                 string.Format(URI_GET_VBR_VLAN_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vbr.Name),
                 string.Empty);

            return XmlTextReader.ConvertToBridgeVlan(GetResponse());
        }
        #endregion // 仮想ブリッジ情報

        #region 仮想ルータ情報
        /// <summary>
        /// 仮想ルータの情報等を取得する
        /// </summary>
        /// <param name="vtn"></param>
        /// <returns></returns>
        private List<VirtualRouterInfo> GetVirtualRouterInfo(VirtualTenantNetwork vtn)
        {
            List<VirtualRouterInfo> virtualRouterList = new List<VirtualRouterInfo>();
            VirtualRouterInfo virtualRouter;
            IPandNetmask ipandNetmask;
            List<DeviceRouting> routingList = new List<DeviceRouting>();
            foreach (NetworkDevice vrt in GetRouter(vtn))
            {
                virtualRouter = new VirtualRouterInfo();
                virtualRouter.Router = vrt;
                virtualRouter.InterfaceList = GetVirtualNodeInterface(vtn, vrt.Name, NodeType.Router);
                foreach (DevicePort vrtIF in virtualRouter.InterfaceList)
                {
                    ipandNetmask = GetRouterInterfaceIpAddress(vtn, vrt, vrtIF);
                    if (ipandNetmask != null
                    && ipandNetmask.IpAddress != null)
                    {
                        vrtIF.IpAddress = ipandNetmask.IpAddress;
                        vrtIF.Netmask = ipandNetmask.Netmask;
                    }
                    // The MAC is assigned unconditionally, so whatever ConvertToMacAddress returns
                    // replaces the previous value, unlike the IP, which is copied only when
                    // present.
                    vrtIF.MacAddress = GetRouterInterfaceMacAddress(vtn, vrt, vrtIF);
                }

                // スタティックルーティングとダイナミックルーティングをマージして格納する
                routingList = new List<DeviceRouting>();
                // isStatic false reads the iproutes resource first and isStatic true reads
                // static_iproutes second, so entries from iproutes come first in RoutingList.
                routingList.AddRange(GetRouterIpRouting(vtn, vrt, false));
                routingList.AddRange(GetRouterIpRouting(vtn, vrt, true));
                virtualRouter.RoutingList = routingList;
                virtualRouterList.Add(virtualRouter);
            }
            return virtualRouterList;
        }

        private List<NetworkDevice> GetRouter(VirtualTenantNetwork vtn)
        {
            Send(this.Manager, MethodType.GET,
                 string.Format(URI_GET_VRT_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name),
                 string.Empty);

            return XmlTextReader.ConvertToVirtualRouterInfo(GetResponse());
        }

        private IPandNetmask GetRouterInterfaceIpAddress(VirtualTenantNetwork vtn, NetworkDevice vrt, DevicePort vrtIF)
        {
            Send(this.Manager, MethodType.GET,
                 string.Format(URI_GET_VRT_IP_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vrt.Name, vrtIF.Name),
                 string.Empty);

            return XmlTextReader.ConvertToIpAddress(GetResponse());
        }

        private string GetRouterInterfaceMacAddress(VirtualTenantNetwork vtn, NetworkDevice vrt, DevicePort vrtIF)
        {
            Send(this.Manager, MethodType.GET,
                 string.Format(URI_GET_VRT_MAC_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vrt.Name, vrtIF.Name),
                 string.Empty);

            return XmlTextReader.ConvertToMacAddress(GetResponse());
        }

        /// <summary>
        /// isStatic picks the static or the full route URI and is also passed to
        /// ConvertToDeviceRouting, so the parser is told which of the two lists it reads.
        /// </summary>
        private List<DeviceRouting> GetRouterIpRouting(
             VirtualTenantNetwork vtn,
             NetworkDevice vrt,
             bool isStatic)
        {

            Send(this.Manager, MethodType.GET,
                 string
                     .Format
                     (
                         isStatic
                         ? URI_GET_VRT_SRT_FORMAT
                         : URI_GET_VRT_RT_FORMAT,
                         Manager.IpAddress,
                         Manager.PortNo,
                         vtn.Name,
                         vrt.Name
                     ),
                 string.Empty);

            return XmlTextReader.ConvertToDeviceRouting(GetResponse(), isStatic);
        }
        #endregion // 仮想ルータ情報

        #region 仮想External情報
        /// <summary>
        /// 仮想Externalの情報等を取得する
        /// <param name="vtn"></param>
        /// </summary>
        private List<VirtualExternalInfo> GetVirtualExternalInfo(VirtualTenantNetwork vtn)
        {
            List<VirtualExternalInfo> virtualExternalList = new List<VirtualExternalInfo>();
            VirtualExternalInfo virtualExternal;
            DeviceVlan vlan;

            foreach (LogicalDeviceInfo vex in GetExternal(vtn))
            {
                virtualExternal = new VirtualExternalInfo();
                virtualExternal.VirtualNode = vex;
                // 通常利用では使用しない DummyNode(?) は処理しない
                if (!virtualExternal.VirtualNode.Name.Contains("?"))
                {
                    virtualExternal.InterfaceList = GetVirtualNodeInterface(vtn, vex.Name, NodeType.External);

                    //- 仮想Externalに割り当てられたスイッチ・ポートの判別のため、
                    //スイッチ・ポート別のVLAN-IDを仮想External別に取得する

                    vlan = GetExternalVlan(vtn, vex);
                    // One VLAN query per external; the same DeviceVlan object then serves as the
                    // value for each of its interfaces.
                    virtualExternal.Vlan = vlan;

                    // The External case of GetVirtualNodeInterface returns zero or one port, so
                    // this loop adds at most one entry.
                    foreach (DevicePort devPort in virtualExternal.InterfaceList)
                    {
                        virtualExternal.OfsmapList.Add(devPort, vlan);
                    }
                }

                virtualExternalList.Add(virtualExternal);
            }
            return virtualExternalList;
        }

        private List<LogicalDeviceInfo> GetExternal(VirtualTenantNetwork vtn)
        {
            Send(this.Manager, MethodType.GET,
                string.Format(URI_GET_VEX_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name),
                string.Empty);

            return XmlTextReader.ConvertToVirtualExternalInfo(GetResponse());
        }

        // - 仮想Externalに割り当てられたスイッチ・ポートの判別のため、
        // - 仮想External別にスイッチVLAN-IDを取得する
        private DeviceVlan GetExternalVlan(VirtualTenantNetwork vtn, LogicalDeviceInfo vex)
        {
            Send(this.Manager, MethodType.GET,
                 string.Format(URI_GET_VEX_VLAN_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, vex.Name),
                 string.Empty);

            return XmlTextReader.ConvertToExternalVlan(GetResponse());
        }
        #endregion // 仮想External情報

        #region インタフェース情報
        /// <summary>
        /// External nodes are parsed as a single port and wrapped in a list of zero or one element,
        /// while bridges and routers are parsed as a full list. Any other NodeType raises
        /// NotSupportedException through ThrowNotSupportedException, after it logs and notifies.
        /// </summary>
        private List<DevicePort> GetVirtualNodeInterface(VirtualTenantNetwork vtn, string node, NodeType type)
        {
            DevicePort devPort;
            switch (type)
            {
                //- 仮想ExternalのIF情報を取得するAPIを呼び出す
                //- ブリッジ・ルータのIF情報を取得するAPIを呼び出す

                case NodeType.External:
                    {
                        Send(this.Manager, MethodType.GET,
                            string.Format(URI_GET_VEX_IF_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, node),
                            string.Empty);

                        devPort = XmlTextReader.ConvertToDevicePort(GetResponse());
                        // A null parse result becomes an empty list, so for externals callers get
                        // a list to iterate rather than null.
                        if (devPort != null)
                            return new List<DevicePort>() { devPort };
                        else
                            return new List<DevicePort>();
                    }
                case NodeType.Bridge:
                    {
                        Send(this.Manager, MethodType.GET,
                            string.Format(URI_GET_VBR_IF_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, node),
                            string.Empty);

                        return XmlTextReader.ConvertToDevicePortList(GetResponse());
                    }
                case NodeType.Router:
                    {
                        Send(this.Manager, MethodType.GET,
                            string.Format(URI_GET_VRT_IF_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, node),
                            string.Empty);
                        return XmlTextReader.ConvertToDevicePortList(GetResponse());
                    }
                default:
                    ThrowNotSupportedException(ProviderUtility.GetMethodName(),
                        string.Format("This type [{0}] is not support.", type.ToString()));
                    return new List<DevicePort>();
            }

        }

        #region 仮想リンク情報
        /// <summary>
        /// Dummy links whose name contains '?' are left out entirely, unlike dummy externals, which
        /// are still listed. Every other link costs one more GET for its node details, and a null
        /// result from that parse is dropped. The list holds the objects parsed from the node
        /// query, not the ones from the link list.
        /// </summary>
        protected List<VirtualLink> GetVirtualLink(VirtualTenantNetwork vtn)
        {
            //- VLINK情報が存在する場合のみ、各リンクのノード情報を取得する

            List<VirtualLink> virtualLinkList = new List<VirtualLink>();
            VirtualLink virtualLink;

            Send(this.Manager, MethodType.GET,
                    string.Format(URI_GET_VLINK_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name),
                    string.Empty);

            foreach (VirtualLink LinkInfo in XmlTextReader.ConvertToVirtualLink(GetResponse()))
            {
                //- "?"を含むDummyNodeは無視
                if (!LinkInfo.Name.Contains("?"))
                {
                    //- ノードの情報を取得
                    virtualLink = GetVirtualLinkNode(vtn, LinkInfo);
                    if (virtualLink != null)
                    {
                        virtualLinkList.Add(virtualLink);
                    }
                }
            }

            return virtualLinkList;
        }

        /// <summary>
        /// Addresses the link by the name from the list response and returns what
        /// ConvertToVirtualLinkNode parses from the detail reply; GetVirtualLink drops a null
        /// result.
        /// </summary>
        private VirtualLink GetVirtualLinkNode(VirtualTenantNetwork vtn, VirtualLink link)
        {
            Send(this.Manager, MethodType.GET, string.Format(URI_GET_VLINK_NODE_FORMAT, Manager.IpAddress, Manager.PortNo, vtn.Name, link.Name), string.Empty);

            return XmlTextReader.ConvertToVirtualLinkNode(GetResponse());
        }

        #endregion // 仮想リンク情報

        #endregion // インタフェース情報

        #endregion // PFC情報

        #region ServiceControllert内のModel予約
        /// <summary>
        /// ServiceController内のModel予約を行う。
        /// </summary>
        /// <param name="model">予約対象のModel</param>
        /// <returns>予約できたかどうか</returns>
        protected bool GetReserveData(ModelBase model)
        {
            // Returns false without logging when ElementId is Guid.Empty; otherwise returns the
            // result of CmdbUtility.ReserveModel under OWNER, with the outcome logged.
            return ReserveModel(model.ElementId, ModelStringBuilder.GetModelName(model));
        }

        /// <summary>
        /// ServiceController内のModel予約を行う。
        /// </summary>
        /// <param name="modelList">予約対象のModelのリスト</param>
        /// <returns>予約できたModelのIDのリスト</returns>
        protected List<Guid> GetReserveData(List<ModelBase> modelList)
        {
            // Tries every model and collects only the IDs that were reserved. A failure is logged
            // and notified but does not stop the loop, so the caller holds exactly the returned
            // IDs and releases those through UnreserveModel.
            List<Guid> reservedIdList = new List<Guid>();
            foreach (ModelBase model in modelList)
            {
                if (ReserveModel(model.ElementId, ModelStringBuilder.GetModelName(model)))
                {
                    reservedIdList.Add(model.ElementId);
                }
            }

            return reservedIdList;
        }

        /// <summary>
        /// ServiceController内のModelに対して予約を行う。
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="targetName"></param>
        /// <returns>予約できたかどうか</returns>
        private bool ReserveModel(Guid targetId, string targetName)
        {
            // An empty ID gives nothing to reserve, so this reports false quietly rather than
            // throwing as UnreserveModel does.
            if (targetId == Guid.Empty)
            {
                return false;
            }

            if (CmdbUtility.ReserveModel(targetId, OWNER))
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO,
                               string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveSuccess, targetName, targetId));
                return true;
            }
            // A failed reservation is logged as WARN and also sent through the one-argument
            // NotifyMessage, which leaves the event level to the base class.
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN,
                           string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveFailed, targetName, targetId));
            NotifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveFailed, targetName, targetId));
            return false;
        }

        /// <summary>
        /// ServiceController内のModelに対して予約を解除する。
        /// </summary>
        /// <param name="targetId"></param>
        protected void UnreserveModel(Guid targetId)
        {
            // Unlike ReserveModel, an empty ID is an error here and raises ArgumentException
            // before CmdbUtility is called.
            if (targetId == Guid.Empty)
            {
                throw new ArgumentException(Resources.ErrorNotFoundParameter);
            }

            CmdbUtility.UnreserveModel(targetId, OWNER);
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO,
                           string.Format(CultureInfo.CurrentCulture, Resources.TraceUnreserve, targetId));
        }
        #endregion

        #region NotifyMessage
        /// <summary>
        /// 進捗率を通知する。
        /// </summary>
        /// <param name="method">処理メソッド</param>
        /// <param name="percentage">進捗率</param>
        protected void SetProgressPercentage(string method, int percentage)
        {
            // Logs the percentage under the given method name, then sets the base
            // ProgressPercentage; Worker calls this with 25 after validation and with 100 at the
            // end.
            Logger.DebugLog(method, DLevel.PARAM,
                           string.Format(CultureInfo.CurrentCulture, Resources.ProgressRate, percentage));
            base.ProgressPercentage = percentage;
        }

        /// <summary>
        /// 操作ログに記録（ログレベルが"情報"メッセージ）
        /// 上位層に契機を伝えるため.NET Framework の OperationStateChangedを発生させる。
        /// </summary>
        /// <param name="message">操作ログに記録するメッセージ</param>
        protected void NotifyMessage(string message)
        {
            // Removes every '{' and '}' before passing the text on with an empty argument array,
            // so no {n} placeholder is left in it; "VTN {A}" is sent as "VTN A".
            base.NotifyMessage(message.Replace("{", "").Replace("}", ""), new object[] { });
        }

        /// <summary>
        /// NotifyMessage
        /// </summary>
        /// <param name="level"></param>
        /// <param name="message"></param>
        protected void NotifyMessage(EventHistoryLevel level, string message)
        {
            // Same brace stripping as the one-argument overload, with an explicit event level; the
            // Throw helpers use it with ERROR.
            base.NotifyMessage(level, message.Replace("{", "").Replace("}", ""), new object[] { });
        }
        #endregion

        #region Throw Exception
        /// <summary>
        /// 呼出し元に引数の値が不正である旨を通知します。
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="msg">エラーメッセージ</param>
        /// <exception cref="System.ArgumentException" />
        protected void ThrowArgumentException(string methodName, string msg)
        {
            // Each Throw helper logs, notifies the same message at ERROR level and then throws, so
            // it never returns normally. Callers rely on this, as ConvertToVirtualRouterInfo does
            // after a failed bridge lookup.
            Logger.DebugLog(methodName, DLevel.ERROR, msg);
            NotifyMessage(EventHistoryLevel.ERROR, msg);
            throw new ArgumentException(msg);
        }

        /// <summary>
        /// 呼出し元に引数の値が不正である旨を通知します。
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="msg">エラーメッセージ</param>
        /// <exception cref="System.ArgumentException" />
        protected void ThrowArgumentException(string methodName, string msg, Exception ex)
        {
            Logger.DebugLog(methodName, DLevel.ERROR, msg);
            // The overloads that take an exception also write it through Logger.ExceptionLog and
            // keep it as the inner exception.
            Logger.ExceptionLog(methodName, DLevel.ERROR, ex);
            NotifyMessage(EventHistoryLevel.ERROR, msg);
            throw new ArgumentException(msg, ex);
        }

        /// <summary>
        /// 呼出し元に 処理が失敗した旨を通知します。
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="msg">エラーメッセージ</param>
        /// <exception cref="ZenvoNor.OperationException" />
        protected void ThrowOperationException(string methodName, string msg)
        {
            Logger.DebugLog(methodName, DLevel.ERROR, msg);
            NotifyMessage(EventHistoryLevel.ERROR, msg);
            throw new OperationException(msg);
        }

        /// <summary>
        /// 呼出し元に 処理が失敗した旨を通知します。
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="msg">エラーメッセージ</param>
        /// <exception cref="ZenvoNor.OperationException" />
        protected void ThrowOperationException(string methodName, string msg, Exception ex)
        {
            Logger.DebugLog(methodName, DLevel.ERROR, msg);
            Logger.ExceptionLog(methodName, DLevel.ERROR, ex);
            NotifyMessage(EventHistoryLevel.ERROR, msg);
            throw new OperationException(msg, ex);
        }

        /// <summary>
        /// 呼出し元にサポートされていない操作である旨を通知します。
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="msg">エラーメッセージ</param>
        /// <exception cref="System.NotSupportedException" />
        protected void ThrowNotSupportedException(string methodName, string msg)
        {
            // Used by GetVirtualNodeInterface for a NodeType other than External, Bridge or
            // Router.
            Logger.DebugLog(methodName, DLevel.ERROR, msg);
            NotifyMessage(EventHistoryLevel.ERROR, msg);
            throw new NotSupportedException(msg);
        }

        /// <summary>
        /// 呼出し元に 処理が失敗した旨を通知します。
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="msg">エラーメッセージ</param>
        /// <exception cref="ZenvoNor.ConnectionException" />
        protected void ThrowConnectionException(string methodName, string msg, Exception ex)
        {
            // Raised only by Worker, after it sets ClamorInvalid, with the caught
            // ConnectionException as the inner exception.
            Logger.DebugLog(methodName, DLevel.ERROR, msg);
            Logger.ExceptionLog(methodName, DLevel.ERROR, ex);
            NotifyMessage(EventHistoryLevel.ERROR, msg);
            throw new ConnectionException(msg, ex);
        }
        #endregion

        #region 接続ステータスの変更
        ///<summary>
        /// ModelViewManager.Managerの情報を参照して、
        /// 引数のステータスへ変更する。
        ///</summary>
        ///<param name="status">変更する接続ステータス</param>
        protected void ChangeConnectionStatus(ConnectionStatus status)
        {
            // Nothing is written when there is no Manager, when the Manager has no identifier, or
            // when its in-memory status already equals the requested one. That last check compares
            // against the in-memory Manager, not the stored row.
            if (Manager == null || Manager.Identifier == Guid.Empty || Manager.ConnectionStatus == status)
            {
                return;
            }

            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                // The stored manager is read again and updated in its own transaction; the
                // in-memory Manager is updated after the commit to match the stored status.
                Manager manager = tx.GetDao<Dao.Manager>().Read(Manager.Identifier);
                // If the stored Manager is gone, the change is only logged as WARN; nothing is
                // committed and the in-memory status stays as it was.
                if (manager == null)
                {
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARN,
                                    string.Format(CultureInfo.CurrentCulture, Resources.WarningNotFoundModelFromDatabase, "Manager"));
                    return;
                }

                manager.ConnectionStatus = status;
                CmdbUtility.UpdateManager(tx, manager, false);
                tx.Commit();
                Manager.ConnectionStatus = status;
            }
        }
        #endregion

        #region ViewModelConverter
        /// <summary>
        /// モデルの抽象インスタンスから、仮想化ネットワークの抽象インスタンスに変換する。
        /// </summary>
        /// <param name="netSetting">モデルの抽象インスタンス</param>
        /// <returns>仮想化ネットワークの抽象インスタンス</returns>
        protected VirtualTenantNetworkInfo ConvertToVirtualTenantNetworkInfo(NetworkSetting netSetting)
        {
            // 戻るべき値
            VirtualTenantNetworkInfo vtnInfo = new VirtualTenantNetworkInfo();
            // Builds the VTN model from the template alone, with no REST calls. Bridges come
            // first, then routers, because ConvertToVirtualRouterInfo looks up each router
            // interface's connected bridge in vtnInfo and adds ports and links to it.
            vtnInfo.VirtualTenantNetwork = new VirtualTenantNetwork();
            // A null or empty template VTN name falls back to the network's name;
            // VirtualTenantNetworkName "" with Network.Name "net1" gives "net1".
            vtnInfo.VirtualTenantNetwork.Name =
                string.IsNullOrEmpty(netSetting.VirtualTenantNetworkSetting.VirtualTenantNetworkName) ?
                    netSetting.Network.Name : netSetting.VirtualTenantNetworkSetting.VirtualTenantNetworkName;

            // 定義ファイルにある仮想ブリッジ定義情報を仮想ブリッジに変換する
            foreach (VirtualBridgeDefinition vbrDef in netSetting.VirtualTenantNetworkSetting.VirtualBridgeDefinitions)
            {
                // Every bridge has to be converted before any router: a router whose connected
                // bridge is not yet in VirtualBridgeList fails with OperationException.
                vtnInfo.VirtualBridgeList.Add(ConvertToVirtualBridgeInfo(vbrDef));
            }

            // 定義ファイルにある定義情報からルータと仮想リンクを生成する
            foreach (RouterDefinition routerDef in netSetting.RouterDefinitions)
            {
                // vtnInfo is passed, so each router adds a VIF_ port to its connected bridge and a
                // virtual link to VirtualLinkList.
                vtnInfo.VirtualRouterList.Add(ConvertToVirtualRouterInfo(routerDef, vtnInfo));
            }

            return vtnInfo;
        }

        #region 仮想ブリッジ
        /// <summary>
        /// 定義ファイルにある仮想ブリッジ情報から
        /// PFCコントローラの表現する仮想ブリッジに変換する。
        /// </summary>
        /// <param name="bridgeDef"> 仮想化ネットワーク設定テンプレートの仮想ブリッジ設定情報</param>
        /// <returns>PFCコントローラの表現する仮想ブリッジ</returns>
        protected VirtualBridgeInfo ConvertToVirtualBridgeInfo(VirtualBridgeDefinition bridgeDef)
        {
            // Each template bridge yields one bridge device with exactly one access VLAN; its
            // interfaces are added later, during router conversion.
            VirtualBridgeInfo virtualBridge = new VirtualBridgeInfo();
            virtualBridge.Bridge = new NetworkDevice();
            virtualBridge.Bridge.Name = bridgeDef.Name;
            virtualBridge.Bridge.Type = NetworkDeviceType.VirtualBridge;
            DeviceVlan vlan = ConvertToBridgeVlan(bridgeDef);
            virtualBridge.VlanList.Add(vlan);
            return virtualBridge;
        }

        /// <summary>
        /// 定義ファイルにある仮想ブリッジから
        /// VLANオブジェクトに変換する。
        /// </summary>
        /// <param name="bridgeDef"> 仮想化ネットワーク設定テンプレートの仮想ブリッジ設定情報</param>
        /// <returns>PFCコントローラの表現するVLAN</returns>
        protected DeviceVlan ConvertToBridgeVlan(VirtualBridgeDefinition bridgeDef)
        {
            // Name is "VLAN" followed by the ID, so VlanId 100 gives "VLAN100"; the type is always
            // Access.
            return new DeviceVlan()
            {
                Name = "VLAN" + bridgeDef.VlanId.ToString(CultureInfo.CurrentCulture),
                VlanId = bridgeDef.VlanId,
                Type = VlanType.Access
            };
        }
        #endregion 仮想ブリッジ

        #region 仮想ルータ
        /// <summary>
        /// 定義ファイルにある仮想ルータのプロファイル情報から
        /// PFCコントローラの表現する仮想ルータに変換する。
        /// 合わせて、仮想ルータが定義する仮想ブリッジとの仮想リンクも定義する。
        /// </summary>
        /// <param name="routerDef"> 仮想化ネットワーク設定テンプレートのルータ設定情報</param>
        /// <param name="vtnInfo">仮想化ネットワーク情報</param>
        /// <returns>PFCコントローラの表現する仮想ルータ</returns>
        protected VirtualRouterInfo ConvertToVirtualRouterInfo(RouterDefinition routerDef, VirtualTenantNetworkInfo vtnInfo = null)
        {
            // Every interface definition becomes a router port. With vtnInfo, the connected bridge
            // also gets a matching port and a link is recorded; without it, only the router itself
            // is built. Routing entries follow, default gateway first.
            VirtualRouterInfo virtualRouter = new VirtualRouterInfo();
            virtualRouter.Router = new NetworkDevice();
            virtualRouter.Router.Name = routerDef.Name;
            virtualRouter.Router.Type = NetworkDeviceType.VirtualRouter;
            foreach (NetworkProfile portProfile in routerDef.InterfaceList)
            {
                DevicePort port = ConvertToRouterInterface(portProfile);
                virtualRouter.InterfaceList.Add(port);

                if (vtnInfo != null)
                {
                    // Looked up by the interface's ConnectedDevice. A miss throws
                    // OperationException through ThrowOperationException, so bridgeInfo is
                    // non-null below.
                    VirtualBridgeInfo bridgeInfo = vtnInfo.FindVirtualBridge(portProfile.ConnectedDevice);
                    if (bridgeInfo == null)
                    {
                        // 見つからなかった場合はエラーを通知し、処理を終了する
                        ThrowOperationException(ProviderUtility.GetMethodName(),
                            string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotFoundAccessPoint, portProfile.ConnectedDevice));
                    }
                    // 接続先アクセスポイントに仮想リンクのインタフェースとして追加したものを生成する
                    DevicePort bridgePort = ConvertToBridgeInterface(virtualRouter);
                    // Router r1 whose interface if1 connects to bridge br1 adds port VIF_r1 to br1
                    // and records a link from br1/VIF_r1 to r1/if1.
                    bridgeInfo.InterfaceList.Add(bridgePort);
                    // 仮想リンクの生成
                    VirtualLink Link = ConvertToVirtualLink(bridgeInfo.Bridge, bridgePort, virtualRouter.Router, port);
                    vtnInfo.VirtualLinkList.Add(Link);
                }
            }

            if (routerDef.DefaultGateway != null)
            {
                virtualRouter.RoutingList.Add(ConvertToDeviceRouting(routerDef.DefaultGateway));
            }
            foreach (RoutingDefinition routingDef in routerDef.RoutingList)
            {
                virtualRouter.RoutingList.Add(ConvertToDeviceRouting(routingDef));
            }

            return virtualRouter;
        }

        /// <summary>
        /// 定義ファイルにある接続ノードのプロファイル情報から
        /// PFCコントローラの表現するルータのインタフェースに変換する。
        /// </summary>
        /// <param name="portProfile"> 仮想化ネットワーク設定テンプレートのプロファイル情報</param>
        /// <returns>PFCコントローラの表現するルータのインタフェース</returns>
        protected DevicePort ConvertToRouterInterface(NetworkProfile portProfile)
        {
            // Copies the profile's name, IP address and netmask; the MAC is
            // ProviderUtility.ConvertMacAddress applied to Address, and the port is marked
            // Virtual.
            return new DevicePort()
            {
                Name = portProfile.Name,
                IpAddress = portProfile.IpAddress,
                Netmask = portProfile.Netmask,
                MacAddress = ProviderUtility.ConvertMacAddress(portProfile.Address),
                Type = PortType.Virtual
            };
        }

        /// <summary>
        /// 仮想ルータから
        /// ブリッジに接続するインタフェースを生成する。
        /// </summary>
        /// <param name="routerInfo">仮想ルータ</param>
        /// <returns>ブリッジのインタフェース</returns>
        private DevicePort ConvertToBridgeInterface(VirtualRouterInfo routerInfo)
        {
            // The bridge-side port is named after the router, so router r1 gives "VIF_r1"; it
            // carries no addresses.
            return new DevicePort()
            {
                Name = "VIF_" + routerInfo.Router.Name,
                Type = PortType.Virtual
            };
        }

        /// <summary>
        /// 仮想リンクを生成する。
        /// </summary>
        /// <param name="bridge"></param>
        /// <param name="bridgePort"></param>
        /// <param name="router"></param>
        /// <param name="routerPort"></param>
        /// <returns></returns>
        protected VirtualLink ConvertToVirtualLink(NetworkDevice bridge, DevicePort bridgePort, NetworkDevice router, DevicePort routerPort)
        {
            // Node1 and Interface1 are always the bridge side, Node2 and Interface2 the router
            // side.
            return new VirtualLink
            {
                Node1 = bridge.Name,
                Interface1 = bridgePort.Name,
                Node2 = router.Name,
                Interface2 = routerPort.Name
            };
        }

        /// <summary>
        /// ゲートウェイからデフォルトゲートウェイを生成する
        /// </summary>
        /// <param name="gateway"></param>
        /// <returns></returns>
        protected DeviceRouting ConvertToDeviceRouting(IPAddress gateway)
        {
            return new DeviceRouting
            {
                DestinationAddress = IPAddress.Any,
                DestinationMask = IPAddress.Any,
                RoutingGateway = gateway,
                Metric = 0
            };
        }

        /// <summary>
        /// ルーティングからルーティングを生成する
        /// </summary>
        /// <param name="routingDef"></param>
        /// <returns></returns>
        protected DeviceRouting ConvertToDeviceRouting(RoutingDefinition routingDef)
        {

            // Field-for-field copy: Netmask goes to DestinationMask, NextHopAddress goes to
            // RoutingGateway, and the template's metric is kept.
            return new DeviceRouting
            {
                DestinationAddress = routingDef.DestinationAddress,
                DestinationMask = routingDef.Netmask,
                RoutingGateway = routingDef.NextHopAddress,
                Metric = routingDef.Metric
            };
        }
        #endregion 仮想ルータ

        #endregion ViewModelConverter
    }
}
