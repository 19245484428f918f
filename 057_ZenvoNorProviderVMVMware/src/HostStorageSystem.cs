/*
 * Wraps a host storage system reached through Conn.VimService and gives access to its storage
 * maintenance calls: refresh, rescanning all HBAs, rescanning VMFS, detaching a SCSI LUN, deleting
 * LUN state, and mounting or unmounting a VMFS volume. It also gives typed read access to its two
 * storage properties. Every operation passes Self as the target and handles errors the same way. A
 * thread abort propagates untouched. A WebException is handed to
 * VmwareSdkException.ThrowException. Any other exception is rethrown as an OperationException
 * whose message is Resource.VimApiExecutionError formatted with the original message.
 * CreatePropertyTable registers the property names and types that GetProperty, Refresh and Touch
 * work with.
 */
using System;
using System.Net;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// ---------------------------------------------------------------------------
    /// <summary>
    /// Non Instantiable:
    ///  HostStorageSystem
    /// </summary>
    /// ---------------------------------------------------------------------------
    public class HostStorageSystem : ManagedObject
    {
        /// <summary>
        /// Sends RefreshStorageSystem for Self and returns nothing, so callers that want the
        /// current data read it afterwards, for example through RefreshFileSystemVolumeInfo or
        /// RefreshStorageDeviceInfo.
        /// </summary>
        internal void RefreshStorageSystem()
        {
            Logger.Out.Trace1("called");

            try
            {
                Conn.VimService.RefreshStorageSystem(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Caught first and rethrown as is, so a thread abort is never wrapped by the
                // general handler below.
                throw;
            }
            catch (WebException e)
            {
                // This handler must stay above the Exception handler, because C# rejects a catch
                // for a derived type placed after a catch for its base. It logs the failure and
                // passes both the formatted message and the original exception on.
                ManagedClass.Trace.Log("RefreshStorageSystem failed : " + e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(message, e);
            }
            catch (Exception ex)
            {
                // Any other failure is logged and rethrown with the original as InnerException, so
                // the cause stays reachable from the OperationException.
                ManagedClass.Trace.Log("RefreshStorageSystem failed : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// Same call shape and error handling as RefreshStorageSystem, but issues RescanAllHba
        /// against Self.
        /// </summary>
        internal void RescanAllHba()
        {
            Logger.Out.Trace1("called");

            try
            {
                Conn.VimService.RescanAllHba(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (WebException e)
            {
                ManagedClass.Trace.Log("RescanAllHba failed : " + e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(message, e);
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("RescanAllHba failed : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// Issues RescanVmfs for Self and handles errors exactly as RefreshStorageSystem does.
        /// </summary>
        internal void RescanVmfs()
        {
            Logger.Out.Trace1("called");

            try
            {
                Conn.VimService.RescanVmfs(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (WebException e)
            {
                ManagedClass.Trace.Log("RescanVmfs failed : " + e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(message, e);
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("RescanVmfs failed : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// Passes lunid to DetachScsiLun unchanged and makes no null or empty check, so whatever
        /// the server does with such a value comes back through one of the handlers below.
        /// </summary>
        internal void DetachScsiLun(string lunid)
        {
            Logger.Out.Trace1("called");

            try
            {
                Conn.VimService.DetachScsiLun(Self, lunid);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (WebException e)
            {
                ManagedClass.Trace.Log("DetachScsiLun failed : " + e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(message, e);
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("DetachScsiLun failed : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// Sends canonicalName to DeleteScsiLunState as given; like DetachScsiLun, it validates
        /// nothing locally.
        /// </summary>
        internal void DeleteScsiLunState(string canonicalName)
        {
            Logger.Out.Trace1("called");

            try
            {
                Conn.VimService.DeleteScsiLunState(Self, canonicalName);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (WebException e)
            {
                ManagedClass.Trace.Log("DeleteScsiLunState failed : " + e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(message, e);
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("DeleteScsiLunState failed : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// Mounts the VMFS volume behind a Datastore. The volume is identified by the uuid in the
        /// datastore's VMFS info, not by the Datastore reference itself.
        /// </summary>
        internal void MountDatastore(Datastore datastore)
        {
            Logger.Out.Trace1("called");

            // The as-cast yields null when DatastoreInfo is null or is not a VmfsDatastoreInfo, so
            // a non-VMFS datastore is rejected with ArgumentException before any server call. A
            // null datastore argument throws NullReferenceException here, outside the try.
            VmfsDatastoreInfo info = datastore.DatastoreInfo as VmfsDatastoreInfo;
            if (info == null)
            {
                throw new ArgumentException("datastore");
            }

            try
            {
                // If info.vmfs is null, the NullReferenceException raised here is inside the try,
                // so the general handler turns it into an OperationException.
                Conn.VimService.MountVmfsVolume(Self, info.vmfs.uuid);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (WebException e)
            {
                ManagedClass.Trace.Log("MountDatastore failed : " + e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(message, e);
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("MountDatastore failed : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// Mirror of MountDatastore: it applies the same VMFS check and uuid lookup but calls
        /// UnmountVmfsVolume.
        /// </summary>
        internal void UnmountDatastore(Datastore datastore)
        {
            Logger.Out.Trace1("called");

            VmfsDatastoreInfo info = datastore.DatastoreInfo as VmfsDatastoreInfo;
            if (info == null)
            {
                throw new ArgumentException("datastore");
            }

            try
            {
                Conn.VimService.UnmountVmfsVolume(Self, info.vmfs.uuid);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (WebException e)
            {
                ManagedClass.Trace.Log("UnmountDatastore failed : " + e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(message, e);
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("UnmountDatastore failed : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// Hides the inherited CLASS with new. Because the member is static, the value returned
        /// depends on the type named at the call site: HostStorageSystem.CLASS gives this name.
        /// </summary>
        public static new string CLASS
        {
            get
            {
                return "HostStorageSystem";
            }
        }

        // -----------------------------------------------------------------------
        public HostStorageSystem(
                Connection conn,
                ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        /// <summary>
        /// Builds the object from a property-collector result. oc.obj becomes the reference and
        /// oc.propSet is applied through UpdateProperties, whereas the reference-only constructor
        /// sets no properties.
        /// </summary>
        public HostStorageSystem(
                Connection conn,
                ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        // オーバーライド
        protected override System.Collections.Generic.Dictionary<string, Type> CreatePropertyTable()
        {
            // Extends the inherited table. Dictionary.Add throws ArgumentException if the base
            // already declares either name, so each name may be registered at only one level of
            // the hierarchy.
            System.Collections.Generic.Dictionary<string, Type> h = base.CreatePropertyTable();
            h.Add("fileSystemVolumeInfo", typeof(HostFileSystemVolumeInfo));
            h.Add("storageDeviceInfo", typeof(HostStorageDeviceInfo));
            return h;
        }

        // static 関数
        public static HostStorageSystem[] CreateArray(
                    Connection conn,
                    ManagedObjectReference[] mors)
        {
            // Array.ConvertAll returns an array of the same length and order, with one
            // conn.CreateHostStorageSystem call per reference. A null mors throws
            // ArgumentNullException.
            return Array.ConvertAll(mors, new Converter<ManagedObjectReference, HostStorageSystem>(conn.CreateHostStorageSystem));
        }

        public static HostStorageSystem[] CreateArray(
                    Connection conn,
                    ObjectContent[] ocs)
        {
            // The delegate type selects the CreateHostStorageSystem overload that takes
            // ObjectContent, so each element is converted from a collector result.
            return Array.ConvertAll(ocs, new Converter<ObjectContent, HostStorageSystem>(conn.CreateHostStorageSystem));
        }

        // fileSystemVolumeInfo
        public static string PROP_FileSystemVolumeInfo { get { return "fileSystemVolumeInfo"; } }
        /// <summary>
        /// Reads through GetProperty and casts the result. A null stays null, while a value of
        /// another type throws InvalidCastException.
        /// </summary>
        public HostFileSystemVolumeInfo FileSystemVolumeInfo
        {
            get
            {
                object obj = GetProperty("fileSystemVolumeInfo");
                return (HostFileSystemVolumeInfo)obj;
            }
        }

        /// <summary>
        /// Goes through Refresh rather than GetProperty for the same name and casts the result the
        /// same way as the getter.
        /// </summary>
        public HostFileSystemVolumeInfo RefreshFileSystemVolumeInfo()
        {
            object obj = Refresh("fileSystemVolumeInfo");
            return (HostFileSystemVolumeInfo)obj;
        }

        public void TouchFileSystemVolumeInfo()
        {
            Touch("fileSystemVolumeInfo");
        }

        // storageDeviceInfo
        public static string PROP_StorageDeviceInfo { get { return "storageDeviceInfo"; } }
        /// <summary>
        /// Same access pattern as FileSystemVolumeInfo, keyed by storageDeviceInfo as registered in
        /// CreatePropertyTable.
        /// </summary>
        public HostStorageDeviceInfo StorageDeviceInfo
        {
            get
            {
                object obj = GetProperty("storageDeviceInfo");
                return (HostStorageDeviceInfo)obj;
            }
        }

        public HostStorageDeviceInfo RefreshStorageDeviceInfo()
        {
            object obj = Refresh("storageDeviceInfo");
            return (HostStorageDeviceInfo)obj;
        }

        public void TouchStorageDeviceInfo()
        {
            Touch("storageDeviceInfo");
        }
    }
}
