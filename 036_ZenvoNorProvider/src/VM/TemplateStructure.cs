/*
 * Pairs a scenario model with a settable machine profile reference. Neither constructor sets the
 * profile, so it stays null until assigned.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM {
	public class TemplateStructure : StructureBase<Scenario> {
		// サブオブジェクトへの参照
		private MachineProfile machineProfile;

		// プロパティ
		public MachineProfile MachineProfile {
			get { return machineProfile; }
			set { machineProfile = value; }
		}

		// </summary>
		// コンストラクタ
		// </summary>

		public TemplateStructure() { }
		public TemplateStructure(Scenario model)
			: base(model) { 
		}
	}
}
