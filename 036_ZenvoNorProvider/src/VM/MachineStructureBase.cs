/*
 * Base for structures wrapping a Machine model, holding the children shared by every machine kind:
 * an optional parts group, optional installed software and a list of machine configurations.
 * EnumerateCommonLowers flattens those children without yielding the machine itself, so a caller
 * wanting the machine in the sequence must yield it separately. NoteManagerId forwards the ID only
 * to the parts group and is virtual so derived types can reach their other children.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM {
	/// <summary>
	/// Machine関連のデータすべてに共通する代表部分
	/// </summary>
	public abstract class MachineStructureBase : StructureBase<ZenvoNor.Model.Machine> {

		#region Constructor

		public MachineStructureBase()
			: base() {
		}

		public MachineStructureBase(ZenvoNor.Model.Machine model)
			: base(model) {
		}
		#endregion

		#region Privates

		// 子要素: PartsGrop
		private PartsGroupStructure partsGroup = null;
		public PartsGroupStructure PartsGroup {
			get { return this.partsGroup; }
			set { this.partsGroup = value; }
		}

		// 子要素: InstalledSoftware
		private InstalledSoftwareStructure installedSoftware = null;
		public InstalledSoftwareStructure InstalledSoftware {
			get { return this.installedSoftware; }
			set { this.installedSoftware = value; }
		}

		// 子要素: MachineConfiguration
		private List<MachineConfigurationStructure> mcList = new List<MachineConfigurationStructure>();
		public ICollection<MachineConfigurationStructure> MachineConfigurationCollection {
			get { return this.mcList; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// サブ要素をすべて含めて列挙(directは含まない)
		/// </summary>
		/// <returns></returns>
		public IEnumerable<IStructure> EnumerateCommonLowers() {

			// (directは扱わない)

			#region lower要素

			// 子孫要素
			if (this.partsGroup != null) foreach (var item in this.partsGroup.EnumerateAll()) {
				yield return item;
			}
			// Both single children start as null and are skipped while unset, so a machine with no
			// children yields nothing.
			if (this.installedSoftware != null) foreach (var item in this.installedSoftware.EnumerateAll()) {
				yield return item;
			}
			foreach (var dummy in this.mcList) {
				foreach (var item in dummy.EnumerateAll()) {
					yield return item;
				}
			}

			#endregion

		}

		/// <summary>
		/// 自身とサブ要素すべてに、親のManagerのIDを登録
		/// - PartsGroup以下を扱う
		/// - その他の要素はオーバーライド先が扱う
		/// </summary>
		/// <param name="id"></param>
		internal virtual void NoteManagerId(Guid id) {
			// With no parts group this returns without effect; installed software and
			// configurations never receive the manager ID here.
			if (this.PartsGroup == null) return;
			this.PartsGroup.NoteManagerId(id);
		}

		#endregion
	}
}
