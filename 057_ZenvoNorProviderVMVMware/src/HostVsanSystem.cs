/*
 * Wraps a host's vSAN system managed object, exposing its config property and starting
 * disk-mapping removal and unmount tasks through Conn.VimService. The property table maps the name
 * "config" to VsanHostConfigInfo, and Config, RefreshConfig and TouchConfig all pass that same
 * name to the base class. Each task method sends this object's reference and wraps any failure
 * other than a thread abort in OperationException. It then returns a Task wrapper around the
 * returned task reference after calling its Activate.
 */
using System;
using System.Collections.Generic;
using VimApi;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// HostVsanSystem:HostVsanSystem用ラッパークラス
    /// </summary>
    public class HostVsanSystem : ManagedObject
    {
        #region ManagedObjectReference

        public static String CLASS
        {
             get
             {
                  // Yields the type name "HostVsanSystem", not a vSphere property.
                  return typeof(HostVsanSystem).Name;
             }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="conn">vSphereへのコネクション</param>
        /// <param name="mor">ManagedObjectReference</param>
        public HostVsanSystem(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public HostVsanSystem(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            // Property values that arrive together with the object reference are applied through
            // UpdateProperties.
            UpdateProperties(oc.propSet);
        }

        #endregion // ManagedObjectReference        

        #region Property Table
        // アクセス可能なプロパティ名とプロパティ名から
        // そのプロパティの実現クラスを得るプロパティテーブルを構築するための
        // 関数。

        protected override Dictionary<String, Type> CreatePropertyTable()
        {
            Dictionary<String, System.Type> propTable = base.CreatePropertyTable();
            // Registers "config" with its value type; Add throws ArgumentException if the base
            // table already holds that key.
            propTable.Add(PROP_Config, typeof(VsanHostConfigInfo));
            
            return propTable;
        }
        #endregion

        #region CreateSubclassArray

        // HostVsanSystemの配列を生成する。

        public static HostVsanSystem[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll(mors, conn.CreateHostVsanSystem);
        }

        public static HostVsanSystem[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll(ocs, conn.CreateHostVsanSystem);
        }

        #endregion
        #region vSphere Properties

                /// <summary>
        ///  
        ///         Accessor to the 
        ///         <code>config</code> field of the managed object.
        /// 
        ///        
        /// </summary>
        public static String PROP_Config
        {
             get
             {
                 // This string must match the name used by Config, RefreshConfig and TouchConfig
                 // and the table key, since all of them look the value up by it.
                 return "config";
             }
        }
        /// <summary>
        ///  
        ///         Access the underlying field within a vSphere object.
        /// 
        ///         This property corresponds to the field: <code>config</code>.
        /// 
        ///        
        /// </summary>
        public VsanHostConfigInfo Config
        {
             get
             {
                 Object o = this.GetProperty("config");
                 // The explicit cast passes null through and throws InvalidCastException if the
                 // stored value is of another type.
                 return (VsanHostConfigInfo) o;
            }
        }
        /// <summary>
        ///  
        ///         Refresh the underlying field within a vSphere object.
        /// 
        ///         This property corresponds to the field: <code>config</code>.
        /// 
        ///        
        /// </summary>
        public VsanHostConfigInfo RefreshConfig()
        {
            // Reads through the base Refresh instead of GetProperty; the result is cast the same
            // way as in Config.
            Object o = this.Refresh("config");
            return (VsanHostConfigInfo)o;
        }
        /// <summary>
        ///  
        ///         Touch the underlying field within a vSphere object.
        /// 
        ///         This property corresponds to the field: <code>config</code>.
        /// 
        ///        
        /// </summary>
        public void TouchConfig()
        {
            Touch("config");
        }
        #endregion

        #region vSphere Methods
        internal Task RemoveDiskMapping(VsanHostDiskMapping[] mapping, HostMaintenanceSpec maintenanceSpec, int timeout)
        {
            ManagedClass.Info.Log("called");
            ManagedObjectReference mor = null;
            try
            {
                mor = Conn.VimService.RemoveDiskMapping_Task(
                    this.Self,
                    mapping,
                    maintenanceSpec,
                    timeout,
                    true);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Unlike the guest process calls, SOAP faults get no separate handling and nothing
                // is traced; every failure becomes OperationException.
                var errorMsg = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(errorMsg, e);
            }
            // Checks for a null reference before the Task wrapper is built on it.
            ManagedClass.Trace.AssertNotNull(mor, "mor");
            var entity = new Task(Conn, mor);
            // Activate is called before the wrapper is handed out, so callers receive it already
            // activated.
            entity.Activate();
            return entity;
        }
        internal Task UnmountDiskMapping(VsanHostDiskMapping[] mapping)
        {
            ManagedClass.Info.Log("called");
            ManagedObjectReference mor = null;
            try
            {
                // Same pattern as RemoveDiskMapping, but only the mapping is sent, with no
                // maintenance spec or timeout.
                mor = Conn.VimService.UnmountDiskMapping_Task(
                    this.Self,
                    mapping);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                var errorMsg = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(errorMsg, e);
            }
            ManagedClass.Trace.AssertNotNull(mor, "mor");
            var entity = new Task(Conn, mor);
            entity.Activate();
            return entity;
        }
        #endregion
    }
}
