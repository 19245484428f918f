/*
 * Wraps a VM server's machine model and links it to an optional VM server manager structure. The
 * outer flag, the manager id and the datacenter id are forwarded to that manager when it is set.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM {
	public class VMServerMachineStructure : MachineStructureBase {
		// サブオブジェクトへの参照
		private VMServerManagerStructure vmServerManager = null;

		// プロパティ

		public VMServerManagerStructure VMServerManager {
			get { return vmServerManager; }
			set { vmServerManager = value; }
		}

		// </summary>
		// コンストラクタ
		// </summary>

		public VMServerMachineStructure() {
		}

		public VMServerMachineStructure(Machine model)
			: base(model) {
		}

		// <summary>
		// プロパティ
		// </summary>
		internal override bool IsOuter {
			get {
				return base.IsOuter;
			}
			// The manager's flag is set only if the manager is linked at the time of assignment; a
			// manager linked later keeps its own value.
			set {
				base.IsOuter = value;
				if (this.vmServerManager != null) {
					this.vmServerManager.IsOuter = value;
				}
			}
		}

		// <summary>
		//　オブジェクトの列挙
		// </summary>
		public override IEnumerable<IStructure> EnumerateAll() {
			yield return this;
			foreach (IStructure item in EnumerateCommonLowers()) {
				yield return item;
			}
			if (this.vmServerManager != null) {
				foreach (IStructure item in this.vmServerManager.EnumerateAll()) {
					yield return item;
				}
			}
		}

		// <summary>
		//　MasterManagerへの参照を格納する
		// </summary>
		internal override void NoteManagerId(Guid id) {
			// The base call runs first and is not skipped when no manager is linked.
			base.NoteManagerId(id);
			if (this.vmServerManager == null) {
				return;
			}
			this.vmServerManager.NoteManagerId(id);
		}

		/// <summary>
		/// The datacenter id goes only to the manager; without a manager this call does nothing.
		/// </summary>
		internal void NoteDatacenterId(Guid id) {
			if (this.vmServerManager == null) {
				return;
			}
			this.vmServerManager.NoteDatacenterId(id);
		}
	}

}
