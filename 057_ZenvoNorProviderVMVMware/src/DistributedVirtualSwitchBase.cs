/*
 * Models a distributed virtual switch, of either the generic or the VMware type, on top of the
 * property-cached ManagedEntity. Static helpers list or find switches through a Connection, and
 * return nothing when ValidateManagerVersion40Under is true for the service's about info.
 * GetInstance and GetInstances create the right subclass for a reference and cache it in a
 * ManagedObjectPack. During a scan, ScanNext stores the switch's portgroups and the
 * HostNetworkSystem of each member host. PostRefresh then fetches the connected ports of those
 * portgroups, so it relies on what ScanNext stored. Server operations go through Conn.VimService,
 * wrap failures in OperationException and return Task wrappers for asynchronous calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web.Services;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class DistributedVirtualSwitchBase : ManagedEntity
    {
        /// <summary>
        /// Example: a RawUuid of "01 02 03 04 05 06 07 08-09 0a 0b 0c 0d 0e 0f 10" loses its spaces
        /// and hyphens, leaving 32 hex digits that Guid parses. A missing or unparsable value gives
        /// Guid.Empty and not an exception.
        /// </summary>
        public Guid Uuid
        {
            get
            {
                if (null == RawUuid)
                {
                    return Guid.Empty;
                }

                string uuidForGuid = RawUuid.Trim().Replace(" ", "").Replace("-", "");
                try
                {
                    return new Guid(uuidForGuid);
                }
                catch { }

                return Guid.Empty;
            }
        }

        /// <summary>
        /// Takes the uuid from Config and maps both a missing Config and an empty uuid to null, so
        /// callers only have to test for null.
        /// </summary>
        public string RawUuid
        {
            get
            {
                if (null == Config)
                {
                    return null;
                }

                if (String.IsNullOrEmpty(Config.uuid))
                {
                    return null;
                }
                return Config.uuid;
            }
        }

        public Boolean HasVlanSettings
        {
            get
            {
                // True unless VMwareDVSPvlanMapEntryObject.IsNullOrEmpty reports no private VLAN
                // entries for this switch.
                return !(VMwareDVSPvlanMapEntryObject.IsNullOrEmpty(this));
            }
        }

        /// <summary>
        /// Returns an empty array instead of null when there are no VLAN settings, so callers can
        /// iterate it directly.
        /// </summary>
        internal VMwareDVSPvlanMapEntry[] PvlanIdSetting
        {
            get
            {
                if (!HasVlanSettings)
                {
                    return new VMwareDVSPvlanMapEntry[0];
                }

                // When settings exist the config is read as VMwareDVSConfigInfo, the type that
                // carries pvlanConfig.
                return (this.Config as VMwareDVSConfigInfo).pvlanConfig;
            }
        }

        #region methods

        /// <summary>
        /// Starts the server task that adds the given portgroups to this switch and returns a Task
        /// wrapper around the server's task reference.
        /// </summary>
        internal Task AddDVPortgroup(DVPortgroupConfigSpec[] specs)
        {
            Logger.Out.Trace1("called");
            ManagedObjectReference mor = null;
            try
            {
                mor = Conn.VimService.AddDVPortgroup_Task(Self, specs);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string msg = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(msg, e);
            }
            // A null task reference from the server is asserted against with a message naming the
            // call, before any Task is built from it.
            Trace.AssertNotNull(mor, string.Format(Resource.VimApiNullReturnError, Task.CLASS, "AddDVPortgroup_Task"));

            return new Task(Conn, mor);
        }

        /// <summary>
        /// Convenience overload that sends a single spec as a one-element array.
        /// </summary>
        internal Task AddDVPortgroup(DVPortgroupConfigSpec spec)
        {
            return AddDVPortgroup(new DVPortgroupConfigSpec[] { spec });
        }

        /// <summary>
        /// DvSwitchの再構成を行う
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        internal Task ReconfigureDvs(DVSConfigSpec spec)
        {
            // Same pattern as AddDVPortgroup: the server call is made, a failure is wrapped, a
            // null reference is asserted and a Task wrapper is returned.
            Logger.Out.Trace1("called");
            ManagedObjectReference mor = null;
            try
            {
                mor = Conn.VimService.ReconfigureDvs_Task(Self, spec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string msg = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(msg, e);
            }
            Trace.AssertNotNull(mor, string.Format(Resource.VimApiNullReturnError, Task.CLASS, "ReconfigureDvs_Task"));

            return new Task(Conn, mor);
        }

        /// <summary>
		/// 条件で配下の分散仮想ポートの情報を取得する。
		/// </summary>
		/// <param name="criteria"></param>
		internal DistributedVirtualPort[] FetchDVPorts(DistributedVirtualSwitchPortCriteria criteria)
        {
            Logger.Out.Trace1("called");
            // DVポート情報を取得する関数をコール
            try
            {
                // Sends the criteria unchanged; the filtering is done on the server.
                return Conn.VimService.FetchDVPorts(Self, criteria);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string msg = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(msg, e);
            }
        }

        /// <summary>
		/// 指定したポートキーの分散仮想ポートの情報を取得する。
		/// </summary>
		/// <param name="keys"></param>
		internal DistributedVirtualPort[] FetchDVPorts(IEnumerable<string> keys)
        {
            // An empty key sequence gives null at once, without a server call; a null sequence
            // throws from Count().
            if (keys.Count() == 0)
            {
                return null;
            }

            // Only portKey is set, so the server returns exactly the ports with these keys.
            DistributedVirtualSwitchPortCriteria criteria = new DistributedVirtualSwitchPortCriteria()
			{
				portKey = keys.ToArray()
			};

            return FetchDVPorts(criteria);
        }

        /// <summary>
		/// 指定した分散仮想ポートグループ群が所属する、このDVスイッチの分散仮想ポートの取得を行う
		/// </summary>
		/// <param name="groups"></param>
		internal DistributedVirtualPort[] FetchDVPorts(DistributedVirtualPortgroup[] groups, HostSystem host)
        {
            // 問い合わせに使う条件を設定
            List<string> keys = new List<string>();
            // Reads group.Config.key for every group, so each group must have its config loaded.
            if (null != groups && groups.Length != 0)
            {
                foreach (var group in groups)
                {
                    keys.Add(group.Config.key);
                }
            }

            // 分散仮想ポートの一覧募集
            DistributedVirtualSwitchPortCriteria criteria = new DistributedVirtualSwitchPortCriteria();
			//接続されているポートを取得
			criteria.connected = true;
			// The Specified flags are what make these optional value fields be sent at all; the
			// same holds for inside and uplinkPort below.
			criteria.connectedSpecified = true;
			//特定のポートグループに接続しているポートを取得
			if (keys.Count != 0) 
			{
				// The inside filter with portgroup keys is used only when there are keys. Example:
				// with groups null or empty, no portgroup filter is sent and every connected
				// non-uplink port of the switch comes back.
				criteria.inside = true;
				criteria.insideSpecified = true;
				criteria.portgroupKey = keys.ToArray();
			}
			//アップリンクポートを取得しない
			criteria.scope = (host == null? null : host.Self);
			// A null host leaves scope unset, so ports on all member hosts qualify; otherwise only
			// ports on that host are returned.
			criteria.uplinkPort = false;
			criteria.uplinkPortSpecified = true;
			
			return FetchDVPorts(criteria);
        }

        /// <summary>
		/// 指定した設定で、この分散仮想スイッチの分散仮想ポートの再構成を行う。
		/// </summary>
		/// <param name="specs"></param>
		internal Task ReconfigureDVPort(DVPortConfigSpec[] specs)
        {
            ManagedObjectReference taskMor = null;
            Logger.Out.Trace1("called");
            try
            {
                // Applies the given port specs to ports of this switch as a server task; failures
                // are handled the same way as in the other task calls.
                taskMor = Conn.VimService.ReconfigureDVPort_Task(Self, specs);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string msg = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(msg, e);
            }

            Trace.AssertNotNull(taskMor, string.Format(Resource.VimApiNullReturnError, Task.CLASS, "ReconfigureDVPort_Task"));

            return new Task(Conn, taskMor);
        }
        #endregion

        #region statics
        /// <summary>
        /// 全件取得
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="properties"></param>
        /// <returns></returns>
        internal static ObjectContent[] RetrieveAll(Connection conn, string[] properties)
        {
            // Collects the raw ObjectContent results for both switch types with only the requested
            // properties.
            List<ObjectContent> ocs = new List<ObjectContent>();
		
            // バージョンが40以下の製品の場合は処理しない
            if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about))
            {
                // When the version check is true, an empty array is returned without any server
                // query.
                return ocs.ToArray();
            }
            //標準の分散仮想スイッチを取得する。
            try
            {
                // Both queries sit in one try block. If the first fails, the second is not run; if
                // the second fails, the first one's results are kept. The failure is only logged,
                // and the partial list is returned.
                ocs.AddRange(conn.RetrieveDistributedVirtualSwitch(properties));
                ocs.AddRange(conn.RetrieveVMwareDistributedVirtualSwitch(properties));
            }
            catch (Exception ex)
            {
                Trace.Log("conn.RetrieveHostSystem() failed : " + ex);
            }

            return ocs.ToArray();
        }

        public static DistributedVirtualSwitchBase[] FindAll(Connection conn)
        {
            Verbose.Log("called");
            // Unlike RetrieveAll, errors from these queries are not caught here and reach the
            // caller.
            List<DistributedVirtualSwitchBase> list = new List<DistributedVirtualSwitchBase>();

            //バージョンが40以下の製品の場合は処理しない
            if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about))
            {
                return list.ToArray();
            }

            //CLASSにVMware分散仮想スイッチを渡せば、標準の分散仮想スイッチを取ってこれる
            VmwareDistributedVirtualSwitch[] vmwareDvSwitches = VmwareDistributedVirtualSwitch.CreateArray(conn, conn.RetrieveVMwareDistributedVirtualSwitch(new string[] { PROP_Name }));
            if (vmwareDvSwitches != null && vmwareDvSwitches.Length != 0)
            {
                list.AddRange(vmwareDvSwitches);
            }

            //標準の分散仮想スイッチを取得する。
            DistributedVirtualSwitch[] switches = DistributedVirtualSwitch.CreateArray(conn, conn.RetrieveDistributedVirtualSwitch(new string[] { PROP_Name }));
            if (switches != null && switches.Length != 0)
            {
                foreach (DistributedVirtualSwitch dv in switches)
                {
                    // A generic switch is added only when no switch already in the list has the
                    // same reference, so a switch returned by both queries appears once, as its
                    // VMware instance.
                    if (!(list.Exists(delegate(DistributedVirtualSwitchBase target)
                    {
                        return target.MorEquals(dv.Self);
                    }
                    )))
                    {
                        list.Add(dv);
                    }
                }
            }
            return list.ToArray();
        }

        public static DistributedVirtualSwitchBase FindByName(Connection conn, string name, bool ignoreCase)
        {
            Verbose.Log("called : " + name);
            string[] properties = new string[] { PROP_Name };
            // Searches the name property of both switch types, then uses the FindByName overload
            // that takes ObjectContent; ignoreCase is passed through to it.
            ObjectContent[] ocs = RetrieveAll(conn, properties);
            ObjectContent oc = FindByName(ocs, name, ignoreCase);
            if (null == oc)
            {
                return null;
            }

            // The reference type chooses the subclass; any other type gives null even if the name
            // matched.
            if (DistributedVirtualSwitch.CLASS == oc.obj.type)
            {
                return new DistributedVirtualSwitch(conn, oc);
            }
            if (VmwareDistributedVirtualSwitch.CLASS == oc.obj.type)
            {
                return new VmwareDistributedVirtualSwitch(conn, oc);
            }

            return null;
        }

        /// <summary>
        /// このポートグループ接続しているポートグループを渡された配列の中から探す。
        /// </summary>
        /// <param name="group"></param>
        /// <param name="dvSwitches"></param>
        /// <returns></returns>
        public static DistributedVirtualSwitchBase FindConnectedDistributedVirtualSwitchBase(DistributedVirtualPortgroup group, DistributedVirtualSwitchBase[] dvSwitches)
        {
            // A portgroup with no config or no switch reference gives null; a null dvSwitches
            // array throws from Array.Find.
            if (null == group.Config || null == group.Config.distributedVirtualSwitch)
            {
                return null;
            }
            return Array.Find(dvSwitches, delegate(DistributedVirtualSwitchBase dvsTarget)
            {
                // Matches the switch whose reference equals the one held in the portgroup's
                // config.
                return dvsTarget.MorEquals(group.Config.distributedVirtualSwitch);
            });
        }

        public static Boolean IsConnected(DistributedVirtualPortgroup group, DistributedVirtualSwitchBase[] dvSwitches)
        {
            return FindConnectedDistributedVirtualSwitchBase(group, dvSwitches) != null;
        }

        /// <summary>
        /// A null switch, a missing config or a null or empty uplink list all count as empty.
        /// </summary>
        public static bool IsEmptyUplinkPortgroup(DistributedVirtualSwitchBase dvSwitch)
        {
            if (dvSwitch == null || dvSwitch.Config == null || dvSwitch.Config.uplinkPortgroup == null
                || dvSwitch.Config.uplinkPortgroup.Length == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定された分散仮想スイッチが，IDS上で管理しようとしている分散仮想ポートグループをアップリンクポートグループに持っているかを検査する
        /// </summary>
        /// <param name="dvSwitch"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public static bool HasUplinkPortgroup(DistributedVirtualSwitchBase dvSwitch, DistributedVirtualPortgroup group)
        {
            // A switch with no uplink portgroups cannot hold the group, so false is returned
            // without searching.
            if (IsEmptyUplinkPortgroup(dvSwitch))
            {
                return false;
            }

            return Array.Exists(dvSwitch.Config.uplinkPortgroup, delegate(ManagedObjectReference mor)
            {
                return group.MorEquals(mor);
            });
        }

        /// <summary>
        /// 実HostSystemの情報から、構成されている分散仮想スイッチを探す。
        /// </summary>
        /// <param name="dvSwitches"></param>
        /// <param name="networkInfo"></param>
        /// <returns></returns>
        internal static DistributedVirtualSwitchBase[] FindDvSwitchByHostNetworkInfo(DistributedVirtualSwitchBase[] dvSwitches, HostNetworkInfo networkInfo)
        {
            // Empty or null switch input, and host network info without proxy switches, both give
            // an empty array rather than null.
            if (null == dvSwitches || dvSwitches.Length == 0)
            {
                return new DistributedVirtualSwitchBase[0];
            }
            if (HostProxySwitchObject.IsNullOrEmpty(networkInfo))
            {
                return new DistributedVirtualSwitchBase[0];
            }
            // Keeps every switch for which HostProxySwitchObject.HasProxySwitch finds a matching
            // proxy switch in the host's network info.
            return Array.FindAll(dvSwitches, delegate(DistributedVirtualSwitchBase target)
            {
                return HostProxySwitchObject.HasProxySwitch(target, networkInfo);
            });
        }

        /// <summary>
        /// この分散仮想スイッチに参加しているホストのHostNetworkSystemを取得
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        internal HostNetworkSystem[] GetChildHostNetworkSystems(string[] properties)
        {
            // The last traversal step goes from each HostSystem over its network system property.
            // It has no further selection, so the walk stops there.
            TraversalSpec travSpecH = new TraversalSpec();
            travSpecH.name = "skipHostSystem";
            travSpecH.path = HostSystem.PROP_NetworkSystem;
            travSpecH.skip = false;
            travSpecH.skipSpecified = true;
            travSpecH.type = HostSystem.CLASS;

            TraversalSpec traversalSpec = new TraversalSpec();
            traversalSpec.name = "skipCondfig";
            // The first step follows summary.hostMember from this switch to its member hosts.
            traversalSpec.path = DistributedVirtualSwitchBase.PROP_Summary + ".hostMember";
            traversalSpec.selectSet = new SelectionSpec[] { travSpecH };
            traversalSpec.skip = false;
            traversalSpec.skipSpecified = true;
            // Using Self.type lets the same traversal work for either switch subclass; the type
            // must match the starting object for the step to apply.
            traversalSpec.type = Self.type;//この独自クラスが分散仮想スイッチなのか、分散仮想ポートグループなのかで判定

            ObjectSpec objSpec = new ObjectSpec();
            objSpec.obj = Self;
            objSpec.selectSet = new SelectionSpec[] { traversalSpec };
            objSpec.skip = false;
            objSpec.skipSpecified = true;

            //バリュー情報を取得するバリュー削除
            PropertySpec propSpec = new PropertySpec();
            // Properties are requested only for HostNetworkSystem objects, so the switch and the
            // hosts passed on the way are not in the results.
            propSpec.all = false;
            propSpec.pathSet = properties;
            propSpec.type = HostNetworkSystem.CLASS;

            //取得可能なマネージエンティティ情報をを取得
            ObjectContent[] results = Conn.RetrieveProperties(propSpec, objSpec);

            //(HostSystem)配下のManagedObjectReferenceを取り出す
            return HostNetworkSystem.CreateArray(Conn, results);
        }
        #endregion

        #region properties

        /// <summary>
        /// Kept in the property store under a name that starts with "*", apart from the server
        /// property names registered in CreatePropertyTable; it is set only by ScanNext.
        /// </summary>
        public DistributedVirtualPortgroup[] DvPortgroupObjects
        {
            get
            {
                return (DistributedVirtualPortgroup[])GetProperty("*DvPortgroupObjects");
            }
            private set
            {
                SetProperty("*DvPortgroupObjects", value);
            }
        }
        /// <summary>
        /// Ordinary auto-property outside the property store; UpdateDvPortObjects fills it once.
        /// </summary>
        public DistributedVirtualPort[] DvPortObjects { get; private set; }
        /// <summary>
        /// Member hosts' network systems, stored the same way as the portgroups and set by
        /// ScanNext.
        /// </summary>
        public HostNetworkSystem[] HostNetworkSystemObjects
        {
            get
            {
                return (HostNetworkSystem[])GetProperty("*HostNetworkSystemObjects");
            }
            private set
            {
                SetProperty("*HostNetworkSystemObjects", value);
            }
        }

        /// <summary>
        /// このインスタンスを取得
        /// </summary>
        /// <param name="pack"></param>
        /// <param name="conn"></param>
        /// <param name="mor"></param>
        /// <returns></returns>
        internal static DistributedVirtualSwitchBase GetInstance(ManagedObjectPack pack, Connection conn, ManagedObjectReference mor)
        {
            // Null references and references of other types give null, which GetInstances then
            // drops.
            if (null == mor)
            {
                return null;
            }

            if ((mor.type != DistributedVirtualSwitch.CLASS) && (mor.type != VmwareDistributedVirtualSwitch.CLASS))
            {
                return null;
            }

            // A cached instance for the same reference is returned, so one pack holds one object
            // per switch.
            if (pack.Contains(mor))
            {
                return (DistributedVirtualSwitchBase)pack.Get(mor);
            }

            // Create chooses the subclass from the reference type, and the result is cached in the
            // pack before it is returned.
            DistributedVirtualSwitchBase dvSwitch = Create(conn, mor);

            pack.Add(dvSwitch);
            return dvSwitch;
        }

        /// <summary>
        /// MORからインスタンスを作成し、ManagedObjectPackにキャッシュする
        /// </summary>
        /// <param name="pack"></param>
        /// <param name="conn"></param>
        /// <param name="mors"></param>
        /// <returns></returns>
        internal static DistributedVirtualSwitchBase[] GetInstances(ManagedObjectPack pack, Connection conn, ManagedObjectReference[] mors)
        {
            List<DistributedVirtualSwitchBase> dvSwitches = new List<DistributedVirtualSwitchBase>();
            // A null input gives an empty array; entries that GetInstance rejects are skipped, so
            // the result may be shorter than mors.
            if (null == mors)
            {
                return dvSwitches.ToArray();
            }

            foreach (var mor in mors)
            {
                DistributedVirtualSwitchBase dv = GetInstance(pack, conn, mor);
                if (dv != null)
                {
                    dvSwitches.Add(dv);
                }
            }

            return dvSwitches.ToArray();
        }

        /// <summary>
        /// インスタンスを作成する
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="mor"></param>
        /// <returns></returns>
        protected static DistributedVirtualSwitchBase Create(Connection conn, ManagedObjectReference mor)
        {
            // Only the VMware type name gets the VMware subclass; every other type, including
            // unexpected ones, becomes a generic DistributedVirtualSwitch.
            if (mor.type == VmwareDistributedVirtualSwitch.CLASS)
            {
                return new VmwareDistributedVirtualSwitch(conn, mor);
            }
            else
            {
                return new DistributedVirtualSwitch(conn, mor);
            }
        }

        /// <summary>
        /// Scanに際して、配下の分散仮想ポートグループと、参加ホストのHostNetworkSystemオブジェクトを
        /// 引っ張ってくる。
        /// </summary>
        /// <param name="pack"></param>
        protected override void ScanNext(ManagedObjectPack pack)
        {
            Logger.Information.Trace5("called : " + Self.Value);

            // Portgroups come from the held portgroup references and are registered in the same
            // pack, so they are shared with other scanned objects.
            DvPortgroupObjects = DistributedVirtualPortgroup.GetInstances(pack, Conn, Portgroup);

            //ここからHostSystemのオブジェクトを探し出して、HostNetworkSystemを初期化
            var hostNetworkSystems = GetChildHostNetworkSystems(new string[] { HostNetworkSystem.PROP_NetworkInfo });
            //HostSystemのオブジェクト取得
            HostNetworkSystemObjects = HostNetworkSystem.GetInstances(pack, Conn, hostNetworkSystems);
            Logger.Information.Trace5("end");
        }

        protected override void PostRefresh(ManagedObjectPack pack)
        {
            // Runs after a refresh to fill the port list from the portgroups ScanNext stored.
            UpdateDvPortObjects();
        }

        /// <summary>
        /// DvPortObjectsを取得する処理。
        /// この処理はテストで仮想スイッチの環境を作成したときのタイムラグとの
        /// 兼ね合いから通常実行とは隔離した処理としている。
        /// </summary>
        internal void UpdateDvPortObjects()
        {
            // Returns early when DvPortObjects.IsNotNull() holds, so ports already fetched are not
            // asked for again on later refreshes.
            if (DvPortObjects.IsNotNull())
            {
                return;
            }

            // No host is passed, so connected non-uplink ports of these portgroups on every member
            // host are fetched.
            DvPortObjects = FetchDVPorts(DvPortgroupObjects, null);
        }
        public static string CLASS
        {
            get { return "DistributedVirtualSwitchBase"; }
        }

        public DistributedVirtualSwitchBase(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        /// <summary>
        /// プロパティテーブルを作成する.
        /// </summary>
        /// <returns>プロパティテーブル。プロパティ名とそのタイプを含む。</returns>
        protected override System.Collections.Generic.Dictionary<string, Type> CreatePropertyTable()
        {
            // Registers config, portgroup and summary with the types their getters cast to; the
            // "*" entries are not server properties and are not listed here.
            System.Collections.Generic.Dictionary<string, Type> tbl = base.CreatePropertyTable();
            tbl.Add(PROP_Config, typeof(DVSConfigInfo));
            tbl.Add(PROP_Portgroup, typeof(ManagedObjectReference[]));
            tbl.Add(PROP_Summary, typeof(DVSSummary));
            return tbl;
        }

        public static string PROP_Config
        {
            get { return "config"; }
        }

        /// <summary>
        /// Held switch configuration; RawUuid, PvlanIdSetting and the uplink checks all read this
        /// value.
        /// </summary>
        public DVSConfigInfo Config
        {
            get
            {
                object obj = GetProperty(PROP_Config);
                return (DVSConfigInfo)obj;
            }
        }

        public DVSConfigInfo RefreshConfig()
        {
            object obj = Refresh(PROP_Config);
                return (DVSConfigInfo)obj;
        }

        public void TouchConfig()
        {
            Touch(PROP_Config);
        }

        public static string PROP_Portgroup
        {
            get { return "portgroup"; }
        }

        /// <summary>
        /// Held portgroup references, which ScanNext turns into DistributedVirtualPortgroup
        /// objects.
        /// </summary>
        public ManagedObjectReference[] Portgroup
        {
            get
            {
                object obj = GetProperty(PROP_Portgroup);
                return (ManagedObjectReference[])obj;
            }
        }

        public ManagedObjectReference[] RefreshPortgroup()
        {
            object obj = Refresh(PROP_Portgroup);
                return (ManagedObjectReference[])obj;
        }

        public void TouchPortgroup()
        {
            Touch(PROP_Portgroup);
        }

        public static string PROP_Summary
        {
            get { return "summary"; }
        }

        /// <summary>
        /// Summary value; its hostMember field is the path GetChildHostNetworkSystems walks to
        /// reach the member hosts.
        /// </summary>
        public DVSSummary Summary
        {
            get
            {
                object obj = GetProperty(PROP_Summary);
                return (DVSSummary)obj;
            }
        }

        public DVSSummary RefreshSummary()
        {
            object obj = Refresh(PROP_Summary);
                return (DVSSummary)obj;
        }

        public void TouchSummary()
        {
            Touch(PROP_Summary);
        }

        #endregion // properties
    }
}
