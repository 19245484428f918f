/*
 * Serves as the common base for software load balancer operations, turning the platform's
 * LoadBalancerGroup, ServerDefinition and IpAddressDefinition records into VirtualServer and
 * RealServer objects and back. Device changes go through a single SLBAdapter per instance over
 * SSH: SSHOpen must succeed first, each adapter call is preceded by setting ControllerType, and
 * every change is followed by SaveConfigData. On controllers that are not InterSecVmlb, virtual
 * server changes also add or remove alias IPs and ifconfig files on the configured interface.
 * Store access is forwarded to a CmdbUtility, alongside validation, normalisation and duplicate
 * checks for groups and real servers. The Throw helpers log, send a Critical notification and then
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;


namespace ZenvoNor.Provider.SLBProvider
{
   /// <summary>
    /// このクラスは、SoftwareLoadBalancer Provider の基底クラスです。
    /// 全てのオペレーションクラスは、本クラスを継承しています。
    /// </summary> 
    public class SLBOperationBase : OperationBase
    {
         #region プロパティ
          // 同一のSLB制御デバイスに対して同時にオペレーションを実行する際の排他ロック用オブジェクト
          private static object operationLockObject = new object();

          /// <summary>
          /// オペレーションの排他に使用する共有ロックオブジェクト
          /// </summary>
         public static object OperationLockObject 
        { 
            // Hands out one static object for the whole process, so every instance of this class
            // and of its subclasses receives the same lock; locking on it serialises work across
            // all of those operations, not only within one instance.
            get
            { 
                return operationLockObject;
            }
        }
        #endregion

        #region インスタンス変数
        // SLBのモデル情報
        protected string ProductName = "Software Load Balancer";
        protected string ProductVersion = "1.0";
        /// <summary>
        /// 属性の状態：SLBの属性
        /// </summary>
         protected string OWNER = "SoftwareLoadBalancer";
        #endregion

        #region メンバ変数
        /// <summary>
        /// プロダクト製品ID取得ファイルの格納場所
        /// </summary>
        protected const string IDFilePass = "/etc/opt/caltetix/express.id";
        /// <summary>
        /// LVSの制御ファイルが存在するかを確認します。
        /// </summary>
        protected const string LVS_CONTROL_FILE     = "ipvsadm -v";
        /// <summary>
        /// VMLBの制御ファイルが存在するかを確認します。
        /// </summary>
        protected const string VMLB_CONTROL_FILE    = "/bin/LBConfRefresh";
        /// <summary>
        /// VMLBのshowコマンドをメーカ提供のログ採取コマンド実装資材が存在するかを確認します。
        /// </summary>
        protected const string VMLB_COLLECT_FILE    = "/bin/lbshow_lbsettings2";
        /// <summary>
        /// クッキー持続時間の初期値
        /// </summary>
        private const int DEFAULT_COOKIE_PERSISTENT = 300;
        /// <summary>
        /// Server weightの初期値
        /// </summary>
        private const int DEFAULT_SERVER_WEIGHT = 1;

        // 連続して SLB と通信する際に SLBがエラーになるのを防ぐために間隔をあけるための時間
        protected DateTime ProcessTime = DateTime.MinValue;
        /// <summary>
        /// The literal is only a starting value, because the constructor overwrites it with the
        /// registry setting, which a readonly field allows inside the constructor. The value names
        /// the interface whose alias table is read and extended for VIPs, and it is compared with
        /// alias names so the bare interface entry is never written to or removed as an ifconfig
        /// file.
        /// </summary>
        private readonly string VIP_CONFIG_DEVICE = "eth0";
        /// <summary>
        /// One adapter serves the whole instance, and its ControllerType is changed from call to
        /// call. Each device method here therefore sets ControllerType itself before using the
        /// adapter instead of relying on a value left behind by an earlier call.
        /// </summary>
        private SLBAdapter adapter = null;
        /// <summary>
        /// Every data access method in the regions below forwards to this helper, passing along the
        /// caller's Transaction where there is one.
        /// </summary>
        private CmdbUtility cmdb = null;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Manager 情報を指定して、このクラスの新しいインスタンス生成します。
        /// </summary>
        /// <param name="manager">Manager 情報</param>
        public SLBOperationBase(Manager manager) : base(manager, false)
        {
            // The adapter is created here but not connected; SSHOpen has to run before any method
            // that sends commands through it.
            this.adapter = new SLBAdapter();
            this.cmdb = new CmdbUtility();

            // The registry value replaces the default interface name, so alias IPs and ifconfig
            // files follow the configured device rather than always using the literal.
            VIP_CONFIG_DEVICE = RegistryUtility.GetVirtualIPConfigDevice();
        }
        #endregion

        #region メソッド

        /// <summary>
        /// OperationBaseに基づいてオペレーションワーカー メソッドを提供します。
        /// </summary>
        protected override void Worker()
        {
        }

        /// <summary>
        /// SSH 接続を開始します。
        /// </summary>
        protected void SSHOpen()
        {
            // The status starts as Disabled, so if Open throws, the finally block records Disabled
            // for the manager; it becomes Enabled only after Open returns normally.
            ConnectionStatus status = ConnectionStatus.Disabled;
            try
            {
                // Connects the adapter with the current Manager's settings; all later Execute,
                // Find and configuration calls depend on this connection.
                this.adapter.Open(this.Manager);
                status = ConnectionStatus.Enabled;
            }
            catch (Exception ex)
            {
                // Any failure is wrapped into a ConnectionException carrying the manager's name,
                // IP, port and type. ThrowConnectionException always throws, so the method never
                // returns normally after a failed Open.
                ThrowConnectionException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorConnectionSubsystem, GetParameterString(Manager)), ex);
            }
            finally
            {
                // Runs both after success and while the ConnectionException is propagating, so the
                // stored connection status is updated in either case; ChangeConnectionStatus
                // writes only when the value actually differs.
                ChangeConnectionStatus(status);
            }
        }

        /// <summary>
        /// SSH 接続を終了します。
        /// </summary>
        protected void SSHClose()
        {
            // Closes the adapter connection opened by SSHOpen; after this, device calls need a new
            // SSHOpen.
            adapter.Close();
        }

        /// <summary>
        /// 指定したファイルがあるかどうかを調査する
        /// </summary>
        /// <param name="filePass">ファイルパス</param>
        /// <returns>取得データ</returns>
        protected bool FindFile(string filePass)
        {
            try
            {
                // Passes false here and true in FindSymbolicLink; that flag is the only difference
                // between the two lookups.
                return this.adapter.Find(filePass, false);
            }
            catch (Exception ex)
            {
                ThrowConnectionException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorConnectionSubsystem, GetParameterString(Manager)), ex);
            }
            // Not reached at run time, because ThrowConnectionException always throws; the
            // compiler cannot see that and needs a return on this path.
            return false;
        }

        /// <summary>
        /// 指定したファイルがあるかどうかを調査する
        /// </summary>
        /// <param name="filePass">ファイルパス</param>
        /// <returns>取得データ</returns>
        protected bool FindSymbolicLink(string filePass)
        {
            try
            {
                return this.adapter.Find(filePass, true);
            }
            catch (Exception ex)
            {
                ThrowConnectionException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorConnectionSubsystem, GetParameterString(Manager)), ex);
            }
            // As in FindFile, this return only satisfies the compiler, since the catch above
            // always throws.
            return false;
        }

        /// <summary>
        /// 制御ファイルがあるかどうかを調査する
        /// </summary>
        /// <param name="lbType">インタセクVMLB、ロードバランサモジュールLVS、SLBの判断フラグ</param>
        /// <returns>取得データ</returns>
        protected bool FindControlFile(FunctionType lbType)
        {
            // インタセク VMLBの場合
            if (Utility.IsInterSecVmlb(lbType))
            {
                // Without the VMLB control file the device is not treated as a usable VMLB,
                // whatever its version.
                if(!FindFile(VMLB_CONTROL_FILE))
                {   
                    return false;
                }

                // The manager's Version text is parsed with the current culture; for example "2.1"
                // gives 2.1, which is below 3.0, and "3.0" gives 3.0, which is not.
                double version;
                // An unparseable version, for example an empty string, is handled like an old
                // version: the control file alone is enough and true is returned.
                if (!double.TryParse(Manager.Version, out version) || (version < 3.0))
                {
                    return true;
                }

                // v3以降は /bin/lbshow_lbsettings2 のシンボリックリンクが存在するかを判断する
                return FindSymbolicLink(VMLB_COLLECT_FILE);
            }

            // LVS の場合
            try
            {
                // The LVS check runs a command instead of looking for a file. ControllerType must
                // be set first so the adapter interprets the command and its return code for this
                // controller type.
                adapter.ControllerType = lbType;
                adapter.Execute(LVS_CONTROL_FILE, false);
                // CheckReturnCode reads the console result of the command just run; a bad code is
                // expected to surface as an exception, which the catch below turns into false.
                adapter.CheckReturnCode(adapter.GetReturnConsole());
            }
            // LVSの制御ファイルがない
            catch
            {
                // Every exception, including a lost connection, is reported as "control file not
                // present" rather than propagated.
                return false;
            }
            return true;
        }
        #endregion

        #region Device Load Distributor 操作系メソッド

        /// <summary>
        /// SLBにVSの状態を作成する
        /// </summary>
        protected void CreateVirtualServer(ZenvoNor.Model.NetworkDevice device, LoadBalancerGroup lbGroup)
        {
            try
            {
                // The VirtualServer is built only from the group's virtual server fields; real
                // server data is added separately through AddRealServer.
                VirtualServer vs = CreateVirtualServerData(lbGroup);
                // Unlike the delete and edit paths, the controller type comes from the device
                // passed in, not from a store lookup.
                this.adapter.ControllerType = device.FunctionType;
                this.adapter.CreateVirtualServer(vs);
                // The device configuration is saved right after the change, so the virtual server
                // exists there even if the alias IP step below reports a problem.
                this.adapter.SaveConfigData();

                // VIPの登録
                if (!Utility.IsInterSecVmlb(device.FunctionType))
                {
                    // Alias IP and ifconfig failures are caught inside those helpers and only
                    // reported, so they never reach the catch below and never undo the virtual
                    // server creation.
                    AliasData aliasData = CreateAliasIp(vs, VIP_CONFIG_DEVICE);
                    CreateIfconfigFile(aliasData);
                }
            }
            catch
            {
                // Logs the group's parameter string, then `throw;` rethrows the original exception
                // with its stack intact.
                Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.ERROR, string.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateOperation, GetParameterString(lbGroup)));
                throw;
            }
        }

        /// <summary>
        /// SLBからVSの状態を削除する
        /// </summary>
        protected void DeleteVirtualServer(LoadBalancerGroup lbGroup)
        {
            try
            {
                VirtualServer vs = CreateVirtualServerData(lbGroup);
                // The controller type is looked up in the store through the group's first network
                // device; when the group has no device the lookup falls back to InterSecVMLB, and
                // the alias removal below is then skipped.
                var functionType = GetFunctionType(lbGroup);
                this.adapter.ControllerType = functionType;
                this.adapter.DeleteVirtualServer(vs);
                this.adapter.SaveConfigData();

                // VIPの削除
                if (!Utility.IsInterSecVmlb(functionType))
                {
                    // The VIP is removed from the interface only after the virtual server is gone
                    // from the device and the configuration is saved.
                    AliasData aliasData = DeleteAliasIp(vs, VIP_CONFIG_DEVICE);
                    DeleteIfconfigFile(aliasData);
                }
            }
            catch
            {
                Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.ERROR, string.Format(CultureInfo.CurrentCulture, Resources.ErrorDeleteOperation, GetParameterString(lbGroup)));
                throw;
            }
        }

        /// <summary>
        /// SLBにVSの状態を再生成する
        /// </summary>
        protected void ReCreateVirtualServer(LoadBalancerGroup lbGroup, VirtualServer oldVS)
        {
            try
            {
                VirtualServer vs = CreateVirtualServerData(lbGroup);
                // CreateVirtualServerData does not fill AutomaticDiscover or HealthCheckPort, so
                // these are carried over from the existing entry. When oldVS is null they keep
                // whatever a new VirtualServer starts with.
                if(oldVS != null)
                {
                    vs.AutomaticDiscover = oldVS.AutomaticDiscover;
                    vs.HealthCheckPort = oldVS.HealthCheckPort;
                }
                var functionType = GetFunctionType(lbGroup);
                this.adapter.ControllerType = functionType;
                // The same adapter call used for creation is sent with the rebuilt data, followed
                // by a save and the alias IP step.
                this.adapter.CreateVirtualServer(vs);
                this.adapter.SaveConfigData();

                // VIPの登録
                if (!Utility.IsInterSecVmlb(functionType))
                {
                    AliasData aliasData = CreateAliasIp(vs, VIP_CONFIG_DEVICE);
                    CreateIfconfigFile(aliasData);
                }
            }
            catch
            {
                // Failures are logged with the edit error text instead of the create text and then
                // rethrown unchanged.
                Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.ERROR, string.Format(CultureInfo.CurrentCulture, Resources.ErrorEditOperation, GetParameterString(lbGroup)));
                throw;
            }
        }

        /// <summary>
        /// SLBにRSの状態を作成する
        /// </summary>
        protected void AddRealServer(LoadBalancerGroup lbGroup, RealServer rs)
        {
            try
            {
                // Only the virtual server keys are rebuilt from the group; the RealServer passed
                // in is sent as it is.
                VirtualServer vs = CreateVirtualServerData(lbGroup);

                var functionType = GetFunctionType(lbGroup);
                this.adapter.ControllerType = functionType;
                this.adapter.AddRealServer(vs, rs);
                this.adapter.SaveConfigData();

                // クライアント設定の登録
                if(Utility.IsInterSecVmlb(functionType))
                {
                    // InterSecVmlb controllers need a client setting for the real server in
                    // addition to the server itself, and that setting is saved in its own
                    // SaveConfigData call. If the first save succeeds and this step fails, the
                    // real server stays on the device.
                    this.adapter.AddClientSetting(vs, rs);
                    this.adapter.SaveConfigData();
                }
            }
            catch
            {
                // The real server's own ToString text identifies the failed item in the log.
                Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.ERROR, string.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateOperation, rs.ToString()));
                throw;             
            }
        }

        /// <summary>
        /// SLBにRSの状態を作成する
        /// </summary>
        protected void AddRealServer(LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            try
            {
                VirtualServer vs = CreateVirtualServerData(lbGroup);
                // The RealServer takes its name from the host name and its address from the IP
                // definition; port, weight and client fields come from the group defaults through
                // SetRealServerData.
                RealServer rs = CreateRealServerData(lbGroup, serverDef, ipDef);

                var functionType = GetFunctionType(lbGroup);
                this.adapter.ControllerType = functionType;
                this.adapter.AddRealServer(vs, rs);
                this.adapter.SaveConfigData();

                // クライアント設定の登録
                if (Utility.IsInterSecVmlb(functionType))
                {
                    this.adapter.AddClientSetting(vs, rs);
                    this.adapter.SaveConfigData();
                }
            }
            catch
            {
                // The log names only the IP definition's address, not the whole group.
                Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.ERROR, string.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateOperation, ipDef.IpAddress));
                throw;
            }
        }

        /// <summary>
        /// SLBからRSの状態を削除する
        /// </summary>
        protected void DeleteRealServer(LoadBalancerGroup lbGroup, RealServer rs)
        {
            try
            {
                // The virtual server key identifies which entry on the device the real server is
                // removed from.
                VirtualServer vs = CreateVirtualServerData(lbGroup);
                this.adapter.ControllerType = GetFunctionType(lbGroup);
                this.adapter.DeleteRealServer(vs, rs);
                this.adapter.SaveConfigData();
            }
            catch
            {
                Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.ERROR, string.Format(CultureInfo.CurrentCulture, Resources.ErrorDeleteOperation, rs.ToString()));
                throw;
            }
        }

        /// <summary>
        /// SLBからRSの状態を削除する
        /// </summary>
        protected void DeleteRealServer(LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            try
            {
                VirtualServer vs = CreateVirtualServerData(lbGroup);
                // The real server is rebuilt from the definitions and the current group defaults,
                // so the device is asked to remove an entry with those values.
                RealServer rs = CreateRealServerData(lbGroup, serverDef, ipDef);                
                this.adapter.ControllerType = GetFunctionType(lbGroup);
                this.adapter.DeleteRealServer(vs, rs);
                this.adapter.SaveConfigData();
            }
            catch
            {
                Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.ERROR, string.Format(CultureInfo.CurrentCulture, Resources.ErrorDeleteOperation, ipDef.IpAddress));
                throw;      
            }
        }

        /// <summary>
        /// SLBにRSの状態を再生成する
        /// </summary>
        protected void EditRealServer(LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            try
            {
                VirtualServer vs = CreateVirtualServerData(lbGroup);
                // As in the other overloads, port and weight come from the group's current
                // defaults, not from what the device holds.
                RealServer rs = CreateRealServerData(lbGroup, serverDef, ipDef);
                this.adapter.ControllerType = GetFunctionType(lbGroup);
                this.adapter.DeleteRealServer(vs, rs);
                this.adapter.SaveConfigData();
            }
            catch
            {
                // Failures are logged with the edit error text and the IP definition's address,
                // then rethrown.
                Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.ERROR, string.Format(CultureInfo.CurrentCulture, Resources.ErrorEditOperation, ipDef.IpAddress));
                throw;
            }
        }

        /// <summary>
        /// LVSにVIP設定を行う
        /// </summary>
        private AliasData CreateAliasIp(VirtualServer vs, string ethernetName)
        {
            // Starts as an empty object rather than null; on the early exits below the method
            // returns null or an existing entry instead.
            AliasData aliasData = new AliasData();
            try
            {
                // Reads the current alias entries for the interface from the device; the first
                // entry is later used as the template for the new alias.
                IfconfigTable table = adapter.GetIfconfigTable(ethernetName);
                // An empty list leaves no template entry to copy the netmask and broadcast from.
                // Returning null makes CreateIfconfigFile skip the file step.
                if (table.AliasList.Count == 0)
                {
                    // null値を返却する
                    return null;
                }

                // 重複判定
                aliasData = table.AliasList.Find(alias => alias.SettingIpAddress.Equals(vs.Ip));
                // A VIP already present on the interface is returned as it is and no new alias is
                // created. If that entry is the bare interface itself, CreateIfconfigFile skips it
                // because its name equals VIP_CONFIG_DEVICE.
                if (aliasData != null)
                {
                    return aliasData;
                }

                // Alias IPの登録
                // Alias IPがすでに設定されていたら登録しない。0～255の枝番がすべて登録されていることはないため256回で終了とする。
                for (int index = 0; index < 256; ++index)
                {
                    // Picks the lowest free index. For example, with entries named eth0, eth0:0
                    // and eth0:1, indexes 0 and 1 are taken and eth0:2 is created. If all 256
                    // indexes are taken, the loop ends without creating anything and aliasData is
                    // still the null returned by Find.
                    if (!table.AliasList.Exists(delegate(AliasData alias)
                    {
                        // Alias names are compared exactly in the form "<interface>:<index>", so
                        // the bare interface name never blocks an index.
                        return alias.AliasName == string.Format("{0}:{1}", ethernetName, index);
                    }))
                    {
                        // IP Aliasの登録
                        adapter.CreateAliasIp(vs, ethernetName, table.AliasList[0], index);
                        
                        // Ifconfigファイル作成用Aliasを作成する
                        aliasData = new AliasData();
                        // The returned data describes the new alias for CreateIfconfigFile and
                        // uses the same name format that was sent to the device.
                        aliasData.AliasName = string.Format("{0}:{1}", ethernetName, index);
                        aliasData.SettingIpAddress = vs.Ip;
                        // Netmask prefix and broadcast are copied from the first existing entry,
                        // the same template passed to the adapter above.
                        aliasData.NetMaskPrefix = table.AliasList[0].NetMaskPrefix;
                        aliasData.BroadcastAddress = table.AliasList[0].BroadcastAddress;

                        Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.INFO,
                            string.Format(CultureInfo.CurrentCulture, Resources.TraceCreateAliasIp, aliasData.SettingIpAddress, aliasData.AliasName));
                        // Stops after the first free index, so each call adds at most one alias.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Alias problems are downgraded to a warning log and a Severe notification and are
                // not rethrown, so the calling virtual server operation still completes.
                string message = string.Format(CultureInfo.CurrentCulture, Resources.WarningCreateAliasIp, vs.Ip, ethernetName);
                Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.WARNING, message);
                Logger.ExceptionLog(Utility.GetCallMethodName(3), DLevel.WARNING, ex);
                NotifyMessage(EventHistoryLevel.Severe, message);
            }

            return aliasData;
        }

        /// <summary>
        /// LVSにVIP設定を解除する
        /// </summary>
        private AliasData DeleteAliasIp(VirtualServer vs, string ethernetName)
        {
            // Stays as an empty object when no entry carries the VIP or when the match is the bare
            // interface, so callers get a non-null result in those cases.
            AliasData aliasData = new AliasData();
            try
            {
                IfconfigTable table = adapter.GetIfconfigTable(ethernetName);
                // Returning null here makes DeleteIfconfigFile skip the file step.
                if (table.AliasList.Count == 0)
                {
                    // null値を返却する
                    return null;
                }

                // 削除用情報を取得
                AliasData searchData = table.AliasList.Find(delegate(AliasData alias)
                {
                    // Finds the entry whose configured address equals the virtual server IP; only
                    // the first match is used.
                    return alias.SettingIpAddress.Equals(vs.Ip);
                });

                // Only names with a colon are removed. "eth0:2" splits into two parts (upper bound
                // 1) and is deleted, while "eth0" splits into one part (upper bound 0) and stays,
                // so the interface's primary address is never removed here.
                if (searchData != null)
                {
                    // プライマリIPでない場合
                    if (searchData.AliasName.Split(':').GetUpperBound(0) > 0)
                    {
                        // 削除
                        adapter.DeleteAliasIp(vs, ethernetName, searchData.AliasName);

                        // Returning the found entry lets DeleteIfconfigFile remove the file that
                        // belongs to that alias name.
                        aliasData = searchData;

                        Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.INFO,
                            string.Format(CultureInfo.CurrentCulture, Resources.TraceDeleteAliasIp, vs.Ip, searchData.AliasName));
                    }
                }
            }
            catch (Exception ex)
            {
                // As on creation, a failed removal is reported as a warning and a Severe
                // notification only; the virtual server deletion is not undone.
                string message = string.Format(CultureInfo.CurrentCulture, Resources.WarningDeleteAliasIp, vs.Ip, ethernetName);
                Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.WARNING, message);
                Logger.ExceptionLog(Utility.GetCallMethodName(3), DLevel.WARNING, ex);
                NotifyMessage(EventHistoryLevel.Severe, message);
            }

            return aliasData;
        }

        /// <summary>
        /// Ifconfigファイルを作成する
        /// </summary>
        /// <param name="aliasData">Ifconfigファイル作成情報</param>
        private void CreateIfconfigFile(AliasData aliasData)
        {
            // エラーが発生していた場合か VIPの登録だった場合は処理しない
            if (aliasData == null || aliasData.AliasName == VIP_CONFIG_DEVICE)
            {
                return;
            }

            try
            {
                // Writes the ifconfig file for the alias through the adapter. A failure is logged,
                // notified as Severe and swallowed, like the alias step that precedes it.
                adapter.CreateIfconfigFile(aliasData);
                Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.INFO,
                    string.Format(CultureInfo.CurrentCulture, Resources.TraceCreateIfconfigFile, aliasData.SettingIpAddress, aliasData.AliasName));
            }
            catch (Exception ex)
            {
                // The message names both the VIP and the alias so the missing file can be traced
                // to its interface entry.
                string message = string.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateIfconfigFile, aliasData.SettingIpAddress, aliasData.AliasName);
                Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.WARNING, message);
                Logger.ExceptionLog(Utility.GetCallMethodName(3), DLevel.WARNING, ex);
                NotifyMessage(EventHistoryLevel.Severe, message);
            }
        }

        /// <summary>
        /// Ifconfigファイルを削除する
        /// </summary>
        /// <param name="aliasData">Ifconfigファイル解除情報</param>
        private void DeleteIfconfigFile(AliasData aliasData)
        {
            // エラーが発生していた場合か VIPの登録だった場合は処理しない
            if (aliasData == null || aliasData.AliasName == VIP_CONFIG_DEVICE)
            {
                return;
            }

            try
            {
                // Removes the file for the alias returned by DeleteAliasIp; a failure here is
                // reported and swallowed the same way.
                adapter.DeleteIfconfigFile(aliasData);
                Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.INFO,
                    string.Format(CultureInfo.CurrentCulture, Resources.TraceDeleteIfconfigFile, aliasData.SettingIpAddress, aliasData.AliasName));
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDeleteIfconfigFile, aliasData.SettingIpAddress, aliasData.AliasName);
                Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.WARNING, message);
                Logger.ExceptionLog(Utility.GetCallMethodName(3), DLevel.WARNING, ex);
                NotifyMessage(EventHistoryLevel.Severe, message);   
            }
        }
        #endregion

        #region Model Conversion メソッド

        /// <summary>
        /// VirtualServer を LoadBalancerGroup のリストに変換する
        /// </summary>
        protected List<LoadBalancerGroup> ConvertLBGroups(VirtualServer vs)
        {
            List<LoadBalancerGroup> lbGroups = new List<LoadBalancerGroup>();
            // A virtual server with no real servers yields an empty list, not null, so it produces
            // no groups at all.
            if (vs.RsList.Count == 0)
            {
                return lbGroups;
            }

            // One group is produced per real server. A virtual server with three real servers
            // gives three groups that share every virtual server field and differ only in the real
            // server fields.
            vs.RsList.ForEach(delegate(RealServer rs)
            {
                lbGroups.Add(ConvertLBGroup(vs, rs));
            });

            return lbGroups;
        }
        /// <summary>
        /// VirtualServer を LoadBalancerGroup に変換する
        /// </summary>
        protected LoadBalancerGroup ConvertLBGroup(VirtualServer vs, RealServer rs)
        {
            LoadBalancerGroup lbGroup = new LoadBalancerGroup();
            lbGroup.Name = vs.Name;
            // The device-side name serves both as the group name and as the virtual server name.
            lbGroup.VirtualServerName = lbGroup.Name;
            lbGroup.VirtualIpAddress = vs.Ip;
            lbGroup.VirtualPort = vs.Port;
            lbGroup.LoadBalanceType = vs.Type;
            // A non-empty OptionInfo on the real server overrides the virtual server's forward
            // type for this group only.
            lbGroup.ForwardType = string.IsNullOrEmpty(rs.OptionInfo) ? vs.ForwardType : Utility.ToForwardType(rs.OptionInfo);
            lbGroup.SessionType = vs.PersistentType;
            lbGroup.PersistentTime = vs.PersistentTime;
            lbGroup.VirtualProtocol = vs.Protocol;
            lbGroup.CpuLoadCapacity = vs.UseCpuLoad;
            lbGroup.RangeNetMask = vs.Netmask;
            lbGroup.CookiePersistentTime = vs.CookieTimeout;
            lbGroup.MaxConnectionCount = vs.MaxConnectionCount;

            // RealServer
            lbGroup.Segment = rs.Ip;
            // The real server IP becomes the segment, and the netmask is IPAddress.None rather
            // than a real mask.
            lbGroup.NetMask = IPAddress.None;
            // int.Parse throws a FormatException when the device reports a port that is not a
            // plain number.
            lbGroup.DefaultRealServerPort = int.Parse(rs.Port);
            lbGroup.DefaultRealServerCapacity = rs.Weight;
            lbGroup.ClientIpAddressFrom = rs.ClientIpAddressFrom;
            lbGroup.ClientIpAddressTo = rs.ClientIpAddressTo;
            lbGroup.ClientUrl = rs.ClientUrl;
            lbGroup.ClientContentType = rs.ClientType;

            return lbGroup;
        }

        /// <summary>
        /// LoadBalancerGroup から VirtualServer を生成する
        /// </summary>
        protected VirtualServer CreateVirtualServerData(LoadBalancerGroup lbGroup)
        {
            VirtualServer vs = new VirtualServer();
            vs.Name = lbGroup.VirtualServerName;
            vs.Ip = lbGroup.VirtualIpAddress;
            // Commas become colons, so "80,443" becomes "80:443"; IsSameVirtualServer applies the
            // same replacement so later lookups compare equal text.
            vs.Port = lbGroup.VirtualPort.Replace(",", ":");
            // Classified after the replacement: "80:443" is PortList, "8000-8080" is
            // RangePortNumber and "80" is AllPortNumber.
            vs.PortType = GetPortType(vs.Port);
            vs.Type = lbGroup.LoadBalanceType;
            vs.ForwardType = lbGroup.ForwardType;
            vs.PersistentType = lbGroup.SessionType;
            vs.PersistentTime = lbGroup.PersistentTime;
            vs.Protocol = lbGroup.VirtualProtocol;
            vs.UseCpuLoad = lbGroup.CpuLoadCapacity;
            vs.Netmask = lbGroup.RangeNetMask;
            vs.CookieTimeout = lbGroup.CookiePersistentTime;
            vs.MaxConnectionCount = lbGroup.MaxConnectionCount;
            
            return vs;
        }

        /// <summary>
        /// LoadBalancerGroup、ServerDefinition、IpAddressDefinitionから RealServer を生成する
        /// </summary>
        protected RealServer CreateRealServerData(LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            RealServer rs = new RealServer();
            // Only identity fields come from the definitions; SetRealServerData adds everything
            // else from the group.
            rs.Name = serverDef.HostName;
            rs.Ip = ipDef.IpAddress;

            SetRealServerData(lbGroup, rs);

            return rs;
        }

        /// <summary>
        /// LoadBalancerGroupから RealServer にデータを設定する
        /// </summary>
        protected void SetRealServerData(LoadBalancerGroup lbGroup, RealServer realServer)
        {
            // The port is stored as text, so 8080 becomes "8080"; IsSameRealServer compares ports
            // with the same conversion.
            realServer.Port = lbGroup.DefaultRealServerPort.ToString();
            realServer.Weight = lbGroup.DefaultRealServerCapacity;
            realServer.ClientIpAddressFrom = lbGroup.ClientIpAddressFrom;
            realServer.ClientIpAddressTo = lbGroup.ClientIpAddressTo;
            realServer.ClientUrl = lbGroup.ClientUrl;
            realServer.ClientType = lbGroup.ClientContentType;
        }

        /// <summary>
        /// タイプを取得する
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <returns>機能タイプ</returns>
        private FunctionType GetFunctionType(LoadBalancerGroup lbGroup)
        {
            // Opens its own short transaction, independent of any session the caller holds.
            using(Transaction session = Cmdb.Default.GetTransaction())
            {
                session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();

                List<NetworkDevice> networkdevices = GetNetworkDevices(session, lbGroup);

                // Only the first related device is used; a group is treated as belonging to a
                // single controller type.
                if (networkdevices.Count > 0)
                {
                    return networkdevices[0].FunctionType;
                }
            }

            // With no related device, InterSecVMLB is assumed, which also disables alias handling
            // in the callers.
            return FunctionType.InterSecVMLB;
        }

        /// <summary>
        /// VSのポート番号のセットから、ポートタイプを取得
        /// </summary>
        /// <param name="portNumber">VSのポート番号のセット</param>
        /// <returns>ポート番号のタイプ</returns>
        private PortConfigType GetPortType(string portNumber)
        {
            // The list test comes first, so "80:8000-8080" counts as PortList even though it
            // contains a range.
            if (portNumber.Contains(":") || portNumber.Contains(","))
            {
                return PortConfigType.PortList;
            }
            else if (portNumber.Contains("-"))
            {
                // A single range such as "8000-8080" without any separator.
                return PortConfigType.RangePortNumber;
            }
            else
            {
                // Everything else, including one plain port such as "80", falls into this type.
                return PortConfigType.AllPortNumber;
            }
        }
        #endregion

        #region SLB 情報取得系メソッド

        /// <summary>
        /// SLBから、アドレス情報を取得
        /// </summary>
        /// <param name="lbType">取得方式</param>
        /// <returns>プロダクト情報</returns>
        protected string GetProductData(FunctionType lbType)
        {
            // The controller type has to be set before the query so the adapter uses the command
            // set for that controller.
            this.adapter.ControllerType = lbType;
            return this.adapter.GetProductData();
        }

        /// <summary>
        /// SLBから、アドレス情報を取得
        /// </summary>
        /// <param name="lbType">取得方式</param>
        /// <returns>バージョン情報</returns>
        protected double GetVersionData(FunctionType lbType)
        {
            // Sets the controller type first, for the same reason as GetProductData, and returns
            // the adapter's numeric version.
            this.adapter.ControllerType = lbType;
            return this.adapter.GetVersionData();
        }

        /// <summary>
        /// SLBからVSとRSのデータを取得する
        /// </summary>
        protected LoadBalancerTable CollectLoadBalancerTable(FunctionType lbType)
        {
            // This call sets the adapter's ControllerType and runs the version query before the
            // table is read; the version it returns is not kept here.
            GetVersionData(lbType);
            return adapter.GetLoadBalancerTable();
        }

        /// <summary>
        /// 指定したLoadBalancerGroupと同一情報のIPVS情報が格納されているかどうかを判別する
        /// </summary>
        protected bool ContainsVirtualServer(LoadBalancerGroup lbGroup, LoadBalancerTable lbTable)
        {
            // True as soon as any virtual server on the device matches the group's name, VIP, port
            // text, balance type, session type and protocol.
            return lbTable.VsList.Exists(vs => IsSameVirtualServer(lbGroup, vs));
        }

        /// <summary>
        /// 指定したLoadBalancerGroup、ServerDefinition、IpAddressDefinitionと同一情報のIPVS情報が格納されているかどうかを判別する
        /// </summary>
        protected bool ContainsVirtualServer(LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef, LoadBalancerTable lbTable)
        {
            // A real server counts only inside a virtual server that matches the group; a matching
            // real server under another virtual server does not.
            return lbTable.VsList.Exists(delegate(VirtualServer vs)
            {
                    return IsSameVirtualServer(lbGroup, vs) ? vs.RsList.Exists(rs => IsSameRealServer(lbGroup, ipDef, rs)) : false;
            });
        }

        /// <summary>
        /// 指定したセットと同一情報のVSを返却する
        /// </summary>
        protected VirtualServer GetVirtualServer(LoadBalancerGroup lbGroup, LoadBalancerTable lbTable)
        {
            // Returns the first matching virtual server, or null when the table has none.
            return lbTable.VsList.Find(vs => IsSameVirtualServer(lbGroup, vs));
        }
        /// <summary>
        /// 指定したセットと同一情報のRSを返却する
        /// </summary>
        protected RealServer GetRealServer(LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef, LoadBalancerTable lbTable)
        {
            VirtualServer vs = GetVirtualServer(lbGroup, lbTable);
            // Returns null both when the virtual server is missing and when it has no matching
            // real server.
            return vs == null ? null : vs.RsList.Find(rs => IsSameRealServer(lbGroup, ipDef, rs));
        }

        /// <summary>
        /// 比較元と比較先の VirtualServer が同じかどうかを判別する
        /// </summary>
        private bool IsSameVirtualServer(LoadBalancerGroup lbGroup, VirtualServer vs)
        {
            // The port is compared as text between the group and the balancer. The group's
            // commas are turned into colons here the way CreateVirtualServerData does it, so a
            // multi-port set written with commas matches a balancer entry written with colons.
            return lbGroup.VirtualServerName == vs.Name
                        && lbGroup.VirtualIpAddress.Equals(vs.Ip)
                        && lbGroup.VirtualPort.Replace(",", ":") == vs.Port
                        && lbGroup.LoadBalanceType == vs.Type
                        && lbGroup.SessionType == vs.PersistentType
                        && lbGroup.VirtualProtocol == vs.Protocol;
        }

        /// <summary>
        /// 比較元と比較先の RealServer が同じかどうかを判別する
        /// </summary>
        private bool IsSameRealServer(LoadBalancerGroup lbGroup, IpAddressDefinition ipDef, RealServer rs)
        {
            // IP, port text and weight are always compared; client fields count only for the
            // session type that uses them: Source compares the client IP range, Url the URL and
            // Http the content type. For example, a Cookie group matches on the first three checks
            // alone.
            return ipDef.IpAddress.Equals(rs.Ip)
                        && lbGroup.DefaultRealServerPort.ToString() == rs.Port
                        && lbGroup.DefaultRealServerCapacity == rs.Weight
                        && (lbGroup.SessionType != SessionType.Source
                                || (Utility.IsEqualIpAddress(lbGroup.ClientIpAddressFrom, rs.ClientIpAddressFrom)
                                        && Utility.IsEqualIpAddress(lbGroup.ClientIpAddressTo, rs.ClientIpAddressTo)))
                        && (lbGroup.SessionType != SessionType.Url
                                || Utility.IsEqualUri(lbGroup.ClientUrl, rs.ClientUrl))
                        && (lbGroup.SessionType != SessionType.Http
                                || lbGroup.ClientContentType == rs.ClientType);
        }

        #endregion

        #region データアクセス系(Manager)

        /// <summary>
        /// Manager の情報を登録する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="manager">Manager</param>
        protected void CreateManager(Transaction session, Manager manager)
        {
            // Adds the manager record within the caller's transaction; committing is left to the
            // caller.
            cmdb.CreateManager(session, manager);
        }

        /// <summary>
        /// Manager の情報と情報に関係する NetworkDevice 、LoadBalancerGroup の情報を削除する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="manager">Manager</param>
        protected void DeleteManager(Transaction session, Manager manager)
        {
            // The manager's network devices are deleted first, each together with its related
            // groups, and the manager last, all in the same session.
            List<NetworkDevice> devices = GetNetworkDevices(session, manager);
            foreach (NetworkDevice device in devices)
            {
                cmdb.DeleteNetworkDevice(session, device);
            }

            cmdb.DeleteManager(session, manager);
        }

        /// <summary>
        /// Manager の情報を更新する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="manager">Manager</param>
        /// <param name="updatePassword">パスワードを更新するかどうか</param>
        protected void UpdateManager(Transaction session, Manager manager, bool updatePassword)
        {
            // The flag decides whether the stored password is overwritten; ChangeConnectionStatus
            // passes false to keep it.
            cmdb.UpdateManager(session, manager, updatePassword);
        }

        /// <summary>
        /// Manager を取得する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="managerType">Manager Type</param>
        /// <returns>Manager List</returns>
        protected List<Manager> GetManagers(Transaction session, ManagerType managerType)
        {
            return cmdb.GetManagers(session, managerType);
        }

        /// <summary>
        /// 指定した ID と同じ Manager の情報を取得する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="id">Manager ID</param>
        /// <returns>Manager</returns>
        protected Manager GetManager(Transaction session, Guid id)
        {
            return cmdb.GetManager(session, id);
        }

        /// <summary>
        /// Manager の情報と同じ情報を取得する
        /// </summary>
        /// <returns>Manger</returns>
        protected Manager GetManager(string managerName, IPAddress managerIp, int managerPort, List<Manager> searchManagers)
        {
            // Searches the given list in memory rather than the store, matching on name, IP and
            // port.
            return cmdb.GetManager(managerName, managerIp, managerPort, searchManagers);
        }

        /// <summary>
        /// Manager の情報と同じ情報が格納されているかどうかを判別する
        /// </summary>
        /// <returns>true : 格納されている / false : 格納されていない</returns>
        protected bool ContainsManager(string managerName, IPAddress managerIp, int managerPort, List<Manager> searchManagers)
        {
            return cmdb.ContainsManager(managerName, managerIp, managerPort, searchManagers);
        }

        /// <summary>
        /// Manager の情報のパラメータ文字列を取得する
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <returns>Managerのパラメータ</returns>
        protected string GetParameterString(Manager manager)
        {
            // Builds the identification text used in connection and validation messages; no
            // culture is applied, so values appear in their default ToString form.
            return string.Format("Manager Name = {0} IP Address = {1} Port = {2} Type = {3}"
                     , manager.HostName, manager.IpAddress, manager.PortNo, manager.Type);
        }

        /// <summary>
        /// Manager の情報のチェックを行う
        /// </summary>
        /// <param name="manager">Manager</param>
        protected void CheckParameter(Manager manager)
        {
            // ThrowArgumentException always throws, so the later checks never run with a null
            // manager.
            if (manager == null)
            {
                ThrowArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorArgumentNull));
            }

            // Either an IP address or a non-empty host name is enough; only a manager with neither
            // is rejected.
            if (manager.IpAddress == null)
            {
                if (manager.HostName == null || manager.HostName.Length == 0)
                {
                    ThrowArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerHostOrIp, GetParameterString(manager)));
                }
            }

            // Port 0 passes this check; only values below 0 or above 65535 are rejected.
            if ((manager.PortNo < 0) || (manager.PortNo > 65535))
            {
                ThrowArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerPort, GetParameterString(manager)));
            }
        }

        #endregion

        #region データアクセス系(NetworkDevice)

        /// <summary>
        /// NetworkDevice の情報を登録する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="manager">Manager</param>
        /// <param name="device">NetworkDevice</param>
        protected void CreateNetworkDevice(Transaction session, Manager manager, NetworkDevice device)
        {
            // Records the device under the manager in the caller's session.
            cmdb.CreateNetworkDevice(session, manager, device);
        }

        /// <summary>
        /// NetworkDevice の情報と情報に関係する LoadBalancerGroup の情報を削除する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="device">NetworkDevice</param>
        protected void DeleteNetworkDevice(Transaction session, NetworkDevice device)
        {
            cmdb.DeleteNetworkDevice(session, device);
        }

        /// <summary>
        /// NetworkDevice の情報を更新する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="device">NetworkDevice</param>
        protected void UpdateNetworkDevice(Transaction session, NetworkDevice device)
        {
            cmdb.UpdateNetworkDevice(session, device);
        }

        /// <summary>
        /// Manager に関係する NetworkDevice を取得する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="manager">Manager</param>
        /// <returns>NetworkDeviceの一覧</returns>
        protected List<NetworkDevice> GetNetworkDevices(Transaction session, Manager manager)
        {
            return cmdb.GetNetworkDevices(session, manager);
        }

        /// <summary>
        /// LoadBalancerGroup に関係する NetworkDevice を取得する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <returns>NetworkDeviceの一覧</returns>
        protected List<NetworkDevice> GetNetworkDevices(Transaction session, LoadBalancerGroup lbGroup)
        {
            return cmdb.GetNetworkDevices(session, lbGroup);
        }

        /// <summary>
        /// 指定した ID と同じ NetworkDevice の情報を取得する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="id">NetworkDevice ID</param>
        /// <returns>NetworkDevice</returns>
        protected NetworkDevice GetNetworkDevice(Transaction session, Guid id)
        {
            return cmdb.GetNetworkDevice(session, id);
        }

        /// <summary>
        /// NetworkDevice の情報と同じ情報を取得する
        /// </summary>
        /// <param name="deviceName">デバイス名</param>
        /// <param name="searchDevices">現在のデバイスをいくつか含むリスト</param>
        /// <returns>NetworkDevice</returns>
        protected NetworkDevice GetNetworkDevice(string deviceName, List<NetworkDevice> searchDevices)
        {
            // Matching is delegated to CmdbUtility over the given list, with null as the middle
            // argument.
            return cmdb.GetNetworkDevice(deviceName, null, searchDevices);
        }

        /// <summary>
        /// NetworkDevice の情報と同じ情報が格納されているかどうかを判別する
        /// </summary>
        /// <param name="deviceName">デバイス名</param>
        /// <param name="searchDevices">現在のデバイスをいくつか含むリスト</param>
        /// <returns>true : 格納されている / false : 格納されていない</returns>
        protected bool ContainsNetworkDevice(string deviceName, List<NetworkDevice> searchDevices)
        {
            return cmdb.ContainsNetworkDevice(deviceName, null, searchDevices);
        }

        /// <summary>
        /// NetworkDevice  の削除フラグを変更する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="device">NetworkDevice</param>
        /// <param name="setFlg">true : 削除要求期間の開始 / false : 削除要求期間の終了</param> 
        protected void ChangeDeletePending(Transaction session, NetworkDevice device, bool setFlg)
        {
            // Sets or clears the delete-pending state of the device in the caller's session, so
            // CheckDeletePending reads it afterwards.
            cmdb.ChangeDeletePending(session, device, setFlg);
        }

        /// <summary>
        /// 削除要求のチェック
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="device">NetworkDevice</param>
        /// <param name="level">DLevel.WARNING でメッセージ , DLevel.ERROR で例外</param>
        protected void CheckDeletePending(string methodName, NetworkDevice device, DLevel level)
        {
            // Devices that are not pending deletion pass without any message.
            if (!Utility.IsDeletePending(device.ManagedSubStatus))
            {
                return;
            }

            // WARNING only logs at debug level and sends a Warning notification, and the operation
            // continues. Every other level, not only ERROR, throws an OperationException.
            if (level == DLevel.WARNING)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.WarningTargetDeletePending, GetParameterString(device));
                Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.DEBUG, message);
                NotifyMessage(EventHistoryLevel.Warning, message);
            }
            else
            {
                ThrowOperationException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorTargetDeletePending, GetParameterString(device)));
            }
        }

        /// <summary>
        /// NetworkDevice の情報のパラメータ文字列を取得する
        /// </summary>
        /// <param name="device">NetworkDevice</param>
        /// <returns>NetworkDeviceのパラメータ</returns>
        protected string GetParameterString(NetworkDevice device)
        {
            // Builds the identification text used in device messages and exceptions.
            return string.Format("NetworkDevice Name = {0} IP Address = {1} Type = {2}"
                     , device.Name, device.IpAddress, device.Type);
        }

        /// <summary>
        /// NetworkDevice の情報のチェックを行う
        /// </summary>
        /// <param name="device">NetworkDevice</param>
        protected void CheckParameter(NetworkDevice device)
        {
            // A device needs a name and an IP address; the message reports only the type, not
            // which field is missing.
            if (device == null || string.IsNullOrEmpty(device.Name) || device.IpAddress == null)
            {
                ThrowArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorArgumentException, typeof(NetworkDevice)));
            }
        }

        #endregion

        #region データアクセス系(LoadBalancerGroup)

        /// <summary>
        /// LoadBalancerGroup の情報を登録する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="device">NetworkDevice</param>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        protected void CreateLBGroup(Transaction session, NetworkDevice device, LoadBalancerGroup lbGroup)
        {
            // Both statuses are overwritten to Create before storing, whatever the caller had set.
            lbGroup.ManagedStatus = ManagedStatus.Create;
            lbGroup.ManagedSubStatus = ManagedSubStatus.Create;
            cmdb.CreateLBGroup(session, device, lbGroup);
        }

        /// <summary>
        /// LoadBalancerGroup の情報を削除する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        protected void DeleteLBGroup(Transaction session, LoadBalancerGroup lbGroup)
        {
            cmdb.DeleteLBGroup(session, lbGroup);
        }

        /// <summary>
        /// LoadBalance の情報を更新する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        protected void UpdateLBGroup(Transaction session, LoadBalancerGroup lbGroup)
        {
            cmdb.UpdateLBGroup(session, lbGroup);
        }

        /// <summary>
        /// NetworkDevice に関係する LoadBalancerGroup を取得する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="device">NetworkDevice</param>
        /// <returns>LoadBalancerGroup</returns>
        protected List<LoadBalancerGroup> GetLBGroups(Transaction session, NetworkDevice device)
        {
            return cmdb.GetLBGroups(session, device);
        }

        /// <summary>
        /// 指定した ID と同じ LoadBalancerGroup の情報を取得する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="id">LoadBalancerGroup ID</param>
        /// <returns>LoadBalancerGroup</returns>
        protected LoadBalancerGroup GetLBGroup(Transaction session, Guid id)
        {
            return cmdb.GetLBGroup(session, id);
        }

        /// <summary>
        /// LoadBalancerGroup の情報と同じ情報を取得する
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <returns>LoadBalancerGroup</returns>
        protected LoadBalancerGroup GetLBGroup(LoadBalancerGroup lbGroup, List<LoadBalancerGroup> searchGroups)
        {
            // Matching uses sixteen group fields, so a group with the same virtual server but
            // another segment or real server port is not found.
            return cmdb.GetLBGroup(lbGroup.VirtualServerName, lbGroup.VirtualIpAddress, lbGroup.VirtualPort,
                            lbGroup.LoadBalanceType, lbGroup.ForwardType, lbGroup.SessionType, lbGroup.VirtualProtocol,
                            lbGroup.Segment, lbGroup.NetMask, lbGroup.DefaultRealServerPort, lbGroup.DefaultRealServerCapacity,
                            lbGroup.RangeNetMask, lbGroup.ClientIpAddressFrom, lbGroup.ClientIpAddressTo, lbGroup.ClientUrl,
                            lbGroup.ClientContentType, searchGroups);
        }

        /// <summary>
        /// LoadBalancerGroup の情報と同じ情報が格納されているかどうかを判別する
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <returns>true : 格納されている / false : 格納されていない</returns>
        protected bool ContainsLBGroup(LoadBalancerGroup lbGroup, List<LoadBalancerGroup> searchGroups)
        {
            return cmdb.ContainsLBGroup(lbGroup.VirtualServerName, lbGroup.VirtualIpAddress, lbGroup.VirtualPort, 
                            lbGroup.LoadBalanceType, lbGroup.ForwardType, lbGroup.SessionType, lbGroup.VirtualProtocol,
                            lbGroup.Segment, lbGroup.NetMask, lbGroup.DefaultRealServerPort, lbGroup.DefaultRealServerCapacity,
                            lbGroup.RangeNetMask, lbGroup.ClientIpAddressFrom, lbGroup.ClientIpAddressTo, lbGroup.ClientUrl,
                            lbGroup.ClientContentType, searchGroups);
        }

        /// <summary>
        /// VirtualServer の情報と同じ情報を取得する
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <returns>LoadBalancerGroup</returns>
        protected LoadBalancerGroup GetLBGroupVirtualServer(LoadBalancerGroup lbGroup, List<LoadBalancerGroup> searchGroups)
        {
            // Matching uses only the seven virtual server level fields, so any group that shares
            // the virtual server is found regardless of its real server settings.
            return cmdb.GetLBGroup(lbGroup.VirtualServerName, lbGroup.VirtualIpAddress, lbGroup.VirtualPort,
                            lbGroup.LoadBalanceType, lbGroup.ForwardType, lbGroup.SessionType, lbGroup.VirtualProtocol, searchGroups);
        }

        /// <summary>
        /// LoadBalancerGroup の情報と同じ情報が格納されているかどうかを判別する
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param> 
        /// <returns>true : 格納されている / false : 格納されていない</returns>
        protected bool ContainsLBGroupVirtualServer(LoadBalancerGroup lbGroup, List<LoadBalancerGroup> searchGroups)
        {
            return cmdb.ContainsLBGroup(lbGroup.VirtualServerName, lbGroup.VirtualIpAddress, lbGroup.VirtualPort,
                            lbGroup.LoadBalanceType, lbGroup.ForwardType, lbGroup.SessionType, lbGroup.VirtualProtocol, searchGroups);
        }

        /// <summary>
        /// LoadBalancerGroup の削除フラグを変更する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <param name="setFlg">true : 削除要求期間の開始 / false : 削除要求期間の終了</param>
        protected void ChangeDeletePending(Transaction session, LoadBalancerGroup lbGroup, bool setFlg)
        {
            // The LoadBalancerGroup overload of the delete-pending switch, used with the same
            // meaning of setFlg as the device version.
            cmdb.ChangeDeletePending(session, lbGroup, setFlg);
        }

        /// <summary>
        /// ServerDefinition と IpAddressDefinition の情報を、LoadBalancerGroupRelation を使用して LoadBalancerGroup に登録する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <param name="serverDef">ServerDefinition</param>
        /// <param name="ipDef">IpAddressDefinition</param>
        protected void ConectLoadBalancerGroupRelation(Transaction session, LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            cmdb.ConectLoadBalancerGroupRelation(session, lbGroup, serverDef, ipDef);
        }

        /// <summary>
        /// ServerDefinition と IpAddressDefinition の情報と LoadBalancerGroup の関連情報を解除する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <param name="serverDef">ServerDefinition</param>
        /// <param name="ipDef">IpAddressDefinition</param>
        protected void DisconnectLoadBalancerGroupRelation(Transaction session, LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            cmdb.DisconnectLoadBalancerGroupRelation(session, lbGroup, serverDef, ipDef);
        }

        /// <summary>
        /// 削除要求のチェック
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="lbGroup">LoadBalancerGroup</param> 
        protected void CheckDeletePending(string methodName, LoadBalancerGroup lbGroup)
        {
            // Groups that are not pending deletion pass silently.
            if (!Utility.IsDeletePending(lbGroup.ManagedSubStatus))
            {
                return;
            }

            string message = string.Format(CultureInfo.CurrentCulture, Resources.WarningTargetDeletePending, GetParameterString(lbGroup));
            // Unlike the device version, this only notifies, without a level, and never throws or
            // logs.
            NotifyMessage(message);
        }

        /// <summary>
        /// LoadBalancerGroup の情報のパラメータ文字列を取得する
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <returns>LoadBalancerGroupのパラメータ</returns>
        protected string GetParameterString(LoadBalancerGroup lbGroup)
        {
            StringBuilder param = new StringBuilder();
            // Uses the group name rather than VirtualServerName, which for LVS devices holds the
            // VIP text after SetDefaultParameter.
            param.AppendFormat("VS Name = {0} IP Adress = {1} Port = {2} LoadBalanceType = {3} ForwardType = {4} SessionType = {5} ProtocolType = {6}",
                            lbGroup.Name, lbGroup.VirtualIpAddress, lbGroup.VirtualPort, lbGroup.LoadBalanceType, lbGroup.ForwardType, lbGroup.SessionType, lbGroup.VirtualProtocol);

            // Weight is shown only for weighted balancing, where it is meaningful.
            if (lbGroup.LoadBalanceType == LoadBalanceType.Weighted)
            {
                param.AppendFormat(" Weight = {0}", lbGroup.DefaultRealServerCapacity);
            }
            if (lbGroup.SessionType == SessionType.Source)
            {
                // A set RangeNetMask is shown instead of the from/to pair, e.g. " IP Range = [x]"
                // rather than " IP Range = [from, to]".
                param.Append(lbGroup.RangeNetMask == null
                                ? string.Format(" IP Range = [{0}, {1}]", lbGroup.ClientIpAddressFrom, lbGroup.ClientIpAddressTo)
                                : string.Format(" IP Range = [{0}]", lbGroup.RangeNetMask));
            }
            if (lbGroup.SessionType == SessionType.Url)
            {
                param.AppendFormat(" Url = {0}", lbGroup.ClientUrl);
            }
            if (lbGroup.SessionType == SessionType.Http)
            {
                param.AppendFormat(" ClientType = {0}", lbGroup.ClientContentType);
            }

            return param.ToString();
        }

        /// <summary>
        /// LoadBalancerGroup、ServerDefinition、IpAddressDefinition の情報のパラメータ文字列を取得する
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <param name="serverDef">ServerDefinition</param>
        /// <returns>LoadBalancerGroups、ServerDefinition、IpAddressDefinition のパラメータ</returns>
        protected string GetParameterString(LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            // Describes one real server entry using the group's default port and weight, as they
            // would be sent to the device.
            return string.Format("Rs Name = {0} IP Adress = {1} Port = {2} Weight = {3}",
                     serverDef.HostName, ipDef.IpAddress, lbGroup.DefaultRealServerPort, lbGroup.DefaultRealServerCapacity);
        }

        /// <summary>
        /// LoadBalancerGroup の情報のチェックを行う
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        protected void CheckParameter(LoadBalancerGroup lbGroup)
        {
            // The null test comes first, so the helper checks never run with a null group.
            if (lbGroup == null || !IsSupportVirtualServer(lbGroup) || !IsSupportRealServer(lbGroup))
            {
                ThrowArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorArgumentException, typeof(LoadBalancerGroup)));
            }
        }

        /// <summary>
        /// 仮想サーバの必須の内容が指定しているかどうかを判別する
        /// </summary>
        private bool IsSupportVirtualServer(LoadBalancerGroup lbGroup)
        {
            // A group needs a name, a VIP other than IPAddress.None and a valid port set.
            if (string.IsNullOrEmpty(lbGroup.Name)
                    || lbGroup.VirtualIpAddress.Equals(IPAddress.None)
                    || !IsSupportPortNumber(lbGroup.VirtualPort))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ポート番号のセットの内容が正しいかどうかを判別する
        /// </summary>
        private bool IsSupportPortNumber(string portString)
        {
            if (string.IsNullOrEmpty(portString))
            {
                return false;
            }

            // Every piece produced by the split must be a whole number from 1 to 65535; the first
            // failing piece rejects the whole set.
            string[] ports = Utility.SplitPortNoList(portString);
            int convert = 0;
            foreach(string port in ports)
            {
                convert = 0;
                if (!int.TryParse(port, out convert))
                {
                    return false;
                }
                if (convert < 1 || convert > 65535)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 実サーバの必須の内容が指定しているかどうかを判別する
        /// </summary>
        private bool IsSupportRealServer(LoadBalancerGroup lbGroup)
        {
            // The real server port may be 0, unlike the virtual ports, and the weight must lie
            // between 0 and 65000 inclusive.
            if (lbGroup.Segment.Equals(IPAddress.None)
                    || lbGroup.DefaultRealServerPort < 0 || lbGroup.DefaultRealServerPort > 65535
                    || lbGroup.DefaultRealServerCapacity < 0 || lbGroup.DefaultRealServerCapacity > 65000)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region データアクセス系(LoadBalancerGroupRelation)

       /// <summary>
        /// LoadBalancerGroupRelation の情報を削除する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroupRelation">LoadBalancerGroupRelation</param>
        protected void DeleteLoadBalancerGroupRelation(Transaction session, LoadBalancerGroupRelation lbGroupRelation)
        {
            cmdb.DeleteLoadBalancerGroupRelation(session, lbGroupRelation);
        }

        /// <summary>
        /// LoadBalancerGroupRelation の情報を更新する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroupRelation">LoadBalancerGroupRelation</param>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        protected void UpdateLoadBalancerGroupRelation(Transaction session, LoadBalancerGroupRelation lbGroupRelation, LoadBalancerGroup lbGroup)
        {
            cmdb.UpdateLoadBalancerGroupRelation(session, lbGroupRelation, lbGroup);
        }

        /// <summary>
        /// LoadBalancerGroupRelation の情報と同じ情報を取得する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <returns>LoadBalancerGroupRelation 配列</returns>
        protected List<LoadBalancerGroupRelation> GetLoadBalancerGroupRelation(Transaction session, LoadBalancerGroup lbGroup)
        {
            return cmdb.GetLoadBalancerGroupRelation(session, lbGroup);
        }

        /// <summary>
        /// LoadBalancerGroupRelation の情報と同じ情報を取得する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroupRelation">LoadBalancerGroupRelation</param>
        /// <returns>ServerDefinition</returns>
        protected ServerDefinition GetServerDefinition(Transaction session, LoadBalancerGroupRelation lbGroupRelation)
        {
            return cmdb.GetServerDefinition(session, lbGroupRelation);
        }

        /// <summary>
        /// LoadBalancerGroupRelation の情報と同じ情報を取得する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroupRelation">LoadBalancerGroupRelation</param>
        /// <returns>IpAddressDefinition</returns>
        protected IpAddressDefinition GetIpAddressDefinition(Transaction session, LoadBalancerGroupRelation lbGroupRelation)
        {
            // Resolves the server definition first because the IP lookup needs both it and the
            // relation.
            ServerDefinition serverDef = GetServerDefinition(session, lbGroupRelation);

            return cmdb.GetIpAddressDefinition(session, serverDef, lbGroupRelation);
        }

        /// <summary>
        /// LoadBalancerGroupRelation の情報と同じ情報を取得する
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="lbGroupRelation">LoadBalancerGroupRelation</param>
        /// <returns>IpAddressDefinition</returns>
        protected IpAddressDefinition GetIpAddressDefinition(Transaction session, ServerDefinition serverDef, LoadBalancerGroupRelation lbGroupRelation)
        {
            // Overload for callers that already hold the server definition, skipping the extra
            // lookup.
            return cmdb.GetIpAddressDefinition(session, serverDef, lbGroupRelation);
        }

        /// <summary>
        /// ModelのReserveを行う
        /// </summary>
        /// <param name="targetId">targetId</param>
        protected bool ReserveModel(Guid targetId, string targetName)
        {
            // Thrown directly rather than through ThrowArgumentException, so there is no log entry
            // or notification.
            if (targetId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
            }

            // The reservation is made under the OWNER value; a refusal is not an exception but a
            // warning, a notification and a false result, and the caller decides what to skip.
            if (!cmdb.ReserveModel(targetId, OWNER))
            {
                Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.WARNING,
                    string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveFailed, targetName, targetId));

                NotifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveFailed, targetId, targetName));
                return false;
            }

            // A successful reservation is logged at trace level only.
            Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.TRACE,
                string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveSuccess, targetId, targetName));

            return true;
        }

        /// <summary>
        /// ModelのUnreserveを行う
        /// </summary>
        /// <param name="targetId">targetId</param>
        protected void UnreserveModel(Guid targetId)
        {
            if (targetId == Guid.Empty)
            {
                // As in ReserveModel, an empty identifier throws directly without logging or
                // notifying.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
            }

            // Releases under the same OWNER used by ReserveModel, so it pairs with a reservation
            // made here.
            cmdb.UnreserveModel(targetId, OWNER);

            Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.TRACE,
                string.Format(CultureInfo.CurrentCulture, Resources.TraceUnreserve, targetId));
        }

        #endregion

        #region Utility メソッド

        /// <summary>
        /// Orchestratorへの通知並びに自身の保持する OperationProgress のプロパティProgressPercentage応答値の更新を行う
        /// </summary>
        /// <param name="method">メソッド名</param> 
        /// <param name="percentage">進捗率</param>
        protected void SetProgressPercentage(string method, int percentage)
        {
            // Logs the new percentage at DEBUGPLUS under the given method name before updating the
            // value reported as progress.
            Logger.DebugLog(method, DLevel.DEBUGPLUS, "----- " + string.Format(CultureInfo.CurrentCulture, Resources.ProgressRate, percentage) + "% -----");
            this.ProgressPercentage = percentage;
        }

        /// <summary>
        /// 通知メッセージを送信する
        /// </summary>
        /// <param name="message">メッセージ</param>
        protected void NotifyMessage(string message)
        {
            // Strips every brace before passing the text on, so "VS {web}" is sent as "VS web".
            base.NotifyMessage(message.Replace("{", "").Replace("}", ""));
        }

        /// <summary>
        /// 通知メッセージを送信する
        /// </summary>
        /// <param name="level">データの重要度を示すオブジェクト。</param>
        /// <param name="message">メッセージ</param>
        protected void NotifyMessage(EventHistoryLevel level, string message)
        {
            // Same brace stripping as the single-argument overload, with the severity passed
            // through.
            base.NotifyMessage(level, message.Replace("{", "").Replace("}", ""));
        }

        /// <summary>
        /// ArgumentException を発生する
        /// </summary>
        /// <param name="msg">msg</param>
        protected void ThrowArgumentException(string msg)
        {
            // The order is log, then Critical notification, then throw, so a message is always
            // recorded before the exception leaves.
            Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.ERROR, msg);
            NotifyMessage(EventHistoryLevel.Critical, msg);
            throw new ArgumentException(msg);
        }

        /// <summary>
        /// ArgumentException を発生する
        /// </summary>
        /// <param name="msg">msg</param>
        /// <param name="ex">Exception</param>
        protected void ThrowArgumentException(string msg, Exception ex)
        {
            // Also writes the inner exception to the exception log before notifying and throwing.
            Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.ERROR, msg);
            Logger.ExceptionLog(Utility.GetCallMethodName(3), DLevel.ERROR, ex);
            NotifyMessage(EventHistoryLevel.Critical, msg);
            throw new ArgumentException(msg, ex);
        }

        /// <summary>
        /// OperationException を発生する
        /// </summary>
        /// <param name="msg">msg</param>
        protected void ThrowOperationException(string msg)
        {
            // Used where the operation itself cannot proceed, such as a delete-pending target or a
            // conflicting group.
            Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.ERROR, msg);
            NotifyMessage(EventHistoryLevel.Critical, msg);
            throw new OperationException(msg);
        }

        /// <summary>
        /// OperationException を発生する
        /// </summary>
        /// <param name="msg">msg</param>
        /// <param name="ex">Exception</param>
        protected void ThrowOperationException(string msg, Exception ex)
        {
            // Keeps the inner exception both in the log and as InnerException.
            Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.ERROR, msg);
            Logger.ExceptionLog(Utility.GetCallMethodName(3), DLevel.ERROR, ex);
            NotifyMessage(EventHistoryLevel.Critical, msg);
            throw new OperationException(msg, ex);
        }

        /// <summary>
        /// NotSupportedException を発生する
        /// </summary>
        /// <param name="msg">msg</param>
        protected void ThrowNotSupportedException(string msg)
        {
            // Used by CheckNotSupport; the first unsupported setting found ends the checks.
            Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.ERROR, msg);
            NotifyMessage(EventHistoryLevel.Critical, msg);
            throw new NotSupportedException(msg);
        }

        /// <summary>
        /// ConnectionException を発生する
        /// </summary>
        /// <param name="msg">msg</param>
        /// <param name="ex">Exception</param>
        protected void ThrowConnectionException(string msg, Exception ex)
        {
            // SSHOpen, FindFile and FindSymbolicLink report their failures through this helper.
            Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.ERROR, msg);
            Logger.ExceptionLog(Utility.GetCallMethodName(3), DLevel.ERROR, ex);
            NotifyMessage(EventHistoryLevel.Critical, msg);
            throw new ConnectionException(msg, ex);
        }

        /// <summary>
        /// VirtualServer と同一情報の LoadBalancerGroup がリスト内にあるかチェックを行う
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <param name="searchGroup">現在のLoadBalancerGroupをいくつか含むリスト</param> 
        protected void CheckDuplicateVS(LoadBalancerGroup lbGroup, List<LoadBalancerGroup> searchGroup)
        {
            // Compares the group against every other group in the list, and the first conflict
            // found throws.
            foreach (LoadBalancerGroup tmp in searchGroup)
            {
                // The group's own stored copy is skipped by Identifier, so re-validating an edited
                // group does not conflict with itself.
                if (lbGroup.Identifier == tmp.Identifier)
                {
                    continue;
                }

                // A name must always map to one VIP: the same name with another VIP is rejected.
                if (lbGroup.Name == tmp.Name && !lbGroup.VirtualIpAddress.Equals(tmp.VirtualIpAddress))
                {
                    string ip = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDifferentIPAddress, tmp.Name, tmp.VirtualIpAddress);
                    ThrowOperationException(ip, new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ExistingLoadBalancerGroup, GetParameterString(tmp))));
                }

                // Likewise a VIP may carry only one name: another name on the same VIP is
                // rejected.
                if (lbGroup.Name != tmp.Name && lbGroup.VirtualIpAddress.Equals(tmp.VirtualIpAddress))
                {
                    string name = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDifferentGroupName, tmp.Name, tmp.VirtualIpAddress);
                    ThrowOperationException(name, new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ExistingLoadBalancerGroup, GetParameterString(tmp))));
                }

                // Groups differing in both name and VIP are unrelated. Past this point, name and
                // VIP are both equal.
                if (lbGroup.Name != tmp.Name && !lbGroup.VirtualIpAddress.Equals(tmp.VirtualIpAddress))
                {
                    continue;
                }

                // Groups on one virtual server must share the balance type, and with Weighted also
                // the CPU load setting. This is checked before the port, so it applies even across
                // different ports.
                if (lbGroup.LoadBalanceType != tmp.LoadBalanceType || (lbGroup.LoadBalanceType == LoadBalanceType.Weighted && lbGroup.CpuLoadCapacity != tmp.CpuLoadCapacity))
                {
                    string type = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDifferentLoadBalanceType, tmp.Name, tmp.VirtualIpAddress, tmp.LoadBalanceType);
                    ThrowOperationException(type, new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ExistingLoadBalancerGroup, GetParameterString(tmp))));
                }

                // Different ports on the same virtual server are allowed to differ in the
                // remaining settings.
                if (lbGroup.VirtualPort != tmp.VirtualPort)
                {
                    continue;
                }

                // From here on, name, VIP and port all match, so protocol, session and persistence
                // settings must agree as well.
                if (lbGroup.VirtualProtocol != tmp.VirtualProtocol)
                {
                    string protocol = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDifferentProtocol, tmp.Name, tmp.VirtualIpAddress, tmp.VirtualPort, tmp.VirtualProtocol);
                    ThrowOperationException(protocol, new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ExistingLoadBalancerGroup, GetParameterString(tmp))));
                }

                if (lbGroup.SessionType != tmp.SessionType)
                {
                    string session = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDifferentSessionType, tmp.Name, tmp.VirtualIpAddress, tmp.VirtualPort, tmp.SessionType);
                    ThrowOperationException(session, new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ExistingLoadBalancerGroup, GetParameterString(tmp))));
                }
                // For Source sessions the range netmask must match too, compared with the IP
                // helper.
                if (lbGroup.SessionType == SessionType.Source && !Utility.IsEqualIpAddress(lbGroup.RangeNetMask, tmp.RangeNetMask))
                {
                    string source = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDifferentRangeNetMask, tmp.Name, tmp.RangeNetMask);
                    ThrowOperationException(source, new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ExistingLoadBalancerGroup, GetParameterString(tmp))));
                }
                // Persistence timing and the connection limit are compared exactly.
                if (lbGroup.PersistentTime != tmp.PersistentTime)
                {
                    string persistent = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDifferentPersistentTime, tmp.Name, tmp.PersistentTime);
                    ThrowOperationException(persistent, new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ExistingLoadBalancerGroup, GetParameterString(tmp))));
                }
                if (lbGroup.CookiePersistentTime != tmp.CookiePersistentTime)
                {
                    string cookie = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDifferentPersistentTime, tmp.Name, tmp.CookiePersistentTime);
                    ThrowOperationException(cookie, new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ExistingLoadBalancerGroup, GetParameterString(tmp))));
                }
                if (lbGroup.MaxConnectionCount != tmp.MaxConnectionCount)
                {
                    string connection = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDifferentMaxConnectionCount, tmp.Name, tmp.MaxConnectionCount);
                    ThrowOperationException(connection, new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ExistingLoadBalancerGroup, GetParameterString(tmp))));
                }
            }
        }

        /// <summary>
        /// LoadBalancerGroup と NetworkDevice の情報を比較し、同一のIPがないかどうかをチェックする
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <param name="device">NetworkDevice</param>
        protected void CheckDuplicateIp(LoadBalancerGroup lbGroup, NetworkDevice device)
        {
            // A VIP equal to the device's own address is rejected.
            if (lbGroup.VirtualIpAddress.Equals(device.IpAddress))
            {
                ThrowArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorLoadBalancerVsIpAddress, GetParameterString(lbGroup)));
            }
        }

        /// <summary>
        /// LoadBalancerGroupに、デフォルト値、Null を設定する。
        /// </summary>
        /// <param name="device">NetworkDevice</param>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        protected void SetDefaultParameter(NetworkDevice device, LoadBalancerGroup lbGroup)
        {
            // The order of steps matters: unused fields are cleared first, then name and port are
            // derived, weight and forward type are forced, and the Source override for the new
            // VMLB specification runs last and wins.
            FunctionType functionType = device.FunctionType;

            // Resets the fields the chosen session type does not use before any defaults are
            // derived from them.
            InitializeNotRalationData(lbGroup);

            // VMLB virtual servers are named after the group; for other controllers the VIP text
            // becomes the name.
            lbGroup.VirtualServerName = Utility.IsInterSecVmlb(functionType) ? lbGroup.Name : lbGroup.VirtualIpAddress.ToString();

            // Normalises the port text before it is used below and stored.
            lbGroup.VirtualPort = AdjustmentVirtualPort(lbGroup.VirtualPort);

            // Non-weighted balancing ignores weight, so it is reset to 1 and CPU load is turned
            // off.
            if (lbGroup.LoadBalanceType != LoadBalanceType.Weighted)
            {
                lbGroup.DefaultRealServerCapacity = DEFAULT_SERVER_WEIGHT;
                lbGroup.CpuLoadCapacity = false;
            }

            // With CPU load balancing the weight is reset to 1 as well.
            if (lbGroup.CpuLoadCapacity)
            {
                lbGroup.DefaultRealServerCapacity = DEFAULT_SERVER_WEIGHT;
            }

            // Layer 7 session types are always run in Masquerade forwarding.
            if (IsLayer7LoadBalancing(lbGroup))
            {
                lbGroup.ForwardType = ForwardType.Masquerade;
            }
            // Tunnel mode always, and Routing on VMLB, take the real server port from the adjusted
            // virtual port; int.Parse throws if the extracted text is not a number.
            if (lbGroup.ForwardType == ForwardType.TunnelMode || (Utility.IsInterSecVmlb(functionType) && lbGroup.ForwardType == ForwardType.Routing))
            {
                lbGroup.DefaultRealServerPort = int.Parse(Utility.SplitPortNo(lbGroup.VirtualPort));
            }

            // For new-specification VMLB with Source sessions, round robin is forced, persistence
            // is cleared, weight and CPU load are reset and the client IP range is cleared,
            // overriding the earlier steps.
            if (Utility.IsNewSpecificationInterSecVmlb(device) && lbGroup.SessionType == SessionType.Source)
            {
                lbGroup.LoadBalanceType = LoadBalanceType.RoundRobin;
                lbGroup.PersistentTime = 0;
                lbGroup.DefaultRealServerCapacity = DEFAULT_SERVER_WEIGHT;
                lbGroup.CpuLoadCapacity = false;
                lbGroup.ClientIpAddressFrom = null;
                lbGroup.ClientIpAddressTo = null;
            }
        }

        /// <summary>
        /// LoadBalancerGroup に関係のない、Null データを削除する
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        private void InitializeNotRalationData(LoadBalancerGroup lbGroup)
        {
            // Each case clears only what its session type does not use; any session type without a
            // case, such as Port, is left unchanged.
            switch (lbGroup.SessionType)
            {
                // With no persistence every session-related field is cleared, the persistent time
                // included, and the cookie time is reset to 300.
                case SessionType.None:
                    lbGroup.PersistentTime = 0;
                    lbGroup.CookiePersistentTime = DEFAULT_COOKIE_PERSISTENT;
                    lbGroup.MaxConnectionCount = 0;
                    lbGroup.ClientIpAddressFrom = null;
                    lbGroup.ClientIpAddressTo = null;
                    lbGroup.ClientUrl = null;
                    lbGroup.ClientContentType = ClientContentType.Text;
                    lbGroup.RangeNetMask = null;
                    break;
                // PcpSao keeps its persistent time and clears everything else.
                case SessionType.PcpSao:
                    lbGroup.CookiePersistentTime = DEFAULT_COOKIE_PERSISTENT;
                    lbGroup.MaxConnectionCount = 0;
                    lbGroup.ClientIpAddressFrom = null;
                    lbGroup.ClientIpAddressTo = null;
                    lbGroup.ClientUrl = null;
                    lbGroup.ClientContentType = ClientContentType.Text;
                    lbGroup.RangeNetMask = null;
                    break;
                // Source keeps its persistent time, client IP range and range netmask.
                case SessionType.Source:
                    lbGroup.CookiePersistentTime = DEFAULT_COOKIE_PERSISTENT;
                    lbGroup.MaxConnectionCount = 0;
                    lbGroup.ClientUrl = null;
                    lbGroup.ClientContentType = ClientContentType.Text;
                    break;
                // Cookie keeps its cookie time, persistent time and connection limit.
                case SessionType.Cookie:
                    lbGroup.ClientIpAddressFrom = null;
                    lbGroup.ClientIpAddressTo = null;
                    lbGroup.ClientUrl = null;
                    lbGroup.ClientContentType = ClientContentType.Text;
                    lbGroup.RangeNetMask = null;
                    break;
                // Url keeps its URL, persistent time and connection limit.
                case SessionType.Url:
                    lbGroup.CookiePersistentTime = DEFAULT_COOKIE_PERSISTENT;
                    lbGroup.ClientIpAddressFrom = null;
                    lbGroup.ClientIpAddressTo = null;
                    lbGroup.ClientContentType = ClientContentType.Text;
                    lbGroup.RangeNetMask = null;
                    break;
                // Http keeps its content type, persistent time and connection limit.
                case SessionType.Http:
                    lbGroup.CookiePersistentTime = DEFAULT_COOKIE_PERSISTENT;
                    lbGroup.ClientIpAddressFrom = null;
                    lbGroup.ClientIpAddressTo = null;
                    lbGroup.ClientUrl = null;
                    lbGroup.RangeNetMask = null;
                    break;
            }
        }

        /// <summary>
        /// 機能上の未対応の設定を判定し、未対応の場合は例外とする
        /// </summary>
        /// <param name="device">NetworkDevice</param>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        protected void CheckNotSupport(NetworkDevice device, LoadBalancerGroup lbGroup)
        {
            // The checks apply in order, and the first unsupported setting throws a
            // NotSupportedException.
            FunctionType lbType = device.FunctionType;

            if(Utility.IsInterSecVmlb(lbType))
            {
                // VMLB rejects least-connection balancing.
                if(lbGroup.LoadBalanceType == LoadBalanceType.LeastConnection)
                {
                    ThrowNotSupportedException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotSupportLoadBalanceType, device.ModelName, lbGroup.LoadBalanceType));
                }

                // VMLB rejects port-based sessions.
                if(lbGroup.SessionType == SessionType.Port)
                {
                    ThrowNotSupportedException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotSupportSessionType, device.ModelName, lbGroup.SessionType));
                }

                // On VMLB, layer 4 sessions need a persistent time of at least 120; 119 is
                // rejected.
                if(IsLayer4LoadBalancing(lbGroup) && lbGroup.PersistentTime < 120)
                {
                    ThrowNotSupportedException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotSupportPersistentTime_Layer4, 120));
                }

                // On VMLB, layer 7 sessions accept only a single port, not a list or a range.
                if(GetPortType(lbGroup.VirtualPort) != PortConfigType.AllPortNumber && IsLayer7LoadBalancing(lbGroup))
                {
                    ThrowNotSupportedException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotSupportPortType_Layer7));
                }
            }
            else
            {
                // Other controllers accept only a single port for any session type.
                if(GetPortType(lbGroup.VirtualPort) != PortConfigType.AllPortNumber)
                {
                    ThrowNotSupportedException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotSupportPortType));
                }

                // Other controllers reject all layer 7 session types.
                if(IsLayer7LoadBalancing(lbGroup))
                {
                    ThrowNotSupportedException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotSupportSessionType, device.ModelName, lbGroup.SessionType));
                }

                // Here layer 4 sessions need a persistent time of at least 1, so 0 is rejected.
                if (IsLayer4LoadBalancing(lbGroup) && lbGroup.PersistentTime < 1)
                {
                    ThrowNotSupportedException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotSupportPersistentTime_Layer4, 1));
                }
            }
        }

        /// <summary>
        /// ポート番号のセットのチェックを行う
        /// </summary>
        /// <param name="virtualPort">VSのポートセット</param>
        protected void CheckVirtualPortSetting(string virtualPort)
        {
            // Pieces come from the same splitter used by IsSupportPortNumber.
            List<string> portNumberList = new List<string>(Utility.SplitPortNoList(virtualPort));

            int convert;
            // The first and last characters must be digits, so text such as ",80" or "80-" is
            // rejected before the pieces are checked.
            if(!int.TryParse(virtualPort.Substring(0, 1), out convert) || !int.TryParse(virtualPort.Substring(virtualPort.Length - 1, 1), out convert))
            {
                ThrowArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorArgumentException, typeof(LoadBalancerGroup)));
            }

            // No pieces is an error; exactly one piece cannot hold duplicates, so the method
            // returns early.
            if(portNumberList.Count < 1)
            {
                ThrowArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorArgumentException, typeof(LoadBalancerGroup)));
            }
            else if (portNumberList.Count == 1)
            {
                return;
            }

            foreach(string portNumber in portNumberList)
            {
                // Each piece is counted across the whole list; a list that splits into 80, 443 and
                // 80 finds 80 twice and throws naming 80.
                if (portNumberList.FindAll(inputPortNumber => portNumber == inputPortNumber).Count > 1)
                {
                    ThrowArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorDuplicatePortNumber, portNumber));
                }
            }
        }
        
        /// <summary>
        /// ポート番号のセットを調整する
        /// </summary>
        /// <param name="virtualPort">VSのポート番号のセット</param>
        /// <returns>調整後のセット</returns>
        protected string AdjustmentVirtualPort(string virtualPort)
        {
            StringBuilder result = new StringBuilder();
            // Removes ASCII spaces and then full-width spaces, so "80, 443" becomes "80,443".
            string temp = virtualPort.Replace(" ", "");
            temp = temp.Replace("　", "");
            List<string> singlePortList = new List<string>();
            List<string> rangePortList = new List<string>();

            // Only commas separate entries at this point; any piece containing "-" counts as a
            // range.
            GroupingTypeOfPort(temp, ref singlePortList, ref rangePortList);

            // Without ranges the space-stripped text is returned as is, keeping the original
            // order.
            if (rangePortList.Count == 0)
            {
                return temp;
            }

            // Rebuilt with all single ports first, then all ranges, each range written low to
            // high. For example, "8080-8000, 443" becomes "443,8000-8080".
            rangePortList = InterchangeRangePortNumber(rangePortList);
            singlePortList.ForEach(delegate(string singlePort)
            {
                result.AppendFormat("{0},", singlePort);
            });
            rangePortList.ForEach(delegate(string rangePort)
            {
                result.AppendFormat("{0},", rangePort);
            });

            temp = result.ToString();
            // Drops the trailing comma left by the last AppendFormat.
            return temp.Substring(0, temp.Length - 1);
        }

        /// <summary>
        /// VS のポート番号のセットを単一ポート | 範囲ポートに分類する
        /// </summary>
        /// <param name="virtualPort">VSのポート番号のセット</param>
        /// <param name="singlePortList">単一ポート</param>
        /// <param name="rangePortList">範囲ポート</param>
        private void GroupingTypeOfPort(string virtualPort, ref List<string> singlePortList, ref List<string> rangePortList)
        {
            // Splits on commas only; a piece such as "80:90" stays as one single-port entry.
            string[] tempArray = virtualPort.Split(new char[]{','});
            foreach (string tempPort in tempArray)
            {
                if (tempPort.Contains("-"))
                {
                    rangePortList.Add(tempPort);
                }
                else
                {
                    singlePortList.Add(tempPort);
                }
            }
        }

        /// <summary>
        /// VS の範囲ポート番号の再設定をする
        /// </summary>
        /// <param name="rangePortList">範囲ポート</param>
        private List<string> InterchangeRangePortNumber(List<string> rangePortList)
        {
            List<string> temp = new List<string>();

            foreach(string rangePort in rangePortList)
            {
                // A piece like "a-b-c" splits into three parts, but only the first two are used.
                string[] ports = rangePort.Split('-');

                int leftPortNo = 0;
                int rightPortNo = 0;

                // 取得に失敗した場合は設定しない
                if (ports.Length < 2 || !int.TryParse(ports[0], out leftPortNo) || !int.TryParse(ports[1], out rightPortNo))
                {
                    // Ranges whose ends are not integers are dropped from the result, not
                    // reported.
                    continue;
                }

                // Reversed ranges are swapped, so "9000-8000" becomes "8000-9000". Parsing also
                // normalises digits, so "010-20" becomes "10-20".
                if(leftPortNo > rightPortNo)
                {
                    temp.Add(string.Format("{0}-{1}", rightPortNo, leftPortNo));
                }
                else
                {
                    temp.Add(string.Format("{0}-{1}", leftPortNo, rightPortNo));
                }
            }

            return temp;
        }

        /// <summary>
        /// 接続状態の変更
        /// </summary>
        /// <param name="status">接続状態</param>
        protected void ChangeConnectionStatus(ConnectionStatus status)
        {
            // Managers not yet stored, with an empty identifier, are skipped, as is an unchanged
            // status.
            if (Manager.Identifier == Guid.Empty || Manager.ConnectionStatus == status)
            {
                return;
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The manager is re-read from the store so only its status changes. The in-memory
                // Manager keeps its old status, so the check above keeps comparing against that
                // value.
                Manager manager
                     = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>().Read(Manager.Identifier);

                manager.ConnectionStatus = status;
                // Updated without touching the stored password.
                UpdateManager(session, manager, false);

                // Commits in its own transaction, independent of any session the caller holds.
                session.Commit();
            }
        }

        /// <summary>
        /// Layer4方式ロードバランサの判定
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <returns>true : Layer4方式ロードバランサ / false : 上記以外</returns>
        private bool IsLayer4LoadBalancing(LoadBalancerGroup lbGroup)
        {
            // PcpSao and Source count as layer 4; None and Port are neither layer 4 nor layer 7.
            return (lbGroup.SessionType == SessionType.PcpSao || lbGroup.SessionType == SessionType.Source);
        }

        /// <summary>
        /// Layer7方式ロードバランサの判定
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroup</param>
        /// <returns>true : Layer7方式ロードバランサ / false : 上記以外</returns>
        private bool IsLayer7LoadBalancing(LoadBalancerGroup lbGroup)
        {
            // Cookie, Url and Http count as layer 7; these force Masquerade in
            // SetDefaultParameter.
            return (lbGroup.SessionType == SessionType.Cookie || lbGroup.SessionType == SessionType.Url || lbGroup.SessionType == SessionType.Http);
        }

        /// <summary>
        /// RealServerが重複していないかの判定
        /// </summary>
        /// <param name="device">ネットワークデバイス</param>
        /// <param name="lbGroup">ロードバランサグループ</param>
        /// <param name="serverDef">ServerDefinitionのインスタンス</param>
        /// <param name="ipDef">IpAddressDefinitionのインスタンス</param>
        protected void CheckDuplicateRealServer(NetworkDevice device, LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef)
        {
            // Both lists are read in one short transaction that ends without a commit, then
            // compared in memory.
            List<ServerDefinition> remainServerDefinitions = null;
            List<IpAddressDefinition> remainIpDefinitions = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.ServerDefinition serverDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
                // Server definitions are taken from those enumerated for this group.
                remainServerDefinitions = new List<ServerDefinition>(serverDao.Enumerate(lbGroup));

                ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition ipAddressDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition>();
                // IP definitions are enumerated without a filter; they are paired with their
                // servers below by ServerDefinitionId.
                remainIpDefinitions = new List<IpAddressDefinition>(ipAddressDao.Enumerate());
            }

            foreach (ServerDefinition remainServerDef in remainServerDefinitions)
            {
                // Only IP definitions belonging to the current server definition are checked
                // against it.
                foreach (IpAddressDefinition remainIpDef in remainIpDefinitions.FindAll(target => remainServerDef.Identifier == target.ServerDefinitionId))
                {
                    // A known host name with another IP is rejected; the same host with the same
                    // IP passes.
                    if (serverDef.HostName == remainServerDef.HostName && !ipDef.IpAddress.Equals(remainIpDef.IpAddress))
                    {
                        string ip = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDifferentIPRealServer, remainServerDef.HostName, remainIpDef.IpAddress);
                        ThrowArgumentException(ip, new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ExistingLoadBalancerGroup, GetParameterString(lbGroup, remainServerDef, remainIpDef))));
                    }

                    // A known IP under another host name is rejected as well, so each host and IP
                    // pairs one to one.
                    if (serverDef.HostName != remainServerDef.HostName && ipDef.IpAddress.Equals(remainIpDef.IpAddress))
                    {
                        string name = string.Format(CultureInfo.CurrentCulture, Resources.ErrorDifferentNameRealServer, remainServerDef.HostName, remainIpDef.IpAddress);
                        ThrowArgumentException(name, new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ExistingLoadBalancerGroup, GetParameterString(lbGroup, remainServerDef, remainIpDef))));
                    }
                }
            }
        }

        /// <summary>
        /// IPAddress 同士が範囲外でないかの判定
        /// </summary>
        /// <param name="lbGroup">LoadBalancerGroupのインスタンス</param>
        /// <param name="ipDef">IpAddressDefinition</param>
        /// <returns>true : 範囲外 / false : 範囲内</returns>
        protected bool IsOutOfSegment(LoadBalancerGroup lbGroup, IpAddressDefinition ipDef)
        {
            // Inside the group's segment and netmask nothing is reported and false is returned.
            if (Utility.IsRangeOfSegment(ipDef.IpAddress, lbGroup.Segment, lbGroup.NetMask))
            {
                return false;
            }

            // Outside the segment the method only warns and notifies as Severe, then returns true;
            // it does not throw.
            string message = string.Format(CultureInfo.CurrentCulture, Resources.WarningOutOfSegment, GetParameterString(lbGroup));
            Logger.DebugLog(Utility.GetCallMethodName(2), DLevel.WARNING, message);
            NotifyMessage(EventHistoryLevel.Severe, message);

            return true;
        }

        #endregion
    }
}
