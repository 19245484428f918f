/*
 * Holds one hardware part status change record as a data contract: a target ID, part name, status,
 * event number, message and an optional time. Each [DataMember] property is a plain get and set
 * over its private field, so serialization reads and writes the state through these properties.
 * Clone builds a new instance through the internal constructor from the current values.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.DataAccess
{
	/// <summary>
	/// ハードウェア部品状態変更履歴を表します。
	/// </summary>
	[DataContract]
	public class HardwarePartsStatusHistory
	{

		private Guid targetId;
		private string hardwarePartsName;
		private string hardwarePartsStatus;
		private string eventNumber;
		private string message;
		private DateTime? upTime;
		
		/// <summary>
		/// The part name is written straight to its field while the other values go through their
		/// setters; since every setter only stores the value, both routes give the same state.
		/// </summary>
		internal HardwarePartsStatusHistory(Guid targetId, string partsName, string status, string eventNumber, string message, DateTime? upTime)
		{
			this.TargetId = targetId;
			this.hardwarePartsName = partsName;
			this.HardwarePartsStatus = status;
			this.EventNumber = eventNumber;
			this.Message = message;
			this.UpTime = upTime;
		}

		/// <summary>
		/// サーバ定義の ID を取得、設定をします。
		/// </summary>
		[DataMember]
		public Guid TargetId
		{
			get
			{
				return this.targetId;
			}
			set
			{
				this.targetId = value;
			}
		}
		
		/// <summary>
		/// ハードウェア部品状態変更履歴の HardwarePartsName を取得、設定をします。
		/// </summary>
		[DataMember]
		public string HardwarePartsName
		{
			get
			{
				return this.hardwarePartsName;
			}
            set
            {
                hardwarePartsName = value;
            }
		}

		/// <summary>
		/// ハードウェア部品状態変更履歴の HardwarePartsStatus を取得、設定をします。
		/// </summary>
		[DataMember]
		public string HardwarePartsStatus
		{
			get
			{
				return this.hardwarePartsStatus;
			}
			set
			{
				this.hardwarePartsStatus = value;
			}
		}
		
		/// <summary>
		/// ハードウェア部品状態変更履歴の EventNumber を取得、設定をします。
		/// </summary>
		[DataMember]
		public string EventNumber
		{
			get
			{
				return this.eventNumber;
			}
			set
			{
				this.eventNumber = value;
			}
		}

		/// <summary>
		/// ハードウェア部品状態変更履歴の Message を取得、設定をします。
		/// </summary>
		[DataMember]
		public string Message
		{
			get
			{
				return this.message;
			}
			set
			{
				this.message = value;
			}
		}

		/// <summary>
		/// ハードウェア部品状態変更履歴の UpTime を取得、設定をします。
		/// </summary>
		[DataMember]
		public DateTime? UpTime
		{
			get
			{
				return this.upTime;
			}
			set
			{
				this.upTime = value;
			}
		}

		/// <summary>
		/// このインスタンスのクローンを生成し、返却します。
		/// </summary>
		/// <returns>このインスタンスのクローン</returns>
		internal HardwarePartsStatusHistory Clone()
		{
			// Every field is a Guid, a string or a nullable DateTime, none of which can be changed
			// in place, so later edits to the clone's properties never reach this instance.
			HardwarePartsStatusHistory result = new HardwarePartsStatusHistory(this.targetId, this.HardwarePartsName, this.HardwarePartsStatus, this.EventNumber, this.Message, this.UpTime);
			return result;
		}
	}
}
