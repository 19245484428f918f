/*
 * Holds the state of one part as a data-contract model: names, strings, statuses, counts and
 * flags. Every property except Identifier records its changes. Each such setter stores the value
 * and then, unless IgnoreDiffFlag is set, calls AddDiff with the property name, a type-name string
 * and the new value. ElementId is an alias for Identifier, and Uuid is a second, separately
 * tracked Guid.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// 部品
	/// </summary>
	[DataContract]
	public class Parts : ModelBase {
		/// <summary>
		/// Backing field for both Identifier and ElementId, kept apart from m_Uuid, so a part's
		/// element Guid and its UUID can hold different values.
		/// </summary>
		private Guid m_Identifier;
		private Guid m_Uuid;
		private String m_Name;
		private String m_Description;
		private String m_ShareValue;
		private String m_Product;
		private String m_Version;
		/// <summary>
		/// Enum-typed fields start at the enum's zero value until their setter runs.
		/// </summary>
		private HardwareStatus m_HardwareStatus;
		private ManagedStatus m_ManagedStatus;
		private PartsType m_Type;
		/// <summary>
		/// The Int32 fields Spec, Quantity, Limit and Reservation start at 0, and their setters
		/// take any value, negatives included, with no range check.
		/// </summary>
		private Int32 m_Spec;
		private String m_Location;
		private String m_Address;
		private String m_ExpandedAddress;
		/// <summary>
		/// Both bool fields start false.
		/// </summary>
		private bool m_VirtualFlag;
		private Int32 m_Quantity;
		private Int32 m_Limit;
		private String m_ConnectedDevice;
		private Int32 m_Reservation;
		private ManagedSubStatus m_ManagedSubStatus;
		private bool m_Disabled;

		#region メンバ定義
		/// <summary>
		/// 要素ID
		/// </summary>
		[DataMember]
		public override Guid ElementId {
			get { return this.Identifier; }
			// Delegates to Identifier, whose setter makes no AddDiff call, so setting ElementId on
			// a part leaves no diff entry.
			set { this.Identifier = value; }
		}
		/// <summary>
		/// 部品識別ID
		/// </summary>
		[DataMember]
		public Guid Identifier {
			get { return this.m_Identifier; }
			set { this.m_Identifier = value; }
		}
		/// <summary>
		/// UUID
		/// </summary>
		[DataMember]
		public Guid Uuid {
			get { return this.m_Uuid; }
			set {
				this.m_Uuid = value;
				if (!this.IgnoreDiffFlag) {
					// Unlike Identifier, this Guid is tracked: with IgnoreDiffFlag false, Uuid = g
					// records AddDiff("Uuid", "System.Guid", g).
					this.AddDiff("Uuid", "System.Guid", this.m_Uuid);
				}
			}
		}
		/// <summary>
		/// 部品名称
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
		/// 部品説明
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
		/// <summary>
		/// 共有値
		/// </summary>
		[DataMember]
		public String ShareValue {
			get { return this.m_ShareValue; }
			set {
				this.m_ShareValue = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("ShareValue", "System.String", this.m_ShareValue);
				}
			}
		}
		/// <summary>
		/// プロダクト
		/// </summary>
		[DataMember]
		public String Product {
			get { return this.m_Product; }
			set {
				this.m_Product = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("Product", "System.String", this.m_Product);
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
				this.m_Version = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("Version", "System.String", this.m_Version);
				}
			}
		}
		/// <summary>
		/// ハードウェア状態
		/// </summary>
		[DataMember]
		public HardwareStatus HardwareStatus {
			get { return this.m_HardwareStatus; }
			set {
				this.m_HardwareStatus = value;
				if (!this.IgnoreDiffFlag) {
					// Enum properties pass the bare enum name as the type string, as here with
					// "HardwareStatus" and likewise with "ManagedStatus", "PartsType" and
					// "ManagedSubStatus". Built-in types use System-qualified names.
					this.AddDiff("HardwareStatus", "HardwareStatus", this.m_HardwareStatus);
				}
			}
		}
		/// <summary>
		/// 管理状態
		/// </summary>
		[DataMember]
		public ManagedStatus ManagedStatus {
			get { return this.m_ManagedStatus; }
			set {
				this.m_ManagedStatus = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("ManagedStatus", "ManagedStatus", this.m_ManagedStatus);
				}
			}
		}
		/// <summary>
		/// 部品種別
		/// </summary>
		[DataMember]
		public PartsType Type {
			get { return this.m_Type; }
			set {
				this.m_Type = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("Type", "PartsType", this.m_Type);
				}
			}
		}
		/// <summary>
		/// スペック
		/// </summary>
		[DataMember]
		public Int32 Spec {
			get { return this.m_Spec; }
			set {
				// Stored exactly as given: Spec = -1 keeps -1 and passes -1 to AddDiff.
				this.m_Spec = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("Spec", "System.Int32", this.m_Spec);
				}
			}
		}
		/// <summary>
		/// 部品位置
		/// </summary>
		[DataMember]
		public String Location {
			get { return this.m_Location; }
			set {
				this.m_Location = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("Location", "System.String", this.m_Location);
				}
			}
		}
		/// <summary>
		/// アドレス
		/// </summary>
		[DataMember]
		public String Address {
			get { return this.m_Address; }
			set {
				this.m_Address = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("Address", "System.String", this.m_Address);
				}
			}
		}
		/// <summary>
		/// 拡張アドレス
		/// </summary>
		[DataMember]
		public String ExpandedAddress {
			get { return this.m_ExpandedAddress; }
			set {
				this.m_ExpandedAddress = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("ExpandedAddress", "System.String", this.m_ExpandedAddress);
				}
			}
		}
		/// <summary>
		/// 仮想フラグ
		/// </summary>
		[DataMember]
		public bool VirtualFlag {
			get { return this.m_VirtualFlag; }
			set {
				this.m_VirtualFlag = value;
				if (!this.IgnoreDiffFlag) {
					// The setter does not compare with the old value, so setting VirtualFlag =
					// false on a new instance still calls AddDiff with false, although the field
					// already held false.
					this.AddDiff("VirtualFlag", "System.Boolean", this.m_VirtualFlag);
				}
			}
		}
		/// <summary>
		/// 数量
		/// </summary>
		[DataMember]
		public Int32 Quantity {
			get { return this.m_Quantity; }
			set {
				this.m_Quantity = value;
				if (!this.IgnoreDiffFlag) {
					// Quantity is not checked against Limit or Reservation anywhere in this class,
					// so a quantity above the limit is accepted.
					this.AddDiff("Quantity", "System.Int32", this.m_Quantity);
				}
			}
		}
		/// <summary>
		/// 限界
		/// </summary>
		[DataMember]
		public Int32 Limit {
			get { return this.m_Limit; }
			set {
				this.m_Limit = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("Limit", "System.Int32", this.m_Limit);
				}
			}
		}
		/// <summary>
		/// 接続デバイス
		/// </summary>
		[DataMember]
		public String ConnectedDevice {
			get { return this.m_ConnectedDevice; }
			set {
				this.m_ConnectedDevice = value;
				if (!this.IgnoreDiffFlag) {
					this.AddDiff("ConnectedDevice", "System.String", this.m_ConnectedDevice);
				}
			}
		}
		/// <summary>
		/// 予約
		/// </summary>
		[DataMember]
		public Int32 Reservation {
			get { return this.m_Reservation; }
			set {
				this.m_Reservation = value;
				if (!this.IgnoreDiffFlag) {
					// Tagged "System.Int32" like Spec, Quantity and Limit, so a consumer of the
					// diffs must use the property name, not the type string, to tell these four
					// apart.
					this.AddDiff("Reservation", "System.Int32", this.m_Reservation);
				}
			}
		}
		/// <summary>
		/// サブ管理状態
		/// </summary>
		[DataMember]
		public ManagedSubStatus ManagedSubStatus {
			get { return this.m_ManagedSubStatus; }
			set {
				this.m_ManagedSubStatus = value;
				if (!this.IgnoreDiffFlag) {
					// ManagedSubStatus is recorded independently of ManagedStatus, and neither
					// setter adjusts the other.
					this.AddDiff("ManagedSubStatus", "ManagedSubStatus", this.m_ManagedSubStatus);
				}
			}
		}
		/// <summary>
		/// 無効フラグ
		/// </summary>
		[DataMember]
		public bool Disabled {
			get { return this.m_Disabled; }
			set {
				this.m_Disabled = value;
				if (!this.IgnoreDiffFlag) {
					// Disabled follows the same pattern as VirtualFlag: each assignment made while
					// IgnoreDiffFlag is false adds one diff.
					this.AddDiff("Disabled", "System.Boolean", this.m_Disabled);
				}
			}
		}
		#endregion
	}
}
