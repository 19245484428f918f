/*
 * Wraps the vSphere OVF manager for creating, parsing and host-validating OVF descriptors. Four
 * internal methods forward to the VimService, turning optional entity, pool, datastore and host
 * wrappers into references or null, and wrap any failure in OperationException. Three convenience
 * overloads build the parameter object, call the matching forwarding method, and flatten the
 * result's error and warning fault arrays into their localized message strings. They use empty
 * arrays when the service sends none. Callers of those overloads must inspect the error array
 * themselves, because a result that lists errors still comes back normally.
 */
namespace ZenvoNor.Provider.VM.VMware {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ZenvoNor.Provider;
	using VimApi;
	
	/// <summary>OvfManager</summary>
	public class OvfManager : ManagedObject {
		/// <summary>Create Descriptor.</summary>
		/// <param name="cdp">OvfCreateDescriptorParams</param>
		/// <returns>OvfCreateDescriptorResult</returns>
		internal OvfCreateDescriptorResult CreateDescriptor(ManagedEntity entity, OvfCreateDescriptorParams cdp) {
			ManagedClass.Info.Log("called");

			// Calls CreateDescriptor API.
			try {
				// A null entity is sent as a null reference instead of being dereferenced.
				return this.Conn.VimService.CreateDescriptor(this.Self, entity != null ? entity.Self : null, cdp);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware CreateDescriptor API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Create Import Spec.</summary>
		internal OvfCreateImportSpecResult CreateImportSpec(string ovfDescriptor, ResourcePool pool, Datastore datastore, OvfCreateImportSpecParams cisp) {
			ManagedClass.Info.Log("called");

			// Calls CreateImportSpec API.
			try {
				// Pool and datastore are each optional in the same way, while the descriptor text
				// and cisp pass through unchanged.
				return this.Conn.VimService.CreateImportSpec(this.Self, ovfDescriptor, pool != null ? pool.Self : null, datastore != null ? datastore.Self : null, cisp);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware CreateImportSpec API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Parse Descriptor.</summary>
		/// <param name="pdp">OvfParseDescriptorParams</param>
		/// <returns>OvfParseDescriptorResult</returns>
		internal OvfParseDescriptorResult ParseDescriptor(string ovfDescriptor, OvfParseDescriptorParams pdp) {
			ManagedClass.Info.Log("called");

			// Calls ParseDescriptor API.
			try {
				// pdp and the descriptor text pass through unchanged, and the parsed result is
				// returned without inspection.
				return this.Conn.VimService.ParseDescriptor(this.Self, ovfDescriptor, pdp);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware ParseDescriptor API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Validate Host.</summary>
		/// <param name="vhp">OvfValidateHostParams</param>
		/// <returns>OvfValidateHostResult</returns>
		internal OvfValidateHostResult ValidateHost(string ovfDescriptor, HostSystem host, OvfValidateHostParams vhp) {
			ManagedClass.Info.Log("called");

			// Calls ValidateHost API.
			try {
				// A null host is sent as a null reference rather than being dereferenced.
				return this.Conn.VimService.ValidateHost(this.Self, ovfDescriptor, host != null ? host.Self : null, vhp);
			} catch (System.Threading.ThreadAbortException) {
				throw;
			} catch (Exception e) {
				ManagedClass.Trace.Log("VMware ValidateHost API failed. Reason : " + e.Message);
				string msg = string.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(msg, e);
			}
		}

		/// <summary>Create Descriptor.</summary>
		internal string CreateDescriptor(ManagedEntity entity, OvfFile[] vmdks, VirtualMachineSnapshot snapshot, out string[] errors, out string[] warnings) {
			// Create parameter.
			OvfCreateDescriptorParams cdp = new OvfCreateDescriptorParams {
				ovfFiles = vmdks,
				snapshot = snapshot.IsNotNull() ? snapshot.Self : null,
			};

			// Calls CreateDescriptor API.
			OvfCreateDescriptorResult result = this.CreateDescriptor(entity, cdp);

			// Maps each fault to its localizedMessage in order, so two faults give a two-element
			// array; a missing array becomes an empty one so callers can test Length without a
			// null check.
			if (result.error != null) {
				errors = result.error.Select(e => e.localizedMessage).ToArray();
			} else {
				errors = new string[0];
			}

			if (result.warning != null) {
				warnings = result.warning.Select(w => w.localizedMessage).ToArray();
			} else {
				warnings = new string[0];
			}

			// The descriptor is returned even when errors is non-empty, so callers must check
			// errors before using it.
			return result.ovfDescriptor;
		}

		/// <summary>Parse Descriptor.</summary>
		internal void ParseDescriptor(string ovfDescriptor, out string[] errors, out string[] warnings) {
			// Create parameter.
			OvfParseDescriptorParams pdp = new OvfParseDescriptorParams {
				deploymentOption = "",
				locale = "",
			};

			// Calls ParseDescriptor API.
			OvfParseDescriptorResult result = this.ParseDescriptor(ovfDescriptor, pdp);

			// Same flattening as in CreateDescriptor, applied to the parse result's errors.
			if (result.error != null) {
				errors = result.error.Select(e => e.localizedMessage).ToArray();
			} else {
				errors = new string[0];
			}

			// Warnings are flattened separately, so a result can carry warnings with no errors.
			if (result.warning != null) {
				warnings = result.warning.Select(w => w.localizedMessage).ToArray();
			} else {
				warnings = new string[0];
			}
		}

		/// <summary>Validate Host.</summary>
		internal void ValidateHost(string ovfDescriptor, HostSystem host, out string[] errors, out string[] warnings) {
			// Create parameter.
			OvfValidateHostParams vhp = new OvfValidateHostParams {
				deploymentOption = "",
				locale = "",
			};

			// Calls ValidateHost API.
			OvfValidateHostResult result = this.ValidateHost(ovfDescriptor, host, vhp);

			// Problems the service lists in the result come back in these arrays; only a failed
			// API call throws.
			if (result.error != null) {
				errors = result.error.Select(e => e.localizedMessage).ToArray();
			} else {
				errors = new string[0];
			}

			if (result.warning != null) {
				warnings = result.warning.Select(w => w.localizedMessage).ToArray();
			} else {
				warnings = new string[0];
			}
		}

		/// <summary>CLASS</summary>
		public static string CLASS {
			get {return "OvfManager";}
		}

		/// <summary>OvfManager</summary>
		public OvfManager(Connection conn, ManagedObjectReference mor)
			: base(conn, mor) {
		}

		/// <summary>OvfManager</summary>
		public OvfManager(Connection conn, ObjectContent oc)
			: base(conn, oc.obj) {
			// Applies the retrieved property set to the new wrapper.
			UpdateProperties(oc.propSet);
		}

		/// <summary>Create Property Table.</summary>
		/// <returns>Property table</returns>
		protected override Dictionary<string, Type> CreatePropertyTable() {
			// No OVF-specific properties are added to the base table.
			Dictionary<string, Type> dic = base.CreatePropertyTable();
			return dic;
		}

		/// <summary>Create Array.</summary>
		public static OvfManager[] CreateArray(Connection conn, ManagedObjectReference[] mors) {
			// Builds one wrapper per reference, in input order, through the connection's factory.
			return Array.ConvertAll<ManagedObjectReference, OvfManager>(mors, conn.CreateOvfManager);
		}

		/// <summary>Create Array.</summary>
		public static OvfManager[] CreateArray(Connection conn, ObjectContent[] ocs) {
			return Array.ConvertAll<ObjectContent, OvfManager>(ocs, conn.CreateOvfManager);
		}
	}
}
