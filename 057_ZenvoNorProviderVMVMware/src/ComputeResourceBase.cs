/*
 * Base for standalone and cluster compute resources, built on the property-cached ManagedEntity.
 * It finds a datastore by name and wraps the environment browser. It also gathers the whole
 * resource pool tree below the resource with a single property-collector query, whose traversal
 * recurses into child pools. GetInstance checks a reference's type, creates the matching subclass
 * and caches it in a ManagedObjectPack, so each reference has one shared instance per pack. The
 * property accessors read host, datastore, root pool, environment browser and configurationEx
 * values by name, as registered in CreatePropertyTable.
 */
using System;
using System.Web.Services;
using VimApi;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware
{

    public class ComputeResourceBase : ManagedEntity
    {
        /// <summary>
        /// このインスタンスがサーバリソースプールかどうかを返す
        /// </summary>
        internal bool IsClusterComputeResource
        {
            // True only when the reference type string equals ClusterComputeResource.CLASS, the
            // cluster type name.
            get
            {
                return (Self.type == ClusterComputeResource.CLASS);
            }
        }

        /// <summary>
        /// Datastoreを名前から探す(サーバリソースプール配下)
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Datastore FindDatastoreByName(string key)
        {
            // Uses the datastore list already held by this object; a null list yields null.
            ManagedObjectReference[] mors = Datastores;
            if (mors == null) return null;
            foreach (var mor in mors)
            {
                // A fresh Datastore is built for every reference and its info is read from the
                // server each time. If one datastore throws, it is skipped and the loop goes on.
                // The first exact, case-sensitive name match is returned, and null if none
                // matches.
                Datastore ds = new Datastore(Conn, mor);
                try
                {
                    string name = ds.RefreshDatastoreInfo().name;
                    if (ds.RefreshDatastoreInfo().name == key)
                    {
                        return ds;
                    }
                }
                catch (Exception)
                {
                    // nop
                }
            }
            return null;
        }

        /// <summary>
        /// 環境ブラウザのインスタンスを取得
        /// </summary>
        /// <returns></returns>
        internal EnvironmentBrowser GetEnvironmentBrowser()
        {
            // Refreshes the environment browser reference from the server instead of using a held
            // value, then wraps it in an EnvironmentBrowser.
            var mor = RefreshEnvironmentBrowser();
            return new EnvironmentBrowser(Conn, mor);
        }

        /// <summary>
        /// リソースプールに登録されているリソースプールのリストを取得(再帰処理するので、孫のリソースプールも取得可)
        /// </summary>
        /// <returns></returns>
        internal ResourcePool[] GetChildResourcePools(string[] properties)
        {
            //リソースプール配下を走査するための定義
            SelectionSpec parts = new SelectionSpec();
            // The selection spec has the same name as the traversal spec below. That name match
            // makes the traversal recursive: every pool reached follows its resourcePool property
            // again, so grandchild pools are also returned.
            parts.name = "skipResourcePool";

            TraversalSpec part = new TraversalSpec();
            part.name = "skipResourcePool";
            part.path = ResourcePool.PROP_ResourcePools;
            part.selectSet = new SelectionSpec[] { parts };
            // The Specified flags are needed because .NET XML serialization leaves out optional
            // value-type fields unless their Specified flag is true; without them skip=false would
            // not be sent.
            part.skip = false;
            part.skipSpecified = true;
            part.type = ResourcePool.CLASS;

            // The first traversal step runs from this compute resource over its resourcePool
            // property to the root pool, and then hands off to the recursive pool traversal.
            TraversalSpec traversalSpec = new TraversalSpec();
            traversalSpec.name = "skipComputeResource";
            traversalSpec.path = PROP_RootPool;
            traversalSpec.selectSet = new SelectionSpec[] { part };
            traversalSpec.skip = false;
            traversalSpec.skipSpecified = true;
            // The traversal type must equal the real type of Self, or the server would not apply
            // this step to it, and no pools would be returned.
            if (IsClusterComputeResource)
            {
                traversalSpec.type = ClusterComputeResource.CLASS;
            }
            else
            {
                traversalSpec.type = ComputeResource.CLASS;
            }

            ObjectSpec objSpec = new ObjectSpec();
            objSpec.obj = Self;
            objSpec.selectSet = new SelectionSpec[] { traversalSpec };
            objSpec.skip = false;
            objSpec.skipSpecified = true;

            //バリュー情報を取得するバリュー削除
            PropertySpec propSpec = new PropertySpec();
            // Only the properties named by the caller are returned, and only for ResourcePool
            // objects. The compute resource itself is therefore left out of the results, while the
            // root pool and every nested pool are included.
            propSpec.all = false;
            propSpec.pathSet = properties;
            propSpec.type = ResourcePool.CLASS;

            //取得可能なマネージエンティティ情報をを取得
            ObjectContent[] results = Conn.RetrieveProperties(propSpec, objSpec);

            //(リソースプール)配下のManagedObjectReferenceを取り出す
            return ResourcePool.CreateArray(Conn, results);
        }

        #region properties

        /// <summary>
        /// このサーバリソースの情報を取得
        /// </summary>
        /// <param name="pack"></param>
        /// <param name="conn"></param>
        /// <param name="mor"></param>
        /// <returns></returns>
        internal static ComputeResourceBase GetInstance(ManagedObjectPack pack, Connection conn, ManagedObjectReference mor)
        {
            // A null reference, or one that is neither a standalone nor a cluster compute
            // resource, gives null and not an exception.
            if (null == mor)
            {
                return null;
            }

            if ((mor.type != ComputeResource.CLASS) && (mor.type != ClusterComputeResource.CLASS))
            {
                return null;
            }

            // A reference already in the pack returns the cached instance, so repeated scans share
            // one object per reference.
            if (pack.Contains(mor))
            {
                return (ComputeResourceBase)pack.Get(mor);
            }

            ComputeResourceBase cr = null;

            // After the type check above, any type other than ComputeResource.CLASS must be the
            // cluster type, so a ClusterComputeResource is created.
            if (mor.type != ComputeResource.CLASS)
            {
                cr = new ClusterComputeResource(conn, mor);
            }
            else
            {
                cr = new ComputeResource(conn, mor);
            }

            // The new instance goes into the pack before it is returned, so later lookups of the
            // same reference reuse it.
            pack.Add(cr);
            return cr;
        }

        public static string CLASS
        {
            get { return "ComputeResourceBase"; }
        }


        public ComputeResourceBase(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        /// <summary>
        /// プロパティテーブルを作成する.
        /// </summary>
        /// <returns>プロパティテーブル。プロパティ名とそのタイプを含む。</returns>
        protected override System.Collections.Generic.Dictionary<string, Type> CreatePropertyTable()
        {
            // Registers the five compute resource properties on top of the base table, each with
            // the type its getter casts to.
            System.Collections.Generic.Dictionary<string, Type> tbl = base.CreatePropertyTable();
            tbl.Add(PROP_Host, typeof(ManagedObjectReference[]));
            tbl.Add(PROP_Datastores, typeof(ManagedObjectReference[]));
            tbl.Add(PROP_RootPool, typeof(ManagedObjectReference));
            tbl.Add(PROP_EnvironmentBrowser, typeof(ManagedObjectReference));
            tbl.Add(PROP_ConfigurationEx, typeof(ComputeResourceConfigInfo));
            return tbl;
        }

        public static string PROP_Host
        {
            get { return "host"; }
        }

        /// <summary>
        /// Host system references as last held for the host property; the value may be null if it
        /// was never loaded.
        /// </summary>
        public ManagedObjectReference[] Host
        {
            get
            {
                object obj = GetProperty(PROP_Host);
                return (ManagedObjectReference[])obj;
            }
        }

        public ManagedObjectReference[] RefreshHost()
        {
            object obj = Refresh(PROP_Host);
                return (ManagedObjectReference[])obj;
        }

        public void TouchHost()
        {
            Touch(PROP_Host);
        }

        public static string PROP_Datastores
        {
            get { return "datastore"; }
        }

        /// <summary>
        /// Held datastore references; FindDatastoreByName works from this value, not from a fresh
        /// read.
        /// </summary>
        public ManagedObjectReference[] Datastores
        {
            get
            {
                object obj = GetProperty(PROP_Datastores);
                return (ManagedObjectReference[])obj;
            }
        }

        public ManagedObjectReference[] RefreshDatastores()
        {
            object obj = Refresh(PROP_Datastores);
                return (ManagedObjectReference[])obj;
        }

        public void TouchDatastores()
        {
            Touch(PROP_Datastores);
        }

        public static string PROP_RootPool
        {
            get { return "resourcePool"; }
        }

        /// <summary>
        /// The server property name is resourcePool, and it holds this resource's single top-level
        /// pool, where GetChildResourcePools starts its traversal.
        /// </summary>
        public ManagedObjectReference RootPool
        {
            get
            {
                object obj = GetProperty(PROP_RootPool);
                return (ManagedObjectReference)obj;
            }
        }

        public ManagedObjectReference RefreshRootPool()
        {
            object obj = Refresh(PROP_RootPool);
                return (ManagedObjectReference)obj;
        }

        public void TouchRootPool()
        {
            Touch(PROP_RootPool);
        }

        public static string PROP_EnvironmentBrowser
        {
            get { return "environmentBrowser"; }
        }

        /// <summary>
        /// Holds only the reference; GetEnvironmentBrowser builds the wrapper object from a freshly
        /// read copy.
        /// </summary>
        public ManagedObjectReference EnvironmentBrowser
        {
            get
            {
                object obj = GetProperty(PROP_EnvironmentBrowser);
                return (ManagedObjectReference)obj;
            }
        }

        public ManagedObjectReference RefreshEnvironmentBrowser()
        {
            object obj = Refresh(PROP_EnvironmentBrowser);
                return (ManagedObjectReference)obj;
        }

        public void TouchEnvironmentBrowser()
        {
            Touch(PROP_EnvironmentBrowser);
        }

        public static string PROP_ConfigurationEx
        {
            get { return "configurationEx"; }
        }

        /// <summary>
        /// Configuration read through the configurationEx property, held as
        /// ComputeResourceConfigInfo.
        /// </summary>
        public ComputeResourceConfigInfo ConfigurationEx
        {
            get
            {
                object obj = GetProperty(PROP_ConfigurationEx);
                return (ComputeResourceConfigInfo)obj;
            }
        }

        public ComputeResourceConfigInfo RefreshConfigurationEx()
        {
            object obj = Refresh(PROP_ConfigurationEx);
                return (ComputeResourceConfigInfo)obj;
        }

        public void TouchConfigurationEx()
        {
            Touch(PROP_ConfigurationEx);
        }

        #endregion // properties
    }

}
