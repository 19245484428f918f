/*
 * Manager structure that adds a virtual-switch list to the VM and template lists of its base.
 * EnumerateAll yields self, every VM subtree, every template subtree, then every switch subtree;
 * for two VMs, one template and one switch that is self, VM 1 tree, VM 2 tree, template tree,
 * switch tree. The manager ID goes to the VMs and the datacenter ID to the switches, through
 * separate methods.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM {
	public class VMServerManagerStructure : ManagerStructureBase {

		#region Constructor

		public VMServerManagerStructure()
			: base() {
		}

		public VMServerManagerStructure(ZenvoNor.Model.Manager model)
			: base(model) {
		}

		#endregion

		#region Privates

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
			foreach (var dummy in this.VMCollection) {
				foreach (var item in dummy.EnumerateAll()) {
					yield return item;
				}
			}

			// Managerに共通
			foreach (var item in base.EnumerateCommonLowers()) {
				yield return item;
			}

			// 仮想Switch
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

			// VMCollection returns the base's backing list; templates and switches do not receive
			// the manager ID.
			foreach (VMStructure vm in this.VMCollection) {
				vm.NoteManagerId(id);
			}

		}

		/// <summary>
		/// 自身とサブ要素すべてに、親のDatacenterのIDを登録
		/// </summary>
		/// <param name="id"></param>
		internal void NoteDatacenterId(Guid id) {
			
			foreach (var item in this.virtualSwitchList) {
				item.NoteDatacenterId(id);
			}
		}

		#endregion

	}
}
