/*
 * Starts storage I/O resource management configuration for a datastore and returns a Task wrapper
 * for the server-side operation, alongside the usual constructors and array helpers. The service
 * call only yields a task reference. The method asserts that the reference is not null, builds a
 * Task on the same connection, and activates it before returning.
 */
namespace ZenvoNor.Provider.VM.VMware {
	using System;
	using System.Collections.Generic;
	using ZenvoNor.Provider;
	using VimApi;

	/// <summary>StorageResourceManager</summary>
	public class StorageResourceManager : ManagedObject {
		/// <summary>Configure Datastore IORM.</summary>
		internal Task ConfigureDatastoreIorm(Datastore datastore, StorageIORMConfigSpec spec) {
			// Declared before the try so the reference is still in scope after it.
			ManagedObjectReference mor = null;
			ManagedClass.Info.Log("called");

			// Calls ConfigureDatastoreIORM_Task API.
			try {
				// The _Task call returns a task reference rather than waiting for the
				// configuration to finish.
				mor = this.Conn.VimService.ConfigureDatastoreIORM_Task(this.Self, datastore.Self, spec);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware ConfigureDatastoreIorm API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}

			// Create task.
			ManagedClass.Trace.AssertNotNull(mor, "mor");
			// The Task shares this manager's connection, so it talks to the same server.
			Task task = new Task(this.Conn, mor);

			// Activate task.
			task.Activate();

			// The caller receives the task after Activate has run on it.
			return task;
		}

		/// <summary>CLASS</summary>
		public static string CLASS {
			get {return "StorageResourceManager";}
		}

		/// <summary>StorageResourceManager</summary>
		public StorageResourceManager(Connection conn, ManagedObjectReference mor)
			: base(conn, mor) {
		}

		/// <summary>StorageResourceManager</summary>
		public StorageResourceManager(Connection conn, ObjectContent oc)
			: base(conn, oc.obj) {
			UpdateProperties(oc.propSet);
		}

		/// <summary>Create Property Table.</summary>
		/// <returns>Property table</returns>
		protected override Dictionary<string, Type> CreatePropertyTable() {
			Dictionary<string, Type> dic = base.CreatePropertyTable();
			return dic;
		}

		/// <summary>Create Array.</summary>
		public static StorageResourceManager[] CreateArray(Connection conn, ManagedObjectReference[] mors) {
			return Array.ConvertAll<ManagedObjectReference, StorageResourceManager>(mors, conn.CreateStorageResourceManager);
		}

		/// <summary>Create Array.</summary>
		public static StorageResourceManager[] CreateArray(Connection conn, ObjectContent[] ocs) {
			return Array.ConvertAll<ObjectContent, StorageResourceManager>(ocs, conn.CreateStorageResourceManager);
		}
	}
}
