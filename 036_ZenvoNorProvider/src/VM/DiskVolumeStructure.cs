/*
 * Wraps a disk volume model with its LUN and three integer settings (weight, limit, reservation),
 * plus an optional link to one disk partition structure. Enumeration and manager-id propagation
 * pass through to that partition only when it is set.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM {
	public class DiskVolumeStructure : StructureBase<DiskVolume> {
		// フィールド
		private int lun;
		private int weight;
		private int limit;
		private int reservation;

		// サブオブジェクトへの参照
		private DiskPartitionStructure diskPartition;

		// プロパティ
		public int Lun {
			get { return lun; }
			set { lun = value; }
		}

		public int Weight {
			get { return weight; }
			set { weight = value; }
		}

		public int Limit {
			get { return limit; }
			set { limit = value; }
		}
		public int Reservation {
			get { return reservation; }
			set { reservation = value; }
		}
		public DiskPartitionStructure DiskPartition {
			get { return diskPartition; }
			set { diskPartition = value; }
		}

		// </summary>
		// コンストラクタ
		// </summary>

		public DiskVolumeStructure() { }
		public DiskVolumeStructure(DiskVolume model)
			: base(model) { }

		// <summary>
		//　下位オブジェクト列挙クラスの実体
		// </summary>
		public override IEnumerable<IStructure> EnumerateAll() {
			yield return this;
			// A volume without a partition yields only itself, so a controller's enumeration still
			// works when the partition is unset.
			if (this.diskPartition != null) {
				foreach (IStructure item in this.diskPartition.EnumerateAll()) {
					yield return item;
				}
			}
		}

		// <summary>
		//　MasterManagerへの参照を格納する
		// </summary>
		internal void NoteManagerId(Guid id) {
			// No object below a volume other than its partition receives the id.
			if (this.diskPartition == null) {
				return;
			}
			this.diskPartition.NoteManagerId(id);
		}

	}
}
