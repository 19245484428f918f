/*
 * Wraps the guest authentication manager of a vSphere connection so callers can acquire, release
 * and validate guest operating system credentials for a virtual machine. Each operation logs the
 * call and sends this manager's reference and the VM's reference to the matching VimService SOAP
 * method. It then translates failures: a SoapException goes to VmwareSdkException.ThrowException,
 * any other exception becomes an OperationException carrying the formatted VimApiExecutionError
 * message, and a ThreadAbortException passes through unchanged. IsValidGuestAuthentication sits on
 * top of the validate call and turns one exception type into a false result. Instances are built
 * from a connection plus either a managed object reference or an ObjectContent whose property set
 * is applied at construction.
 */
namespace ZenvoNor.Provider.VM.VMware {
	using System;
	using System.Collections.Generic;
	using ZenvoNor.Provider;
	using VimApi;
	using System.Web.Services.Protocols;
	
	/// <summary>GuestAuthManager</summary>
	public class GuestAuthManager : ManagedObject {
		/// <summary>Acquire Credentials In Guest.</summary>
		public GuestAuthentication AcquireCredentialsInGuest(VirtualMachine vm, GuestAuthentication auth, Int64 sessionID, Boolean sessionIDSpecified) {
			ManagedClass.Info.Log("called");

			// Calls AcquireCredentialsInGuest API.
			try {
				// sessionIDSpecified follows the XML serializer's Specified convention for
				// optional value fields: when it is false, sessionID is not sent, whatever its
				// value.
				return this.Conn.VimService.AcquireCredentialsInGuest(this.Self, vm.Self, auth, sessionID, sessionIDSpecified);
			} catch (System.Threading.ThreadAbortException) {
				// Caught first so that a thread abort is neither logged nor wrapped by the general
				// handler below.
				throw;
			} catch (SoapException e) {
				ManagedClass.Trace.Log("VMware AcquireCredentialsInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				VmwareSdkException.ThrowException(msg, e);
				// Rethrows the original SoapException with its stack, in case ThrowException
				// returns without throwing.
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware AcquireCredentialsInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Release Credentials In Guest.</summary>
		public void ReleaseCredentialsInGuest(VirtualMachine vm, GuestAuthentication auth) {
			ManagedClass.Info.Log("called");

			// Calls ReleaseCredentialsInGuest API.
			try {
				this.Conn.VimService.ReleaseCredentialsInGuest(this.Self, vm.Self, auth);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (SoapException e) {
				ManagedClass.Trace.Log("VMware ReleaseCredentialsInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				VmwareSdkException.ThrowException(msg, e);
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware ReleaseCredentialsInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Validate Credentials In Guest.</summary>
		public void ValidateCredentialsInGuest(VirtualMachine vm, GuestAuthentication auth) {
			ManagedClass.Info.Log("called");

			// Calls ValidateCredentialsInGuest API.
			try {
				// Returns nothing on success, so a rejected credential shows up only as an
				// exception.
				this.Conn.VimService.ValidateCredentialsInGuest(this.Self, vm.Self, auth);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (SoapException e) {
				ManagedClass.Trace.Log("VMware ValidateCredentialsInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				VmwareSdkException.ThrowException(msg, e);
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware ValidateCredentialsInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Validate Credentials In Guest.</summary>
		/// <returns>Valid(True) or Invalid(False).</returns>
		public bool IsValidGuestAuthentication(VirtualMachine vm, GuestAuthentication auth) {
			try {
				// Only VMwareInvalidGuestLoginException maps to false; any other failure, such as
				// an OperationException from a connection problem, propagates to the caller.
				this.ValidateCredentialsInGuest(vm, auth);
				return true;
			} catch (VMwareInvalidGuestLoginException) {
			}
			return false;
		}

		/// <summary>CLASS</summary>
		public static string CLASS {
			get {return "GuestAuthManager";}
		}

		/// <summary>GuestAuthManager</summary>
		public GuestAuthManager(Connection conn, ManagedObjectReference mor)
			: base(conn, mor) {
		}

		/// <summary>GuestAuthManager</summary>
		public GuestAuthManager(Connection conn, ObjectContent oc)
			: base(conn, oc.obj) {
			// Applies the property values retrieved along with the reference to the new wrapper.
			UpdateProperties(oc.propSet);
		}

		/// <summary>Create Property Table.</summary>
		/// <returns>Property table</returns>
		protected override Dictionary<string, Type> CreatePropertyTable() {
			// Adds no properties of its own, so the table is the base class's table unchanged.
			Dictionary<string, Type> dic = base.CreatePropertyTable();
			return dic;
		}

		/// <summary>Create Array.</summary>
		public static GuestAuthManager[] CreateArray(Connection conn, ManagedObjectReference[] mors) {
			// Builds one wrapper per reference, in the same order, through the connection's
			// factory; a null array makes Array.ConvertAll throw ArgumentNullException.
			return Array.ConvertAll<ManagedObjectReference, GuestAuthManager>(mors, conn.CreateGuestAuthManager);
		}

		/// <summary>Create Array.</summary>
		public static GuestAuthManager[] CreateArray(Connection conn, ObjectContent[] ocs) {
			return Array.ConvertAll<ObjectContent, GuestAuthManager>(ocs, conn.CreateGuestAuthManager);
		}
	}
}
