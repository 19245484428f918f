/*
 * Wraps a vSphere distributed virtual portgroup as a managed object and adds static helpers around
 * it. The config and portKeys values are read through the inherited property cache. The Find
 * helpers filter arrays the caller already holds: by key, name, VLAN spec type, single VLAN ID or
 * connected switch. The config-spec builders only assemble DVPortgroupConfigSpec objects.
 * ReconfigureDVPortgroup and Destroy are the calls that reach the server, and each returns a Task
 * wrapper around the server task reference without waiting for it. GetInstance and GetInstances
 * reuse wrappers through a ManagedObjectPack, so one reference maps to one wrapper there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Members used here without being declared, such as Conn, Self, Name, GetProperty, Refresh and
    /// Touch, come from the NetworkBase chain.
    /// </summary>
    public class DistributedVirtualPortgroup : NetworkBase
    {
        #region property
        /// <summary>
        /// 空のVLAN IDかどうか
        /// </summary>
        public bool IsEmptyVlanId
        {
            get
            {
                // True when any link in Config → defaultPortConfig → VMwareDVSPortSetting → vlan
                // is absent. Because PortSetting uses an as-cast, a defaultPortConfig of another
                // DVPortSetting type also counts as empty. FindByVlanType relies on a false result
                // before it reads PortSetting.vlan.
                if (this.Config == null || this.Config.defaultPortConfig == null) { return true; }

                VMwareDVSPortSetting portSet = this.PortSetting;
                if (portSet == null || portSet.vlan == null) { return true; }

                return false;
            }
        }
        /// <summary>
        /// ポート設定
        /// </summary>
        public VMwareDVSPortSetting PortSetting
        {
            get
            {
                if (this.Config == null || this.Config.defaultPortConfig == null) { return null; }

                // Returns null rather than throwing when the config is not loaded, or when
                // defaultPortConfig is of any type other than VMwareDVSPortSetting.
                return this.Config.defaultPortConfig as VMwareDVSPortSetting;
            }
        }
        #endregion

        #region method
        /// <summary>
        /// 指定した設定でdvPortgroupを再構成します。
        /// </summary>
        /// <param name="spec">再構成に使用する仕様</param>
        /// <returns>dvPortgroupの再構成を行うタスクを返却します。</returns>
        internal Task ReconfigureDVPortgroup(DVPortgroupConfigSpec spec)
        {
            Logger.Out.Trace1("called");

            ManagedObjectReference taskMor = null;
            try
            {
                // The server call only starts the reconfigure. The outcome of the work itself is
                // reported through the returned Task, while errors raised by the call are wrapped
                // below.
                taskMor = Conn.VimService.ReconfigureDVPortgroup_Task( this.Self, spec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort is rethrown unchanged. Every other exception becomes an
                // OperationException whose message embeds the original text and which keeps the
                // original as its inner exception.
                throw;
            }
            catch (System.Exception e)
            {
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new Provider.OperationException(message, e);
            }

            // This check runs outside the try, so whatever AssertNotNull does on a null reference
            // is not converted into OperationException.
            ManagedClass.Trace.AssertNotNull(taskMor,
                string.Format(Resource.VimApiNullReturnError, Task.CLASS, "ReconfigureDVPortgroup_Task"));
            return new Task(this.Conn, taskMor);
        }
        /// <summary>
        /// dvPortgroupリソースを削除します。
        /// </summary>
        /// <returns>dvPortgroupリソースの削除を行うタスクを返却します。</returns>
        public Task Destroy()
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference taskMor = null;
            try
            {
                // Starts removal of the portgroup on the server. Nothing in this class removes the
                // wrapper from a ManagedObjectPack, so a cached instance can outlive the server
                // object.
                taskMor = Conn.VimService.Destroy_Task(this.Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                // The failure text is also traced before wrapping, which ReconfigureDVPortgroup
                // does not do.
                ManagedClass.Trace.Log(e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new Provider.OperationException(message, e);
            }

            ManagedClass.Trace.AssertNotNull(taskMor,
                string.Format(Resource.VimApiNullReturnError, Task.CLASS, "Destroy_Task"));
            return new Task(this.Conn, taskMor);
        }
        #endregion

        #region FindAll
        /// <summary>
        /// すべての分散ポートグループを取得します。
        /// </summary>
        /// <param name="conn">接続</param>
        /// <returns>分散ポートグループを返却します。</returns>
        new public static DistributedVirtualPortgroup[] FindAll(Connection conn)
        {
            ManagedClass.Verbose.Log("called");

            // vSphere API 4.0 以前の場合
            // ListProcessingFault - VirtualCenterV2:RetrieveDVPortgroup operation is disabled.
            if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about))
            {
                return new DistributedVirtualPortgroup[] { };
            }

            // Issues the retrieval with PROP_Name as the requested property and converts the
            // result through CreateArray, keeping the server's order.
            return CreateArray(conn, conn.RetrieveDistributedVirtualPortgroup(DistributedVirtualPortgroup.PROP_Name));
        }
        #endregion

        #region Find by condition
        /// <summary>
        /// Returns the first element that is a DistributedVirtualPortgroup whose Config.key equals
        /// key, ignoring case. Elements of other NetworkBase types are skipped. Null is returned
        /// for a null or empty array, an empty key, or no match. Each portgroup examined must have
        /// its Config available.
        /// </summary>
        public static DistributedVirtualPortgroup FindByKey(NetworkBase[] networks, string key)
        {
            if (networks == null || networks.Length == 0) { return null; }
            if (String.IsNullOrEmpty(key)) { return null; }

            return Array.Find(networks, delegate (NetworkBase net)
            {
                DistributedVirtualPortgroup dvPg = net as DistributedVirtualPortgroup;
                if (dvPg == null) { return false; }

                return String.Compare(dvPg.Config.key, key, true) == 0;
            }) as DistributedVirtualPortgroup;
        }
        /// <summary>
        /// Same search as FindByKey, but against Name and also case-insensitive, so "VM Network"
        /// matches "vm network". The first match in array order wins.
        /// </summary>
        public static DistributedVirtualPortgroup FindByName(NetworkBase[] networks, string name)
        {
            if (networks == null || networks.Length == 0) { return null; }
            if (String.IsNullOrEmpty(name)) { return null; }

            return Array.Find(networks, delegate (NetworkBase net)
            {
                DistributedVirtualPortgroup dvPg = net as DistributedVirtualPortgroup;
                if (dvPg == null) { return false; }

                return String.Compare(dvPg.Name, name, true) == 0;
            }) as DistributedVirtualPortgroup;
        }
        /// <summary>
        /// 分散仮想スイッチに所属するポートグループを取得します。
        /// </summary>
        /// <param name="groups">全てのポートグループ</param>
        /// <param name="dvSwitches">分散仮想スイッチ</param>
        /// <returns></returns>
        public static DistributedVirtualPortgroup[] FindDvPortgroupByDvSwitch(
            DistributedVirtualPortgroup[] groups, DistributedVirtualSwitchBase[] dvSwitches)
        {
            // Either input being null or empty yields an empty array rather than null. Otherwise
            // the result keeps input order and holds only groups for which IsConnected returns
            // true against the whole switch array.
            if (groups == null || groups.Length == 0) { return new DistributedVirtualPortgroup[] { }; }
            if (dvSwitches == null || dvSwitches.Length == 0) { return new DistributedVirtualPortgroup[] { }; }

            return Array.FindAll(groups, delegate (DistributedVirtualPortgroup target)
            {
                return DistributedVirtualSwitchBase.IsConnected(target, dvSwitches);
            });
        }
        /// <summary>
        /// VLAN ID指定型の分散仮想ポートグループを取得します。
        /// </summary>
        /// <param name="groups"></param>
        /// <param name="vlanId"></param>
        public static DistributedVirtualPortgroup[] FindByVlanId(DistributedVirtualPortgroup[] groups, int vlanId)
        {
            // A negative vlanId yields an empty array. 0 is accepted and matches groups whose
            // single-ID spec has vlanId 0.
            if (vlanId < 0) { return new DistributedVirtualPortgroup[] { }; }

            DistributedVirtualPortgroup[] filteredPgs =
                FindByVlanType<VmwareDistributedVirtualSwitchVlanIdSpec>(groups);

            return Array.FindAll(filteredPgs, delegate (DistributedVirtualPortgroup target)
            {
                // This cast cannot yield null, because FindByVlanType already kept only groups
                // whose vlan spec is a VmwareDistributedVirtualSwitchVlanIdSpec. Trunk or
                // private-VLAN specs therefore never reach this comparison.
                VmwareDistributedVirtualSwitchVlanIdSpec spec =
                    target.PortSetting.vlan as VmwareDistributedVirtualSwitchVlanIdSpec;
                return (spec.vlanId == vlanId);
            });
        }
        /// <summary>
        /// 指定した種別の分散仮想ポートグループを取得します。
        /// </summary>
        public static DistributedVirtualPortgroup[] FindByVlanType<T>(DistributedVirtualPortgroup[] groups)
             where T : VmwareDistributedVirtualSwitchVlanSpec
        {
            if (groups == null || groups.Length == 0) { return new DistributedVirtualPortgroup[] { }; }

            return Array.FindAll(groups, delegate (DistributedVirtualPortgroup target)
            {
                // IsEmptyVlanId is checked first, so PortSetting.vlan is read only when it exists.
                // The is test also accepts subclasses of T, so passing the base
                // VmwareDistributedVirtualSwitchVlanSpec keeps every group that has any VLAN spec.
                return (target.IsEmptyVlanId) ? false : (target.PortSetting.vlan is T);
            });
        }
        #endregion

        #region Create config spec
        /// <summary>
        /// 追加用のコンフィグ仕様を作成します。
        /// </summary>
        /// <returns></returns>
        internal static DVPortgroupConfigSpec CreateAddConfigSpec(string name, VmwareDistributedVirtualSwitchVlanSpec vlanSpec,
            DVPortgroupPolicy policy, DistributedVirtualPortgroupPortgroupType type, int numPorts)
        {
            // An empty name yields null instead of a spec, so callers must check the result. The
            // vlanSpec is stored as given, null included.
            if (String.IsNullOrEmpty(name)) { return null; }

            VMwareDVSPortSetting ps = new VMwareDVSPortSetting();
            ps.vlan = vlanSpec;

            // Unlike the edit builders, no configVersion is set here.
            DVPortgroupConfigSpec spec = new DVPortgroupConfigSpec();
            spec.name = name;
            spec.defaultPortConfig = ps;
            spec.policy = policy;
            // The portgroup type is sent as the string form produced by VMwareEnum.ToString.
            spec.type = VMwareEnum.ToString(type);
            spec.numPorts = numPorts;
            // With the XML serializer used by the proxy, numPortsSpecified must be true for the
            // optional integer numPorts to be written at all.
            spec.numPortsSpecified = true;

            return spec;
        }

        /// <summary>
        /// 更新用のコンフィグ仕様を作成します。
        /// </summary>
        internal static DVPortgroupConfigSpec CreateEditConfigSpec(DistributedVirtualPortgroup group,
            string name, VmwareDistributedVirtualSwitchVlanSpec vlanSpec)
        {
            // Returns null for a null group or an empty name. Only configVersion, name and
            // defaultPortConfig are filled, so policy, type and numPorts are left unset in this
            // spec.
            if (group == null) { return null; }
            if (String.IsNullOrEmpty(name)) { return null; }

            VMwareDVSPortSetting ps = new VMwareDVSPortSetting();
            ps.vlan = vlanSpec;

            DVPortgroupConfigSpec spec = new DVPortgroupConfigSpec();
            // configVersion comes from the cached Config of group, so group.Config must be
            // non-null. Calling RefreshConfig beforehand reads the version from the server.
            spec.configVersion = group.Config.configVersion;
            spec.name = name;
            spec.defaultPortConfig = ps;

            return spec;
        }
        /// <summary>
        /// ポート数を設定する仕様を作成します。
        /// </summary>
        /// <param name="group"></param>
        /// <param name="numPorts"></param>
        /// <returns></returns>
        internal static DVPortgroupConfigSpec CreateEditConfigSpec(DistributedVirtualPortgroup group, int numPorts)
        {
            if (group == null) { return null; }
            // A port count of 0 yields null. Negative counts are not rejected here and are sent as
            // given. This spec changes only numPorts.
            if (numPorts == 0) { return null; }

            DVPortgroupConfigSpec spec = new DVPortgroupConfigSpec();
            spec.configVersion = group.Config.configVersion;
            spec.numPorts = numPorts;
            spec.numPortsSpecified = true;

            return spec;
        }
        #endregion

        /// <summary>
        /// アップリンクポート名を作成します。
        /// </summary>
        /// <param name="switchName">Switch名</param>
        /// <param name="portgroupName">Portgroup名</param>
        /// <param name="format">形式：パターン "dvUplink1"</param>
        /// <param name="existPortNames">既存ポート名</param>
        /// <param name="desiredNum">追加するポート数</param>
        internal static string[] CreateNewUplinkPortNames(
            string switchName, string portgroupName, string format, string[] existPortNames, int desiredNum)
        {
            List<string> newPorts = new List<string>();
            // A non-positive count, an empty switch name or an empty portgroup name each return an
            // empty array.
            if (desiredNum <= 0) { return newPorts.ToArray(); }
            if (String.IsNullOrEmpty(switchName)) { return newPorts.ToArray(); }
            if (String.IsNullOrEmpty(portgroupName)) { return newPorts.ToArray(); }

            string adaptFormat = null;
            // A format is used only when it contains <portIndex>. Its <dvsName> and
            // <portgroupName> placeholders are filled first, so only the index varies in the loop.
            // Any other format, null or empty included, falls back to the fixed template, and then
            // the switch and portgroup names go unused.
            if (!String.IsNullOrEmpty(format) && format.Contains("<portIndex>"))
            {
                adaptFormat = format
                    .Replace("<dvsName>", switchName)
                    .Replace("<portgroupName>", portgroupName);
            }
            else
            {
                // FT では"dvUplink<portIndex>"になっているのでフォーマットを合わせました。参考：ProductServiceBase.cs
                adaptFormat = "dvUplink<portIndex>";
            }

            // The existing names are copied into a new list, so the caller's array is not
            // modified.
            List<string> eachPorts = (existPortNames == null || existPortNames.Length == 0) ?
                new List<string>() : new List<string>(existPortNames);
            int maxIndex = 0;
            // Example: format "<dvsName>-up<portIndex>", switch "sw1", existing {"sw1-up1",
            // "SW1-UP3"}, desiredNum 2. Index 1 is taken, 2 is kept, 3 is taken (case is ignored),
            // 4 is kept, giving {"sw1-up2", "sw1-up4"}. Only finitely many names can be taken, so
            // the loop ends.
            while (newPorts.Count < desiredNum)
            {
                maxIndex += 1;

                string newName = adaptFormat.Replace("<portIndex>", maxIndex.ToString());

                bool exists = eachPorts.Exists(delegate (string existPortName)
                {
                    return String.Compare(existPortName, newName, true) == 0;
                });

                if (exists) { continue; }

                // Each accepted name joins the working list, so later checks in this call also see
                // it.
                eachPorts.Add(newName);
                newPorts.Add(newName);
            }

            return newPorts.ToArray();
        }

        #region GetInstance
        /// <summary>
        /// パックから DistributedVirtualPortgroup を取得します。パックに無い場合は作成して追加します。
        /// </summary>
        /// <param name="pack">管理オブジェクトのパック</param>
        /// <param name="conn">接続</param>
        /// <param name="mor">ManagedObjectReference</param>
        /// <returns>DistributedVirtualPortgroup</returns>
        internal static DistributedVirtualPortgroup GetInstance(ManagedObjectPack pack, Connection conn, ManagedObjectReference mor)
        {
            // Returns null for a null reference or one whose type is not
            // "DistributedVirtualPortgroup", so references of other kinds pass through harmlessly.
            // For a valid reference, pack must be non-null.
            if (mor == null) { return null; }
            if (mor.type != CLASS) { return null; }

            // An existing pack entry is returned as is, so repeated calls for one reference share
            // one wrapper and its property cache. A new wrapper is added to the pack before it is
            // returned.
            if (pack.Contains(mor))
            {
                return (DistributedVirtualPortgroup)pack.Get(mor);
            }

            DistributedVirtualPortgroup group = Create(conn, mor);
            pack.Add(group);
            return group;
        }
        /// <summary>
        /// パックから DistributedVirtualPortgroup[] を取得します。
        /// </summary>
        /// <param name="pack">管理オブジェクトのパック</param>
        /// <param name="conn">接続</param>
        /// <param name="mors">ManagedObjectReference</param>
        /// <returns>DistributedVirtualPortgroup[]</returns>
        internal static DistributedVirtualPortgroup[] GetInstances(ManagedObjectPack pack, Connection conn, ManagedObjectReference[] mors)
        {
            List<DistributedVirtualPortgroup> groups = new List<DistributedVirtualPortgroup>();
            // A null array gives an empty result. References that GetInstance rejects are dropped,
            // so the result can be shorter than mors, with order kept.
            if (mors == null) { return groups.ToArray(); }

            DistributedVirtualPortgroup group;
            foreach (ManagedObjectReference mor in mors)
            {
                group = GetInstance(pack, conn, mor);
                if (group != null) { groups.Add(group); }
            }

            return groups.ToArray();
        }
        /// <summary>
        /// Uses the reference-only constructor, unlike the ObjectContent constructor, which also
        /// loads properties.
        /// </summary>
        protected static DistributedVirtualPortgroup Create(Connection conn, ManagedObjectReference mor)
        {
            return new DistributedVirtualPortgroup(conn, mor);
        }
        #endregion

        #region CLASS
        /// <summary>
        /// DistributedVirtualPortgroup のタイプ名を表します。
        /// </summary>
        public new static string CLASS { get { return "DistributedVirtualPortgroup"; } }
        #endregion

        #region INSTANCE
        public DistributedVirtualPortgroup(Connection conn, ManagedObjectReference mor) : base(conn, mor) { }
        /// <summary>
        /// Takes the reference from oc.obj and stores the property values delivered in oc.propSet
        /// in the cache.
        /// </summary>
        public DistributedVirtualPortgroup(Connection conn, ObjectContent oc) : base(conn, oc.obj)
        {
            this.UpdateProperties(oc.propSet);
        }

        #endregion

        /// <summary>
        /// Adds config and portKeys with their expected types to the base table. Dictionary.Add
        /// throws if the base table already holds either name.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> propTable = base.CreatePropertyTable();

            propTable.Add(DistributedVirtualPortgroup.PROP_Config, typeof(DVPortgroupConfigInfo));
            propTable.Add(DistributedVirtualPortgroup.PROP_PortKeys, typeof(String[]));

            return propTable;
        }

        #region CreateArray
        /// <summary>
        /// DistributedVirtualPortgroup[] を作成します。
        /// </summary>
        /// <param name="conn">接続</param>
        /// <param name="mors">ManagedObjectReference</param>
        /// <returns>DistributedVirtualPortgroup[]</returns>
        public static DistributedVirtualPortgroup[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            // Converts each reference through conn.CreateDistributedVirtualPortgroup, keeping
            // order. Array.ConvertAll throws ArgumentNullException for a null array, and no pack
            // is consulted here.
            return Array.ConvertAll<ManagedObjectReference, DistributedVirtualPortgroup>(mors, conn.CreateDistributedVirtualPortgroup);
        }
        /// <summary>
        /// ネットワークオブジェクト[] を作成します。
        /// </summary>
        /// <param name="conn">接続</param>
        /// <param name="ocs">ObjectContent</param>
        /// <returns>DistributedVirtualPortgroup[]</returns>
        public static DistributedVirtualPortgroup[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            // The same conversion, for retrieval results that already carry property values.
            return Array.ConvertAll<ObjectContent, DistributedVirtualPortgroup>(ocs, conn.CreateDistributedVirtualPortgroup);
        }
        #endregion

        #region Properties
        public static string PROP_Config { get { return "config"; } }
        /// <summary>
        /// dvPortgroupを記述するコンフィグ情報
        /// </summary>
        public DVPortgroupConfigInfo Config
        {
            get
            {
                // Reads the cached config value and casts it; a null value passes through the cast
                // as null.
                object obj = GetProperty(DistributedVirtualPortgroup.PROP_Config);
                return (DVPortgroupConfigInfo)obj;
            }
        }
        /// <summary>
        /// 情報プロパティ設定用キャッシュから SOAP 通信で取得し、情報プロパティ
        /// </summary>
        /// <returns>情報プロパティ</returns>
        public DVPortgroupConfigInfo RefreshConfig()
        {
            object obj = Refresh(DistributedVirtualPortgroup.PROP_Config);
            return (DVPortgroupConfigInfo)obj;
        }
        /// <summary>
        /// 情報プロパティ設定用キャッシュの情報プロパティを再取得したい場合に呼び出します。
        /// </summary>
        public void TouchConfig()
        {
            Touch(DistributedVirtualPortgroup.PROP_Config);
        }
        public static string PROP_PortKeys { get { return "portKeys"; } }
        public string[] PortKeys
        {
            get
            {
                // Cached portKeys value, the keys of the ports in this portgroup as reported by
                // the server; null passes through the cast.
                object obj = GetProperty(DistributedVirtualPortgroup.PROP_PortKeys);
                return (string[])obj;
            }
        }
        public string[] RefreshPortKeys()
        {
            // Fetches portKeys again through Refresh, as RefreshConfig does for config.
            object obj = Refresh(DistributedVirtualPortgroup.PROP_PortKeys);
            return (string[])obj;
        }
        public void TouchPortKeys()
        {
            Touch(DistributedVirtualPortgroup.PROP_PortKeys);
        }
        #endregion
    }
}
