/*
 * Describes one item of installed software tied to a target by Guid, with its type, name, version
 * and description. Five setters store the value and, unless IgnoreDiffFlag is set, hand AddDiff
 * the property name, a type-name string and the new value: TargetId, Type, Name, Version and
 * Description. Identifier is stored without a diff, and ElementId reads and writes Identifier.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// インストールソフトウェア
	/// </summary>
	[DataContract]
	public class InstalledSoftware : ModelBase {
		private Guid m_Identifier;
		private Guid m_TargetId;
		private SoftwareType m_Type;
		private String m_Name;
		private String m_Version;
		private String m_Description;

		#region メンバ定義
		/// <summary>
		/// 要素ID
		/// </summary>
		[DataMember]
		public override Guid ElementId {
			get { return this.Identifier; }
			set { this.Identifier = value; }
		}
		/// <summary>
		/// インストールソフトウェア識別ID
		/// </summary>
		[DataMember]
		public Guid Identifier {
			get { return this.m_Identifier; }
			// No AddDiff call here, so changing the identifier, whether directly or through
			// ElementId, leaves no change record even when IgnoreDiffFlag is false.
			set { this.m_Identifier = value; }
		}
		/// <summary>
		/// 対象ID
		/// </summary>
		[DataMember]
		public Guid TargetId {
			get { return this.m_TargetId; }
			set {
				this.m_TargetId = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("TargetId", "System.Guid", this.m_TargetId);
				}
			}
		}
		/// <summary>
		/// ソフトウェア種別
		/// </summary>
		[DataMember]
		public SoftwareType Type {
			get { return this.m_Type; }
			set {
				this.m_Type = value;
				if (!this.IgnoreDiffFlag) {
					// The enum is tagged with the bare name "SoftwareType", while the built-in
					// types in this class use System-qualified names such as "System.String".
					this.AddDiff("Type", "SoftwareType", this.m_Type);
				}
			}
		}
		/// <summary>
		/// ソフトウェア名
		/// </summary>
		[DataMember]
		public String Name {
			get { return this.m_Name; }
			set {
				this.m_Name = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("Name", "System.String", this.m_Name);
				}
			}
		}
		/// <summary>
		/// バージョン
		/// </summary>
		[DataMember]
		public String Version {
			get { return this.m_Version; }
			set {
				// The setters never compare old and new values, so assigning the same version
				// string twice records two diffs.
				this.m_Version = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("Version", "System.String", this.m_Version);
				}
			}
		}
		/// <summary>
		/// ソフトウェア説明
		/// </summary>
		[DataMember]
		public String Description {
			get { return this.m_Description; }
			set {
				this.m_Description = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("Description", "System.String", this.m_Description);
				}
			}
		}
		#endregion
	}

}
