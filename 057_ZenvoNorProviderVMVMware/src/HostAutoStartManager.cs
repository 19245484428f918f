/*
 * Wraps a host auto-start object: three methods forward power-off, power-on and reconfigure
 * requests to the connection's VimService for this object's reference, and the rest maps the
 * "config" property onto the cache kept by ManagedObject. Each remote call logs entry, lets
 * ThreadAbortException pass, hands SOAP faults to VmwareSdkException.ThrowException and wraps
 * every other failure in an OperationException holding the formatted VimApiExecutionError text.
 */
using System;

using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public class HostAutoStartManager : ManagedObject 
	{
		public void AutoStartPowerOff()
		{
			Info.Log("called");

			try {
				Conn.VimService.AutoStartPowerOff(Self);
			}
			catch(System.Threading.ThreadAbortException) {
				// Rethrown ahead of the general catch so an aborting thread is never wrapped in an
				// OperationException.
				throw;
			}
			catch( System.Web.Services.Protocols.SoapException ex ) {
				Trace.Log("VMware AutoStartPowerOff API failed. Reason : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				VmwareSdkException.ThrowException( message, ex );
				// Reached only if ThrowException returns instead of throwing; the original
				// SoapException then propagates unchanged.
				throw;
			}
			catch(System.Exception ex) {
				Trace.Log("VMware AutoStartPowerOff API failed. Reason : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				// Non-SOAP failures, such as a WebException, become an OperationException with the
				// original as inner exception.
				throw new OperationException(message, ex);
			}	
		}

		public void AutoStartPowerOn()
		{
			Info.Log("called");

			try {
				Conn.VimService.AutoStartPowerOn(Self);
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch( System.Web.Services.Protocols.SoapException ex ) {
				Trace.Log("VMware AutoStartPowerOn API failed. Reason : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				VmwareSdkException.ThrowException( message, ex );
				throw;
			}
			catch(System.Exception ex) {
				Trace.Log("VMware AutoStartPowerOn API failed. Reason : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				throw new OperationException(message, ex);
			}
		}

		public void ReconfigureAutostart(HostAutoStartManagerConfig spec)
		{
			Info.Log("called");

			try {
				// spec is forwarded as given, with no local checks.
				Conn.VimService.ReconfigureAutostart(Self, spec);
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch( System.Web.Services.Protocols.SoapException ex ) {
				Trace.Log("VMware ReconfigureAutostart API failed. Reason : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				VmwareSdkException.ThrowException( message, ex );
				throw;
			}
			catch(System.Exception ex) {
				Trace.Log("VMware ReconfigureAutostart API failed. Reason : " + ex.Message);
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				throw new OperationException(message, ex);
			}
		}
		/// <summary>
		/// Hides the base CLASS; being static, it is chosen by the declared type, not the runtime
		/// type.
		/// </summary>
		public static new string CLASS { get { return "HostAutoStartManager"; } }

		public HostAutoStartManager(Connection conn, ManagedObjectReference mor) : base(conn, mor)
		{
		}

		public HostAutoStartManager(Connection conn, ObjectContent oc) : base(conn, oc.obj)
		{
			// Seeds the cache from the property set that came with the object, so those values
			// need no fetch.
			UpdateProperties(oc.propSet);
		}

		protected override System.Collections.Generic.Dictionary<string, Type> CreatePropertyTable()
		{
			System.Collections.Generic.Dictionary<string, Type> table = base.CreatePropertyTable();
			// Dictionary.Add throws if the base table already holds this key.
			table.Add("config", typeof(HostAutoStartManagerConfig));
			return table;
		}

		public static HostAutoStartManager[] CreateArray(Connection conn, ManagedObjectReference[] mors)
		{
			// One wrapper per reference; a null array throws ArgumentNullException.
			return Array.ConvertAll(mors, new Converter<ManagedObjectReference, HostAutoStartManager>(conn.CreateHostAutoStartManager));
		}

		public static HostAutoStartManager[] CreateArray(Connection conn, ObjectContent[] ocs)
		{
			return Array.ConvertAll<ObjectContent, HostAutoStartManager>(ocs, new Converter<ObjectContent, HostAutoStartManager>(conn.CreateHostAutoStartManager));
		}


		public static string PROP_Config { get { return "config"; } }
		public HostAutoStartManagerConfig Config
		{
			get {
				// Reads only the cache: null until config arrives with the constructor's property
				// set or a refresh, and null again after TouchConfig.
				object val = GetProperty("config");
			    return (HostAutoStartManagerConfig)val;
			}
		}

		public HostAutoStartManagerConfig RefreshConfig()
		{
			object val = Refresh("config");
			return (HostAutoStartManagerConfig)val;
		}

		public void TouchConfig()
		{
			// Leaves a null entry, so the name is listed by GetCurrentPropertyNames and fetched by
			// the next RefreshTouched.
			Touch("config");
		}
	}
}
