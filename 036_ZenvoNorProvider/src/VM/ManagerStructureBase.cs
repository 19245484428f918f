/*
 * Base for structures wrapping a Manager model, owning lists of VM and template children. Setting
 * IsOuter stores the flag and copies it to every VM and template currently in the lists.
 * EnumerateCommonLowers yields only template subtrees; the VM list is left for derived classes to
 * walk.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM {
	public abstract class ManagerStructureBase : StructureBase<ZenvoNor.Model.Manager> {

		#region Constructor

		public ManagerStructureBase()
			: base() {
		}

		public ManagerStructureBase(Manager model) : base(model) {
		}

		#endregion

		#region Privates

		// 子要素: VMServer
		private List<VMStructure> vmList = new List<VMStructure>();
		public ICollection<VMStructure> VMCollection {
			get { return this.vmList; }
		}

		// 子要素: Template(VMManager)
		private List<TemplateStructure> templateList = new List<TemplateStructure>();
		public ICollection<TemplateStructure> TemplateCollection {
			get { return this.templateList; }
		}

		#endregion

		#region IStructure メンバ

		internal override bool IsOuter {
			get {
				return base.IsOuter;
			}
			set {
				// 自身のプロパティ/サブ要素(外部参照情報)をセット
				base.IsOuter = value;

				// 特定の属性を持つ参照以下すべてに共通する情報のセットアップ
				foreach (var vm in this.vmList) {
					// Only children present at the time of the set are updated; items added
					// afterwards keep their own value.
					vm.IsOuter = value;
				}
				foreach (var template in this.templateList) {
					template.IsOuter = value;
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// サブ要素もすべて含めて列挙
		/// </summary>
		/// <returns></returns>
		public IEnumerable<IStructure> EnumerateCommonLowers() {
			// (superは扱わない)

			#region lower要素

			// Managerに直属するTemplateが持つ
			foreach (var template in this.templateList) {
				// Each template's subtree is yielded completely before the next template's, in
				// list order.
				foreach (var item in template.EnumerateAll()) {
					yield return item;
				}
			}

			#endregion

		}

		#endregion

	}

}
