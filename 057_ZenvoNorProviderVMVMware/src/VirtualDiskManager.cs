/*
 * Wraps the vSphere VirtualDiskManager so callers can copy, create, delete, move and inflate
 * virtual disks addressed by datastore path and datacenter. Each operation starts a server-side
 * task through the connection's VimService with Self as the target. It returns a Task wrapper
 * around the returned reference at once, so callers must wait on that Task for completion. Only
 * the copy operation adjusts its disk spec first, based on Conn.ValidateManagerVersion40Under.
 * Every failure other than a thread abort is logged and rethrown as OperationException.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    using System.Threading;

    /// <summary>
    /// Class VirtualDiskManager - Wrapper class for the managed object type VirtualDiskManager
    ///
    /// The VirtualDiskManager provides methods for handling virtual disks. It will
    /// file task errors such as FileAlreadyExists, FileNotFound, CannotDeleteFile, and FileLocked.
    /// The virtual disk may have to be powered down for successful operation. The methods
    /// are grouped according to the type of task they are performing (copying, creating, deleting,
    /// and other).
    /// Datastore path strings for this virtual disk are of the form:
    /// - [ds1] folder/sub/foo.vmdk
    /// - [] /vmfs/volumes/uid_1/folder/bar.vmdk
    /// - /vmfs/volumes/uid_2/baz.vmdk
    ///
    /// </summary>
    public class VirtualDiskManager : ManagedObject
    {
        /// <summary>
        /// destSpec is changed in place, so the caller's VirtualDiskSpec object keeps any cleared
        /// diskType after the call. A null destSpec throws NullReferenceException on either branch
        /// below, inside the try, and comes back wrapped as OperationException.
        /// </summary>
        internal Task CopyVirtualDisk(String sourceName, Datacenter sourceDatacenter,
                                      String destinationName, Datacenter destinationDatacenter,
                                      VirtualDiskSpec destSpec, Boolean force)
        {
            ManagedObjectReference taskRef = null;
            try
            {
                // When the version check is true, any diskType other than the string
                // VMwareEnum.ToString gives for VirtualDiskType.thin is cleared to empty. A null
                // diskType is cleared as well, because String.Compare ranks null below any string.
                // For example, the thin string is kept, while any other type becomes "" and the
                // spec is still sent.
                if (Conn.ValidateManagerVersion40Under(Conn.ServiceContent.about)
                    && String.Compare(destSpec.diskType, VMwareEnum.ToString(VirtualDiskType.thin)) != 0)
                {
                    destSpec.diskType = String.Empty;
                }

                // When the version check is false and diskType is null or empty, null is sent in
                // place of the spec. A non-empty diskType keeps the spec as it is.
                if (!Conn.ValidateManagerVersion40Under(Conn.ServiceContent.about) &&
                    String.IsNullOrEmpty(destSpec.diskType))
                {
                    destSpec = null;
                }

                // force is followed by its specified flag, so a false value is sent explicitly
                // rather than left out.
                taskRef = Conn.VimService.CopyVirtualDisk_Task(Self, sourceName, sourceDatacenter.Self,
                                                               destinationName, destinationDatacenter.Self,
                                                               destSpec, force, true);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware CopyVirtualDisk_Task API failed. Reason : " + e.Message);
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            // This point is reached only after the proxy call returned without throwing; taskRef
            // is checked before it is wrapped.
            ManagedClass.Trace.AssertNotNull(taskRef, "taskRef");
            return new Task(Conn, taskRef);
        }

        internal Task CreateVirtualDisk(String name, Datacenter datacenter, VirtualDiskSpec destSpec)
        {
            ManagedObjectReference taskRef = null;
            try
            {
                // The spec is passed through unmodified; unlike the copy operation, no
                // version-dependent adjustment is made here.
                taskRef = Conn.VimService.CreateVirtualDisk_Task(Self, name, datacenter.Self, destSpec);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware CreateVirtualDisk_Task API failed. Reason : " + e.Message);
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(taskRef, "taskRef");
            return new Task(Conn, taskRef);
        }

        internal Task DeleteVirtualDisk(String name, Datacenter datacenter)
        {
            ManagedObjectReference taskRef = null;
            try
            {
                taskRef = Conn.VimService.DeleteVirtualDisk_Task(Self, name, datacenter.Self);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware DeleteVirtualDisk_Task API failed. Reason : " + e.Message);
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(taskRef, "taskRef");
            return new Task(Conn, taskRef);
        }

        internal Task MoveVirtualDisk(String sourceName, Datacenter sourceDatacenter,
                                      String destinationName, Datacenter destinationDatacenter, Boolean force)
        {
            ManagedObjectReference taskRef = null;
            try
            {
                // The arguments after destinationDatacenter.Self are force, its specified flag,
                // and a final null that leaves the last optional argument unset.
                taskRef = Conn.VimService.MoveVirtualDisk_Task(Self, sourceName, sourceDatacenter.Self,
                                                               destinationName, destinationDatacenter.Self, force, true, null);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware MoveVirtualDisk_Task API failed. Reason : " + e.Message);
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(taskRef, "taskRef");
            return new Task(Conn, taskRef);
        }

        internal Task InflateVirtualDisk(String name, Datacenter datacenter)
        {
            ManagedObjectReference taskRef = null;
            try
            {
                // Like the other operations, inflation returns a task reference to wait on; it
                // takes only the disk path and its datacenter.
                taskRef = Conn.VimService.InflateVirtualDisk_Task(Self, name, datacenter.Self);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware InflateVirtualDisk_Task API failed. Reason : " + e.Message);
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(taskRef, "taskRef");
            return new Task(Conn, taskRef);
        }

        public static string CLASS
        {
            get { return "VirtualDiskManager"; }
        }

        public VirtualDiskManager(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public VirtualDiskManager(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> table = base.CreatePropertyTable();
            return table;
        }

        public static VirtualDiskManager[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll<ManagedObjectReference, VirtualDiskManager>(mors, conn.CreateVirtualDiskManager);
        }

        /// <summary>
        /// Converts each ObjectContent through conn.CreateVirtualDiskManager. A null array throws
        /// ArgumentNullException, and an empty array gives an empty result.
        /// </summary>
        public static VirtualDiskManager[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll<ObjectContent, VirtualDiskManager>(ocs, conn.CreateVirtualDiskManager);
        }
    }}
