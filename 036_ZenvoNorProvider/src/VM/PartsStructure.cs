/*
 * Wraps one part model and links it to an optional disk controller, an optional device port and a
 * list of traffic shaping policy structures, exposing that subtree for enumeration.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM {
	public class PartsStructure : StructureBase<Parts> {
		// サブオブジェクトへの参照
		DiskControllerStructure diskController;
		DevicePortStructure devicePort;
		List<TrafficShapingPolicyStructure> tspList = new List<TrafficShapingPolicyStructure>();

		// プロパティ
		public DiskControllerStructure DiskController {
			get { return diskController; }
			set { diskController = value; }
		}

		public DevicePortStructure DevicePort {
			get { return devicePort; }
			set { devicePort = value; }
		}

		public ICollection<TrafficShapingPolicyStructure> TrafficShapingPolicyCollection {
			get {
				return this.tspList;
			}
		}

		// </summary>
		// コンストラクタ
		// </summary>
		public PartsStructure() { }
		public PartsStructure(Parts model)
			: base(model) { }

		// <summary>
		//　下位オブジェクト列挙クラスの実体
		// </summary>
		public override IEnumerable<IStructure> EnumerateAll() {
			// The order is fixed: the part itself, then the controller subtree, then the port
			// subtree, then each policy in list order. Unset links are skipped.
			yield return this;
			if (this.diskController != null) {
				foreach (IStructure item in this.diskController.EnumerateAll())
					yield return item;
			}
			if (this.devicePort != null) {
				foreach (IStructure item in this.devicePort.EnumerateAll())
					yield return item;
			}
			foreach (TrafficShapingPolicyStructure item1 in this.tspList) {
				foreach (IStructure item2 in item1.EnumerateAll())
					yield return item2;
			}
		}

		// <summary>
		//　MasterManagerへの参照を格納する
		// </summary>
		internal void NoteManagerId(Guid id) {
			// Only the disk controller branch receives the manager id; the device port and the
			// policies are not visited here.
			if (this.diskController == null) {
				return;
			}
			this.diskController.NoteManagerId(id);
		}

	}
}
