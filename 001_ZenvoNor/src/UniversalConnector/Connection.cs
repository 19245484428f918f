using System;
using System.Collections.Generic;


namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 機器アカウントのデータ契約の基底クラスです。<br />
	/// 継承する場合は [System.Runtime.Serialization.KnownTypeAttribute] 属性を使用し、派生クラスを明示してください。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "MachineAccountSpec")]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.DeleteMachineAccountSpec))]
	[System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.UpdateMachineAccountSpec))]
	public class MachineAccountSpec : OperationContractSpec
	{

		/// <summary>
		/// 機器IDです。
		/// </summary>
		private System.Guid MachineIdField;

		/// <summary>
		/// 機器IDです。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid MachineId
		{
			get
			{
				return this.MachineIdField;
			}
			set
			{
				this.MachineIdField = value;
			}
		}
	}

	/// <summary>
	/// 機器アカウント更新に使用する機器アカウントのデータ契約を示すクラスです。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "UpdateMachineAccountSpec")]
	public class UpdateMachineAccountSpec : MachineAccountSpec
	{

		/// <summary>
		/// 機器アカウント情報です。
		/// </summary>
		private ZenvoNor.Model.MachineAccount AccountField;

		/// <summary>
		/// 強制実行モードです。<br />
		/// true : 強制実行<br />
		/// false: 強制実行しない
		/// </summary>
		private bool IsForceField;

		/// <summary>
		/// 機器アカウントIdです。
		/// </summary>
		private System.Guid MachineAccountIdField;

		/// <summary>
		/// 有効化されているプロトコルの一覧です。
		/// </summary>
		private System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, bool>[] ProtocolListField;

		/// <summary>
		/// 機器のIPアドレス(Management IP Address)の範囲です。
		/// </summary>
		private TargetRange TargetRangeField;

		/// <summary>
		/// 機器アカウント情報です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.MachineAccount Account
		{
			get
			{
				return this.AccountField;
			}
			set
			{
				this.AccountField = value;
			}
		}

		/// <summary>
		/// 強制実行モードです。<br />
		/// true : 強制実行<br />
		/// false: 強制実行しない
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsForce
		{
			get
			{
				return this.IsForceField;
			}
			set
			{
				this.IsForceField = value;
			}
		}

		/// <summary>
		/// 機器アカウントIdです。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid MachineAccountId
		{
			get
			{
				return this.MachineAccountIdField;
			}
			set
			{
				this.MachineAccountIdField = value;
			}
		}

		/// <summary>
		/// 有効化されているプロトコルの一覧です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, bool>[] ProtocolList
		{
			get
			{
				return this.ProtocolListField;
			}
			set
			{
				this.ProtocolListField = value;
			}
		}

		/// <summary>
		/// 機器のIPアドレス(Management IP Address)の範囲です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public TargetRange TargetRange
		{
			get
			{
				return this.TargetRangeField;
			}
			set
			{
				this.TargetRangeField = value;
			}
		}
	}

	/// <summary>
	/// 機器アカウントの削除に使用する機器アカウントのデータ契約を示すクラスです。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "DeleteMachineAccountSpec")]
	public class DeleteMachineAccountSpec : MachineAccountSpec
	{

		/// <summary>
		/// 機器アカウントIdです。
		/// </summary>
		private System.Guid[] MachineAccountIdsField;

		/// <summary>
		/// 機器アカウントIdです。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid[] MachineAccountIds
		{
			get
			{
				return this.MachineAccountIdsField;
			}
			set
			{
				this.MachineAccountIdsField = value;
			}
		}
	}

}
