/*
 * Exposes guest file system operations on a virtual machine: changing attributes, creating
 * temporary files and directories, deleting, moving, listing, making directories, and starting
 * file transfers in either direction. Every method takes the target VM and a GuestAuthentication,
 * logs the call, and forwards both, together with this manager's own reference, to the matching
 * VimService method. The credentials must therefore already be usable in that guest. Failures are
 * logged and wrapped in OperationException with the VimApiExecutionError message, except that
 * MakeDirectoryInGuest hands WebException and SoapException to VmwareSdkException.ThrowException
 * instead. Thread aborts are rethrown untouched in every method.
 */
namespace ZenvoNor.Provider.VM.VMware {
	using System;
	using System.Collections.Generic;
	using VimApi;
	
	/// <summary>GuestFileManager</summary>
	public class GuestFileManager : ManagedObject {
		/// <summary>Change File Attributes In Guest.</summary>
		public void ChangeFileAttributesInGuest(VirtualMachine vm, GuestAuthentication auth, string guestFilePath, GuestFileAttributes fileAttrs) {
			ManagedClass.Info.Log("called");

			// Calls ChangeFileAttributesInGuest API.
			try {
				// fileAttrs is passed through as given; the method returns nothing, so success is
				// only the absence of an exception.
				this.Conn.VimService.ChangeFileAttributesInGuest(this.Self, vm.Self, auth, guestFilePath, fileAttrs);
			} catch (System.Threading.ThreadAbortException) {
				// Rethrown ahead of the general catch so that an aborting thread is neither logged
				// as an API failure nor wrapped.
				throw;
			} catch (Exception e) {
				// The message carries only e.Message, while the original exception stays reachable
				// as the inner exception of the OperationException.
				ManagedClass.Trace.Log("VMware ChangeFileAttributesInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Create Temporary Directory In Guest.</summary>
		public string CreateTemporaryDirectoryInGuest(VirtualMachine vm, GuestAuthentication auth, string prefix, string suffix, string directoryPath) {
			ManagedClass.Info.Log("called");

			// Calls CreateTemporaryDirectoryInGuest API.
			try {
				// prefix, suffix and directoryPath go to the service unchanged, and the path
				// string it returns is handed back as is.
				return this.Conn.VimService.CreateTemporaryDirectoryInGuest(this.Self, vm.Self, auth, prefix, suffix, directoryPath);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware CreateTemporaryDirectoryInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Create Temporary File In Guest.</summary>
		public string CreateTemporaryFileInGuest(VirtualMachine vm, GuestAuthentication auth, string prefix, string suffix, string directoryPath) {
			ManagedClass.Info.Log("called");

			// Calls CreateTemporaryFileInGuest API.
			try {
				// Same contract as the temporary directory call, but the returned path names a
				// created file.
				return this.Conn.VimService.CreateTemporaryFileInGuest(this.Self, vm.Self, auth, prefix, suffix, directoryPath);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware CreateTemporaryFileInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Delete Directory In Guest.</summary>
		public void DeleteDirectoryInGuest(VirtualMachine vm, GuestAuthentication auth, string directoryPath, Boolean recursive) {
			ManagedClass.Info.Log("called");

			// Calls DeleteDirectoryInGuest API.
			try {
				// recursive is forwarded unchanged; this wrapper makes no checks on the path
				// before the call.
				this.Conn.VimService.DeleteDirectoryInGuest(this.Self, vm.Self, auth, directoryPath, recursive);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware DeleteDirectoryInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Delete File In Guest.</summary>
		public void DeleteFileInGuest(VirtualMachine vm, GuestAuthentication auth, string filePath) {
			ManagedClass.Info.Log("called");

			// Calls DeleteFileInGuest API.
			try {
				// filePath is a path inside the guest, not on the machine running this code.
				this.Conn.VimService.DeleteFileInGuest(this.Self, vm.Self, auth, filePath);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware DeleteFileInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Initiate File Transfer From Guest.</summary>
		public FileTransferInformation InitiateFileTransferFromGuest(VirtualMachine vm, GuestAuthentication auth, string guestFilePath) {
			ManagedClass.Info.Log("called");

			// Calls InitiateFileTransferFromGuest API.
			try {
				// Returns the service's FileTransferInformation unchanged; the download itself
				// happens outside this call.
				return this.Conn.VimService.InitiateFileTransferFromGuest(this.Self, vm.Self, auth, guestFilePath);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware InitiateFileTransferFromGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>InitiateFileTransferToGuest</summary>
		public string InitiateFileTransferToGuest(VirtualMachine vm, GuestAuthentication auth, string guestFilePath, GuestFileAttributes fileAttrs, long fileSize, Boolean overwrite) {
			ManagedClass.Info.Log("called");

			// Calls InitiateFileTransferToGuest API.
			try {
				// fileSize, overwrite and fileAttrs are forwarded unchanged, and the string the
				// service returns is passed back to the caller unmodified.
				return this.Conn.VimService.InitiateFileTransferToGuest(this.Self, vm.Self, auth, guestFilePath, fileAttrs, fileSize, overwrite);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware InitiateFileTransferToGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>ListFilesInGuest</summary>
		public GuestListFileInfo ListFilesInGuest(VirtualMachine vm, GuestAuthentication auth, string filePath, int index, int maxResults, string matchPattern) {
			ManagedClass.Info.Log("called");

			// Calls ListFilesInGuest API.
			try {
				// The two literal true values are the Specified flags for index and maxResults, so
				// both are always sent, even when zero. For paging, a call with index 0 and
				// maxResults 50 asks for the first 50 entries, and the next call would use index
				// 50.
				return this.Conn.VimService.ListFilesInGuest(this.Self, vm.Self, auth, filePath, index, true, maxResults, true, matchPattern);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware ListFilesInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Make Directory In Guest.</summary>
		public void MakeDirectoryInGuest(VirtualMachine vm, GuestAuthentication auth, string directoryPath, bool createParentDirectories) {
			ManagedClass.Info.Log("called");

			// Calls MakeDirectoryInGuest API.
			try {
				this.Conn.VimService.MakeDirectoryInGuest(this.Self, vm.Self, auth, directoryPath, createParentDirectories);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (System.Net.WebException e) {
				ManagedClass.Trace.Log("VMware MakeDirectoryInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				VmwareSdkException.ThrowException(msg, e);
			} catch (System.Web.Services.Protocols.SoapException e) {
				ManagedClass.Trace.Log("VMware MakeDirectoryInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				VmwareSdkException.ThrowException(msg, e);
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware MakeDirectoryInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				// Any other failure in creating the directory is wrapped the same way as in the
				// other methods of this class.
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Move Directory In Guest.</summary>
		public void MoveDirectoryInGuest(VirtualMachine vm, GuestAuthentication auth, string srcDirectoryPath, string dstDirectoryPath) {
			ManagedClass.Info.Log("called");
			
			// Calls MoveDirectoryInGuest API.
			try {
				// Both paths are guest paths passed unchanged, and this call has no overwrite
				// flag, unlike MoveFileInGuest.
				this.Conn.VimService.MoveDirectoryInGuest(this.Self, vm.Self, auth, srcDirectoryPath, dstDirectoryPath);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware MoveDirectoryInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Move File In Guest.</summary>
		public void MoveFileInGuest(VirtualMachine vm, GuestAuthentication auth, string srcFilePath, string dstFilePath, bool overwrie) {
			ManagedClass.Info.Log("called");
			
			// Calls MoveFileInGuest API.
			try {
				// overwrie is the caller's overwrite flag, forwarded unchanged as the last
				// argument.
				this.Conn.VimService.MoveFileInGuest(this.Self, vm.Self, auth, srcFilePath, dstFilePath, overwrie);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware MoveFileInGuest API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		#region
		/// <summary>CLASS</summary>
		public static string CLASS { get { return "GuestFileManager"; } }

		/// <param name="conn">Connection</param>
		/// <param name="mor">ManagedObjectReference</param>
		public GuestFileManager(Connection conn, ManagedObjectReference mor) :base(conn, mor) {}
		
		/// <param name="conn">Connection</param>
		/// <param name="oc">ObjectContent</param>
		public GuestFileManager(Connection conn, ObjectContent oc) : base(conn, oc.obj) { UpdateProperties(oc.propSet); }

		/// <summary>Create Property Table.</summary>
		/// <returns>Property table</returns>
		protected override Dictionary<string, Type> CreatePropertyTable() {
			// The base table is returned unchanged because this wrapper reads no extra properties.
			Dictionary<string, Type> dic = base.CreatePropertyTable();
			return dic;
		}
		
		/// <summary>Create Array.</summary>
		public static GuestFileManager[] CreateArray(Connection conn, ManagedObjectReference[] mors) { return Array.ConvertAll<ManagedObjectReference, GuestFileManager>(mors, conn.CreateGuestFileManager); }
		
		/// <summary>Create Array.</summary>
		public static GuestFileManager[] CreateArray(Connection conn, ObjectContent[] ocs) { return Array.ConvertAll<ObjectContent, GuestFileManager>(ocs, conn.CreateGuestFileManager); }
		#endregion
	}
}
