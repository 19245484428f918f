using System;
using System.Collections.Generic;
using System.Linq;

using VimApi;
using ZenvoNor.Provider.VM.VMware;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// HostNetworkSystem 操作クラス
	/// </summary>
	public class HostNetworkSystem : ManagedObject
	{
		/// <summary>
		/// 情報クラス名
		/// </summary>
		public static string CLASS { get { return "HostNetworkSystem"; } }

		/// <summary>
		/// デフォルトのポート数.
		/// </summary>
		private const int DEFAULT_PORT_NUMBER = 64;

		#region コンストラクタ

		/// <summary>
		/// HostNetworkSystem
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="mor">ManagedObjectReference</param>
		public HostNetworkSystem(Connection conn, ManagedObjectReference mor)
			: base(conn, mor)
		{

		}

		/// <summary>
		/// HostNetworkSystem
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="oc">ObjectContent</param>
		public HostNetworkSystem(Connection conn, ObjectContent oc)
			: base(conn, oc.obj)
		{
			// Seeds the property cache from the retrieved property set, so reading a property
			// needs no extra call.
			this.UpdateProperties(oc.propSet);
		}

		/// <summary>
		/// プロパティテーブルの作成
		/// </summary>
		/// <returns>プロパティテーブル</returns>
		protected override Dictionary<string, Type> CreatePropertyTable()
		{
			Dictionary<string, Type> table = base.CreatePropertyTable();
			// Each entry's type must match the cast in its property getter; ConsoleIpRouteConfig
			// and IpRouteConfig share HostIpRouteConfig.
			table.Add(PROP_Capabilities, typeof(HostNetCapabilities));
			table.Add(PROP_ConsoleIpRouteConfig, typeof(HostIpRouteConfig));
			table.Add(PROP_DnsConfig, typeof(HostDnsConfig));
			table.Add(PROP_IpRouteConfig, typeof(HostIpRouteConfig));
			table.Add(PROP_NetworkConfig, typeof(HostNetworkConfig));
			table.Add(PROP_NetworkInfo, typeof(HostNetworkInfo));
			return table;
		}

		/// <summary>
		/// 配列生成（Refresh時の再生成用）
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="mors">HostNetworkSystemのRefManagedObjectReference</param>
		/// <returns>HostNetworkSystemの配列</returns>
		public static HostNetworkSystem[] CreateArray(Connection conn, ManagedObjectReference[] mors)
		{
			return Array.ConvertAll(mors, conn.CreateHostNetworkSystem);
		}

		/// <summary>
		/// 配列生成（Refresh時の再生成用）
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="ocs">ObjectContentの配列</param>
		/// <returns>HostNetworkSystemの配列</returns>
		public static HostNetworkSystem[] CreateArray(Connection conn, ObjectContent[] ocs)
		{
			return Array.ConvertAll(ocs, conn.CreateHostNetworkSystem);
		}

		#endregion // コンストラクタ

		#region 操作メソッド

		/// <summary>
		/// vSwitch を追加する.
		/// </summary>
		/// <param name="name">vSwitch の名前</param>
		/// <param name="phyNics">物理 Nic 名一覧</param>
		internal void AddVirtualSwitch(String name, String[] phyNics)
		{
			HostVirtualSwitchSpec vSwitchSpec = new HostVirtualSwitchSpec();
			// Every switch made through this overload gets DEFAULT_PORT_NUMBER, 64 ports.
			vSwitchSpec.numPorts = DEFAULT_PORT_NUMBER;
			// With null or empty phyNics no bridge is set, so the switch has no physical uplink.
			if (phyNics != null && phyNics.Length > 0)
			{
				HostVirtualSwitchBondBridge dBridge = new HostVirtualSwitchBondBridge();
				dBridge.nicDevice = phyNics;
				vSwitchSpec.bridge = dBridge;
			}
			AddVirtualSwitch(name, vSwitchSpec);
		}

		/// <summary>
		/// AddVirtualSwitch
		/// </summary>
		/// <param name="name">name</param>
		/// <param name="spec">spec</param>
		internal void AddVirtualSwitch(String name, HostVirtualSwitchSpec spec)
		{
			Logger.Out.Trace1("called : " + name);

			try
			{
				this.Conn.VimService.AddVirtualSwitch(this.Self, name, spec);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}
		}

		/// <summary>
		/// AddVirtualNic
		/// </summary>
		/// <param name="portGroup">portGroup</param>
		/// <param name="ipAddr">ipAddr</param>
		/// <param name="subnetMask">subnetMask</param>
		/// <returns>device</returns>
		internal String AddVirtualNic(String portGroup, String ipAddr, String subnetMask)
		{
			Logger.Out.Trace1("called");

			// The empty string is returned only if the service call returns it; a failure throws
			// instead.
			String device = "";
			try
			{
				// A null ipAddr gives a DHCP NIC; see CreateHostNicSpec.
				HostVirtualNicSpec hostVirtualNicSpec = CreateHostNicSpec(ipAddr, subnetMask);
				device = this.Conn.VimService.AddVirtualNic(this.Self, portGroup, hostVirtualNicSpec);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}

			return device;
		}

		/// <summary>
		/// RemoveVirtualNic
		/// </summary>
		/// <param name="vnic">HostVirtualNic</param>
		internal void RemoveVirtualNic(HostVirtualNic vnic)
		{
			// A null NIC does nothing, and a null or empty device name is skipped below, so
			// removal may be called with nothing to remove.
			if (vnic == null) return;

			RemoveVirtualNic(vnic.device);
		}

		/// <summary>
		/// RemoveVirtualNic
		/// </summary>
		/// <param name="device">仮想NIC</param>
		internal void RemoveVirtualNic(String device)
		{
			Logger.Out.Trace1("called : " + device);

			// A null or empty device returns without calling the server.
			if (String.IsNullOrEmpty(device))
			{
				return;
			}

			try
			{
				this.Conn.VimService.RemoveVirtualNic(this.Self, device);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}
		}

		/// <summary>
		/// RemoveServiceConsoleVirtualNic
		/// </summary>
		/// <param name="vnic">HostVirtualNic</param>
		internal void RemoveServiceConsoleVirtualNic(HostVirtualNic vnic)
		{
			if (vnic == null) return;

			RemoveServiceConsoleVirtualNic(vnic.device);
		}

		/// <summary>
		/// RemoveServiceConsoleVirtualNic
		/// </summary>
		/// <param name="device">device</param>
		internal void RemoveServiceConsoleVirtualNic(String device)
		{
			Logger.Out.Trace1("called : " + device);

			// A null or empty device returns without calling the server.
			if (String.IsNullOrEmpty(device))
			{
				return;
			}

			try
			{
				this.Conn.VimService.RemoveServiceConsoleVirtualNic(this.Self, device);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}
		}

		/// <summary>
		/// 名前を指定して vSwitch を削除する.
		/// </summary>
		/// <param name="vSwitchName">削除する vSwitch の名前</param>
		internal void RemoveVirtualSwitch(String vSwitchName)
		{
			Logger.Out.Trace1("called : " + vSwitchName);
			try
			{
				this.Conn.VimService.RemoveVirtualSwitch(this.Self, vSwitchName);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}
		}

		/// <summary>
		/// AddServiceConsoleVirtualNic
		/// </summary>
		/// <param name="portGroup">portGroup</param>
		/// <param name="ipAddr">ipAddr</param>
		/// <param name="subnetMask">subnetMask</param>
		/// <returns>device</returns>
		internal String AddServiceConsoleVirtualNic(String portGroup, String ipAddr, String subnetMask)
		{
			Logger.Out.Trace1("called : " + portGroup);

			String device = "";
			try
			{
				HostVirtualNicSpec hostVirtualNicSpec = CreateHostNicSpec(ipAddr, subnetMask);
				device = this.Conn.VimService.AddServiceConsoleVirtualNic(this.Self, portGroup, hostVirtualNicSpec);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}

			return device;
		}

		/// <summary>
		/// AddPortGroup
		/// </summary>
		/// <param name="name">name</param>
		/// <param name="policy">policy</param>
		/// <param name="vlanId">vlanId</param>
		/// <param name="swName">swName</param>
		internal void AddPortGroup(String name, HostNetworkPolicy policy, Int32 vlanId, String swName)
		{
			Logger.Out.Trace1("called : " + name);

			HostPortGroupSpec pSpec = new HostPortGroupSpec();
			pSpec.name = name;
			pSpec.policy = policy;
			pSpec.vlanId = vlanId;
			pSpec.vswitchName = swName;

			try
			{
				this.Conn.VimService.AddPortGroup(this.Self, pSpec);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}
		}

		/// <summary>
		/// AddPortGroup
		/// </summary>
		/// <param name="name">name</param>
		/// <param name="vlanId">vlanId</param>
		/// <param name="swName">swName</param>
		internal void AddPortGroup(String name, Int32 vlanId, String swName)
		{
			// The default-constructed policy leaves every field unset.
			HostNetworkPolicy policy = new HostNetworkPolicy();
			AddPortGroup(name, policy, vlanId, swName);
		}

		/// <summary>
		/// RemovePortGroup
		/// </summary>
		/// <param name="name">name</param>
		internal void RemovePortGroup(String name)
		{
			Logger.Out.Trace1("called : " + name);

			try
			{
				this.Conn.VimService.RemovePortGroup(this.Self, name);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}
		}

		/// <summary>
		/// RemovePortGroup
		/// </summary>
		/// <param name="group">HostPortGroup</param>
		internal void RemovePortGroup(HostPortGroup group)
		{
			// group and group.spec must not be null; only the spec name is used.
			RemovePortGroup(group.spec.name);
		}

		/// <summary>
		/// 仮想スイッチの設定を変更する
		/// </summary>
		/// <param name="name">仮想スイッチ名</param>
		/// <param name="spec">変更の情報</param>
		internal void UpdateVirtualSwitch(string name, HostVirtualSwitchSpec spec)
		{
			Logger.Out.Trace1("called : " + name);
			try
			{
				this.Conn.VimService.UpdateVirtualSwitch(this.Self, name, spec);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}
		}

		/// <summary>
		/// UpdatePortGroup
		/// </summary>
		/// <param name="name">name</param>
		/// <param name="spec">spec</param>
		internal void UpdatePortGroup(String name, HostPortGroupSpec spec)
		{
			Logger.Out.Trace1("called : " + name);

			try
			{
				this.Conn.VimService.UpdatePortGroup(this.Self, name, spec);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}
		}

		/// <summary>
		/// UpdateIpRouteConfig
		/// </summary>
		/// <param name="gatewayIpAddr">gatewayIpAddr</param>
		internal void UpdateIpRouteConfig(String gatewayIpAddr)
		{
			Logger.Out.Trace1("called : " + gatewayIpAddr);

			HostIpRouteConfig config = new HostIpRouteConfig();
			// Only the default gateway is set; every other field of the route config is left
			// unset.
			config.defaultGateway = gatewayIpAddr;

			try
			{
				this.Conn.VimService.UpdateIpRouteConfig(this.Self, config);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				ManagedClass.Trace.Log("UpdateIpRouteConfig failed : " + e.Message);
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}
		}

		/// <summary>
		/// UpdateVirtualNic
		/// </summary>
		/// <param name="deviceName">deviceName</param>
		/// <param name="ipAddress">ipAddress</param>
		/// <param name="netmask">netmask</param>
		internal void UpdateVirtualNic(String deviceName, String ipAddress, String netmask)
		{
			Logger.Out.Trace1("called : " + deviceName);

			HostIpConfig config = new HostIpConfig();
			config.ipAddress = ipAddress;
			config.subnetMask = netmask;

			// Only the IP settings are filled in, and dhcp is never set here, unlike
			// CreateHostNicSpec.
			HostVirtualNicSpec spec = new HostVirtualNicSpec();
			spec.ip = config;

			try
			{
				this.Conn.VimService.UpdateVirtualNic(this.Self, deviceName, spec);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				ManagedClass.Trace.Log("UpdateVirtualNic failed : " + e.Message);
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}
		}

		/// <summary>
		/// ネットワーク情報を保持するマネージャを作成
		/// </summary>
		/// <returns>HostNetworkInfoManager</returns>
		internal HostNetworkInfoManager CreateNetworkInfoManager()
		{
			// Takes fresh network info from the server, not the cached value.
			return new HostNetworkInfoManager(this.RefreshNetworkInfo());
		}

		/// <summary>
		/// ネットワーク構成の変更
		/// </summary>
		/// <param name="config">ネットワーク設定情報</param>
		/// <param name="changeMode">変更モード</param>
		/// <returns>実施された変更の結果</returns>
		internal HostNetworkConfigResult UpdateNetworkConfig(HostNetworkConfig config, HostNetworkChangeMode changeMode)
		{
			Logger.Out.Trace1("called");

			HostNetworkConfigResult result = null;
			try
			{
				// The enum member name is sent as the mode string, so the member names must match
				// the mode values the service accepts.
				result = this.Conn.VimService.UpdateNetworkConfig(this.Self, config, changeMode.ToString());
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				ManagedClass.Trace.Log("UpdateNetworkConfig failed : " + e.Message);
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}

			// A null result is treated as failure, not handed back as an empty result.
			if (result == null)
			{
				throw new OperationException(Resource.VimApiUnexpectedNullError);
			}

			return result;
		}

		/// <summary>
		/// ネットワーク関連のシステムを強制的に更新
		/// </summary>
		internal void RefreshNetworkSystem()
		{
			Logger.Out.Trace1("called : ");

			try
			{
				this.Conn.VimService.RefreshNetworkSystem(this.Self);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				ManagedClass.Trace.Log("RefreshNetworkSystem failed : " + e.Message);
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}
		}

		/// <summary>
		/// CreateHostNicSpec
		/// </summary>
		/// <param name="ipAddr">ipAddr</param>
		/// <param name="subnetMask">subnetMask</param>
		/// <returns>HostVirtualNicSpec</returns>
		private HostVirtualNicSpec CreateHostNicSpec(String ipAddr, String subnetMask)
		{
			HostVirtualNicSpec spec = new HostVirtualNicSpec();
			HostIpConfig ipconfig = new HostIpConfig();
			// Only null selects DHCP; an empty string is sent as a static address, and subnetMask
			// is then used even if null.
			if (ipAddr == null)
			{
				ipconfig.dhcp = true;
			}
			else
			{
				ipconfig.dhcp = false;
				ipconfig.ipAddress = ipAddr;
				ipconfig.subnetMask = subnetMask;
			}
			spec.ip = ipconfig;

			return spec;
		}

		#endregion // 操作メソッド

		/// <summary>
		/// Networkインスタンス取得
		/// </summary>
		/// <param name="pack">管理情報</param>
		/// <param name="conn">接続情報</param>
		/// <param name="mor">MOR</param>
		/// <returns>Networkインスタンス</returns>
		internal static new HostNetworkSystem GetInstance(ManagedObjectPack pack, Connection conn, ManagedObjectReference mor)
		{
			if (null == mor)
			{
				return null;
			}

			// References of any other type give null, so a wrong reference is never cast to this
			// class.
			if (mor.type != CLASS)
			{
				return null;
			}

			if (pack.Contains(mor))
			{
				return (HostNetworkSystem)pack.Get(mor);
			}

			// Create is used instead of the constructor; the new wrapper is added to the pack so
			// later lookups reuse it.
			HostNetworkSystem obj = HostNetworkSystem.Create(conn, mor);
			pack.Add(obj);

			return obj;
		}

		/// <summary>
		/// HostNetworkSystemインスタンス取得
		/// </summary>
		/// <param name="pack">管理情報</param>
		/// <param name="conn">接続情報</param>
		/// <param name="mors">MOR</param>
		/// <returns>Networkインスタンス</returns>
		internal static HostNetworkSystem[] GetInstances(ManagedObjectPack pack, Connection conn, HostNetworkSystem[] mors)
		{
			List<HostNetworkSystem> list = new List<HostNetworkSystem>();

			// A null input gives an empty array, not null.
			if (null == mors)
			{
				return list.ToArray();
			}

			foreach (HostNetworkSystem mor in mors)
			{
				// Each element must not be null; its reference is looked up again, so a wrapper
				// already in the pack replaces the given instance.
				HostNetworkSystem obj = HostNetworkSystem.GetInstance(pack, conn, mor.Self);
				// Entries whose reference type is not HostNetworkSystem are left out, so the
				// result may be shorter than the input.
				if (obj != null)
				{
					list.Add(obj);
				}
			}

			return list.ToArray();
		}

		/// <summary>
		/// HostNetworkSystemインスタンス生成
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="mor">MORオブジェクト</param>
		/// <returns>HostNetworkSystemインスタンス</returns>
		protected static new HostNetworkSystem Create(Connection conn, ManagedObjectReference mor)
		{
			return new HostNetworkSystem(conn, mor);
		}

		#region プロパティ

		/// <summary>
		/// 名称：このシステムによる設定が可能なネットワーク機能
		/// タイプ：HostNetCapabilities
		/// 属性：取得可
		/// </summary>
		public static string PROP_Capabilities { get { return "capabilities"; } }
		/// <summary>
		/// 名称：このシステムによる設定が可能なネットワーク機能
		/// タイプ：HostNetCapabilities
		/// 属性：取得可
		/// </summary>
		public HostNetCapabilities Capabilities
		{
			get
			{
				Object property = this.GetProperty(PROP_Capabilities);
				return (HostNetCapabilities)property;
			}
		}
		/// <summary>
		/// 名称：このシステムによる設定が可能なネットワーク機能の最新情報に更新する
		/// インタフェース：Capabilities プロパティ
		/// タイプ：HostNetCapabilities
		/// </summary>
		public HostNetCapabilities RefreshCapabilities()
		{
			Object ret = this.Refresh(PROP_Capabilities);
			return (HostNetCapabilities)ret;
		}
		/// <summary>
		/// 名称：このシステムによる設定が可能なネットワーク機能をクリアして再取得する
		/// インタフェース：Capabilities プロパティ
		/// </summary>
		public void TouchCapabilities()
		{
			this.Touch(PROP_Capabilities);
		}
		/// <summary>
		/// 名称：コンソール OS ネットワークの IP ルーティング設定
		/// タイプ：HostIpRouteConfig
		/// 属性：取得可
		/// </summary>
		public static string PROP_ConsoleIpRouteConfig { get { return "consoleIpRouteConfig"; } }
		/// <summary>
		/// 名称：コンソール OS ネットワークの IP ルーティング設定
		/// タイプ：HostIpRouteConfig
		/// 属性：取得可
		/// </summary>
		public HostIpRouteConfig ConsoleIpRouteConfig
		{
			get
			{
				Object property = this.GetProperty(PROP_ConsoleIpRouteConfig);
				return (HostIpRouteConfig)property;
			}
		}
		/// <summary>
		/// 名称：コンソール OS ネットワークの IP ルーティング設定の最新情報に更新する
		/// インタフェース：ConsoleIpRouteConfig プロパティ
		/// タイプ：HostIpRouteConfig
		/// </summary>
		public HostIpRouteConfig RefreshConsoleIpRouteConfig()
		{
			Object ret = this.Refresh(PROP_ConsoleIpRouteConfig);
			return (HostIpRouteConfig)ret;
		}
		/// <summary>
		/// 名称：コンソール OS ネットワークの IP ルーティング設定をクリアして再取得する
		/// インタフェース：ConsoleIpRouteConfig プロパティ
		/// </summary>
		public void TouchConsoleIpRouteConfig()
		{
			this.Touch(PROP_ConsoleIpRouteConfig);
		}
		/// <summary>
		/// 名称：ホストの DNS の設定
		/// タイプ：HostDnsConfig
		/// 属性：取得可
		/// </summary>
		public static string PROP_DnsConfig { get { return "dnsConfig"; } }
		/// <summary>
		/// 名称：ホストの DNS の設定
		/// タイプ：HostDnsConfig
		/// 属性：取得可
		/// </summary>
		public HostDnsConfig DnsConfig
		{
			get
			{
				Object property = this.GetProperty(PROP_DnsConfig);
				return (HostDnsConfig)property;
			}
		}
		/// <summary>
		/// 名称：ホストの DNS の設定の最新情報に更新する
		/// インタフェース：DnsConfig プロパティ
		/// タイプ：HostDnsConfig
		/// </summary>
		public HostDnsConfig RefreshDnsConfig()
		{
			Object ret = this.Refresh(PROP_DnsConfig);
			return (HostDnsConfig)ret;
		}
		/// <summary>
		/// 名称：ホストの DNS の設定をクリアして再取得する
		/// インタフェース：DnsConfig プロパティ
		/// </summary>
		public void TouchDnsConfig()
		{
			this.Touch(PROP_DnsConfig);
		}
		/// <summary>
		/// 名称：VMkernel ネットワークの IP 経路設定
		/// タイプ：HostIpRouteConfig
		/// 属性：取得可
		/// </summary>
		public static string PROP_IpRouteConfig { get { return "ipRouteConfig"; } }
		/// <summary>
		/// 名称：VMkernel ネットワークの IP 経路設定
		/// タイプ：HostIpRouteConfig
		/// 属性：取得可
		/// </summary>
		public HostIpRouteConfig IpRouteConfig
		{
			get
			{
				Object property = this.GetProperty(PROP_IpRouteConfig);
				return (HostIpRouteConfig)property;
			}
		}
		/// <summary>
		/// 名称：VMkernel ネットワークの IP 経路設定の最新情報に更新する
		/// インタフェース：IpRouteConfig プロパティ
		/// タイプ：HostIpRouteConfig
		/// </summary>
		public HostIpRouteConfig RefreshIpRouteConfig()
		{
			Object ret = this.Refresh(PROP_IpRouteConfig);
			return (HostIpRouteConfig)ret;
		}
		/// <summary>
		/// 名称：VMkernel ネットワークの IP 経路設定をクリアして再取得する
		/// インタフェース：IpRouteConfig プロパティ
		/// </summary>
		public void TouchIpRouteConfig()
		{
			this.Touch(PROP_IpRouteConfig);
		}
		/// <summary>
		/// 名称：ネットワーク設定
		/// タイプ：HostNetworkConfig
		/// 属性：取得可
		/// </summary>
		public static string PROP_NetworkConfig { get { return "networkConfig"; } }
		/// <summary>
		/// 名称：ネットワーク設定
		/// タイプ：HostNetworkConfig
		/// 属性：取得可
		/// </summary>
		public HostNetworkConfig NetworkConfig
		{
			get
			{
				Object property = this.GetProperty(PROP_NetworkConfig);
				return (HostNetworkConfig)property;
			}
		}
		/// <summary>
		/// 名称：ネットワーク設定の最新情報に更新する
		/// インタフェース：NetworkConfig プロパティ
		/// タイプ：HostNetworkConfig
		/// </summary>
		public HostNetworkConfig RefreshNetworkConfig()
		{
			Object ret = this.Refresh(PROP_NetworkConfig);
			return (HostNetworkConfig)ret;
		}
		/// <summary>
		/// 名称：ネットワーク設定をクリアして再取得する
		/// インタフェース：NetworkConfig プロパティ
		/// </summary>
		public void TouchNetworkConfig()
		{
			this.Touch(PROP_NetworkConfig);
		}
		/// <summary>
		/// 名称：ネットワークの情報
		/// タイプ：HostNetworkInfo
		/// 属性：取得可
		/// </summary>
		public static string PROP_NetworkInfo { get { return "networkInfo"; } }
		/// <summary>
		/// 名称：ネットワークの情報
		/// タイプ：HostNetworkInfo
		/// 属性：取得可
		/// </summary>
		public HostNetworkInfo NetworkInfo
		{
			get
			{
				Object property = this.GetProperty(PROP_NetworkInfo);
				return (HostNetworkInfo)property;
			}
		}
		/// <summary>
		/// 名称：ネットワークの情報の最新情報に更新する
		/// インタフェース：NetworkInfo プロパティ
		/// タイプ：HostNetworkInfo
		/// </summary>
		public HostNetworkInfo RefreshNetworkInfo()
		{
			Object ret = this.Refresh(PROP_NetworkInfo);
			return (HostNetworkInfo)ret;
		}
		/// <summary>
		/// 名称：ネットワークの情報をクリアして再取得する
		/// インタフェース：NetworkInfo プロパティ
		/// </summary>
		public void TouchNetworkInfo()
		{
			this.Touch(PROP_NetworkInfo);
		}

		#endregion
	}
}
