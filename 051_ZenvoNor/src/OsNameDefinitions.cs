using System;
using System.Xml.Serialization;

namespace ZenvoNor
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
	public class OsNameDefinitions
	{
		private OsNameDefinitionsNameInfo[] itemsField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("NameInfo", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public OsNameDefinitionsNameInfo[] Items
		{
			get
			{
				return this.itemsField;
			}
			set
			{
				this.itemsField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class OsNameDefinitionsNameInfo
	{
		private string osNameField;

		private string osNameIdField;

		private string osTypeField;

		private OsNameDefinitionsNameInfoOsNameCode[] osNameCodeField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string OsName
		{
			get
			{
				return this.osNameField;
			}
			set
			{
				this.osNameField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string OsNameId
		{
			get
			{
				return this.osNameIdField;
			}
			set
			{
				this.osNameIdField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string OsType
		{
			get
			{
				return this.osTypeField;
			}
			set
			{
				this.osTypeField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("OsNameCode", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
		public OsNameDefinitionsNameInfoOsNameCode[] OsNameCode
		{
			get
			{
				return this.osNameCodeField;
			}
			set
			{
				this.osNameCodeField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class OsNameDefinitionsNameInfoOsNameCode
	{
		private string productField;

		private string valueField;

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string product
		{
			get
			{
				return this.productField;
			}
			set
			{
				this.productField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlTextAttribute()]
		public string Value
		{
			get
			{
				return this.valueField;
			}
			set
			{
				this.valueField = value;
			}
		}
	}
}
