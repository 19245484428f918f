/*
 * Wraps the vSphere FileManager managed object so callers can copy, move and delete datastore
 * files and create datastore directories through the connection's VimService proxy. Copy, move and
 * delete each start a server-side task and return at once with a Task wrapper around the returned
 * reference, so callers must wait on that Task for completion. Directory creation is a plain call
 * that has finished when it returns. Every call sends Self as the target and the datacenters' own
 * references. Each failure other than a thread abort is logged, then rethrown as
 * OperationException or handed to VmwareSdkException.ThrowException.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    using System.Threading;
    using System.Net;
    using System.Web.Services.Protocols;

    /// <summary>
    /// Class FileManager - Wrapper class for the managed object type FileManager
    ///
    /// The FileManager is a provider interface for file access. It
    /// defines a consistent interface to copy, move, rename, and delete file system files regardless
    /// of the underlying storage type. This managed object type can be accessed from the MOB through
    /// the ha-disk-manager.
    ///
    /// </summary>
    public class FileManager : ManagedObject
    {
        /// <summary>
        /// Source and destination may be in different datacenters, and each Datacenter's Self
        /// reference is sent. A null datacenter therefore throws NullReferenceException inside the
        /// try and comes back wrapped as OperationException.
        /// </summary>
        internal Task CopyDatastoreFile(String sourceName, Datacenter sourceDatacenter, String destinationName,
                                        Datacenter destinationDatacenter, Boolean force)
        {
            ManagedObjectReference taskRef = null;
            try
            {
                // The true after force is the paired "specified" flag that generated SOAP proxies
                // use for optional value-type arguments; without it the force value would not be
                // sent at all.
                taskRef = Conn.VimService.CopyDatastoreFile_Task(Self, sourceName, sourceDatacenter.Self, destinationName,
                                                                 destinationDatacenter.Self, force, true);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                // Thread aborts are rethrown untouched so the general handler below does not log
                // them and wrap them as OperationException.
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware CopyDatastoreFile_Task API failed. Reason : " + e.Message);
                // Resource.VimApiExecutionError is a format string whose first placeholder
                // receives the proxy's message; the original exception is kept as the inner
                // exception.
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            // This point is reached only after the proxy call returned without throwing, and the
            // wrapper is built around the server task reference rather than a finished result.
            ManagedClass.Trace.AssertNotNull(taskRef, "taskRef");
            return new Task(Conn, taskRef);
        }

        internal Task DeleteDatastoreFile(String name, Datacenter datacenter)
        {
            ManagedObjectReference taskRef = null;
            try
            {
                // Deletion also runs as a server task, but unlike copy and move it has no force
                // flag.
                taskRef = Conn.VimService.DeleteDatastoreFile_Task(Self, name, datacenter.Self);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware DeleteDatastoreFile_Task API failed. Reason : " + e.Message);
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(taskRef, "taskRef");
            return new Task(Conn, taskRef);
        }

        internal void MakeDirectory(String name, Datacenter datacenter, Boolean createParentDirectory)
        {
            try
            {
                // The call is synchronous. createParentDirectory is sent with its specified flag
                // set to true, so a false value is sent explicitly rather than left out.
                Conn.VimService.MakeDirectory(Self, name, datacenter.Self, createParentDirectory, true);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (WebException e)
            {
                // Transport failures and SOAP faults are caught ahead of the general handler,
                // because C# requires the more specific types first. They go to
                // VmwareSdkException.ThrowException instead of being wrapped as
                // OperationException.
                ManagedClass.Trace.Log("VMware MakeDirectory API failed. Reason : " + e.Message);
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(message, e);
            }
            catch (SoapException e)
            {
                ManagedClass.Trace.Log("VMware MakeDirectory API failed. Reason : " + e.Message);
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                VmwareSdkException.ThrowException(message, e);
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware MakeDirectory API failed. Reason : " + e.Message);
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
        }

        internal Task MoveDatastoreFile(String sourceName, Datacenter sourceDatacenter, String destinationName,
                                        Datacenter destinationDatacenter, Boolean force)
        {
            ManagedObjectReference taskRef = null;
            try
            {
                taskRef = Conn.VimService.MoveDatastoreFile_Task(Self, sourceName, sourceDatacenter.Self,
                                                                 destinationName, destinationDatacenter.Self, force, true);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("VMware MoveDatastoreFile_Task API failed. Reason : " + e.Message);
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            ManagedClass.Trace.AssertNotNull(taskRef, "taskRef");
            return new Task(Conn, taskRef);
        }

        public static string CLASS
        {
            get { return "FileManager"; }
        }

        public FileManager(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        /// <summary>
        /// Builds the wrapper from a property-collector result: oc.obj supplies the reference and
        /// oc.propSet the property values fetched along with it.
        /// </summary>
        public FileManager(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        /// <summary>
        /// FileManager registers no properties of its own, so the base table is returned unchanged.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> table = base.CreatePropertyTable();
            return table;
        }

        /// <summary>
        /// Array.ConvertAll maps each reference through conn.CreateFileManager, and the Converter
        /// delegate type picks which overload is used. An empty array gives an empty result, and a
        /// null array throws ArgumentNullException.
        /// </summary>
        public static FileManager[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll<ManagedObjectReference, FileManager>(mors, conn.CreateFileManager);
        }

        public static FileManager[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll<ObjectContent, FileManager>(ocs, conn.CreateFileManager);
        }
    }}
