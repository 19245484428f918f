/*
 * Wraps a vSphere datacenter: it exposes the datacenter's hostFolder, vmFolder, datastore and
 * networkFolder properties, finds datacenters by name, and builds property-collector queries that
 * start at this datacenter, enter one of its folders and descend through nested child folders. The
 * scan overrides fill three cached result arrays. ScanNext sets DatastoreObjects, DvSwitchObjects
 * and HostSystems, and each group of objects is batch-refreshed through a ManagedObjectPack before
 * its members are scanned. PostRefresh relies on DvSwitchObjects that ScanNext has already filled.
 * The isOnlyNetwork flag set by the two-argument Scan is handed on to every host scan, and
 * GetParentDatacenter walks parent links upward from another entity to its datacenter.
 */
using System;
using System.Linq;
using VimApi;
using ZenvoNor.Provider.VM.VMware;
using System.Collections.Generic;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    public class Datacenter : ManagedEntity
    {
        /// <summary>
        /// 対象がネットワークのみか
        /// </summary>
        private bool isOnlyNetwork;

        /// <summary>
        /// Dictionary<string, Type> テーブルを生成する
        /// </summary>
        /// <param name="table">Dictionary<string, Type></param>
        /// <returns>
        /// Dictionaryにてプロパティ名をkeyに、プロパティのValue型を持つ項目リスト
        /// </returns>
        protected override Dictionary<string, Type> FilterPropertyTable(Dictionary<string, Type> table)
        {
            // バージョン4.0なら対象DCのネットワークフォルダを参照しない
            if (Conn.ValidateManagerVersion40Under(Conn.ServiceContent.about))
            {
                // フィルタされた項目
                Dictionary<string, Type> copy = new Dictionary<string, Type>();
                // Copies every entry except networkFolder, so managers that pass the version-4.0
                // check never have that property requested.
                foreach (var item in table)
                {
                    if (item.Key != PROP_NetworkFolder)
                    {
                        // ネットワークフォルダを参照する 以外はそのまま返却
                        copy.Add(item.Key, item.Value);
                    }
                }
                // The filtered copy still goes through the base filter, so any filtering the base
                // class does is kept on both branches.
                return base.FilterPropertyTable(copy);
            }
            else
            {
                return base.FilterPropertyTable(table);
            }
        }

        #region ListUp method 

        /// <summary>
        /// Fetches only the name of every datacenter on the connection and matches it locally;
        /// returns null when no datacenter has that name.
        /// </summary>
        public static Datacenter FindByName(Connection conn, string name)
        {
            #region log
            ManagedClass.Verbose.Log("called : " + name);
            #endregion

            ObjectContent[] vChildren = conn.RetrieveDatacenter(new string[] { PROP_Name });
            // The returned Datacenter has only its name loaded from this query; its other
            // properties must be fetched later.
            ObjectContent oc = FindByName(vChildren, name, true);

            if (oc == null)
                return null;

            return new Datacenter(conn, oc);
        }

        public static Datacenter[] FindAll(Connection conn)
        {
            #region log
            ManagedClass.Verbose.Log("called");
            #endregion

            // Converts the retrieved contents through the ObjectContent overload of CreateArray.
            return Datacenter.CreateArray(conn, conn.RetrieveDatacenter(null));
        }

        private ObjectContent[] RetrieveFromThis(string folder, string type, string[] properties)
        {
            return RetrieveFromThis(folder, new string[] { type }, properties);
        }

        /// <summary>
        /// One PropertySpec per type, all sharing the same property list; with all=false the
        /// collector returns only the listed properties for objects of those types.
        /// </summary>
        private ObjectContent[] RetrieveFromThis(string folder, string[] types, string[] properties)
        {
            #region PropertySpecs

            List<PropertySpec> propSpecs = new List<PropertySpec>();
            foreach (string type in types)
            {
                PropertySpec propSpec = new PropertySpec();
                propSpec.all = false;
                propSpec.type = type;
                propSpec.pathSet = properties;
                propSpecs.Add(propSpec);
            }

            #endregion
            #region ObjectSpecs

            ObjectSpec oSpec = new ObjectSpec();
            oSpec.obj = Self;
            // This spec names itself in its own selectSet, so the collector keeps following
            // childEntity through every nested Folder to any depth.
            TraversalSpec recurseFolders = new TraversalSpec
            {
                name="recurseFolders",
                type=Folder.CLASS,
                path=Folder.PROP_ChildEntity,
                selectSet=new SelectionSpec[]
                {
                    new SelectionSpec {name="recurseFolders"}
                }
            };
            // The first hop leaves this datacenter through the chosen folder property and then
            // hands over to the recursive folder walk. For example, RetrieveVirtualMachine goes
            // from vmFolder through all subfolders and returns only VirtualMachine objects.
            oSpec.selectSet = new SelectionSpec[]
	        {
		        new TraversalSpec
		        {			    
                    // CLASS is "Datacenter", so this hop applies to the starting object Self.
                    type=CLASS,
                    skip=false,
                    skipSpecified=true,
				    path=folder,
                    selectSet = new SelectionSpec[] { recurseFolders } // 一個前に定義したものを指定する
		        }
	        };

            #endregion

            return Conn.RetrieveProperties(propSpecs.ToArray(), new ObjectSpec[] { oSpec });
        }

        internal ObjectContent[] RetrieveVirtualMachine(string[] properties)
        {
            return RetrieveFromThis(PROP_VmFolder, VirtualMachine.CLASS, properties);
        }

        internal ObjectContent[] RetrieveComputeResource(string[] properties)
        {
            return RetrieveFromThis(PROP_HostFolder, ComputeResource.CLASS, properties);
        }

        internal ObjectContent[] RetrieveClusterComputeResource(string[] properties)
        {
            return RetrieveFromThis(PROP_HostFolder, ClusterComputeResource.CLASS, properties);
        }

        internal ObjectContent[] RetrieveDistributedVirtualSwitch(string[] properties)
        {
            // Both switch type names are listed so the collector reports plain and VMware
            // distributed switches in one call.
            return RetrieveFromThis(PROP_NetworkFolder, new string[] { DistributedVirtualSwitch.CLASS, VmwareDistributedVirtualSwitch.CLASS },
                properties);
        }

        #endregion

        #region Object reference

        /// <summary>
        /// Rejects a Datacenter, and a Folder that directly holds datacenters, with
        /// ArgumentException. It then asks the collector to follow parent links repeatedly and
        /// collect only Datacenter references. It returns null if the collector returns null,
        /// throws OperationException unless exactly one datacenter reference comes back, and wraps
        /// collector failures in ConnectionException.
        /// </summary>
        internal static Datacenter GetParentDatacenter(ManagedEntity entity)
        {
            #region log
            ManagedClass.Verbose.Log("called : Entity type = " + entity.TypeName);
            #endregion

            //
            // ストレージもデータセンターのプロパティなので、基点もデータセンターとすると、こちらは引っかからないので対応する。
            if (entity is Datacenter)
            {
                // The formatted type message is only logged; the thrown exception carries the
                // generic InternalError text.
                string message = string.Format(Resource.InvalidManagedEntityType, Datacenter.CLASS);
                #region log
                ManagedClass.Trace.Log(message);
                #endregion

                throw new ArgumentException(Resource.InternalError);
            }

            //
            // 仮にオブジェクトがデータセンターにバインドされていても、データセンターの直下でなければだめ
            //
            // 例）
            //   Folder_A
            //      |-VirtualMachine_A
            //      |-VirtualMachine_B
            //      |-Datacenter_A
            //   Folder_B
            //      |-VirtualMachine_C
            //      |-Folder_C
            //          |-VirtualMachine_D
            // とすると
            //   Datacenter_A      : Folder_Bの下のFolder_Cがチェックにひっかかるのでエラー
            //   VirtualMachine_A  : 正常
            //   VirtualMachine_D  : Folder_Bの下のFolder_Cがチェックにひっかかるのでエラー
            //

            // 1.0以降はデータセンターを親参照する。
            //     Unknownは親参照させてみて、ヌルならば実施せずに、NUllを返却する
            // 2.0以降はルートフォルダを親参照する。
            //     ホスト：ルートフォルダ/データセンター
            //     仮想マシン：ルートフォルダ/データセンター/vmフォルダ
            if (entity is Folder)
            {
                // 親がデータセンターでないなら、みない。
                // 直下の子がデータセンターでないかをチェック。
                Folder f = (Folder)entity;
                // Reads the folder's child types from the server, so the check uses current data
                // rather than cached values.
                string[] childTypes = f.RefreshChildType();
                // A folder whose direct children include a datacenter sits above datacenters, so
                // its parent chain cannot lead to one.
                if (Array.Exists(childTypes, delegate(string type) { return type == Datacenter.CLASS; }))
                {
                    string message = string.Format(Resource.InvalidManagedEntityType, Folder.CLASS);
                    #region log
                    ManagedClass.Trace.Log(message);
                    #endregion

                    throw new ArgumentException(Resource.InternalError);
                }
            }

            // No pathSet is given, so each result carries only the object reference of a matching
            // Datacenter.
            PropertySpec p = new PropertySpec();
            p.all = false;
            p.allSpecified = true;
            p.type = Datacenter.CLASS;

            SelectionSpec s = new SelectionSpec();
            s.name = "parentTs";

            // The traversal carries the same name as the selection spec it contains, which makes
            // it recurse: every ManagedEntity reached is followed on to its own parent.
            TraversalSpec t = new TraversalSpec();
            t.type = ManagedEntity.CLASS;
            t.path = "parent";
            t.name = s.name;
            t.selectSet = new SelectionSpec[] { s };

            ObjectSpec o = new ObjectSpec();
            o.obj = entity.Self;
            // The starting entity is checked as well; it cannot be a Datacenter here because that
            // case was rejected above.
            o.skip = false;
            o.skipSpecified = true;
            o.selectSet = new SelectionSpec[] { t };

            Connection conn = entity.Conn; 
            ObjectContent[] ocs = null;
            try
            {
                ocs = conn.RetrieveProperties(p, o);
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new ConnectionException(message, ex);
            }

            // 要求が返ってきていない。
            if (ocs == null)
                return null;

            // 返却値が要素指定した内容では無かった場合
            // ＜データセンター直下以外をチェックしている場合で起こり得る＞
            if (ocs.Length != 1 || ocs[0].obj == null)
            {
                // Reached when the walk found no datacenter, more than one, or a result without a
                // reference, for example when the start is not under exactly one datacenter.
                string message = Resource.InternalError;
                #region log
                ManagedClass.Trace.Log(message);
                #endregion

                throw new OperationException(message);
            }

            return new Datacenter(conn, ocs[0].obj);
        }

        internal Folder GetVmRootFolder()
        {
            // Reads vmFolder from the server on every call instead of using the cached value.
            return new Folder(this.Conn, RefreshVmFolder());
        }

        internal static Folder GetDcRootFolder(Connection conn)
        {
            // Wraps the inventory root folder of the whole connection, not a folder belonging to
            // any one datacenter.
            return new Folder(conn, conn.ServiceContent.rootFolder);
        }

        internal ClusterComputeResource[] GetClusterClusters()
        {
            #region log
            ManagedClass.Verbose.Log("called");
            #endregion

            string[] propNames = new string[] { ManagedEntity.PROP_Name };
            ObjectContent[] ocs = this.RetrieveClusterComputeResource(propNames);
            ClusterComputeResource[] components = ClusterComputeResource.CreateArray(this.Conn, ocs);

            // A null or empty result becomes a new empty array, so callers can iterate without a
            // null check.
            if (components == null || components.Length == 0) return new ClusterComputeResource[] { };

            return components;
        }

        #endregion

        #region Entry point to Scan

        public HostSystem[] HostSystems
        {
            // The scan results are kept in the same property store as server properties, under
            // keys starting with "*". Only ScanNext writes them.
            get { return (HostSystem[])GetProperty("*HostSystems"); }
            private set { SetProperty("*HostSystems", value); }
        }

        public Datastore[] DatastoreObjects
        {
            get { return (Datastore[])GetProperty("*DatastoreObjects"); }
            private set { SetProperty("*DatastoreObjects", value); }
        }

        public DistributedVirtualSwitchBase[] DvSwitchObjects
        {
            get { return (DistributedVirtualSwitchBase[])GetProperty("*DvSwitchObjects"); }
            private set { SetProperty("*DvSwitchObjects", value); }
        }

        /// <summary>
        /// Scan前処理
        /// </summary>
        /// <param name="pack">ManagedObjectPack</param>
        protected override void PreScan(ManagedObjectPack pack)
        {
            // 無効の場合は実施しない
            if (false == RegistryUtility.EnableCollectFile)
                return;

            // Nothing is scanned when the datacenter has no datastore references loaded.
            Datastore[] stores = Datastores != null ? Datastore.CreateArray(Conn, Datastores) : null;
            if(stores != null)
            {
                // A separate pack batch-refreshes info and browser for all datastores in one
                // request; each store is then scanned into the caller's pack.
                ManagedObjectPack bpack = new ManagedObjectPack(Conn);
                Array.ForEach(stores, bpack.Add);
                bpack.Refresh(Datastore.CLASS, new string[] { Datastore.PROP_DatastoreInfo, Datastore.PROP_Browser });

                foreach (Datastore store in stores)
                {
                    store.Scan(pack);
                }
            }
        }

        /// <summary>
        /// Scan
        /// Scan系は親から親がDatacenterの場合は引数付のScanを実行する
        /// </summary>
        /// <param name="pack">ManagedObjectPack</param>
        /// <param name="isOnlyNetowrk">ネットワークのみか</param>
        public void Scan(ManagedObjectPack pack, bool isOnlyNetowrk)
        {
            // 頭に持つFlagを引数のものに差し替える
            isOnlyNetwork = isOnlyNetowrk;

            // Scan処理
            Scan(pack);
        }

        /// <summary>
        /// Scan処理
        /// </summary>
        /// <param name="pack">ManagedObjectPack</param>
        protected override void ScanNext(ManagedObjectPack pack)
        {
            // By the time this runs, isOnlyNetwork holds whatever the last two-argument Scan call
            // set, or false if that was never called.
            Logger.Information.Trace5("called : " + Self.Value);

            #region Datastores
            // Datastore instances are looked up or created through the shared pack from this
            // datacenter's datastore references.
            DatastoreObjects = Datastore.GetInstances(pack, Conn, Datastores);
            #endregion

            #region Networks
            // NetworkFolder is null when it was not loaded, for example when FilterPropertyTable
            // dropped it for a manager that passes the version-4.0 check; switches are then
            // skipped.
            if (NetworkFolder != null)
            {
                ObjectContent[] networkOcs = RetrieveDistributedVirtualSwitch(
                    new string[] { ManagedEntity.PROP_Name });
                DvSwitchObjects = DistributedVirtualSwitchBase.GetInstances(
                    pack, Conn, (from o in (networkOcs ?? new ObjectContent[0]) select o.obj).ToArray<ManagedObjectReference>());

                // All switch properties are refreshed in one batch before each switch is scanned.
                ManagedObjectPack npack = new ManagedObjectPack(Conn);
                Array.ForEach(DvSwitchObjects, npack.Add);
                npack.RefreshAll();

                foreach (DistributedVirtualSwitchBase vswitch in DvSwitchObjects)
                {
                    vswitch.Scan(pack);
                }
            }
            else
            {
                // An empty array rather than null keeps the loop in PostRefresh valid when no
                // network folder was loaded.
                DvSwitchObjects = new DistributedVirtualSwitchBase[] { };
            }
            #endregion

            //
            // Retrieve ComputeResource -> HostSystem -> Vm
            //

            List<HostSystem> hosts = new List<HostSystem>();

            // Hosts are collected only from standalone compute resources. Those with no hosts are
            // skipped, and cluster hosts are left to the cluster scan.
            ComputeResource[] crs = ComputeResource.FindAll(this);
            foreach (ComputeResource cr in crs)
            {
                //skip cluster node. it will be get from cluster.
                if (cr.Self.type == ClusterComputeResource.CLASS) continue;

                if (cr.Host == null || cr.Host.Length == 0) continue;

                Array.ForEach(cr.Host, (ManagedObjectReference mor) => { hosts.Add(new HostSystem(cr.Conn, mor)); });
            }

            //
            // store pool to parent recursitively
            //
            ManagedObjectPack bpack = new ManagedObjectPack(Conn);
            hosts.ForEach(bpack.Add);
            // One batch request loads VMs, datastores, parent and networks for all collected hosts
            // before each host is scanned.
            bpack.Refresh(HostSystem.CLASS, new string[] { HostSystem.PROP_VM, HostSystem.PROP_Datastores, ManagedEntity.PROP_Parent, HostSystem.PROP_Networks });

            foreach (HostSystem h in hosts)
            {
                // The network-only flag set through the two-argument Scan is passed on to each
                // host.
                h.Scan(pack, isOnlyNetwork);
            }

            //
            // Retrieve result.
            //
            this.HostSystems = hosts.ToArray();

            Logger.Information.Trace5("end");
        }
        /// <summary>
        /// 参照系を不明のものに変更しているので
        /// 既に作成されたDistributedVirtualSwitchの物にあわせる必要がある
        /// Scan命令から呼び出される
        /// </summary>
        /// <param name="pack">ManagedObjectPack</param>
        protected override void PostRefresh(ManagedObjectPack pack)
        {
            // Re-links each switch's port objects to the switch instances ScanNext already built
            // into DvSwitchObjects.
            foreach(var temp in DvSwitchObjects)
                temp.UpdateDvPortObjects();
        }

        #endregion

        #region Constant

        /// <summary>タイプ名</summary>
        public static string CLASS
        {
            get { return "Datacenter"; }
        }

        #endregion

        #region Constructor

        public Datacenter(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        { }

        /// <summary>
        /// Builds from an ObjectContent and applies the properties it already carries, so they need
        /// not be fetched again.
        /// </summary>
        public Datacenter(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            this.UpdateProperties(oc.propSet);
        }

        #endregion

        #region Property table

        /// <summary>
        /// Adds the four datacenter properties to the base table; FilterPropertyTable may later
        /// remove networkFolder from it.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            var table = base.CreatePropertyTable();
            table.Add(PROP_HostFolder, typeof(ManagedObjectReference));
            table.Add(PROP_VmFolder, typeof(ManagedObjectReference));
            table.Add(PROP_Datastores, typeof(ManagedObjectReference[]));
            table.Add(PROP_NetworkFolder, typeof(ManagedObjectReference));
            return table;
        }

        #endregion

        #region static utility method

        public static Datacenter[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            // Each reference is turned into a Datacenter through the connection's factory method.
            return Array.ConvertAll(mors, conn.CreateDatacenter);
        }
        public static Datacenter[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll(ocs, conn.CreateDatacenter);
        }

        #endregion

        #region datacenter.hostFolder

        public static string PROP_HostFolder
        {
            get { return "hostFolder"; }
        }
        /// <summary>
        /// Returns the stored value without contacting the server; RefreshHostFolder fetches a
        /// fresh value instead.
        /// </summary>
        public ManagedObjectReference HostFolder
        {
            get { return (ManagedObjectReference)GetProperty(Datacenter.PROP_HostFolder); }
        }
        public ManagedObjectReference RefreshHostFolder()
        {
            return (ManagedObjectReference)Refresh(Datacenter.PROP_HostFolder);
        }
        public void TouchHostFolder()
        {
            Touch(Datacenter.PROP_HostFolder);
        }

        #endregion

        #region datacenter.vmFolder

        public static string PROP_VmFolder
        {
            get { return "vmFolder"; }
        }
        public ManagedObjectReference VmFolder
        {
            get { return (ManagedObjectReference)GetProperty(Datacenter.PROP_VmFolder); }
        }
        public ManagedObjectReference RefreshVmFolder()
        {
            return (ManagedObjectReference)Refresh(Datacenter.PROP_VmFolder);
        }
        public void TouchVmFolder()
        {
            Touch(Datacenter.PROP_VmFolder);
        }

        #endregion

        #region datacenter.datastore

        public static string PROP_Datastores
        {
            get { return "datastore"; }
        }
        /// <summary>
        /// Null until the datastore property has been loaded; PreScan treats that case as "no
        /// datastores".
        /// </summary>
        public ManagedObjectReference[] Datastores
        {
            get { return (ManagedObjectReference[])GetProperty(Datacenter.PROP_Datastores); }
        }
        public ManagedObjectReference[] RefreshDatastores()
        {
            return (ManagedObjectReference[])Refresh(Datacenter.PROP_Datastores);
        }
        public void TouchDatastores()
        {
            Touch(Datacenter.PROP_Datastores);
        }

        #endregion

        #region datacenter.networkFolder

        public static string PROP_NetworkFolder
        {
            get { return "networkFolder"; }
        }
        /// <summary>
        /// A null value here makes ScanNext skip distributed switches entirely.
        /// </summary>
        public ManagedObjectReference NetworkFolder
        {
            get { return (ManagedObjectReference)GetProperty(Datacenter.PROP_NetworkFolder); }
        }
        public ManagedObjectReference RefreshNetworkFolder()
        {
            return (ManagedObjectReference)Refresh(Datacenter.PROP_NetworkFolder);
        }
        public void TouchNetworkFolder()
        {
            Touch(Datacenter.PROP_NetworkFolder);
        }

        #endregion
    }
}
