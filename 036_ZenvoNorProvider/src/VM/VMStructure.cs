/*
 * Wraps a virtual machine's model together with its attached scenarios. It enumerates itself and
 * the common lower structures from its base.
 */
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM {
	public class VMStructure : MachineStructureBase {
		// サブオブジェクトへの参照
		List<Scenario> vmScenarioList = new List<Scenario>();

		// </summary>
		// コンストラクタ
		// </summary>
		public VMStructure() { }
		public VMStructure(Machine model)
			: base(model) { }


		// プロパティ
		internal List<Scenario> VMScenarioCollection {
			// Returns the live list, so callers add scenarios to it directly; EnumerateAll does
			// not yield these scenarios.
			get { return this.vmScenarioList; }
		}

		// <summary>
		//　下位オブジェクト列挙クラスの実体
		// </summary>
		public override IEnumerable<IStructure> EnumerateAll() {
			yield return this;
			foreach (IStructure item in EnumerateCommonLowers()) {
				yield return item;
			}
		}
	}
}
