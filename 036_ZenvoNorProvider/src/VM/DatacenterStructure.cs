/*
 * Wraps a PhysicalGroup model as a datacenter node that owns server-machine and virtual-switch
 * child structures. EnumerateAll flattens the subtree in pre-order: the node itself, then each
 * server machine's whole subtree, then each virtual switch's subtree. NoteManagerId and
 * NoteDatacenterId push a GUID down to the children; the manager ID reaches only server machines,
 * the datacenter ID reaches both lists, and neither is kept on this node.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM {
	public class DatacenterStructure : StructureBase<ZenvoNor.Model.PhysicalGroup> {

		#region Constructor

		public DatacenterStructure()
			: base() {
		}

		public DatacenterStructure(ZenvoNor.Model.PhysicalGroup model)
			: base(model) {
		}

		#endregion

		#region Privates

		// 子要素: VMServerMachine
		private List<VMServerMachineStructure> vmServerMachineList = new List<VMServerMachineStructure>();
		/// <summary>
		/// Returns the live backing list, so items added through this collection are what
		/// EnumerateAll and the Note methods later visit.
		/// </summary>
		public ICollection<VMServerMachineStructure> VMServerMachineCollection {
			get { return this.vmServerMachineList; }
		}

		// 子要素: VirtualSwitch
		private List<VirtualSwitchStructure> virtualSwitchList = new List<VirtualSwitchStructure>();
		public ICollection<VirtualSwitchStructure> VirtualSwitchCollection {
			get { return this.virtualSwitchList; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// サブ要素もすべて含めて列挙
		/// - superを除く再下位までのモデル要素
		/// </summary>
		/// <returns></returns>
		public override IEnumerable<IStructure> EnumerateAll() {
			// (superは扱わない)

			// 親→子→孫→兄弟(深)→兄弟(浅)の順。
			
			#region 自分に属するもの

			yield return this;

			#endregion

			#region upper要素
			#endregion

			#region lower要素

			// 自分の子孫要素
			foreach (var dummy in this.vmServerMachineList) {
				foreach (var item in dummy.EnumerateAll()) {
					yield return item;
				}
			}
			// Switches follow every server machine subtree, so for two machines and one switch the
			// order is self, machine 1 tree, machine 2 tree, switch tree.
			foreach (var dummy in this.virtualSwitchList) {
				foreach (var item in dummy.EnumerateAll()) {
					yield return item;
				}
			}

			#endregion

		}

		/// <summary>
		/// 自身とサブ要素すべてに、親のManagerのIDを登録
		/// </summary>
		/// <param name="id"></param>
		internal void NoteManagerId(Guid id) {

			foreach (VMServerMachineStructure vms in this.vmServerMachineList) {
				vms.NoteManagerId(id);
			}

		}

		/// <summary>
		/// 自身とサブ要素すべてに、親のDatacenterのIDを登録
		/// </summary>
		/// <param name="id"></param>
		internal void NoteDatacenterId(Guid id) {
			
			foreach (VMServerMachineStructure item in this.vmServerMachineList) {
				item.NoteDatacenterId(id);
			}

			foreach (VirtualSwitchStructure item in this.virtualSwitchList) {
				item.NoteDatacenterId(id);
			}
		}

		#endregion

	}
}
