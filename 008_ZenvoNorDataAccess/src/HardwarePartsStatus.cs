/*
 * Holds the serializable status of one hardware part on a target machine, keeping the raw part
 * name and status strings in step with their enum forms and localized display texts. Setting
 * either the name or the status parses it into its enum (or None), looks up display text in
 * HardwarePartsStatusSetting and stamps UpTime with the local time. The constructors go through
 * these property setters, so every way in runs the same lookups. A small comparer then orders
 * SoftwareDetail items by Priority.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Globalization;

namespace ZenvoNor.DataAccess
{
	/// <summary>
	/// Entity class stores the status of hardware resources.
	/// </summary>
	[DataContract]
	public class HardwarePartsStatus
	{
		/// <summary>
		/// Backing fields are written only by the setters below, which keep the string and enum
		/// forms of name and status paired.
		/// </summary>
		private Guid targetId;
		private String name;
		private HardwarePartsStatusName hardwarePartsName;
		private String hardwarePartsDisplayName;
		private String status;
		private HardwarePartsState partsState;
		private String partsStateDisplayName;
		private DateTime? upTime;

		[DataMember]
		public Guid TargetId
		{
			get { return targetId; }
			set { targetId = value; }
		}

		[DataMember]
		public String Name
		{
			get { return name; }
			set
			{
				// The raw string is kept even when it is not a member of HardwarePartsStatusName;
				// only the enum falls back to None.
				name = value;
				if (name != null && Enum.IsDefined(typeof(HardwarePartsStatusName), name))
				{
					hardwarePartsName = (HardwarePartsStatusName)Enum.Parse(typeof(HardwarePartsStatusName), name);
				}
				else
				{
					hardwarePartsName = HardwarePartsStatusName.None;
				}

				// Going through the property rather than the field triggers the display-text
				// lookup and sets Disabled.
				HardwarePartsDisplayName = value;

				upTime = DateTime.Now;
			}
		}

		[DataMember]
		public HardwarePartsStatusName HardwarePartsName
		{
			get { return hardwarePartsName; }
			set
			{
				// None is ignored, so the enum constructor given None leaves name, display name
				// and upTime at their defaults.
				if (value != HardwarePartsStatusName.None)
				{
					hardwarePartsName = value;
					name = value.ToString();
					HardwarePartsDisplayName = value.ToString();

					upTime = DateTime.Now;
				}
			}
		}

		[DataMember]
		public String HardwarePartsDisplayName
		{
			get { return hardwarePartsDisplayName; }
			set
			{
				bool isSetText = false;

				// A specific culture such as ja-JP has ja as its parent, so its Japanese text is
				// picked; any other parent selects the en entry.
				string cultureName = CultureInfo.CurrentCulture.Parent.Name;
				foreach (HardwareParts item in HardwarePartsStatusSetting.partsNameList.ToArray())
				{
					if (item.Key.Equals(value))
					{
                        // Disabled is taken from the first entry whose Key matches, even when that
                        // entry has no text for the chosen culture.
                        Disabled = item.Disabled;
                        if (Disabled)
                        {
                            LogWriter.DebugLogRaw(string.Format("HardwareParts[{0}] disabled.", value));
                        }
                        
                        if (cultureName.Equals("ja"))
						{
							foreach (HardwarePartsDisplayName displayName in item.DisplayName)
							{
								if (displayName.CultureInfo.Equals("ja"))
								{
									hardwarePartsDisplayName = displayName.Value;
									isSetText = true;
									break;
								}
							}
							// Only the first matching entry is used; later entries with the same
							// key are never looked at.
							break;
						}
						else
						{
							foreach (HardwarePartsDisplayName displayName in item.DisplayName)
							{
								if (displayName.CultureInfo.Equals("en"))
								{
									hardwarePartsDisplayName = displayName.Value;
									isSetText = true;
									break;
								}
							}
							break;
						}
					}
				}
				// Without a match, the value itself is shown; for example, an unknown name "Fan2"
				// displays as "Fan2".
				if (!isSetText)
				{
					LogWriter.DebugLogRaw(String.Format("{0} is not found in partsNameList.", value));
					hardwarePartsDisplayName = value;
				}
			}
		}

		[DataMember]
		public String Status
		{
			get { return status; }
			set
			{
				status = value;
				if (value != null && Enum.IsDefined(typeof(HardwarePartsState), value))
				{
					partsState = (HardwarePartsState)Enum.Parse(typeof(HardwarePartsState), value);
				}
				else
				{
					partsState = HardwarePartsState.None;
				}
				// Like Name, this fills in the display text but works against partsStateNameList
				// and leaves Disabled untouched.
				PartsStateDisplayName = value;

				upTime = DateTime.Now;
			}
		}

		[DataMember]
		public HardwarePartsState PartsState
		{
			get { return partsState; }
			set
			{
				// None is ignored here too, so an existing status is not cleared through this
				// property.
				if (value != HardwarePartsState.None)
				{
					partsState = value;
					status = value.ToString();
					PartsStateDisplayName = value.ToString();

					upTime = DateTime.Now;
				}
			}
		}

		[DataMember]
		public String PartsStateDisplayName
		{
			get { return partsStateDisplayName; }
			set
			{
				bool isSetText = false;

				string cultureName = CultureInfo.CurrentCulture.Parent.Name;
				foreach (PartsStateState item in HardwarePartsStatusSetting.partsStateNameList.ToArray())
				{
					if (item.Key.Equals(value))
					{
						if (cultureName.Equals("ja"))
						{
							foreach (PartsStateStateDisplayName displayName in item.DisplayName)
							{
								if (displayName.CultureInfo.Equals("ja"))
								{
									partsStateDisplayName = displayName.Value;
									isSetText = true;
									break;
								}
							}
							break;
						}
						else
						{
							foreach (PartsStateStateDisplayName displayName in item.DisplayName)
							{
								if (displayName.CultureInfo.Equals("en"))
								{
									partsStateDisplayName = displayName.Value;
									isSetText = true;
									break;
								}
							}
							break;
						}
					}
				}
				if (!isSetText)
				{
					LogWriter.DebugLogRaw(String.Format("{0} is not found in partsStateNameList.", value));
					partsStateDisplayName = value;
				}	
			}
		}

		[DataMember]
		public DateTime? UpTime
		{
			get { return upTime; }
			set
			{
				upTime = value;
			}
		}
		/// <summary>
		/// Set only by the HardwarePartsDisplayName setter, from the matched parts entry.
		/// </summary>
		internal bool Disabled;

		/// <summary>
		/// Constructor
		/// </summary>
		public HardwarePartsStatus(Guid machineId, HardwarePartsStatusName partsName, HardwarePartsState status)
		{
			this.TargetId = machineId;
			this.HardwarePartsName = partsName;
			// The status is set after the name, and each setter stamps upTime; the later stamp
			// from the status is the one that remains.
			this.PartsState = status;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public HardwarePartsStatus(Guid machineId, String partsName, String status)
		{
			this.TargetId = machineId;
			this.Name = partsName;
			this.Status = status;
		}

		/// <summary>
		/// データアクセスで使用するハードウェア部品情報からデータ転送に使用する情報に変換します。
		/// </summary>
		public HardwarePartsStatus(ZenvoNor.Model.HardwarePartsStatus hardwarePartsStatus)
		{
			this.TargetId = hardwarePartsStatus.TargetId;
			this.Name = hardwarePartsStatus.HardwarePartsName;
			this.Status = hardwarePartsStatus.Status;
			// UpdateDate must have a value, because reading Value on an empty nullable throws;
			// this line replaces the stamp from the setters with the stored time, marked as local.
			this.UpTime = DateTime.SpecifyKind(hardwarePartsStatus.UpdateDate.Value, DateTimeKind.Local);
		}

		internal HardwarePartsStatus Clone()
		{
			// The string constructor repeats the lookups for the new object, and the explicit
			// UpTime copy keeps the original time instead of the moment of cloning.
			return new HardwarePartsStatus(this.TargetId, this.Name, this.Status)
			{
					UpTime = this.UpTime
			};
		}
	}

	/// <summary>
	/// デプロイデータコンパレータクラス
	/// </summary>
	class DeploymentDataCompare : IComparer<SoftwareDetail>
	{
		/// <summary>
		/// デプロイデータ比較処理
		/// </summary>
		/// <param name="x">比較データ</param>
		/// <param name="y">比較元データ</param>
		/// <returns>適用順について、x＜yの場合は-1、x＝yの場合は0、x＞yの場合は1を返す。</returns>
		public Int32 Compare(SoftwareDetail x, SoftwareDetail y)
		{
			// A negative result puts x first, so priorities 3 and 5 give -2 and the 3 is applied
			// before the 5.
			return x.Priority - y.Priority; // 昇順
		}

	}
}
