/*
 * Wraps a vSphere host object. It reads and caches the host's server-side properties through the
 * ManagedEntity property table, finds hosts by name, DNS name, IP, UUID or inventory path, and
 * starts host operations such as shutdown, reboot, reconnect and maintenance mode as server tasks.
 * Storage lookups match entries in the cached config.storageDevice data (SCSI LUNs, multipath
 * info, SCSI and plug-store topology) by keys and canonical names, and load that data when it is
 * missing. The Scan overloads set isOnlyVMServer and withCollectFile. PreScan and ScanNext read
 * them to decide which datastores, networks, compute resource and virtual machines go into a
 * shared ManagedObjectPack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Provider;
using VimApi;
using System.Net.Security;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// ホストシステムのハンドルクラス
    /// </summary>
    public class HostSystem : ManagedEntity
    {
        internal Dictionary<string, VMwareLun> CollectedScsiLunObject;
        /// <summary>
        /// Set by both Scan overloads before scanning and read by PreScan and ScanNext. When false,
        /// ScanNext also builds, refreshes and scans the host's virtual machines, and PreScan
        /// collects datastore files even if withCollectFile is false.
        /// </summary>
        private bool isOnlyVMServer;

        /// <summary>
        /// RetrieveAll()
        /// </summary>
        /// <param name="conn">Connection</param>
        /// <param name="properties">FilterProperty</param>
        /// <returns>ObjectContents</returns>
        internal static ObjectContent[] RetrieveAll(Connection conn, string[] properties)
        {
            // Asks the server for every HostSystem object, with only the requested property paths
            // filled in on each ObjectContent.
            try {
                return conn.RetrieveHostSystem(properties);
            }
            catch (Exception e) {
                // Any failure is logged and turned into an empty array, so FindAll and FindByName
                // get no exception from the retrieval itself.
                ManagedClass.Trace.Log("conn.RetrieveHostSystem() failed : " + e);
            }
            return new ObjectContent[0];
        }

        /// <summary>
        /// ハードウェアUUIDを取得する
        /// </summary>
        /// <returns>ハードウェアUUID</returns>
        public Guid GetUuid()
        {
            try {
                // Spaces in the reported systemInfo.uuid become '0' characters before parsing, so
                // a blank-padded field can still form a Guid. A missing hardware block, a null
                // systemInfo or a string that still does not parse falls through to Guid.Empty.
                return new Guid(Hardware.systemInfo.uuid.Replace(' ', '0'));
            }
            catch (Exception) { }
            return Guid.Empty;
        }

        /// <summary>
        /// ハードウェアモデルを取得する
        /// </summary>
        /// <returns>ハードウェアモデル</returns>
        public string HardwareModel()
        {
            try {
                // Reads the cached "hardware" property. If it or its systemInfo is null, the
                // exception is swallowed and the method returns null.
                return Hardware.systemInfo.model;
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Embedded ESX判定
        /// </summary>
        public bool IsEmbeddedEsx
        {
            get {
                // A missing product block or product line id counts as "not embedded" rather than
                // as an error.
                if (Product == null || Product.productLineId == null) {
                    return false;
                }
                // Enum.GetName yields the member name "embeddedEsx", so this is an exact,
                // case-sensitive string comparison with the productLineId reported by the server.
                return Product.productLineId == Enum.GetName(typeof(ProductLineID), ProductLineID.embeddedEsx);
            }
        }

        /// <summary>
        /// フェイルオーバーホスト判定
        /// </summary>
        public bool IsFailoverHost
        {
            get
            {
                // ComputeResourceObject is assigned only in ScanNext, so this check depends on a
                // scan having run. A compute resource that is not a cluster fails the cast and
                // yields false.
                ClusterComputeResource compRes = ComputeResourceObject as ClusterComputeResource;
                if (compRes.IsNull()) {
                    return false;
                }
                ClusterConfigInfoEx compConfigEx = compRes.ConfigurationEx as ClusterConfigInfoEx;
                if (compConfigEx.IsNull()) {
                    return false;
                }
                // A host can be a dedicated failover host only when HA (dasConfig) is enabled and
                // admission control is enabled. Either one being off returns false before the
                // policy is examined.
                if (compConfigEx.dasConfig.enabled.Not() || compConfigEx.dasConfig.admissionControlEnabled.Not()) {
                    return false;
                }
                // Only the failover-host admission-control policy lists dedicated hosts. Any other
                // policy type makes the cast null, and the result is false.
                ClusterFailoverHostAdmissionControlPolicy policy = compConfigEx.dasConfig.admissionControlPolicy
                    as ClusterFailoverHostAdmissionControlPolicy;
                if (policy.IsNull() || policy.failoverHosts.IsNull()) {
                    return false;
                }
                // Each listed host reference is compared with this object's own reference through
                // MorEquals; one match is enough to return true.
                return policy.failoverHosts.Any((ManagedObjectReference h) => {
                    return this.MorEquals(h);
                });
            }
        }

        /// <summary>
        /// プロパティのテーブルに登録されている項目をフィルタリングする。
        /// </summary>
        /// <param name="table">フィルタリング対象のテーブル。</param>
        /// <returns>テーブル。</returns>
        protected override Dictionary<string, Type> FilterPropertyTable(Dictionary<string, Type> table)
        {
            // When the connection's ValidateManagerVersion55Under check reports false, the table
            // goes to the base filter unchanged.
            if (!Conn.ValidateManagerVersion55Under(Conn.ServiceContent.about))
            {

                return base.FilterPropertyTable(table);
            }


            // The table is copied before removing an entry, so the dictionary the caller passed in
            // is left untouched.
            Dictionary<string, Type> local = new Dictionary<string, Type>();
            foreach (KeyValuePair<string, Type> kv in table)
            {
                local.Add(kv.Key, kv.Value);
            }
            // Removing configManager.vsanSystem here means that, for managers that pass the
            // version check, the filtered table no longer lists that property.
            if (local.ContainsKey(PROP_HostVsanSystem))
            {
                local.Remove(PROP_HostVsanSystem);
            }
            return base.FilterPropertyTable(local);
        }


        /// <summary>
        /// 指定クラスの全インスタンスを列挙する。
        /// </summary>
        /// <param name="conn">コネクション。</param>
        /// <returns>指定クラスのインスタンスを保持する配列。</returns>
        public static HostSystem[] FindAll(Connection conn)
        {
            ManagedClass.Verbose.Log("called");
            // Only the name property is requested, so the returned hosts carry just their names
            // until a later refresh.
            string[] filterProperty = { PROP_Name };
            ObjectContent[] all = RetrieveAll(conn, filterProperty);
            // Returns null rather than an empty array when no host is found, so callers need a
            // null check.
            if (all != null && all.Length > 0)
            {
                return CreateArray(conn, all);
            }
            return null;
        }

        /// <summary>
        /// DNS名でHostSystemを検索します。
        /// </summary>
        /// <param name="conn">コネクション。</param>
        /// <param name="dnsName">DNS名。</param>
        /// <returns>指定DNS名のホスト。</returns>
        public static HostSystem FindByDnsName(Connection conn, string dnsName)
        {
            ManagedClass.Verbose.Log("called : " + dnsName);
            // The search index reference comes from the original connection's service content and
            // is also used for the retry below.
            ManagedObjectReference searchIndex = conn.ServiceContent.searchIndex;
            ManagedObjectReference host = null;
            try {
                // The null datacenter searches the whole inventory. The trailing false is the
                // vmSearch flag, so only hosts are matched, not virtual machines.
                host = conn.VimService.FindByDnsName(searchIndex, null, dnsName, false);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Thread aborts are rethrown at once, so the retry path below never absorbs them.
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log(e.Message);
                Connection conn2 = null;
                host = null;

                try
                {
                    ManagedClass.Trace.Log("Retry HostSystem.FindByDnsName().");
                    // On any other failure the lookup is tried once more on a fresh unmanaged
                    // connection built from the same URL, user and password. A failure there is
                    // only logged and leaves host null.
                    conn2 = Connection.GetUnmanagedConnection(conn.Url, conn.User, conn.Pass);
                    host = conn2.VimService.FindByDnsName(searchIndex, null, dnsName, false);
                }
                catch (Exception e2)
                {
                    ManagedClass.Trace.Log("HostSystem.FindByDnsName() failed : " + e2);
                }
                finally
                {
                    // The temporary session is logged out and disposed whatever happened. If the
                    // connection was never obtained, conn2 is still null and the resulting
                    // exception is discarded by the empty catch.
                    try
                    {
                        conn2.VimService.Logout(conn2.ServiceContent.sessionManager);
                        conn2.VimService.Dispose();
                    }
                    catch{}
                }
            }
            // Null covers both "no such host" and failure on both attempts; callers cannot tell
            // them apart.
            if (host == null) {
                return null;
            }
            ManagedClass.Verbose.Log("found : " + dnsName);
            // The wrapper is bound to the caller's original connection, not to the temporary one,
            // which has already been closed by this point.
            return new HostSystem(conn, host);
        }

        /// <summary>
        /// IPアドレスでHostSystemを検索します。
        /// </summary>
        /// <param name="conn">コネクション。</param>
        /// <param name="ipAddress">IPアドレス。</param>
        /// <returns>指定IPアドレスのホスト。</returns>
        public static HostSystem FindByIp(Connection conn, string ipAddress)
        {
            ManagedClass.Verbose.Log("called : " + ipAddress);
            ManagedObjectReference searchIndex = conn.ServiceContent.searchIndex;
            ManagedObjectReference host = null;
            try {
                // Same search-then-retry pattern as FindByDnsName. The final false again limits
                // the search to hosts rather than virtual machines.
                host = conn.VimService.FindByIp(searchIndex, null, ipAddress, false);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log(e.Message);
                Connection conn2 = null;
                host = null;

                try
                {
                    ManagedClass.Trace.Log("Retry HostSystem.FindByIp().");
                    // The retry opens a separate unmanaged connection with the original
                    // credentials. That session is always closed in the finally block below,
                    // whatever the outcome.
                    conn2 = Connection.GetUnmanagedConnection(conn.Url, conn.User, conn.Pass);
                    host = conn2.VimService.FindByIp(searchIndex, null, ipAddress, false);
                }
                catch (Exception e2)
                {
                    ManagedClass.Trace.Log("HostSystem.FindByIp() failed : " + e2);
                }
                finally
                {
                    try
                    {
                        conn2.VimService.Logout(conn2.ServiceContent.sessionManager);
                        conn2.VimService.Dispose();
                    }
                    catch { }
                }
            }
            // Null is returned both when the IP is unknown and when both attempts failed.
            if (host == null) {
                return null;
            }
            ManagedClass.Verbose.Log("found : " + ipAddress);
            return new HostSystem(conn, host);
        }

        /// <summary>
        /// UUIDでHostSystemを検索します。
        /// </summary>
        /// <param name="conn">コネクション。</param>
        /// <param name="uuid">ハードウェアUUID。</param>
        /// <returns>指定ハードウェアUUIDのホスト。</returns>
        public static HostSystem FindByUuid(Connection conn, string uuid)
        {
            ManagedClass.Verbose.Log("called : " + uuid);
            ManagedObjectReference searchIndex = conn.ServiceContent.searchIndex;
            ManagedObjectReference host = null;
            try
            {
                // The three false flags are passed unchanged to the service call, on the first
                // attempt and on the retry alike.
                host = conn.VimService.FindByUuid(searchIndex, null, uuid, false, false, false);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log(e.Message);
                Connection conn2= null;
                host = null;

                try
                {
                    ManagedClass.Trace.Log("Retry HostSystem.FindByUuid().");
                    // The retry mirrors the DNS and IP finders: one extra attempt on a temporary
                    // connection, whose failure is only logged.
                    conn2 = Connection.GetUnmanagedConnection(conn.Url, conn.User, conn.Pass);
                    host = conn2.VimService.FindByUuid(searchIndex, null, uuid, false, false, false);
                }
                catch (Exception e2)
                {
                    ManagedClass.Trace.Log("HostSystem.FindByUuid() failed : " + e2);
                }
                finally
                {
                    try
                    {
                        conn2.VimService.Logout(conn2.ServiceContent.sessionManager);
                        conn2.VimService.Dispose();
                    }
                    catch { }
                }
            }
            if (host == null) {
                return null;
            }
            ManagedClass.Verbose.Log("found : " + uuid);
            return new HostSystem(conn, host);
        }

        /// <summary>
        /// インベントリパスでHostSystemを検索します。
        /// </summary>
        /// <param name="conn">コネクション。</param>
        /// <param name="path">インベントリパス。</param>
        /// <returns>指定インベントリパスのホスト。</returns>
        public static HostSystem FindByInventoryPath(Connection conn, string path)
        {
            ManagedClass.Verbose.Log("called : " + path);
            ManagedObjectReference searchIndex = conn.ServiceContent.searchIndex;
            ManagedObjectReference host = null;
            try {
                // Unlike the DNS, IP and UUID finders, there is no retry here. Any failure other
                // than a thread abort is logged and yields null.
                host = conn.VimService.FindByInventoryPath(searchIndex, path);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e) {
                ManagedClass.Trace.Log("HostSystem.FindByInventoryPath() failed : " + e);
            }
            if (host == null) {
                return null;
            }
            ManagedClass.Verbose.Log("found : " + path);
            return new HostSystem(conn, host);
        }

        /// <summary>
        /// 名前でホストシステムを検索する。
        /// </summary>
        public static HostSystem FindByName(Connection conn, string name, bool ignoreCase)
        {
            ManagedClass.Verbose.Log("called : " + name);
            // Every host is fetched with just its name, so the name match runs locally over the
            // whole list.
            string[] propaties = { PROP_Name };
            ObjectContent[] all = RetrieveAll(conn, propaties);
            ObjectContent find = null;
            //===== レジストリより取得 =====
            if (RegistryUtility.TryGetDword("IgnoreDomainName", 1) == 1)
            {
                // The registry value IgnoreDomainName defaults to 1 when it is absent. The
                // overload with the extra true argument is therefore used unless the value is set
                // to something other than 1.
                find = FindByName(all, name, ignoreCase, true);
            }
            else
            {
                find = FindByName(all, name, ignoreCase);
            }
            if (find != null)
            {
                // The host is built from the matched ObjectContent, so its name property is
                // already populated without another round trip.
                return new HostSystem(conn, find);
            }
            return null;
        }

        /// <summary>
        /// H/W情報から基礎となるSDKユーティリティクラス（ComputeResource）を返却します。
        /// 本メソッドは安易にコールしないこと、テンプレートでは使用できないこと。
        /// ※プロパティ"parent"に依存。
        /// </summary>
        /// <returns>基礎となるSDKユーティリティクラス。</returns>
        internal ComputeResource GetParentComputeResource()
        {
            // RefreshParent fetches the parent reference from the server on every call, so each
            // call costs a round trip.
            return new ComputeResource(Conn, this.RefreshParent());
        }

        /// <summary>
        /// ホストシステムに接続できるデータストア一覧。
        /// </summary>
        /// <returns>内包するManagedObjectReference。</returns>
        internal Datastore[] GetAssociatedDatastores()
        {
            // The datastore list is refreshed from the server rather than taken from the cache.
            // The wrappers are created without loading any of their own properties.
            ManagedObjectReference[] datastores = this.RefreshDatastores();
            List<Datastore> results = new List<Datastore>(datastores.Length);
            Array.ForEach(datastores, ds => results.Add(new Datastore(this.Conn, ds)));
            return results.ToArray();
        }

        /// <summary>
        /// ルートリソースプールを取得する
        /// </summary>
        /// <returns>ルートリソースプール</returns>
        public ResourcePool GetRootResourcePool()
        {
            // Type ResourcePool with all=false and no path set asks the property collector for
            // object references only, without property values.
            PropertySpec prop = new PropertySpec();
            prop.type = ResourcePool.CLASS;
            prop.all = false;
            prop.allSpecified = true;

            ObjectSpec obj = new ObjectSpec();
            // Starting at this host with skip=true keeps the host itself out of the results.
            obj.obj = this.Self;
            obj.skip = true;
            obj.skipSpecified = true;

            // The traversal goes from the host through "parent" to its compute resource, then
            // through "resourcePool". The object reached is therefore that compute resource's root
            // pool.
            TraversalSpec traversal = new TraversalSpec();
            traversal.type = HostSystem.CLASS;
            traversal.path = "parent";
            traversal.skip = false;
            traversal.skipSpecified = true;

            TraversalSpec traversal_parent = new TraversalSpec();
            traversal_parent.type = ComputeResource.CLASS;
            traversal_parent.skip = false;
            traversal_parent.skipSpecified = true;
            traversal_parent.path = "resourcePool";

            traversal.selectSet = new SelectionSpec[] { traversal_parent };
            obj.selectSet = new SelectionSpec[] { traversal };

            PropertyFilterSpec filterSpec = new PropertyFilterSpec();
            filterSpec.propSet = new PropertySpec[] { prop };
            filterSpec.objectSet = new ObjectSpec[] { obj };

            ObjectContent[] list = this.Conn.RetrieveProperties(
                new PropertyFilterSpec[] { filterSpec });
            // Exactly one result is expected. Zero results raise VimApiUnexpectedNullError, and
            // more than one raises InternalError.
            if (list.Length == 0) {
                throw new OperationException(Resource.VimApiUnexpectedNullError);
            }
            else if (list.Length > 1) {
                throw new OperationException(Resource.InternalError);
            }
            return new ResourcePool(this.Conn, list[0].obj);
        }

        /// <summary>
        /// ホスト接続情報を取得します。
        /// </summary>
        /// <returns>ホスト接続情報。</returns>
        internal HostConnectInfo GetHostConnectionInfo()
        {
            HostConnectInfo hostConnectInfo = null;
            try {
                // Server errors are wrapped in OperationException with the original as inner
                // exception; thread aborts pass through unchanged.
                hostConnectInfo = Conn.VimService.QueryHostConnectionInfo(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex) {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            return hostConnectInfo;
        }

        /// <summary>
        /// ホストシステムの属するデータセンタと仮想マシンの属するデータセンタが同じか判定
        /// 。
        /// </summary>
        /// <param name="vm">VirtualMachine。</param>
        /// <returns>ホストシステムの属するデータセンタと仮想マシンの属するデータセンタが同じか。</returns>
        internal bool InSameDatacenter(VirtualMachine vm)
        {
            // Both parent datacenters are resolved separately and then compared by managed object
            // reference.
            Datacenter dc1 = Datacenter.GetParentDatacenter(this);
            Datacenter dc2 = Datacenter.GetParentDatacenter(vm);
            return dc1.MorEquals(dc2.Self);
        }
        #region メソッド(Shutdown, Reboot, DisconnectHost, ReconnectHost)

        /// <summary>
        /// ホストをシャットダウンする。
        /// </summary>
        /// <param name="force">強制シャットダウンならtrue。</param>
        internal Task Shutdown(bool force)
        {
            ManagedObjectReference mor = null;
            try {
                // The force flag is passed straight to the server. The Task returned below wraps
                // the server's task reference and is not activated, unlike the maintenance-mode
                // methods.
                mor = Conn.VimService.ShutdownHost_Task(Self, force);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e) {
                string message = string.Format(
                    Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            // A null task reference is reported through Trace.AssertNotNull with a message naming
            // Task.CLASS and the server method.
            ManagedClass.Trace.AssertNotNull(mor, string.Format(
                Resource.VimApiNullReturnError, Task.CLASS, "ShutdownHost_Task"));
            return new Task(Conn, mor);
        }

        /// <summary>
        /// ホストを再起動する。
        /// </summary>
        /// <param name="force">強制再起動ならtrue。</param>
        internal Task Reboot(bool force)
        {
            ManagedObjectReference mor = null;
            try {
                // Same pattern as Shutdown: thread aborts rethrown, other errors wrapped, and the
                // task reference checked before wrapping.
                mor = Conn.VimService.RebootHost_Task(Self, force);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e) {
                string message = string.Format(
                    Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(mor, string.Format(
                Resource.VimApiNullReturnError, Task.CLASS, "RebootHost_Task"));
            return new Task(Conn, mor);
        }

        /// <summary>
        /// ホストを切断する。
        /// </summary>
        internal Task DisconnectHost()
        {
            ManagedObjectReference mor = null;
            try {
                // Disconnecting takes no options. Errors are wrapped the same way as for shutdown
                // and reboot.
                mor = Conn.VimService.DisconnectHost_Task(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e) {
                string message = string.Format(
                    Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(mor, string.Format(
                Resource.VimApiNullReturnError, Task.CLASS, "DisconnectHost_Task"));
            return new Task(Conn, mor);
        }

        /// <summary>
        /// ホストを再接続する。
        /// </summary>
        internal Task ReconnectHost()
        {
            // Reconnects without credentials by passing nulls to the overload below, which then
            // sends a null connect spec.
            return ReconnectHost(null, null);
        }

        /// <summary>
        /// ホストを再接続する。
        /// </summary>
        /// <param name="user">ユーザ</param>
        /// <param name="password">パスワード</param>
        internal Task ReconnectHost(string user, string password)
        {
            HostConnectSpec spec = null;
            // A connect spec is sent only when both user and password are non-empty. Supplying
            // just one of them behaves as if neither was given.
            if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password)) {
                spec = new HostConnectSpec();
                spec.userName = user;
                spec.password = password;
            }

            ManagedObjectReference mor = null;
            try {
                // The third argument is always passed as null.
                mor = Conn.VimService.ReconnectHost_Task(Self, spec, null);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e) {
                string message = string.Format(
                    Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(mor, string.Format(
                Resource.VimApiNullReturnError, Task.CLASS, "ReconnectHost_Task"));
            return new Task(Conn, mor);
        }
        #endregion

        /// <summary>
        /// 名前でデータストアを検索する
        /// </summary>
        internal Datastore FindDatastoreByName(string name)
        {
            // RetrieveDatastores throws when the host has no datastores, so that case surfaces
            // here as an OperationException rather than as "not found".
            ObjectContent[] datastores = RetrieveDatastores();
            ObjectContent match = Array.Find(datastores, delegate(ObjectContent content)
            {
                // An ObjectContent without properties cannot match.
                if (content.propSet == null)
                {
                    return false;
                }
                DynamicProperty dynProp = Array.Find(content.propSet, delegate(DynamicProperty dp)
                {
                    // Only the "info" property is examined. The datastore name comparison is exact
                    // and case-sensitive.
                    return dp.name == "info" && dp.val is DatastoreInfo
                           && ((DatastoreInfo)dp.val).name == name;
                });
                return dynProp != null;
            });

            // A name with no match throws, in contrast to FindDatastoreBySpec, which returns null.
            if (match == null)
            {
                throw new OperationException(Resource.VimApiUnexpectedNullError);
            }
            return new Datastore(Conn, match.obj);
        }

        /// <summary>
        /// 指定スペックに一致するNASデータストアを検索する
        /// </summary>
        internal Datastore FindDatastoreBySpec(CreateNasDatastoreSpec spec)
        {
            ObjectContent[] datastores = RetrieveDatastores();
            ObjectContent match = Array.Find(datastores, delegate(ObjectContent content)
            {
                if (content.propSet == null)
                {
                    return false;
                }
                DynamicProperty dynProp = Array.Find(content.propSet, delegate(DynamicProperty dp)
                {
                    // Matches NAS datastores whose remote host and remote path both equal the
                    // spec's values, ignoring case. For example, "NAS01:/vol/a" matches a spec of
                    // "nas01" and "/VOL/A".
                    return dp.name == "info" && dp.val is NasDatastoreInfo
                           && string.Compare(
                               ((NasDatastoreInfo)dp.val).nas.remoteHost, spec.RemoteHost, true) == 0
                           && string.Compare(
                               ((NasDatastoreInfo)dp.val).nas.remotePath, spec.RemotePath, true) == 0;
                });
                return dynProp != null;
            });

            // No matching NAS datastore gives null; non-NAS datastores never match.
            if (match == null)
            {
                return null;
            }
            return new Datastore(Conn, match.obj);
        }

        /// <summary>
        /// ホストに接続されたデータストアの情報を取得する
        /// </summary>
        private ObjectContent[] RetrieveDatastores()
        {
            // Only each Datastore's "info" property is requested, which is all the name and NAS
            // matchers read.
            PropertySpec prop = new PropertySpec();
            prop.type = Datastore.CLASS;
            prop.all = false;
            prop.allSpecified = true;
            prop.pathSet = new string[] { "info" };

            ObjectSpec obj = new ObjectSpec();
            // The query starts at this host, skips it, and follows its "datastore" property, so
            // the results are exactly the host's datastores.
            obj.obj = Self;
            obj.skip = true;
            obj.skipSpecified = true;

            TraversalSpec traversal = new TraversalSpec();
            traversal.type = HostSystem.CLASS;
            traversal.path = "datastore";
            traversal.skip = false;
            traversal.skipSpecified = true;
            obj.selectSet = new SelectionSpec[] { traversal };

            PropertyFilterSpec filterSpec = new PropertyFilterSpec();
            filterSpec.propSet = new PropertySpec[] { prop };
            filterSpec.objectSet = new ObjectSpec[] { obj };

            ObjectContent[] all = Conn.RetrieveProperties(new PropertyFilterSpec[] { filterSpec });
            // An empty result raises VimApiUnexpectedNullError, which also affects both
            // FindDatastoreBy methods.
            if (all.Length == 0)
                throw new OperationException(Resource.VimApiUnexpectedNullError);
            return all;
        }

        /// <summary>
        /// 仮想マシンのデータストアを全て利用できるかどうか
        /// </summary>
        internal bool HasAllVmDatastores(VirtualMachine vm)
        {
            // The host's datastores are refreshed from the server and batch-loaded in one pack, so
            // Datastore.IsSame has their properties.
            Datastore[] hostDatastore = GetAssociatedDatastores();
            ManagedObjectPack hostPack = new ManagedObjectPack(Conn);
            Array.ForEach(hostDatastore, new Action<Datastore>(hostPack.Add));
            hostPack.RefreshAll();

            // Only the VM's datastores holding virtual disks are compared, also batch-loaded in
            // one pack on the VM's own connection.
            Datastore[] vmDatastore = vm.GetDatastoresWithVmdk();
            ManagedObjectPack vmPack = new ManagedObjectPack(vm.Conn);
            Array.ForEach(vmDatastore, new Action<Datastore>(vmPack.Add));
            vmPack.RefreshAll();

            // Every VM datastore needs a match among the host's datastores. The first one missing
            // returns false, and a VM with no disk datastores returns true.
            foreach (Datastore vmDs in vmDatastore)
            {
                if (!Array.Exists(hostDatastore, (Datastore hostDs) => { return Datastore.IsSame(hostDs, vmDs); })) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Config file path
        /// </summary>
        internal void HasConfigFileDatastore(string path)
        {
            // SdkUtils.GetVmxPath splits the path. Element 0 is the datastore name checked against
            // the host, and element 2 is used only in the error message.
            string[] values = SdkUtils.GetVmxPath(path);
            // A path that cannot be split throws InvalidVMXPath before any server call.
            if (values == null)
            {
                throw new OperationException(string.Format(Resource.InvalidVMXPath, path));
            }
            // The method returns normally on success. Absence is reported only by the
            // VMSCanNotAccessDS exception below.
            if (HasDatastore(values[0]))
            {
                return;
            }
            throw new OperationException(string.Format(Resource.VMSCanNotAccessDS, Name, values[2], values[0]));
        }

        /// <summary>
        /// Config file path
        /// </summary>
        internal void HasConfigFileDatastore(VirtualMachine vm)
        {

            // The first element of GetVmPathName is taken as the datastore name of the VM's
            // configuration file.
            string dsName = vm.GetVmPathName()[0];
            Datastore[] dss = vm.GetAssociatedDatastores();

            // Each candidate is refreshed inside the predicate, so only datastores up to the first
            // match cost a round trip. With no match, ds stays null and that null goes to
            // HasDatastore.
            Datastore ds = Array.Find(dss, target =>
            {
                target.RefreshAll();
                return target.DatastoreInfo.name == dsName;
            });

            if (HasDatastore(ds))
            {
                return;
            }
            // The error is logged through VMwareLogger before it is thrown.
            string errorMessage = string.Format(Resource.VMSCanNotAccessDS, Name, vm.Name, dsName);
            VMwareLogger.Trace1.Log(errorMessage);
            throw new OperationException(errorMessage);
        }

        /// <summary>
        /// データストアが割り当てられているかどうか
        /// </summary>
        internal bool HasDatastore(string name)
        {
            // The datastores are refreshed one at a time, and the loop stops at the first exact,
            // case-sensitive name match.
            Datastore[] datastores = GetAssociatedDatastores();
            foreach (Datastore ds in datastores)
            {
                ds.RefreshDatastoreInfo();
                if (ds.DatastoreInfo.name == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// データストアが割り当てられているかどうか
        /// </summary>
        internal bool HasDatastore(Datastore target)
        {
            // All the host's datastores are refreshed in a single batch before each is compared
            // with the target through Datastore.IsSame.
            Datastore[] datastores = GetAssociatedDatastores();
            ManagedObjectPack pack = new ManagedObjectPack(Conn);
            Array.ForEach(datastores, new Action<Datastore>(pack.Add));
            pack.RefreshAll();

            foreach (Datastore ds in datastores)
            {
                if (Datastore.IsSame(ds, target))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 名前でデータストアを取得する
        /// </summary>
        internal Datastore GetDatastore(string name)
        {
            // Same one-by-one scan as HasDatastore(string), but it returns the matching wrapper,
            // or null when none matches.
            Datastore[] datastores = GetAssociatedDatastores();
            foreach (Datastore ds in datastores)
            {
                ds.RefreshDatastoreInfo();
                if (ds.DatastoreInfo.name == name)
                {
                    return ds;
                }
            }
            return null;
        }

        /// <summary>
        /// GetHostNetworkSystem
        /// </summary>
        internal HostNetworkSystem GetHostNetworkSystem()
        {
            // Each of these accessors refreshes the manager reference from the server and wraps it
            // in a new object on the same connection.
            return new HostNetworkSystem(Conn, RefreshNetworkSystem());
        }

        /// <summary>
        /// GetHostVMotionSystem
        /// </summary>
        internal HostVMotionSystem GetHostVMotionSystem()
        {
            return new HostVMotionSystem(Conn, RefreshVMotionSystem());
        }

        /// <summary>
        /// GetHostStorageSystem
        /// </summary>
        internal HostStorageSystem GetHostStorageSystem()
        {
            return new HostStorageSystem(Conn, RefreshStorageSystem());
        }

        /// <summary>
        /// GetHostDatastoreSystem
        /// </summary>
        internal HostDatastoreSystem GetHostDatastoreSystem()
        {
            return new HostDatastoreSystem(Conn, RefreshDatastoreSystem());
        }

        /// <summary>
        /// EnvironmentBrowser
        /// </summary>
        internal EnvironmentBrowser GetEnvironmentBrowser()
        {
            // Goes through the parent compute resource, so it costs the parent refresh plus an
            // environment browser refresh.
            ComputeResource compResource = GetParentComputeResource();
            return new EnvironmentBrowser(Conn, compResource.RefreshEnvironmentBrowser());
        }

        /// <summary>
        /// RecommendedGuestConfigOption
        /// </summary>
        internal RecommendedReconfigOption GetRecommendedGuestConfigOption(string guestOsId)
        {
            EnvironmentBrowser envBrowser = GetEnvironmentBrowser();
            // The configuration option is queried with no arguments.
            VirtualMachineConfigOption config = envBrowser.QueryConfigOption();

            // Guest OS ids are compared ignoring case. An unknown id gives null rather than an
            // exception.
            GuestOsDescriptor des = Array.Find(config.guestOSDescriptor,
                delegate (GuestOsDescriptor target)
            {
                return string.Compare(target.id, guestOsId, true) == 0;
            });
            if (des == null)
            {
                return null;
            }
            return new RecommendedReconfigOption(des, config.hardwareOptions, this);
        }

        #region VMメソッド(GetVirtualMachines, GetActiveVirtualMachines)

        /// <summary>
        /// ホストに定義されている仮想マシン一覧を、取得する。
        /// </summary>
        /// <returns>VirtualMachine</returns>
        internal VirtualMachine[] GetVirtualMachines()
        {
            ManagedClass.Verbose.Log("called : ");

            List<VirtualMachine> vmList = new List<VirtualMachine>();
            // The VM list is refreshed from the server on each call. Null or empty returns an
            // empty array, never null.
            ManagedObjectReference[] morList = this.RefreshVM();
            if (morList == null || morList.Length == 0) {
                return vmList.ToArray();
            }

            // All VM wrappers join one pack and are refreshed together, rather than with a request
            // per VM.
            ManagedObjectPack pack = new ManagedObjectPack(this.Conn);
            foreach (ManagedObjectReference mor in morList) {
                VirtualMachine vm = new VirtualMachine(this.Conn, mor);
                pack.Add(vm);
                vmList.Add(vm);
            }
            pack.RefreshAll();
            return vmList.ToArray();
        }

        /// <summary>
        /// ホストに定義されている「パワーオン状態」仮想マシン一覧を、取得する。
        /// </summary>
        /// <returns>VirtualMachine</returns>
        internal VirtualMachine[] GetActiveVirtualMachines()
        {
            ManagedClass.Verbose.Log("called : ");

            List<VirtualMachine> vmList = new List<VirtualMachine>();
            // Only name, power state, guest state and uuid are loaded for each VM.
            string[] filterProperty = { PROP_Name, VirtualMachine.PROP_PowerState
                                      , VirtualMachine.PROP_GuestState, VirtualMachine.PROP_Uuid };
            ManagedObjectReference[] morList = this.RefreshVM();
            // A null list returns empty; an empty list simply skips the loop.
            if (morList == null) {
                return vmList.ToArray();
            }
            foreach (ManagedObjectReference mor in morList) {
                VirtualMachine vm = new VirtualMachine(this.Conn, mor);
                // Unlike GetVirtualMachines, each VM is refreshed with its own call before its
                // power state is checked.
                vm.Refresh(filterProperty);
                if (vm.PowerState == VirtualMachinePowerState.poweredOn) {
                    ManagedClass.Verbose.Log("found: " + vm.Name + " is active");
                    vmList.Add(vm);
                }
            }
            ManagedClass.Verbose.Log("found : There are " + vmList.Count + " active VMs.");
            return vmList.ToArray();
        }
        #endregion

        /// <summary>
        /// IsAlive
        /// </summary>
        /// <param name="url">HttpUrl</param>
        /// <returns>true:alive  false:Dead</returns>
        internal static bool IsAlive(string url)
        {
            // A fixed ServiceInstance reference is all RetrieveServiceContent needs, so the probe
            // makes no login and opens no session.
            ManagedObjectReference mor = new ManagedObjectReference();
            mor.type = "ServiceInstance";
            mor.Value = "ServiceInstance";

            // A new VimService with its own cookie container is created, so the probe shares no
            // state with existing connections.
            VimService vim = new VimService();
            vim.Url = url;
            vim.CookieContainer = new System.Net.CookieContainer();
            try
            {
                vim.RetrieveServiceContent(mor);
            }
            catch (Exception e)
            {
                // Any exception, such as a malformed URL or an unreachable endpoint, is logged and
                // reported as false.
                string msg = string.Format("Cannot connect to the {0}. {1}", url, e.Message);
                ManagedClass.Trace.Log(msg);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// IsVersionAbove30x
        /// </summary>
        /// <returns>true:hostVersion 3.0.0 and above false: others</returns>
        internal bool IsVersionAbove30x()
        {
            // The config is refreshed from the server on every call.
            HostConfigInfo config = RefreshConfig();
            // Anything other than a HostAgent product with a non-empty version returns false, so
            // endpoints reporting another apiType never count as newer.
            if (config == null || config.product == null
                || config.product.apiType != "HostAgent" || string.IsNullOrEmpty(config.product.version))
            {
                return false;
            }
            // Versions starting with "1.", "2." or "3.0" return false. For example, "3.0.2" gives
            // false, while "3.5.0" and "4.1" give true.
            if (config.product.version.StartsWith("3.0") || config.product.version.StartsWith("2.") || config.product.version.StartsWith("1."))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// マシンの状態を取得する
        /// </summary>
        /// <returns>マシンの状態</returns>
        internal MachineStatus GetMachineStatus()
        {
            MachineStatus status = new MachineStatus();
            // Power and OS status are both derived from connection state plus power state. These
            // fall back to disconnected and unknown when not loaded.
            status.PowerStatus = VMwareHostMachine.ConvertPS(ConnectionState, PowerState);
            status.OperatingSystemStatus = VMwareHostMachine.ConvertOSS(ConnectionState, PowerState);
            // vSAN detection is skipped in maintenance mode. Otherwise the cached datastore
            // references get their summaries loaded in one batch, and any vSAN datastore clears
            // AllowShutdown.
            if (InMaintenance.Not())
            {
                Datastore[] datastores = Datastore.CreateArray(Conn, Datastores);
                ManagedObjectPack pack = new ManagedObjectPack(Conn);
                Array.ForEach(datastores, new Action<Datastore>(pack.Add));
                pack.Refresh(Datastore.CLASS, Datastore.PROP_Summary);
                if (datastores.Any(ds => ds.IsVSan))
                {
                    status.AllowShutdown = false;
                }
            }
            // Without hardware summary or quick stats, only the status fields set so far are
            // returned.
            if (HardwareSummary == null || QuickStats == null)
            {
                return status;
            }
            HostHardwareSummary hardware = HardwareSummary;
            HostListSummaryQuickStats stats = QuickStats;
            status.CpuCount = hardware.numCpuCores;
            if (status.PowerStatus == PowerStatus.On)
            {
                // CPU usage is a percentage of total capacity, in integer arithmetic. With 8 cores
                // at 2000 MHz and 4000 MHz in use, 4000*100/(2000*8) = 25.
                status.CpuUsage = stats.overallCpuUsage * 100 / (hardware.cpuMhz * hardware.numCpuCores);
                status.MemoryUsage = stats.overallMemoryUsage;
            }
            else
            {
                // A host that is not reported as on has its usage figures set to zero.
                status.CpuUsage = 0;
                status.MemoryUsage = 0;
            }
            return status;
        }

        /// <summary>
        /// 複数のデータストアに対して書き込み可否を確認する
        /// </summary>
        /// <param name="dss">データストア</param>
        /// <param name="CatchWebException">通信例外を呼び出し元へ送出する場合はtrue</param>
        /// <returns>データストアごとの確認結果</returns>
        internal Dictionary<Datastore, GeneralStatus> CheckWritableDisk(Datastore[] dss, bool CatchWebException)
        {
            // Tracks whether a web exception has occurred. After the first one, remaining
            // datastores are not probed: each is only refreshed and marked Ignored.
            bool webExceptionOccurred = false;
            Dictionary<Datastore, GeneralStatus> results = new Dictionary<Datastore, GeneralStatus>();
            foreach (Datastore ds in dss)
            {
                try
                {
                    if (webExceptionOccurred)
                    {
                        ds.Refresh(new string[] { Datastore.PROP_DatastoreInfo, Datastore.PROP_Summary });
                        results.Add(ds, GeneralStatus.Ignored);
                        continue;
                    }
                    // A web exception reaches the catch below only when CatchWebException is true;
                    // with false, the single check turns it into UnKnown.
                    GeneralStatus status = CheckWritableDisk(ds, CatchWebException);
                    results.Add(ds, status);
                    // Any UnKnown result stops the run and returns null, discarding the results
                    // gathered so far.
                    if (status == GeneralStatus.UnKnown)
                    {
                        return null;
                    }
                }
                catch (VMwareWebException)
                {
                    // The datastore that raised the web exception is marked Error. The refresh in
                    // the Ignored branch can throw too, and also lands here.
                    webExceptionOccurred = true;
                    results.Add(ds, GeneralStatus.Error);
                }
            }
            return results;
        }

        /// <summary>
        /// データストアに対して書き込み可否を確認する
        /// </summary>
        /// <param name="ds">データストア</param>
        /// <param name="CatchWebException">通信例外を呼び出し元へ送出する場合はtrue</param>
        /// <returns>確認結果</returns>
        internal GeneralStatus CheckWritableDisk(Datastore ds, bool CatchWebException)
        {
            ManagedClass.Verbose.Log("called");
            // One file manager wrapper from the connection's service content serves both the
            // directory creation and the deletion.
            FileManagerUtils fileManager = new FileManagerUtils(new FileManager(Conn, Conn.ServiceContent.fileManager));
            Datacenter datacenter = null;
            string checkPath = null;
            try
            {
                // Info and summary are reloaded so the accessibility flag and the datastore name
                // are current.
                ds.Refresh(new string[] { Datastore.PROP_DatastoreInfo, Datastore.PROP_Summary });
                // An inaccessible datastore is Error without any file operation.
                if (!ds.Summary.accessible)
                {
                    ManagedClass.Verbose.Log("ok : Error");
                    return GeneralStatus.Error;
                }
                // The probe path combines datastore name, host name and managed thread id, e.g.
                // "[ds1] Check_esx01_7". Concurrent probes from different threads therefore use
                // different paths.
                checkPath = string.Format("[{0}] {1}_{2}_{3}",
                    ds.DatastoreInfo.name, "Check", Name, System.Threading.Thread.CurrentThread.ManagedThreadId);
                datacenter = Datacenter.GetParentDatacenter(this);
                // Creating the directory is the actual write test. Its outcome is classified by
                // the catch blocks below.
                fileManager.MakeDirectory(checkPath, datacenter, true);
            }
            catch (VMwareWebException)
            {
                // With CatchWebException true, the web exception is rethrown to the caller;
                // otherwise it becomes UnKnown.
                if (CatchWebException)
                {
                    ManagedClass.Verbose.Log("ok : WebException");
                    throw;
                }
                ManagedClass.Verbose.Log("ok : UnKnown");
                return GeneralStatus.UnKnown;
            }
            catch (VMwareFileAlreadyExistsException)
            {
                // 既に存在する場合もそのまま削除を行う
            }
            catch (VMwareFileNotFoundException)
            {
                // A missing path means the probe could not be written, so the datastore is Error.
                ManagedClass.Verbose.Log("ok : Error");
                return GeneralStatus.Error;
            }
            catch (VMwareCannotCreateFileException)
            {
                // A refused creation is likewise Error rather than UnKnown.
                ManagedClass.Verbose.Log("ok : Error");
                return GeneralStatus.Error;
            }
            catch (Exception e)
            {
                // Any other failure is treated as undecided, not as a write failure.
                ManagedClass.Trace.Log("Exception : " + e.Message);
                return GeneralStatus.UnKnown;
            }

            try
            {
                // The probe directory is deleted as a server task and waited on for the registry
                // WaitTimeForTask value, default 60. The task is then reloaded to read its result.
                Task task = fileManager.DeleteFile(checkPath, datacenter);
                int waitTime = RegistryUtility.TryGetDword("WaitTimeForTask", 60);
                task.WaitForComplete(waitTime);
                task.RefreshAll();
                // A CannotDeleteFile fault is Error. Other faults are Error when CatchWebException
                // is true and UnKnown otherwise.
                if (!task.IsSuccess && task.Fault != null)
                {
                    if (task.Fault.fault is CannotDeleteFile)
                    {
                        ManagedClass.Verbose.Log("ok : Error");
                        return GeneralStatus.Error;
                    }
                    ManagedClass.Trace.Log("Exception : " + task.Fault.localizedMessage);
                    if (CatchWebException)
                    {
                        ManagedClass.Verbose.Log("ok : Error");
                        return GeneralStatus.Error;
                    }
                    ManagedClass.Verbose.Log("ok : UnKnown");
                    return GeneralStatus.UnKnown;
                }
                // A task still running after the wait is cancelled and reported as UnKnown.
                if (!task.CheckComplete())
                {
                    task.Cancel();
                    ManagedClass.Trace.Log("ok : Task is not completed");
                    return GeneralStatus.UnKnown;
                }
            }
            catch (Exception e)
            {
                // An exception while deleting follows the same rule as a non-CannotDeleteFile
                // fault: Error with CatchWebException, otherwise UnKnown.
                ManagedClass.Trace.Log("Exception : " + e.Message);
                if (CatchWebException)
                {
                    ManagedClass.Verbose.Log("ok : Error");
                    return GeneralStatus.Error;
                }
                ManagedClass.Verbose.Log("ok : UnKnown");
                return GeneralStatus.UnKnown;
            }
            // Normal is reached only after both the creation and the deletion succeeded.
            ManagedClass.Verbose.Log("ok : Normal");
            return GeneralStatus.Normal;
        }

        /// <summary>
        /// ScsiLunに対応するプロトコルエンドポイントを取得する
        /// </summary>
        internal HostProtocolEndpoint GetProtocolEndpointByScsiLun(ScsiLun lun)
        {
            // A null LUN or a blank canonical name returns null at once.
            if (lun.IsNull() || string.IsNullOrWhiteSpace(lun.canonicalName))
            {
                return null;
            }
            // Reads the cached config without refreshing. A host with no mount info gives null.
            HostFileSystemVolumeInfo volumeInfo = Config.fileSystemVolume;
            if (volumeInfo.IsNull() || volumeInfo.mountInfo.IsNull() || volumeInfo.mountInfo.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get ProtocolEndpoint.");
                return null;
            }
            // Narrows the mounts to virtual-volume datastores, then to their host
            // protocol-endpoint groups, then to individual endpoints. Null arrays are skipped at
            // each level.
            HostProtocolEndpoint[] endpoints = volumeInfo.mountInfo
                .Where(m => m.volume is HostVvolVolume)
                .Select(m => m.volume as HostVvolVolume)
                .Where(sc => sc.hostPE.IsNotNull())
                .SelectMany(sc => sc.hostPE)
                .Where(v => v.protocolEndpoint.IsNotNull())
                .SelectMany(v => v.protocolEndpoint)
                .ToArray();
            // Returns the first endpoint whose deviceId equals the LUN's canonical name ignoring
            // case, or null.
            return endpoints.FirstOrDefault(p => string.Compare(lun.canonicalName, p.deviceId, true) == 0);
        }

        /// <summary>
        /// HBAに接続されたScsiLunを取得する
        /// </summary>
        internal ScsiLun[] GetScsiLunByBusAdapter(HostHostBusAdapter hba)
        {
            List<ScsiLun> results = new List<ScsiLun>();
            // The colon in the prefix stops device "vmhba2" from also matching LUNs named
            // "vmhba20:...".
            string prefix = hba.device + ":";
            // Storage device info is fetched from the server only when not yet cached; later calls
            // reuse the cached value.
            if (Storage == null)
            {
                RefreshStorage();
            }
            ScsiLun[] luns = Storage.scsiLun;
            if (luns == null || luns.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get ScsiLun.");
                return results.ToArray();
            }
            // First pass: LUNs whose canonical name starts with the adapter's device prefix.
            foreach (ScsiLun lun in luns)
            {
                if (lun.canonicalName.StartsWith(prefix) && !results.Contains(lun))
                {
                    results.Add(lun);
                }
            }
            HostMultipathInfo multipathInfo = Storage.multipathInfo;
            if (multipathInfo == null || multipathInfo.lun == null || multipathInfo.lun.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get HostMultipathInfo.");
                return results.ToArray();
            }
            List<string> lunKeys = new List<string>();
            // Second pass: logical units with at least one multipath path through this HBA,
            // comparing the adapter key ignoring case.
            foreach (HostMultipathInfoLogicalUnit unit in multipathInfo.lun)
            {
                if (unit.path != null && unit.path.Length != 0)
                {
                    if (Array.Exists(unit.path, path => string.Compare(path.adapter, hba.key, true) == 0))
                    {
                        lunKeys.Add(unit.lun);
                    }
                }
            }
            if (lunKeys.Count == 0)
            {
                ManagedClass.Verbose.Log("Can not get unit.lun.");
                return results.ToArray();
            }
            foreach (ScsiLun lun in luns)
            {
                // This key comparison is case-sensitive, unlike the adapter match above. Contains
                // stops LUNs already found by the prefix pass from being added twice.
                if (lunKeys.Exists(new Predicate<string>(lun.key.Equals)) && !results.Contains(lun))
                {
                    results.Add(lun);
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// データストアを構成するScsiLunを取得する
        /// </summary>
        internal ScsiLun[] GetScsiLunByDatastore(Datastore datastore)
        {
            List<ScsiLun> results = new List<ScsiLun>();
            // A null datastore, or one without loaded info, yields an empty array.
            if (datastore == null || datastore.DatastoreInfo == null)
            {
                return results.ToArray();
            }
            // Only VMFS datastores have extents. NAS and other kinds fall out here with an empty
            // result.
            VmfsDatastoreInfo info = datastore.DatastoreInfo as VmfsDatastoreInfo;
            if (info == null || info.vmfs == null)
            {
                ManagedClass.Verbose.Log("Can not get vmfs.");
                return results.ToArray();
            }
            if (info.vmfs.extent == null || info.vmfs.extent.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get vmfs.extent.");
                return results.ToArray();
            }
            if (Storage == null)
            {
                RefreshStorage();
            }
            ScsiLun[] luns = Storage.scsiLun;
            if (luns == null || luns.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get ScsiLun.");
                return results.ToArray();
            }
            // A LUN is included when its canonical name equals any extent's disk name, ignoring
            // case. A datastore spanning two disks therefore yields both LUNs.
            Array.ForEach(luns, lun =>
            {
                foreach (HostScsiDiskPartition partition in info.vmfs.extent)
                {
                    if (string.Compare(lun.canonicalName, partition.diskName, true) == 0 && !results.Contains(lun))
                    {
                        results.Add(lun);
                    }
                }
            });
            return results.ToArray();
        }

        /// <summary>
        /// プロトコルエンドポイントに対応するScsiLunを取得する
        /// </summary>
        internal ScsiLun GetScsiLunByProtocolEndpoint(HostProtocolEndpoint endpoint)
        {
            // A null endpoint or a blank deviceId returns null.
            if (endpoint.IsNull() || string.IsNullOrWhiteSpace(endpoint.deviceId))
            {
                return null;
            }
            // Reads the cached storage info without the refresh the other lookups do, so it must
            // already be loaded.
            ScsiLun[] luns = Storage.scsiLun;
            if (luns.IsNull() || luns.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get ScsiLun.");
                return null;
            }
            // Returns the first LUN whose canonical name equals the endpoint's deviceId ignoring
            // case, or null.
            return Storage.scsiLun.FirstOrDefault(l => string.Compare(l.canonicalName, endpoint.deviceId, true) == 0);
        }

        /// <summary>
        /// PlugStoreTopologyデバイスに対応するScsiLunを取得する
        /// </summary>
        internal ScsiLun[] GetScsiLunByPlugStoreTopologyDevice(HostPlugStoreTopologyDevice device)
        {
            List<ScsiLun> results = new List<ScsiLun>();
            if (device == null)
            {
                return results.ToArray();
            }
            if (Storage == null)
            {
                RefreshStorage();
            }
            ScsiLun[] luns = Storage.scsiLun;
            if (luns == null || luns.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get ScsiLun.");
                return results.ToArray();
            }
            foreach (ScsiLun lun in luns)
            {
                // Every LUN whose key equals the device's lun field, ignoring case, is returned.
                if (string.Compare(lun.key, device.lun, true) == 0)
                {
                    results.Add(lun);
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// ScsiLunに接続されたHBAを取得する
        /// </summary>
        internal HostHostBusAdapter[] GetBusAdapterByScsiLun(ScsiLun scsiLun)
        {
            List<HostHostBusAdapter> results = new List<HostHostBusAdapter>();
            if (Storage == null)
            {
                RefreshStorage();
            }
            HostMultipathInfo multipathInfo = Storage.multipathInfo;
            if (multipathInfo == null || multipathInfo.lun == null || multipathInfo.lun.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get HostMultipathInfo.");
                return results.ToArray();
            }
            HostHostBusAdapter[] hbas = Storage.hostBusAdapter;
            if (hbas == null || hbas.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get HostHostBusAdapter.");
                return results.ToArray();
            }
            // The logical unit is found by LUN key ignoring case. Each of its paths then adds the
            // HBA whose key equals the path's adapter.
            HostMultipathInfoLogicalUnit unit = Array.Find(multipathInfo.lun,
                target => string.Compare(target.lun, scsiLun.key, true) == 0);
            if (unit == null || unit.path == null || unit.path.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get HostMultipathInfoLogicalUnit.");
                return results.ToArray();
            }
            // An HBA shared by several paths is listed once, in order of first appearance among
            // the paths.
            Array.ForEach(unit.path, path =>
            {
                foreach (HostHostBusAdapter hba in hbas)
                {
                    if (string.Compare(hba.key, path.adapter, true) == 0 && !results.Contains(hba))
                    {
                        results.Add(hba);
                    }
                }
            });
            return results.ToArray();
        }

        /// <summary>
        /// HBAに対応するScsiトポロジーターゲットを取得する
        /// </summary>
        internal HostScsiTopologyTarget[] GetScsiTopologyTargetByBusAdapter(HostHostBusAdapter hba)
        {
            List<HostScsiTopologyTarget> results = new List<HostScsiTopologyTarget>();
            if (hba == null)
            {
                return results.ToArray();
            }
            if (Storage == null)
            {
                RefreshStorage();
            }
            HostScsiTopology topology = Storage.scsiTopology;
            if (topology == null || topology.adapter == null || topology.adapter.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get HostScsiTopology.");
                return results.ToArray();
            }
            // The topology adapter is matched to the HBA by key ignoring case. All targets under
            // it are returned in topology order.
            HostScsiTopologyInterface topologyInterface = Array.Find(topology.adapter,
                target => string.Compare(hba.key, target.adapter, true) == 0);
            if (topologyInterface == null)
            {
                ManagedClass.Verbose.Log("Can not get HostScsiTopologyInterface.");
                return results.ToArray();
            }
            if (topologyInterface.target == null || topologyInterface.target.Length == 0)
            {
                return results.ToArray();
            }
            foreach (HostScsiTopologyTarget target in topologyInterface.target)
            {
                results.Add(target);
            }
            return results.ToArray();
        }

        /// <summary>
        /// ScsiLunに対応するScsiトポロジーLUNを取得する
        /// </summary>
        internal HostScsiTopologyLun GetScsiTopologyLunByScsiLun(HostScsiTopologyTarget topologyTarget, ScsiLun lun)
        {
            if (topologyTarget == null || topologyTarget.lun == null || topologyTarget.lun.Length == 0)
            {
                return null;
            }
            if (lun == null)
            {
                return null;
            }
            // Returns the target's topology LUN that refers to the given ScsiLun by key ignoring
            // case, or null.
            return Array.Find(topologyTarget.lun, target => string.Compare(lun.key, target.scsiLun, true) == 0);
        }

        /// <summary>
        /// ScsiLunに対応するPlugStoreTopologyデバイスを取得する
        /// </summary>
        internal HostPlugStoreTopologyDevice GetPlugStoreTopologyDeviceByScsiLun(ScsiLun lun)
        {
            if (lun == null)
            {
                return null;
            }
            if (Storage == null)
            {
                RefreshStorage();
            }
            HostPlugStoreTopology topology = Storage.plugStoreTopology;
            if (topology == null || topology.device == null || topology.device.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get HostPlugStoreTopology.");
                return null;
            }
            // A topology device is linked to a LUN through its lun field, compared with the LUN
            // key ignoring case.
            return Array.Find(topology.device, target => string.Compare(target.lun, lun.key, true) == 0);
        }

        /// <summary>
        /// PlugStoreTopologyパスに対応するPlugStoreTopologyデバイスを取得する
        /// </summary>
        internal HostPlugStoreTopologyDevice GetPlugStoreTopologyDeviceByPlugStoreTopologyPath(HostPlugStoreTopologyPath path)
        {
            if (path == null)
            {
                return null;
            }
            if (Storage == null)
            {
                RefreshStorage();
            }
            HostPlugStoreTopology topology = Storage.plugStoreTopology;
            if (topology == null || topology.device == null || topology.device.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get HostPlugStoreTopology.");
                return null;
            }
            // A path names its device by key, so the device is found by comparing that key
            // ignoring case.
            return Array.Find(topology.device, target => string.Compare(target.key, path.device, true) == 0);
        }

        /// <summary>
        /// ScsiLunに対応するPlugStoreTopologyパスを取得する
        /// </summary>
        internal HostPlugStoreTopologyPath[] GetPlugStoreTopologyPath(ScsiLun lun)
        {
            List<HostPlugStoreTopologyPath> results = new List<HostPlugStoreTopologyPath>();
            if (Storage == null)
            {
                RefreshStorage();
            }
            HostPlugStoreTopology topology = Storage.plugStoreTopology;
            if (topology == null || topology.path == null || topology.path.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get HostPlugStoreTopology.");
                return results.ToArray();
            }
            // The device lists its path keys. Each topology path whose key appears in that list is
            // returned, in topology order.
            HostPlugStoreTopologyDevice device = GetPlugStoreTopologyDeviceByScsiLun(lun);
            if (device == null || device.path == null)
            {
                ManagedClass.Verbose.Log("Can not get HostPlugStoreTopologyDevice.");
                return results.ToArray();
            }
            foreach (HostPlugStoreTopologyPath path in topology.path)
            {
                if (Array.Exists(device.path, target => string.Compare(target, path.key, true) == 0))
                {
                    results.Add(path);
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// HBAとチャネル・ターゲット・LUN番号に対応するPlugStoreTopologyパスを取得する
        /// </summary>
        internal HostPlugStoreTopologyPath[] GetPlugStoreTopologyPath(HostHostBusAdapter busAdapter, int channelNumber, int tagretNumber, int lunNumber)
        {
            List<HostPlugStoreTopologyPath> results = new List<HostPlugStoreTopologyPath>();
            if (busAdapter == null)
            {
                return results.ToArray();
            }
            // Any negative channel, target or LUN number gives an empty result before storage is
            // touched.
            if (channelNumber < 0)
            {
                return results.ToArray();
            }
            if (tagretNumber < 0)
            {
                return results.ToArray();
            }
            if (lunNumber < 0)
            {
                return results.ToArray();
            }
            if (Storage == null)
            {
                RefreshStorage();
            }
            HostPlugStoreTopology topology = Storage.plugStoreTopology;
            if (topology == null || topology.path == null || topology.path.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get HostPlugStoreTopology.");
                return results.ToArray();
            }
            // Paths reference the plug-store adapter key, not the HBA key, so the HBA is first
            // mapped to its topology adapter.
            HostPlugStoreTopologyAdapter adapter = GetPlugStoreTopologyAdapter(busAdapter);
            if (adapter == null)
            {
                ManagedClass.Verbose.Log("Can not get HostPlugStoreTopologyAdapter.");
                return results.ToArray();
            }
            foreach (HostPlugStoreTopologyPath path in topology.path)
            {
                // A path must match the adapter and all three numbers. For example, "vmhba1:0:2:5"
                // selects channel 0, target 2 and LUN 5.
                if (string.Compare(path.adapter, adapter.key, true) == 0
                    && path.channelNumber == channelNumber
                    && path.targetNumber == tagretNumber
                    && path.lunNumber == lunNumber)
                {
                    results.Add(path);
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// HBAに対応するPlugStoreTopologyアダプタを取得する
        /// </summary>
        internal HostPlugStoreTopologyAdapter GetPlugStoreTopologyAdapter(HostHostBusAdapter busAdapter)
        {
            if (busAdapter == null)
            {
                return null;
            }
            if (Storage == null)
            {
                RefreshStorage();
            }
            HostPlugStoreTopology topology = Storage.plugStoreTopology;
            if (topology == null || topology.adapter == null || topology.adapter.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get HostPlugStoreTopology.");
                return null;
            }
            // The topology adapter's adapter field is compared with the HBA key, ignoring case.
            return Array.Find(topology.adapter, target => string.Compare(target.adapter, busAdapter.key, true) == 0);
        }

        /// <summary>
        /// HBAとScsiLunに対応するPlugStoreTopologyパスを取得する
        /// </summary>
        internal HostPlugStoreTopologyPath[] GetPlugStoreTopologyPath(HostHostBusAdapter busAdapter, ScsiLun lun)
        {
            // Returns the LUN's plug-store paths that pass through the given HBA. A missing
            // adapter, or a LUN with no paths, gives an empty array.
            HostPlugStoreTopologyAdapter topologyAdapter = GetPlugStoreTopologyAdapter(busAdapter);
            if (topologyAdapter == null)
            {
                ManagedClass.Verbose.Log("Can not get HostPlugStoreTopologyAdapter.");
                return new HostPlugStoreTopologyPath[0];
            }
            HostPlugStoreTopologyPath[] paths = GetPlugStoreTopologyPath(lun);
            if (paths == null || paths.Length == 0)
            {
                ManagedClass.Verbose.Log("Can not get HostPlugStoreTopologyPath.");
                return new HostPlugStoreTopologyPath[0];
            }
            return Array.FindAll(paths, target => string.Compare(topologyAdapter.key, target.adapter, true) == 0);
        }

        /// <summary>
        /// スペックに一致するScsiディスクを検索する
        /// </summary>
        internal HostScsiDisk[] FindHostScsiDisks(CreateVmfsDatastoreSpec spec)
        {
            Logger.Out.Trace5("in");
            // A null or invalid spec yields an empty array.
            if (spec == null || !spec.Check())
            {
                return new HostScsiDisk[0];
            }
            // Criteria are tried in the order UniqueId, DevicePath, ScsiLun. The first one set
            // decides, and the others are ignored.
            if (!string.IsNullOrEmpty(spec.UniqueId))
            {
                return FindHostScsiDisksByIea64(spec.UniqueId);
            }
            if (!string.IsNullOrEmpty(spec.DevicePath))
            {
                return FindHostScsiDisksByDevicePath(spec.DevicePath);
            }
            if (spec.ScsiLun != null)
            {
                return FindHostScsiDisksByLunSpec(spec.ScsiLun);
            }
            return new HostScsiDisk[0];
        }

        /// <summary>
        /// デバイスパスでScsiディスクを検索する
        /// </summary>
        internal HostScsiDisk[] FindHostScsiDisksByDevicePath(string devicePath)
        {
            Logger.Out.Trace5("in : " + devicePath);
            List<HostScsiDisk> results = new List<HostScsiDisk>();
            if (Storage == null)
            {
                return results.ToArray();
            }
            if (string.IsNullOrEmpty(devicePath))
            {
                return results.ToArray();
            }
            // The path is split on colons. Three parts mean device:target:lun, four parts mean
            // device:channel:target:lun, and any other count gives an empty result.
            string[] paths = devicePath.Split(new char[] { ':' });
            if (paths.Length < 3 || paths.Length > 4)
            {
                return results.ToArray();
            }
            string device = paths[0];
            // Only the first adapter found for the device is used, because both branches return
            // from inside the loop. With no adapter, the result is empty.
            foreach (HostHostBusAdapter busAdapter in HostStorageDeviceInfoObject.FindHostHostBusAdapterByDevice(Storage, device))
            {
                // When ValidateManagerVersion40Under reports true, the three-part form is searched
                // through the SCSI topology. Otherwise the four-part form is searched through the
                // plug-store topology.
                if (Conn.ValidateManagerVersion40Under(Conn.ServiceContent.about))
                {
                    if (paths.Length != 3)
                    {
                        return results.ToArray();
                    }
                    return FindHostScsiDisksByDevicePath(busAdapter, paths[1], paths[2]);
                }
                if (paths.Length != 4)
                {
                    return results.ToArray();
                }
                return FindHostScsiDisksByDevicePath(busAdapter, paths[1], paths[2], paths[3]);
            }
            return results.ToArray();
        }

        /// <summary>
        /// HBAとターゲット・LUN番号でScsiディスクを検索する
        /// </summary>
        internal HostScsiDisk[] FindHostScsiDisksByDevicePath(HostHostBusAdapter busAdapter, string targetNumber, string lunNumber)
        {
            List<HostScsiDisk> results = new List<HostScsiDisk>();
            foreach (HostScsiTopologyTarget target in GetScsiTopologyTargetByBusAdapter(busAdapter))
            {
                if (target.lun == null || target.lun.Length == 0)
                {
                    continue;
                }
                // Numbers are compared as strings, so "2" matches target 2 but "02" does not.
                if (target.target.ToString() != targetNumber)
                {
                    continue;
                }
                foreach (HostScsiTopologyLun topologyLun in target.lun)
                {
                    if (topologyLun.lun.ToString() != lunNumber)
                    {
                        continue;
                    }
                    // Only LUNs that are disks are kept, de-duplicated through
                    // ScsiLunObject.IsEquals.
                    HostScsiDisk scsiDisk = HostStorageDeviceInfoObject.FindAllScsiLunByKey(Storage, topologyLun.scsiLun) as HostScsiDisk;
                    if (scsiDisk != null && !results.Exists(duplicate => ScsiLunObject.IsEquals(duplicate, scsiDisk)))
                    {
                        results.Add(scsiDisk);
                        Logger.Out.Trace5("found : " + scsiDisk.key);
                    }
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// HBAとチャネル・ターゲット・LUN番号でScsiディスクを検索する
        /// </summary>
        internal HostScsiDisk[] FindHostScsiDisksByDevicePath(HostHostBusAdapter busAdapter, string channelNumber, string targetNumber, string lunNumber)
        {
            List<HostScsiDisk> results = new List<HostScsiDisk>();
            int channel = -1;
            // Non-numeric parts give an empty result; for example, a channel of "x" fails
            // TryParse.
            if (!int.TryParse(channelNumber, out channel))
            {
                return results.ToArray();
            }
            int target = -1;
            if (!int.TryParse(targetNumber, out target))
            {
                return results.ToArray();
            }
            int lun = -1;
            if (!int.TryParse(lunNumber, out lun))
            {
                return results.ToArray();
            }
            // Each matching path leads to its device and then to that device's disks. This variant
            // does not de-duplicate.
            foreach (HostPlugStoreTopologyPath path in GetPlugStoreTopologyPath(busAdapter, channel, target, lun))
            {
                HostPlugStoreTopologyDevice device = GetPlugStoreTopologyDeviceByPlugStoreTopologyPath(path);
                if (device == null)
                {
                    continue;
                }
                foreach (ScsiLun scsiLun in GetScsiLunByPlugStoreTopologyDevice(device))
                {
                    HostScsiDisk disk = scsiLun as HostScsiDisk;
                    if (disk != null)
                    {
                        results.Add(disk);
                        Logger.Out.Trace5("found : " + disk.key);
                    }
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// 正規名(IEA64)でScsiディスクを検索する
        /// </summary>
        internal HostScsiDisk[] FindHostScsiDisksByIea64(string iea64)
        {
            Logger.Out.Trace5("in : " + iea64);
            List<HostScsiDisk> results = new List<HostScsiDisk>();
            // Looks up LUNs by canonical name in the cached storage info, keeping only distinct
            // disks.
            foreach (ScsiLun lun in HostStorageDeviceInfoObject.FindAllScsiLunByCanonicalName(Storage, iea64))
            {
                HostScsiDisk disk = lun as HostScsiDisk;
                if (disk != null && !results.Exists(duplicate => ScsiLunObject.IsEquals(duplicate, disk)))
                {
                    results.Add(disk);
                    Logger.Out.Trace5("found : " + disk.key);
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// LUNスペックでScsiディスクを検索する
        /// </summary>
        internal HostScsiDisk[] FindHostScsiDisksByLunSpec(ScsiLunSpec lunSpec)
        {
            Logger.Out.Trace5("in : " + lunSpec);
            List<HostScsiDisk> results = new List<HostScsiDisk>();
            // Without cached storage, without LUNs, or with a negative LUN number, the result is
            // empty. No refresh is attempted here.
            if (Storage == null)
            {
                return results.ToArray();
            }
            if (Storage.scsiLun == null || Storage.scsiLun.Length == 0)
            {
                return results.ToArray();
            }
            if (lunSpec == null || lunSpec.LunNumber < 0)
            {
                return results.ToArray();
            }
            // Fibre Channel HBAs are matched by port WWN first. The node WWN is tried only when no
            // port matches.
            HostFibreChannelHba[] hbas = HostStorageDeviceInfoObject.FindAllHostFibreChannelHbaByPortWWN(Storage, lunSpec.PortWorldWideName);
            if (hbas.Length == 0)
            {
                hbas = HostStorageDeviceInfoObject.FindAllHostFibreChannelHbaByNodeWWN(Storage, lunSpec.NodeWorldWideName);
            }
            if (hbas.Length == 0)
            {
                return results.ToArray();
            }
            // A disk seen by an HBA is kept when some SCSI target on that HBA has a topology LUN
            // for it numbered LunNumber. For example, LunNumber 3 picks the disk the HBA addresses
            // as LUN 3.
            foreach (HostFibreChannelHba hba in hbas)
            {
                foreach (ScsiLun lun in GetScsiLunByBusAdapter(hba))
                {
                    HostScsiDisk disk = lun as HostScsiDisk;
                    if (disk == null)
                    {
                        continue;
                    }
                    foreach (HostScsiTopologyTarget target in GetScsiTopologyTargetByBusAdapter(hba))
                    {
                        HostScsiTopologyLun topologyLun = GetScsiTopologyLunByScsiLun(target, disk);
                        if (topologyLun != null && topologyLun.lun == lunSpec.LunNumber)
                        {
                            if (!results.Exists(duplicate => ScsiLunObject.IsEquals(duplicate, disk)))
                            {
                                results.Add(disk);
                                Logger.Out.Trace5("found : " + disk.key);
                            }
                        }
                    }
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// ホストのネットワーク情報オブジェクトを取得する
        /// </summary>
        internal HostNetworkInfoObject GetHostNetworkInfoObject(DistributedVirtualSwitchBase[] dvSwitches = null, DistributedVirtualPortgroup[] dvPortgroups = null)
        {
            // Built from the cached config.network. The distributed switches and portgroups are
            // optional and default to null.
            return new HostNetworkInfoObject(NetworkInfo, dvSwitches, dvPortgroups);
        }

        /// <summary>
        /// ホストに接続されたネットワーク一覧を取得する
        /// </summary>
        internal Network[] GetNetworks()
        {
            // A missing or empty network list returns an empty array.
            if (Networks == null || Networks.Length == 0)
            {
                return new Network[0];
            }
            List<Network> networkList = new List<Network>();
            Array.ForEach(Networks, mor => networkList.Add(new Network(Conn, mor)));
            // All network wrappers are refreshed in one batch rather than one request each.
            ManagedObjectPack pack = new ManagedObjectPack(Conn);
            networkList.ForEach(new Action<Network>(pack.Add));
            pack.RefreshAll();
            return networkList.ToArray();
        }

        #region Scan

        /// <summary>
        /// VirtualMachines
        /// </summary>
        public VirtualMachine[] VirtualMachines
        {
            get {
                // Keys starting with "*" hold objects that ScanNext builds and stores in the same
                // property store as server values; only the private setters write them.
                return (VirtualMachine[])GetProperty("*VirtualMachines");
            }
            private set {
                SetProperty("*VirtualMachines", value);
            }
        }

        /// <summary>
        /// Datastores
        /// </summary>
        public Datastore[] DatastoreObjects
        {
            get {
                return (Datastore[])GetProperty("*DatastoreObjects");
            }
            private set {
                SetProperty("*DatastoreObjects", value);
            }
        }

        /// <summary>
        /// Networks
        /// </summary>
        public NetworkBase[] NetworkObjects
        {
            get {
                return (NetworkBase[])GetProperty("*NetworkObjects");
            }
            private set {
                SetProperty("*NetworkObjects", value);
            }
        }

        /// <summary>
        /// ComputeResourceObject
        /// </summary>
        public ComputeResourceBase ComputeResourceObject
        {
            get {
                return (ComputeResourceBase)GetProperty("*ComputeResourceObject");
            }
            private set {
                SetProperty("*ComputeResourceObject", value);
            }
        }

        /// <summary>
        ///本メソッドで管理するオブジェクトを走査する。
        /// </summary>
        /// <param name="isOnlyVMServer">VMSを収集する場合はTrue、VMStudioを収集するばあいはFalse。</param>
        /// <param name="withCollectFile">ファイル収集の判定を行う場合はtrue、行わない場合はfalse</param>
        public void Scan(bool isOnlyVMServer, bool withCollectFile)
        {
            // Both flags are stored before scanning, because PreScan and ScanNext read them.
            this.isOnlyVMServer = isOnlyVMServer;
            this.withCollectFile = withCollectFile;
            Scan();
        }

        /// <summary>
        /// PreScanで必要となるオブジェクトをRefreshする
        /// </summary>
        /// <param name="pack">走査対象オブジェクトパック</param>
        protected override void PreScan(ManagedObjectPack pack)
        {
            // Datastore files are collected when the scan is not VM-server-only or when
            // withCollectFile is true, and only if the registry switch EnableCollectFile is on.
            if (!isOnlyVMServer || withCollectFile)
            {
                if (RegistryUtility.EnableCollectFile)
                {
                    if (Datastores != null)
                    {
                        Datastore[] datastores = Datastore.CreateArray(Conn, Datastores);
                        ManagedObjectPack pack1 = new ManagedObjectPack(Conn);
                        Array.ForEach(datastores, new Action<Datastore>(pack1.Add));
                        // Datastore info and browser are loaded in one batch. Each datastore then
                        // scans into the caller's pack.
                        pack1.Refresh(Datastore.CLASS,
                            new string[] { Datastore.PROP_DatastoreInfo, Datastore.PROP_Browser }
                        );
                        foreach (Datastore o in datastores)
                        {
                            o.Scan(pack);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///　本メソッドで管理するオブジェクトを走査する。
        /// </summary>
        /// <param name="pack">走査対象オブジェクトパック</param>
        /// <param name="isOnlyVMServer">VMServerの収集の場合はTrue、それもVMStudioの収集の場合はFalse</param>
        public void Scan(ManagedObjectPack pack, bool isOnlyVMServer)
        {
            // withCollectFile is not touched here and keeps its last value; it starts out true.
            this.isOnlyVMServer = isOnlyVMServer;
            Scan(pack);
        }

        /// <summary>
        /// Post調査で必要となるオブジェクトを走査する
        /// </summary>
        /// <param name="pack">走査対象オブジェクトパック</param>
        protected override void ScanNext(ManagedObjectPack pack)
        {
            Logger.Information.Trace5("called : " + Self.Value);

            // GetInstances and GetInstance take existing objects from the shared pack where
            // present, so objects referenced by several hosts are shared.
            DatastoreObjects = Datastore.GetInstances(pack, Conn, Datastores);
            NetworkObjects = NetworkBase.GetInstances(pack, Conn, Networks);
            ComputeResourceObject = ComputeResourceBase.GetInstance(pack, Conn, Parent);
            if (!isOnlyVMServer)
            {
                // VMs are built from the cached "vm" list, given six properties in one batch
                // refresh, and each then scans into the same pack.
                VirtualMachines = VirtualMachine.CreateArray(Conn, this.VM);
                ManagedObjectPack pack1 = new ManagedObjectPack(Conn);
                Array.ForEach(VirtualMachines, new Action<VirtualMachine>(pack1.Add));
                pack1.Refresh(VirtualMachine.CLASS,
                    new string[] { VirtualMachine.PROP_Datastores, VirtualMachine.PROP_Snapshot, VirtualMachine.PROP_EnvironmentBrowser,
                        VirtualMachine.PROP_Template, VirtualMachine.PROP_Networks, VirtualMachine.PROP_Host  }
                );
                foreach (VirtualMachine o in VirtualMachines)
                {
                    o.Scan(pack);
                }
            }
            Logger.Information.Trace5("end");
        }
        #endregion
        /// <summary>
        /// Starts true, so a scan through Scan(pack, bool) collects datastore files unless an
        /// earlier Scan(bool, bool) set it false.
        /// </summary>
        bool withCollectFile = true;

        /// <summary>
        /// HostSystemクラス
        /// </summary>
        internal static HostSystem GetInstance(ManagedObjectPack pack, Connection conn, ManagedObjectReference mor)
        {
            if (mor == null)
            {
                return null;
            }
            // Reusing the pack's instance keeps one wrapper per managed object. A new wrapper is
            // added so later lookups in the pack find it.
            if (pack.Contains(mor))
            {
                return (HostSystem)pack.Get(mor);
            }
            HostSystem retVal = new HostSystem(conn, mor);
            pack.Add(retVal);
            return retVal;
        }

        /// <summary>
        /// HostSystemクラス
        /// </summary>
        public static string CLASS
        {
            get {
                return "HostSystem";
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <param name="mor">managesObjectReference</param>
        public HostSystem(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <param name="oc">objectContent</param>
        public HostSystem(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            // Properties delivered with the ObjectContent are stored at once, so they need no
            // further refresh.
            UpdateProperties(oc.propSet);
        }

        /// <summary>
        /// プロパティテーブルを作成する
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            // Each key is a server property path. The getters, Refresh and Touch calls below use
            // the same strings, so the two must stay in step.
            Dictionary<string, Type> table = base.CreatePropertyTable();
            table.Add("hardware", typeof(HostHardwareInfo));
            table.Add("config.product", typeof(AboutInfo));
            table.Add("capability", typeof(HostCapability));
            table.Add("config", typeof(HostConfigInfo));
            table.Add("configManager", typeof(HostConfigManager));
            table.Add("config.network", typeof(HostNetworkInfo));
            table.Add("config.storageDevice", typeof(HostStorageDeviceInfo));
            table.Add("datastore", typeof(ManagedObjectReference[]));
            table.Add("vm", typeof(ManagedObjectReference[]));
            table.Add("runtime.connectionState", typeof(HostSystemConnectionState));
            table.Add("summary.hardware", typeof(HostHardwareSummary));
            table.Add("summary.quickStats", typeof(HostListSummaryQuickStats));
            table.Add("runtime.inMaintenanceMode", typeof(bool));
            table.Add("configManager.networkSystem", typeof(ManagedObjectReference));
            table.Add("configManager.vmotionSystem", typeof(ManagedObjectReference));
            table.Add("configManager.storageSystem", typeof(ManagedObjectReference));
            table.Add("configManager.datastoreSystem", typeof(ManagedObjectReference));
            table.Add("datastoreBrowser", typeof(ManagedObjectReference));
            table.Add("runtime.bootTime", typeof(DateTime));
            table.Add("network", typeof(ManagedObjectReference[]));
            table.Add("runtime.powerState", typeof(HostSystemPowerState));
            // This entry is removed again by FilterPropertyTable when the manager version check
            // reports true.
            table.Add("configManager.vsanSystem", typeof(ManagedObjectReference));
            return table;
        }

        /// <summary>
        /// Create
        /// </summary>
        public static HostSystem[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            // Conversion goes through the connection's CreateHostSystem factory for each
            // reference.
            return Array.ConvertAll<ManagedObjectReference, HostSystem>(mors, conn.CreateHostSystem);
        }

        /// <summary>
        /// Create
        /// </summary>
        public static HostSystem[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            // The ObjectContent overload carries the retrieved properties into each new host.
            return Array.ConvertAll<ObjectContent, HostSystem>(ocs, conn.CreateHostSystem);
        }

        #region hardware
        /// <summary>
        /// systemInfo, memorySize, cpuInfo, cpuPkg, cpuFeature, pciDevice, cpuPowerManagementInfo
        /// </summary>
        public static string PROP_Hardware
        {
            get {
                return "hardware";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public HostHardwareInfo Hardware
        {
            get {
                // The getters read the cached value and cast it, while the Refresh methods fetch
                // it from the server first.
                object obj = GetProperty("hardware");
                return (HostHardwareInfo)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public HostHardwareInfo RefreshHardware()
        {
            object obj = Refresh("hardware");
            return (HostHardwareInfo)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchHardware()
        {
            Touch("hardware");
        }
        #endregion

        #region config.product
        /// <summary>
        /// config.product
        /// </summary>
        public static string PROP_Product
        {
            get {
                return "config.product";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public AboutInfo Product
        {
            get {
                object obj = GetProperty("config.product");
                return (AboutInfo)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public AboutInfo RefreshProduct()
        {
            object obj = Refresh("config.product");
            return (AboutInfo)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchProduct()
        {
            Touch("config.product");
        }
        #endregion

        #region capability
        /// <summary>
        /// capability
        /// </summary>
        public static string PROP_Capability
        {
            get {
                return "capability";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public HostCapability Capability
        {
            get {
                object obj = GetProperty("capability");
                return (HostCapability)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public HostCapability RefreshCapability()
        {
            object obj = Refresh("capability");
            return (HostCapability)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchCapability()
        {
            Touch("capability");
        }
        #endregion

        #region config
        /// <summary>
        /// config
        /// </summary>
        public static string PROP_Config
        {
            get {
                return "config";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public HostConfigInfo Config
        {
            get {
                object obj = GetProperty("config");
                return (HostConfigInfo)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public HostConfigInfo RefreshConfig()
        {
            object obj = Refresh("config");
            return (HostConfigInfo)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchConfig()
        {
            Touch("config");
        }
        #endregion

        #region config.Manager
        /// <summary>
        /// configManager
        /// </summary>
        public static string PROP_ConfigManager
        {
            get {
                return "configManager";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public HostConfigManager ConfigManager
        {
            get {
                object obj = GetProperty("configManager");
                return (HostConfigManager)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public HostConfigManager RefreshConfigManager()
        {
            object obj = Refresh("configManager");
            return (HostConfigManager)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchConfigManager()
        {
            Touch("configManager");
        }
        #endregion

        #region config.network
        /// <summary>
        /// config.network
        /// </summary>
        public static string PROP_NetworkInfo
        {
            get {
                return "config.network";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public HostNetworkInfo NetworkInfo
        {
            get {
                object obj = GetProperty("config.network");
                return (HostNetworkInfo)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public HostNetworkInfo RefreshNetworkInfo()
        {
            object obj = Refresh("config.network");
            return (HostNetworkInfo)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchNetworkInfo()
        {
            Touch("config.network");
        }
        #endregion

        #region config.storage
        /// <summary>
        /// config.storageDevice
        /// </summary>
        public static string PROP_Storage
        {
            get {
                return "config.storageDevice";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public HostStorageDeviceInfo Storage
        {
            get {
                // Storage is what the SCSI and plug-store lookups check for null before calling
                // RefreshStorage.
                object obj = GetProperty("config.storageDevice");
                return (HostStorageDeviceInfo)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public HostStorageDeviceInfo RefreshStorage()
        {
            object obj = Refresh("config.storageDevice");
            return (HostStorageDeviceInfo)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchStorage()
        {
            Touch("config.storageDevice");
        }
        #endregion


        #region datastore
        /// <summary>
        /// datastore
        /// </summary>
        public static string PROP_Datastores
        {
            get {
                return "datastore";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public ManagedObjectReference[] Datastores
        {
            get {
                object obj = GetProperty("datastore");
                return (ManagedObjectReference[])obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public ManagedObjectReference[] RefreshDatastores()
        {
            object obj = Refresh("datastore");
            return (ManagedObjectReference[])obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchDatastores()
        {
            Touch("datastore");
        }
        #endregion

        #region vm
        /// <summary>
        /// vm
        /// </summary>
        public static string PROP_VM
        {
            get {
                return "vm";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public ManagedObjectReference[] VM
        {
            get
            {
                object obj = GetProperty("vm");
                return (ManagedObjectReference[])obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public ManagedObjectReference[] RefreshVM()
        {
            object obj = Refresh("vm");
            return (ManagedObjectReference[])obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchVM()
        {
            Touch("vm");
        }
        #endregion

        #region runtime.connectionState
        /// <summary>
        /// runtime.connectionState
        /// </summary>
        public static string PROP_ConnectionState
        {
            get {
                return "runtime.connectionState";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public HostSystemConnectionState ConnectionState
        {
            get {
                object obj = GetProperty("runtime.connectionState");
                // Value-type getters substitute defaults when the property is absent: disconnected
                // here, false for maintenance mode, DateTime.MinValue for boot time and unknown
                // for power state.
                if (obj != null) {
                    return (HostSystemConnectionState)obj;
                }
                return HostSystemConnectionState.disconnected;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public HostSystemConnectionState RefreshConnectionState()
        {
            object obj = Refresh("runtime.connectionState");
            if (obj != null) {
                return (HostSystemConnectionState)obj;
            }
            return HostSystemConnectionState.disconnected;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchConnectionState()
        {
            Touch("runtime.connectionState");
        }
        #endregion

        #region HardWareSummary
        /// <summary>
        /// summary.hardware
        /// </summary>
        public static string PROP_HardwareSummary
        {
            get {
                return "summary.hardware";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public HostHardwareSummary HardwareSummary
        {
            get {
                object obj = GetProperty("summary.hardware");
                return (HostHardwareSummary)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public HostHardwareSummary RefreshHardwareSummary()
        {
            object obj = Refresh("summary.hardware");
            return (HostHardwareSummary)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchHardwareSummary()
        {
            Touch("summary.hardware");
        }
        #endregion

        #region quickstats
        /// <summary>
        /// summary.quickStats
        /// </summary>
        public static string PROP_QuickStats
        {
            get {
                return "summary.quickStats";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public HostListSummaryQuickStats QuickStats
        {
            get {
                object obj = GetProperty("summary.quickStats");
                return (HostListSummaryQuickStats)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public HostListSummaryQuickStats RefreshQuickStats()
        {
            object obj = Refresh("summary.quickStats");
            return (HostListSummaryQuickStats)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchQuickStats()
        {
            Touch("summary.quickStats");
        }
        #endregion

        #region inMaintenanceMode
        /// <summary>
        /// runtime.inMaintenanceMode
        /// </summary>
        public static string PROP_InMaintenance
        {
            get {
                return "runtime.inMaintenanceMode";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public bool InMaintenance
        {
            get {
                object obj = GetProperty("runtime.inMaintenanceMode");
                if (obj != null) {
                    return (bool)obj;
                }
                return false;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public bool RefreshInMaintenance()
        {
            object obj = Refresh("runtime.inMaintenanceMode");
            if (obj != null) {
                return (bool)obj;
            }
            return false;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchInMaintenance()
        {
            Touch("runtime.inMaintenanceMode");
        }
        #endregion

        #region networkSystem
        /// <summary>
        /// configManager.networkSystem
        /// </summary>
        public static string PROP_NetworkSystem
        {
            get {
                return "configManager.networkSystem";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public ManagedObjectReference NetworkSystem
        {
            get {
                object obj = GetProperty("configManager.networkSystem");
                return (ManagedObjectReference)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public ManagedObjectReference RefreshNetworkSystem()
        {
            object obj = Refresh("configManager.networkSystem");
            return (ManagedObjectReference)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchNetworkSystem()
        {
            Touch("configManager.networkSystem");
        }
        #endregion

        #region vmotionSystem
        /// <summary>
        /// configManager.vmotionSystem
        /// </summary>
        public static string PROP_VMotionSystem
        {
            get {
                return "configManager.vmotionSystem";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public ManagedObjectReference VMotionSystem
        {
            get {
                object obj = GetProperty("configManager.vmotionSystem");
                return (ManagedObjectReference)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public ManagedObjectReference RefreshVMotionSystem()
        {
            object obj = Refresh("configManager.vmotionSystem");
            return (ManagedObjectReference)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchVMotionSystem()
        {
            Touch("configManager.vmotionSystem");
        }
        #endregion

        #region storageSystem
        /// <summary>
        /// configManager.storageSystem
        /// </summary>
        public static string PROP_StorageSystem
        {
            get {
                return "configManager.storageSystem";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public ManagedObjectReference StorageSystem
        {
            get {
                object obj = GetProperty("configManager.storageSystem");
                return (ManagedObjectReference)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public ManagedObjectReference RefreshStorageSystem()
        {
            object obj = Refresh("configManager.storageSystem");
            return (ManagedObjectReference)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchStorageSystem()
        {
            Touch("configManager.storageSystem");
        }
        #endregion

        #region datastoreSystem
        /// <summary>
        /// configManager.datastoreSystem
        /// </summary>
        public static string PROP_DatastoreSystem
        {
            get {
                return "configManager.datastoreSystem";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public ManagedObjectReference DatastoreSystem
        {
            get {
                object obj = GetProperty("configManager.datastoreSystem");
                return (ManagedObjectReference)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public ManagedObjectReference RefreshDatastoreSystem()
        {
            object obj = Refresh("configManager.datastoreSystem");
            return (ManagedObjectReference)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchDatastoreSystem()
        {
            Touch("configManager.datastoreSystem");
        }
        #endregion

        #region datastoreBrowser
        /// <summary>
        /// datastoreBrowser
        /// </summary>
        public static string PROP_DatastoreBrowser
        {
            get {
                return "datastoreBrowser";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public ManagedObjectReference DatastoreBrowser
        {
            get {
                object obj = GetProperty("datastoreBrowser");
                return (ManagedObjectReference)obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public ManagedObjectReference RefreshDatastoreBrowser()
        {
            object obj = Refresh("datastoreBrowser");
            return (ManagedObjectReference)obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchDatastoreBrowser()
        {
            Touch("datastoreBrowser");
        }
        #endregion

        #region bootTime
        /// <summary>
        /// runtime.bootTime
        /// </summary>
        public static string PROP_BootTime
        {
            get {
                return "runtime.bootTime";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public DateTime BootTime
        {
            get {
                object obj = GetProperty("runtime.bootTime");
                if (obj != null) {
                    return (DateTime)obj;
                }
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public DateTime RefreshBootTime()
        {
            object obj = Refresh("runtime.bootTime");
            if (obj != null) {
                return (DateTime)obj;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchBootTime()
        {
            Touch("runtime.bootTime");
        }
        #endregion

        #region Networks
        /// <summary>
        /// network
        /// </summary>
        public static string PROP_Networks
        {
            get {
                return "network";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public ManagedObjectReference[] Networks
        {
            get {
                object obj = GetProperty("network");
                return (ManagedObjectReference[])obj;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public ManagedObjectReference[] RefreshNetworks()
        {
            object obj = Refresh("network");
            return (ManagedObjectReference[])obj;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchNetworks()
        {
            Touch("network");
        }
        #endregion

        #region PowerState
        /// <summary>
        /// runtime.powerState
        /// </summary>
        public static string PROP_PowerState
        {
            get {
                return "runtime.powerState";
            }
        }

        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public HostSystemPowerState PowerState
        {
            get {
                object obj = GetProperty("runtime.powerState");
                if (obj != null) {
                    return (HostSystemPowerState)obj;
                }
                return HostSystemPowerState.unknown;
            }
        }

        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public HostSystemPowerState RefreshPowerState()
        {
            object obj = Refresh("runtime.powerState");
            if (obj != null) {
                return (HostSystemPowerState)obj;
            }
            return HostSystemPowerState.unknown;
        }

        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchPowerState()
        {
            Touch("runtime.powerState");
        }
        #endregion

        #region HostVSanSystem

        /// <summary>
        /// configManager.vsanSystem
        /// </summary>
        public static string PROP_HostVsanSystem
        {
            get {
                return "configManager.vsanSystem";
            }
        }
        /// <summary>
        /// プロパティ値を取得する
        /// </summary>
        public ManagedObjectReference HostVsanSystem
        {
            get
            {
                // Uses PROP_HostVsanSystem, the same key that FilterPropertyTable removes.
                object propValue = GetProperty(PROP_HostVsanSystem);
                return (ManagedObjectReference)propValue;
            }
        }
        /// <summary>
        /// プロパティ値を再取得する
        /// </summary>
        public ManagedObjectReference RefreshHostVsanSystem()
        {
            object propValue = Refresh(PROP_HostVsanSystem);
            return (ManagedObjectReference)propValue;
        }
        /// <summary>
        /// プロパティをタッチする
        /// </summary>
        public void TouchHostVsanSystem()
        {
            Touch(PROP_HostVsanSystem);
        }
        #endregion

        
        #region B.統括

        /// <summary>
        /// 割り当てライセンスを更新する
        /// </summary>
        /// <param name="licMgr">ライセンスマネージャ</param>
        /// <param name="licenseKey">ライセンスキー</param>
        /// <returns>ライセンス情報</returns>
        internal LicenseManagerLicenseInfo UpdateAssignedLicense(LicenseManager licMgr, string licenseKey)
        {
            // When the version check on the host's product reports true, nothing is updated and
            // null is returned.
            if (Conn.ValidateManagerVersion40Under(Config.product))
            {
                return null;
            }

            if (Conn.IsVirtualCenterType) {
                //VirtualCenterの場合、ﾗｲｾﾝｽｷｰの管理はvCenterに対して行なう。
                licMgr.RefreshAll();
                // Under vCenter, the assignment manager assigns the key to this host entity, after
                // a full refresh of the license manager.
                LicenseAssignmentManager licAsgMgr = LicenseAssignmentManager.GetLicenseAssignmentManager(licMgr);
                return licAsgMgr.UpdateAssignedLicense(this, licenseKey, null);
            }
            else {
                //ESXiの場合、ﾗｲｾﾝｽｷｰの管理はホストに対して行なう。
                return licMgr.UpdateLicense(licenseKey, null);
            }
        }

        /// <summary>
        /// acquireCimServicesTicket
        /// </summary>
        /// <returns>VimService.AcquireCimServicesTicket()</returns>
        public HostServiceTicket AcquireCimServicesTicket()
        {
            try {
                // Server errors are wrapped in OperationException; thread aborts pass through.
                return Conn.VimService.AcquireCimServicesTicket(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e) {
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
        }

        /// <summary>
        /// EnterMaintenanceMode
        /// </summary>
        /// <param name="timout">タイムアウト時間</param>
        /// <param name="evacuatePoweredOffVms">電源オフの仮想マシンを退避するか</param>
        /// <param name="maintenanceSpec">ﾒﾝﾃﾅﾝｽｽﾍﾟｯｸ</param>
        public Task EnterMaintenanceMode(int timout, bool evacuatePoweredOffVms, HostMaintenanceSpec maintenanceSpec)
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference mor = null;
            try {
                // The timeout and evacuate flag are passed straight through, and the fourth
                // argument is always true.
                mor = Conn.VimService.EnterMaintenanceMode_Task(Self, timout, evacuatePoweredOffVms, true, maintenanceSpec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e) {
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(mor, "mor");
            Task task = new Task(Conn, mor);
            // The task is activated before it is returned.
            task.Activate();
            return task;
        }

        /// <summary>
        /// ExitMaintenanceMode
        /// </summary>
        /// <param name="timout">TimeOut</param>
        public Task ExitMaintenanceMode(int timout)
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference mor = null;
            try {
                // Exiting takes only the timeout. The returned task is activated as in
                // EnterMaintenanceMode.
                mor = Conn.VimService.ExitMaintenanceMode_Task(Self, timout);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e) {
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(mor, "mor");
            Task task = new Task(Conn, mor);
            task.Activate();
            return task;
        }
        #endregion
        #region C.追加分
        #region C3.コンフィグスペック
        /// <summary>
        /// 分散仮想スイッチ追加用のスペックを作成する
        /// </summary>
        /// <param name="upLinkPort">アップリンクポートグループ</param>
        /// <param name="pnics">PNIC</param>
        /// <returns>スペック</returns>
        internal DistributedVirtualSwitchHostMemberConfigSpec CreateAddDistributedVirtualSwitchSpec(DistributedVirtualPortgroup upLinkPort, PhysicalNic[] pnics)
        {
            // Without physical NICs there is nothing to attach, so null is returned.
            if (pnics == null || pnics.Length == 0)
            {
                return null;
            }
            List<DistributedVirtualSwitchHostMemberPnicSpec> specList = new List<DistributedVirtualSwitchHostMemberPnicSpec>();
            foreach (PhysicalNic nic in pnics)
            {
                // Each physical NIC becomes a pnic spec bound to the given uplink portgroup.
                specList.Add(PhysicalNicObject.CreateDistributedVirtualSwitchHostMemberPnicSpec(upLinkPort, nic));
            }
            DistributedVirtualSwitchHostMemberPnicBacking backing = new DistributedVirtualSwitchHostMemberPnicBacking();
            backing.pnicSpec = specList.ToArray();
            // The spec adds this host to the switch with the collected NIC backing.
            return new DistributedVirtualSwitchHostMemberConfigSpec()
            {
                backing = backing,
                host = Self,
                operation = VMwareEnum.ToString(ConfigSpecOperation.add)
            };
        }

        /// <summary>
        /// CreateRemoveDistributedVirtualSwitchSpec
        /// </summary>
        /// <returns>DistributedVirtualSwitchHostMemberConfigSpec</returns>
        internal DistributedVirtualSwitchHostMemberConfigSpec CreateRemoveDistributedVirtualSwitchSpec()
        {
            // The removal spec carries only the host and the "remove" operation, with no backing.
            return new DistributedVirtualSwitchHostMemberConfigSpec()
            {
                host = Self,
                operation = VMwareEnum.ToString(ConfigSpecOperation.remove)
            };
        }
        #endregion

        #region HostMount
        /// <summary>
        /// GetHostMount
        /// </summary>
        internal DatastoreHostMount GetHostMount(Datastore datastore)
        {
            // Finds this host's mount entry among the datastore's host mounts by reference, or
            // null if the host is not listed.
            return Array.Find(datastore.Host, delegate (DatastoreHostMount mount)
            {
                return MorEquals(mount.key);
            });
        }
        #endregion

        #region License
        /// <summary>
        /// IsPossibleToVMotionEnabling
        /// </summary>
        internal bool IsPossibleToVMotionEnabling(LicenseManager licMgr)
        {
            LicenseUsageInfo usageInfo;

            // When the version check reports true, the reservation data from the license usage
            // query decides.
            if (Conn.ValidateManagerVersion40Under(Config.product))
            {
                usageInfo = licMgr.QueryLicenseUsage(this);
                if ((usageInfo == null) || (usageInfo.reservationInfo == null))
                {
                    ManagedClass.Trace.Log(Resource.InternalError);
                    return false;
                }
                // If the license source is unavailable, vMotion cannot be enabled.
                if (usageInfo.sourceAvailable == false)
                {
                    return false;
                }
                foreach (LicenseReservationInfo info in usageInfo.reservationInfo)
                {
                    // A vmotion reservation that is licensed or not yet used returns true; any
                    // other state continues the search.
                    if (info.key == LicenseFeature.vmotion.ToString())
                    {
                        if ((info.state == LicenseReservationInfoState.licensed)
                            || (info.state == LicenseReservationInfoState.notUsed))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            //以下は4.0以上を想定したもの
            try
            {
                // Otherwise the licenses assigned to this host are read through the assignment
                // manager.
                licMgr.RefreshAll();
                LicenseAssignmentManager licAsgMgr = LicenseAssignmentManager.GetLicenseAssignmentManager(licMgr);
                LicenseAssignmentManagerLicenseAssignment[] assignments = licAsgMgr.QueryAssignedLicenses(Self);

                if (assignments == null || assignments.Length == 0)
                {
                    ManagedClass.Trace.Log(string.Format("Not Assigned License."));
                    return false;
                }

                foreach (LicenseAssignmentManagerLicenseAssignment assignment in assignments)
                {
                    // Only assignments whose entity id equals this host's reference value are
                    // inspected.
                    if (assignment.entityId != Self.Value)
                    {
                        continue;
                    }
                    ManagedClass.Trace.Log("Find : " + assignment.entityDisplayName);
                    LicenseManagerLicenseInfo license = assignment.assignedLicense;
                    ManagedClass.Trace.Log("Key : " + license.licenseKey);
                    // Properties keyed "feature" carry a KeyValue; a vmotion key among them
                    // returns true.
                    foreach (KeyAnyValue prp in license.properties)
                    {
                        if (prp.key != LicenseManagerLicenseInfoProperty.feature.ToString())
                        {
                            continue;
                        }
                        KeyValue kv = prp.value as KeyValue;
                        if (kv != null && kv.key == LicenseFeature.vmotion.ToString())
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and the method falls through to false.
                ManagedClass.Trace.Log(e.Message);
            }
            ManagedClass.Trace.Log(string.Format("Not Found Enable VMotion License."));
            return false;
        }

        /// <summary>
        /// VMotionライセンスを有効にする
        /// </summary>
        internal bool EnableVMotionLicense(LicenseManager licMgr)
        {
            // Only the branch where the version check reports true enables vMotion, after
            // IsPossibleToVMotionEnabling confirms it. Otherwise the method returns true without a
            // server call.
            if (Conn.ValidateManagerVersion40Under(Config.product))
            {
                if (IsPossibleToVMotionEnabling(licMgr) == false)
                {
                    return false;
                }
                return licMgr.EnableVMotion(this);
            }
            return true;
        }
        #endregion
        #endregion
    }
}
