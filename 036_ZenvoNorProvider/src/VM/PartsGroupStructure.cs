/*
 * Wraps a parts group model, owns its parts structures and keeps a lazily built map from HBA
 * address to HBA number. AddHbaNumber fills that map and the running maximum, and GetHbaNumber,
 * GetHbaNumbersInUse and MaxHbaNumber read them back, so they reflect only HBAs added before the
 * call.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM {
	public class PartsGroupStructure : StructureBase<PartsGroup> {
		// サブオブジェクトへの参照
		List<PartsStructure> partsList = new List<PartsStructure>();

		Dictionary<string, int> hbaNumbers;
		/// <summary>
		/// Starts at -1 so an empty group reports no number, and it only rises, even when an
		/// address is re-added with a smaller number.
		/// </summary>
		int maxHbaNumber = -1;

		// プロパティ

		public ICollection<PartsStructure> PartsCollection {
			get { return this.partsList; }
		}

		internal int MaxHbaNumber {
			get { return this.maxHbaNumber; }
		}

		internal void AddHbaNumber(Parts hba) {
			if (string.IsNullOrEmpty(hba.Address)) {
				return;
			}
			int number = ParseHbaNumber(hba.Location);
			if (number < 0) {
				return;
			}

			if (this.hbaNumbers == null) {
				this.hbaNumbers = new Dictionary<string, int>();
			}

			// A repeated address overwrites its earlier number: adding address A with location "2"
			// and then "5" leaves A mapped to 5 and the maximum at 5.
			this.hbaNumbers[hba.Address] = number;

			if (number > this.maxHbaNumber) {
				this.maxHbaNumber = number;
			}
		}

		internal int GetHbaNumber(string address) {
			if (string.IsNullOrEmpty(address)) {
				return -1;
			}

			if (this.hbaNumbers == null) {
				return -1;
			}

			int number;
			if (!this.hbaNumbers.TryGetValue(address, out number)) {
				return -1;
			}

			return number;
		}

		internal HashSet<int> GetHbaNumbersInUse() {
			if (this.hbaNumbers == null) {
				return new HashSet<int>();
			} else {
				// Numbers held by different addresses collapse into one entry of the set.
				return new HashSet<int>(this.hbaNumbers.Values);
			}
		}

		int ParseHbaNumber(string hbaNumber) {
			if (string.IsNullOrEmpty(hbaNumber)) {
				return -1;
			}
			// Any parse failure, such as "x1" or an overflowing value, yields -1, which
			// AddHbaNumber treats as a reason to skip the HBA.
			try {
				return int.Parse(hbaNumber);
			} catch {
			}
			return -1;
		}

		// </summary>
		// コンストラクタ
		// </summary>

		public PartsGroupStructure() { }
		public PartsGroupStructure(PartsGroup model)
			: base(model) { }


		// <summary>
		//　下位オブジェクト列挙クラスの実体
		// </summary>
		public override IEnumerable<IStructure> EnumerateAll() {
			yield return this;
			foreach (PartsStructure f in  this.partsList) {
				foreach (IStructure item in f.EnumerateAll())
					yield return item;
			}
		}

		// <summary>
		//　MasterManagerへの参照を格納する
		// </summary>
		internal void NoteManagerId(Guid id) {
			foreach (PartsStructure parts in this.partsList) {
				parts.NoteManagerId(id);
			}
		}

	}
}
