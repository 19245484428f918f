using System;



namespace ZenvoNor.UniversalConnector
{
	 /// <summary>
	///オリジナルオブジェクトで使用するデータ契約です。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "CreateCustomObjectSpec")]
	public class CreateCustomObjectSpec : OperationContractSpec
	{

		/// <summary>
		/// ファイルパスです。
		/// </summary>
		private string FilePathField;

		/// <summary>
		/// 名前です。
		/// </summary>
		private string NameField;

		/// <summary>
		/// 固有IDです。
		/// </summary>
		private string UniqueIdField;
		/// <summary>
		/// ファイルパスです。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string FilePath
		{
			get
			{
				return this.FilePathField;
			}
			set
			{
				this.FilePathField = value;
			}
		}

		/// <summary>
		/// 名前です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get
			{
				return this.NameField;
			}
			set
			{
				this.NameField = value;
			}
		}

		/// <summary>
		/// 固有IDです。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string UniqueId
		{
			get
			{
				return this.UniqueIdField;
			}
			set
			{
				this.UniqueIdField = value;
			}
		}
	}
	 /// <summary>
	///オリジナルオブジェクトで使用するデータ契約です。
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "DeleteCustomObjectSpec")]
	public class DeleteCustomObjectSpec : OperationContractSpec
	{

		/// <summary>
		/// 名称フィールド
		/// </summary>		
		private string NameField;
		
		/// <summary>
		/// オリジナル機器名です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get
			{
				return this.NameField;
			}
			set
			{
				this.NameField = value;
			}
		}
	}

	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "FetchCustomObjectSpec")]
	public class FetchCustomObjectSpec : OperationContractSpec
	{
		/// <summary>
		/// オリジナル機器名<br />
		/// </summary>
		private string[] NamesField;

		/// <summary>
		/// オリジナル機器名<br />
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string[] Names
		{
			get
			{
				return this.NamesField;
			}
			set
			{
				this.NamesField = value;
			}
		}
	}

	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "CustomObjectDetail")]
	public class CustomObjectDetail : OperationContractSpec
	{

		/// <summary>
		/// オリジナル機器情報です。
		/// </summary>
		private ZenvoNor.Model.CustomObject CustomObjectField;

		/// <summary>
		/// ノード情報詳細です。
		/// </summary>
		private CustomObjectNodeDetail[] NodeDetailListField;

		/// <summary>
		/// 関連付けの情報です。
		/// </summary>
		private RelationSetting[] RelationSettingField;
		/// <summary>
		/// オリジナル機器情報です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.CustomObject CustomObject
		{
			get
			{
				return this.CustomObjectField;
			}
			set
			{
				this.CustomObjectField = value;
			}
		}

		/// <summary>
		/// ノード情報詳細です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public CustomObjectNodeDetail[] NodeDetailList
		{
			get
			{
				return this.NodeDetailListField;
			}
			set
			{
				this.NodeDetailListField = value;
			}
		}

		/// <summary>
		/// 関連付けの情報です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public RelationSetting[] RelationSetting
		{
			get
			{
				return this.RelationSettingField;
			}
			set
			{
				this.RelationSettingField = value;
			}
		}
	}

	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "CustomObjectNodeDetail")]
	public class CustomObjectNodeDetail : OperationContractSpec
	{

		/// <summary>
		/// ノード情報詳細です。
		/// </summary>
		private CustomObjectNodeDetail[] ChildNodeListField;

		/// <summary>
		/// オリジナルノード情報です。
		/// </summary>
		private ZenvoNor.Model.CustomObjectNode CustomObjectNodeField;

		/// <summary>
		/// 関連付けの情報です。
		/// </summary>
		private RelationSetting[] RelationSettingField;

		/// <summary>
		/// ノード情報詳細です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public CustomObjectNodeDetail[] ChildNodeList
		{
			get
			{
				return this.ChildNodeListField;
			}
			set
			{
				this.ChildNodeListField = value;
			}
		}

		/// <summary>
		/// オリジナルノード情報です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.CustomObjectNode CustomObjectNode
		{
			get
			{
				return this.CustomObjectNodeField;
			}
			set
			{
				this.CustomObjectNodeField = value;
			}
		}

		/// <summary>
		/// 関連付けの情報です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public RelationSetting[] RelationSetting
		{
			get
			{
				return this.RelationSettingField;
			}
			set
			{
				this.RelationSettingField = value;
			}
		}
	}
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "RelationSetting")]
	public class RelationSetting : OperationContractSpec
	{

		/// <summary>
		/// バインド先のオブジェクトの種類です。
		/// </summary>
		private ObjectDirection BoundField;

		/// <summary>
		/// 識別子です。
		/// </summary>
		private System.Guid IdentifierField;

		/// <summary>
		/// 親ノードのIDです。
		/// </summary>
		private System.Guid ParentIdField;

		/// <summary>
		/// 関連名です。
		/// </summary>
		private string RelationNameField;

		/// <summary>
		/// 関連タイプです。
		/// </summary>
		private IntegratedTopologyNodeType RelationTypeField;

		/// <summary>
		/// バインド先のオブジェクトの種類です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public ObjectDirection Bound
		{
			get
			{
				return this.BoundField;
			}
			set
			{
				this.BoundField = value;
			}
		}

		/// <summary>
		/// 識別子です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid Identifier
		{
			get
			{
				return this.IdentifierField;
			}
			set
			{
				if((this.IdentifierField.Equals(value) != true))
				{
					this.IdentifierField = value;
				}
			}
		}

		/// <summary>
		/// 親ノードのIDです。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid ParentId
		{
			get
			{
				return this.ParentIdField;
			}
			set
			{
				if((this.ParentIdField.Equals(value) != true))
				{
					this.ParentIdField = value;
				}
			}
		}

		/// <summary>
		/// 関連名です。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string RelationName
		{
			get
			{
				return this.RelationNameField;
			}
			set
			{
				this.RelationNameField = value;
			}
		}

		/// <summary>
		/// 関連タイプです。
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public IntegratedTopologyNodeType RelationType
		{
			get
			{
				return this.RelationTypeField;
			}
			set
			{
				this.RelationTypeField = value;
			}
		}
	}
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector", Name = "UpdateObjectByXmlSpec")]
	public class UpdateObjectByXmlSpec : OperationContractSpec
	{
		/// <summary>
		/// オリジナル機器情報のXMLファイルパス<br />
		/// </summary>
		private string FilePathField;
		/// <summary>
		/// オリジナル機器情報のXMLファイルの固有IDとオリジナル機器の固有IDが不一致の場合でも<br />
		/// 強制的に更新するかどうかを示す値<br />
		/// true: 固有IDの不一致に関わらず更新<br />
		/// false: 固有IDが一致している場合のみ更新<br />
		/// </summary>
		private bool ForceField;

		/// <summary>
		/// オリジナル機器名<br />
		/// </summary>
		private string NameField;

		/// <summary>
		/// オリジナル機器情報のXMLファイルパス<br />
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string FilePath
		{
			get
			{
				return this.FilePathField;
			}
			set
			{
				this.FilePathField = value;
			}
		}

		/// <summary>
		/// オリジナル機器情報のXMLファイルの固有IDとオリジナル機器の固有IDが不一致の場合でも<br />
		/// 強制的に更新するかどうかを示す値<br />
		/// true: 固有IDの不一致に関わらず更新<br />
		/// false: 固有IDが一致している場合のみ更新<br />
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool Force
		{
			get
			{
				return this.ForceField;
			}
			set
			{
				this.ForceField = value;
			}
		}

		/// <summary>
		/// オリジナル機器名<br />
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get
			{
				return this.NameField;
			}
			set
			{
				this.NameField = value;
			}
		}
	}
}
