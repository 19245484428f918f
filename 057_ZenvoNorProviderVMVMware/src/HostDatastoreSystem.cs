/*
 * Creates, queries and removes datastores through the connection's VimService for one host
 * datastore system, and caches that system's "datastore" reference list. Create methods turn the
 * returned reference into a new Datastore on the same connection. Transport errors (WebException)
 * go to VmwareSdkException.ThrowException, and the two query methods retry once when that raises a
 * timeout; everything else, SOAP faults included, is wrapped in an OperationException.
 * CreateHostNasVolumeSpec only builds a request object and contacts no server.
 */
using System;

using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public class HostDatastoreSystem : ManagedObject 
	{
		internal Datastore CreateNasDatastore( HostNasVolumeSpec spec)
		{
			Logger.Out.Trace1("called");

			ManagedObjectReference mor = null;
			try {
				mor = Conn.VimService.CreateNasDatastore(Self, spec);
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch(System.Exception ex) {
				// Every failure, SOAP faults included, ends here and becomes an
				// OperationException; this method has no separate transport or timeout path.
				Trace.Log("CreateNasDatastore failed : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				throw new OperationException(message, ex);
			}

			// Checks that the server returned a reference before it is wrapped.
			Trace.AssertNotNull (mor, "mor");
			Datastore newDatastore = new Datastore( Conn , mor );
			return newDatastore;
		}

		internal Datastore CreateVmfsDatastore( VmfsDatastoreCreateSpec spec)
		{
			Logger.Out.Trace1("called");

			ManagedObjectReference mor = null;
			try {
				mor = Conn.VimService.CreateVmfsDatastore(Self, spec);
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch(System.Net.WebException ex) {
				// A transport error goes to ThrowException, which may raise a more specific
				// exception; SOAP faults fall to the next catch and become an OperationException.
				Trace.Log("CreateVmfsDatastore failed : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				VmwareSdkException.ThrowException( message, ex );
			}
			catch(System.Exception ex) {
				Trace.Log("CreateVmfsDatastore failed : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				throw new OperationException(message, ex);
			}

			Trace.AssertNotNull (mor, "mor");
			Datastore newDatastore = new Datastore( Conn , mor );
			return newDatastore;
		}

		internal HostScsiDisk[] QueryAvailableDisksForVmfs(Datastore datastore)
		{
			Logger.Out.Trace1("called");

			// A null datastore is sent as a null reference instead of failing here.
			ManagedObjectReference datastoreMor = (datastore != null) ? datastore.Self : null;

			try {
				HostScsiDisk[] viewMors = Conn.VimService.QueryAvailableDisksForVmfs( Self , datastoreMor );
				return viewMors;
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch(System.Net.WebException ex) {
				Trace.Log("QueryAvailableDisksForVmfs failed : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);

				// ThrowException is called inside its own try so a timeout it raises can be caught
				// and answered with a retry.
				try {
					VmwareSdkException.ThrowException( message, ex );
				}
				catch(VMwareDotNetTimeoutException) {
					//リトライして成功した場合は戻り値を返却する
					//Retry and return the return value on success
					try
					{
						// One retry only, with the same arguments; its result is returned on
						// success, and its failure is only logged.
						HostScsiDisk[] retryViewMors = Conn.VimService.QueryAvailableDisksForVmfs( Self , datastoreMor );
						return retryViewMors;
					}
					catch(System.Exception retryEx)
					{
						Trace.Log("QueryAvailableDisksForVmfs failed : " + retryEx.Message);
					}
				}
				// Bare throw rethrows the original WebException, not the timeout or the retry
				// error; any other exception from ThrowException has already left the method.
				throw;
			}
			catch(System.Exception ex) {
				Trace.Log("QueryAvailableDisksForVmfs failed : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				throw new OperationException(message, ex);
			}
		}

		internal VmfsDatastoreOption[] QueryVmfsDatastoreCreateOptions(string devicePath)
		{
			Logger.Out.Trace1("called");

			try {
				// The same timeout retry as QueryAvailableDisksForVmfs follows on a WebException.
				return Conn.VimService.QueryVmfsDatastoreCreateOptions(Self, devicePath, 0 , false);
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch(System.Net.WebException ex ) {
				Trace.Log("QueryVmfsDatastoreCreateOptions failed : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);

				try {
					VmwareSdkException.ThrowException( message, ex );
				}
				catch(VMwareDotNetTimeoutException) {
					//リトライして成功した場合は戻り値を返却する
					//Retry and return the return value on success
					try
					{
						return Conn.VimService.QueryVmfsDatastoreCreateOptions(Self, devicePath, 0 , false);
					}
					catch(System.Exception retryEx)
					{
						Trace.Log("QueryVmfsDatastoreCreateOptions failed : " + retryEx.Message);
					}
				}
				throw;
			}
			catch(System.Exception ex) {
				Trace.Log("QueryVmfsDatastoreCreateOptions failed : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				throw new OperationException(message, ex);
			}
		}

		internal VmfsDatastoreOption[] QueryVmfsDatastoreCreateOptions( HostScsiDisk disk )
		{
			// A null disk throws NullReferenceException here, outside the wrapped call.
			return QueryVmfsDatastoreCreateOptions(disk.devicePath);
		}

		internal void RemoveDatastore(Datastore datastore)
		{
			Logger.Out.Trace1("called");

			// As in QueryAvailableDisksForVmfs, a null datastore is passed on as a null reference.
			ManagedObjectReference mor = (datastore != null) ? datastore.Self : null;

			try {
				Conn.VimService.RemoveDatastore(Self, mor);
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch(System.Net.WebException ex) {
				Trace.Log("RemoveDatastore failed : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				VmwareSdkException.ThrowException( message, ex );
			}
			catch(System.Exception ex) {
				Trace.Log("RemoveDatastore failed : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				throw new OperationException(message, ex);
			}
		}

		internal HostNasVolumeSpec CreateHostNasVolumeSpec(CreateNasDatastoreSpec dsSpec)
		{
			// The datastore name becomes localPath and AccessMode is turned into its string form
			// by VMwareEnum.ToString; no server call is made.
			HostNasVolumeSpec spec = new HostNasVolumeSpec();
			spec.accessMode         = VMwareEnum.ToString(dsSpec.AccessMode);
			spec.localPath          = dsSpec.DatastoreName;
			spec.remoteHost         = dsSpec.RemoteHost;
			spec.remotePath         = dsSpec.RemotePath;

			return spec;
		}

		public static new string CLASS { get { return "HostDatastoreSystem"; } }

		public HostDatastoreSystem(Connection conn, ManagedObjectReference mor) : base(conn, mor)
		{
		}

		public HostDatastoreSystem(Connection conn, ObjectContent oc) : base(conn, oc.obj)
		{
			UpdateProperties(oc.propSet);
		}

		protected override System.Collections.Generic.Dictionary<string, Type> CreatePropertyTable()
		{
			System.Collections.Generic.Dictionary<string, Type> table = base.CreatePropertyTable();
			// The cached value is a raw reference array; Datastores returns it as is, without
			// creating Datastore objects.
			table.Add("datastore", typeof(ManagedObjectReference[]));
			return table;
		}

		public static HostDatastoreSystem[] CreateArray(Connection conn, ManagedObjectReference[] mors)
		{
			return Array.ConvertAll(mors, new Converter<ManagedObjectReference, HostDatastoreSystem>(conn.CreateHostDatastoreSystem));
		}

		public static HostDatastoreSystem[] CreateArray(Connection conn, ObjectContent[] ocs)
		{
			return Array.ConvertAll<ObjectContent, HostDatastoreSystem>(ocs, new Converter<ObjectContent, HostDatastoreSystem>(conn.CreateHostDatastoreSystem));
		}


		public static string PROP_Datastores { get { return "datastore"; } }
		public ManagedObjectReference[] Datastores
		{
			get {
				object val = GetProperty("datastore");
			    return (ManagedObjectReference[])val;
			}
		}

		public ManagedObjectReference[] RefreshDatastores()
		{
			object val = Refresh("datastore");
			return (ManagedObjectReference[])val;
		}

		public void TouchDatastores()
		{
			Touch("datastore");
		}
	}
}
