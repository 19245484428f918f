/*
 * Wraps a disk controller model and owns the list of its disk volume structures, so that
 * enumeration and manager-id propagation walk from the controller down through each volume in list
 * order.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM {
	public class DiskControllerStructure : StructureBase<DiskController> {
		// サブオブジェクトへの参照
		private List<DiskVolumeStructure> diskVolumeList = new List<DiskVolumeStructure>();

		// プロパティ
		public ICollection<DiskVolumeStructure> DiskVolumeCollection {
			get {
				return this.diskVolumeList;
			}
		}

		// </summary>
		// コンストラクタ
		// </summary>

		public DiskControllerStructure() { }
		public DiskControllerStructure(DiskController model)
			: base(model) { }

		// <summary>
		//　下位オブジェクト列挙クラスの実体
		// </summary>
		public override IEnumerable<IStructure> EnumerateAll() {
			yield return this;
			// Each volume's own EnumerateAll yields the volume first, so the output is a pre-order
			// walk of the controller's subtree.
			foreach (DiskVolumeStructure f in  this.diskVolumeList) {
				foreach (IStructure item in f.EnumerateAll())
					yield return item;
			}
		}

		// <summary>
		//　MasterManagerへの参照を格納する
		// </summary>
		internal void NoteManagerId(Guid id) {
			foreach (DiskVolumeStructure volume in this.diskVolumeList) {
				volume.NoteManagerId(id);
			}
		}

	}
}
