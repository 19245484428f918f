/*
 * Manager structure that has datacenters as children in addition to the VM and template lists of
 * its base. EnumerateAll yields itself, then each datacenter subtree, then the template subtrees
 * from the base; the VM list is not walked here. NoteManagerId forwards the ID only through the
 * datacenters.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM
{
	public class VMManagerStructure : ManagerStructureBase {

		#region Constructor

		public VMManagerStructure()
			: base() { }

		public VMManagerStructure(Manager model) : base(model) { 
		}

		#endregion

		#region Privates

		// 子要素: Datacenter
		private List<DatacenterStructure> datacenterList = new List<DatacenterStructure>();
		public ICollection<DatacenterStructure> DatacenterCollection {
			get { return this.datacenterList; }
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
			foreach (var dummy in this.datacenterList) {
				foreach (var item in dummy.EnumerateAll()) {
					yield return item;
				}
			}

			// Managerに共通
			foreach (var item in base.EnumerateCommonLowers()) {
				yield return item;
			}

			#endregion

		}

		/// <summary>
		/// 自身とサブ要素すべてに、親のManagerのIDを登録
		/// </summary>
		/// <param name="id"></param>
		internal void NoteManagerId(Guid id) {

			// Each datacenter passes the ID on to its server machines only, so the VMs and
			// templates of this manager are not reached.
			foreach (DatacenterStructure datacenter in this.datacenterList) {
				datacenter.NoteManagerId(id);
			}

		}

		#endregion

	}
}
