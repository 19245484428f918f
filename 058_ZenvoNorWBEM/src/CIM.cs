#pragma warning disable 1591

using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ZenvoNor.WBEM
{
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class CIM
{

	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("DECLARATION", typeof(DECLARATION))]
	[System.Xml.Serialization.XmlElementAttribute("MESSAGE", typeof(MESSAGE))]
	public object Item;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string CIMVERSION;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string DTDVERSION;

    /// <remarks/>
    public CIM()
	{
	}

	public CIM(string dtdVersion, string cimVersion)
	{
		this.DTDVERSION = dtdVersion;
		this.CIMVERSION = cimVersion;
	}
	
	/// <summary>
	/// MESSAGEを取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public MESSAGE _Message
	{
		get
		{
			return Item as MESSAGE;
		}
	}
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class DECLARATION
{
	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("DECLGROUP", typeof(DECLGROUP))]
	[System.Xml.Serialization.XmlElementAttribute("DECLGROUP.WITHNAME", typeof(DECLGROUPWITHNAME))]
	[System.Xml.Serialization.XmlElementAttribute("DECLGROUP.WITHPATH", typeof(DECLGROUPWITHPATH))]
	public object[] Items;
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class DECLGROUP
{

	/// <remarks/>
	[System.Xml.Serialization.XmlArrayItemAttribute("NAMESPACE", IsNullable = false)]
	public NAMESPACE[] LOCALNAMESPACEPATH;

	/// <remarks/>
	public NAMESPACEPATH NAMESPACEPATH;

	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("QUALIFIER.DECLARATION")]
	public QUALIFIERDECLARATION[] QUALIFIERDECLARATION;

	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("VALUE.OBJECT")]
	public VALUEOBJECT[] VALUEOBJECT;
}

/// <summary>
/// 名前空間。
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class NAMESPACE
{

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string NAME;

	/// <remarks/>
    public NAMESPACE()
	{
	}

	/// <remarks/>
    public NAMESPACE(string name)
	{
		this.NAME = name;
	}
	
	/// <summary>
	/// 名前空間名を返します。
	/// </summary>
	/// <returns>名前空間名。</returns>
	public override string ToString()
	{
		return this.NAME;
	}
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class NAMESPACEPATH : IObjectPath
{

	/// <remarks/>
	public string HOST;

	/// <remarks/>
	[System.Xml.Serialization.XmlArrayItemAttribute("NAMESPACE", IsNullable = false)]
	public NAMESPACE[] LOCALNAMESPACEPATH;
	
	/// <summary>
	/// オブジェクトパスを文字列で取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public string _Name
	{
		get { return this.ToString(); }
	}
	
	/// <remarks/>
  public NAMESPACEPATH()
	{
	}
	
	/// <summary>
	/// 名前空間文字列を返します。
	/// </summary>
	/// <returns>名前空間文字列。</returns>
    public override string ToString()
	{
		if (this.LOCALNAMESPACEPATH == null || this.LOCALNAMESPACEPATH.Length == 0)
		{
			return string.Empty;
	}
		return string.Join<NAMESPACE>("/", this.LOCALNAMESPACEPATH);
}
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute("QUALIFIER.DECLARATION", Namespace = "", IsNullable = false)]
public class QUALIFIERDECLARATION
{

	/// <remarks/>
	public SCOPE SCOPE;

	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("VALUE", typeof(string))]
	[System.Xml.Serialization.XmlElementAttribute("VALUE.ARRAY", typeof(VALUEARRAY))]
	public object Item;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string NAME;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public QUALIFIERDECLARATIONTYPE TYPE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public QUALIFIERDECLARATIONISARRAY ISARRAY;

	/// <remarks/>
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool ISARRAYSpecified;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string ARRAYSIZE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(QUALIFIERDECLARATIONOVERRIDABLE.@true)]
	public QUALIFIERDECLARATIONOVERRIDABLE OVERRIDABLE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(QUALIFIERDECLARATIONTOSUBCLASS.@true)]
	public QUALIFIERDECLARATIONTOSUBCLASS TOSUBCLASS;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(QUALIFIERDECLARATIONTOINSTANCE.@false)]
	public QUALIFIERDECLARATIONTOINSTANCE TOINSTANCE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(QUALIFIERDECLARATIONTRANSLATABLE.@false)]
	public QUALIFIERDECLARATIONTRANSLATABLE TRANSLATABLE;

	/// <remarks/>
	public QUALIFIERDECLARATION()
	{
		this.OVERRIDABLE = QUALIFIERDECLARATIONOVERRIDABLE.@true;
		this.TOSUBCLASS = QUALIFIERDECLARATIONTOSUBCLASS.@true;
		this.TOINSTANCE = QUALIFIERDECLARATIONTOINSTANCE.@false;
		this.TRANSLATABLE = QUALIFIERDECLARATIONTRANSLATABLE.@false;
	}
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class SCOPE
{

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(SCOPECLASS.@false)]
	public SCOPECLASS CLASS;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(SCOPEASSOCIATION.@false)]
	public SCOPEASSOCIATION ASSOCIATION;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(SCOPEREFERENCE.@false)]
	public SCOPEREFERENCE REFERENCE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(SCOPEPROPERTY.@false)]
	public SCOPEPROPERTY PROPERTY;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(SCOPEMETHOD.@false)]
	public SCOPEMETHOD METHOD;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(SCOPEPARAMETER.@false)]
	public SCOPEPARAMETER PARAMETER;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(SCOPEINDICATION.@false)]
	public SCOPEINDICATION INDICATION;

	/// <remarks/>
    public SCOPE()
	{
		this.CLASS = SCOPECLASS.@false;
		this.ASSOCIATION = SCOPEASSOCIATION.@false;
		this.REFERENCE = SCOPEREFERENCE.@false;
		this.PROPERTY = SCOPEPROPERTY.@false;
		this.METHOD = SCOPEMETHOD.@false;
		this.PARAMETER = SCOPEPARAMETER.@false;
		this.INDICATION = SCOPEINDICATION.@false;
	}
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute("VALUE.ARRAY", Namespace = "", IsNullable = false)]
public class VALUEARRAY
{
	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("VALUE")]
	public string[] VALUE;
	
	/// <remarks/>
  public VALUEARRAY()
	{
	}
	
	/// <remarks/>
	public VALUEARRAY(params string[] value)
	{
		this.VALUE = value;
	}
	
	/// <summary>
	/// 文字列表現を返します。
	/// </summary>
	/// <returns>文字列表現。</returns>
	public override string ToString()
	{
		if (this.VALUE == null)
		{
			return string.Empty;
		}
		return string.Join(",", this.VALUE);
	}
	
	/// <summary>
	/// 文字列に暗黙的に変換します。
	/// </summary>
	/// <param name="array">配列。</param>
	/// <returns>暗黙的に変換した文字列。</returns>
	public static implicit operator string(VALUEARRAY array)
	{
		return array.ToString();
	}
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute("VALUE.OBJECT", Namespace = "", IsNullable = false)]
public class VALUEOBJECT
{

	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("CLASS", typeof(CLASS))]
	[System.Xml.Serialization.XmlElementAttribute("INSTANCE", typeof(INSTANCE))]
	public object Item;
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class CLASS
{

	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("QUALIFIER")]
	public QUALIFIER[] QUALIFIER;

	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("PROPERTY", typeof(PROPERTY))]
	[System.Xml.Serialization.XmlElementAttribute("PROPERTY.ARRAY", typeof(PROPERTYARRAY))]
	[System.Xml.Serialization.XmlElementAttribute("PROPERTY.REFERENCE", typeof(PROPERTYREFERENCE))]
	public object[] Items;

	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("METHOD")]
	public METHOD[] METHOD;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string NAME;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string SUPERCLASS;


	/// <summary>
	/// プロパティリストを取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public PropertyList _Properties
	{
		get
		{
			if (this.Items == null)
			{
				return new PropertyList();
			}
			return new PropertyList(this.Items);
		}
	}
	
	/// <summary>
	/// メソッドリストを取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public MethodList _Methods
	{
		get
		{
			if (this.METHOD == null)
			{
				return new MethodList();
			}
			return new MethodList(this.METHOD);
		}
	}
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class QUALIFIER : ICimItem
{

	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("VALUE", typeof(string))]
	[System.Xml.Serialization.XmlElementAttribute("VALUE.ARRAY", typeof(VALUEARRAY))]
	public object Item;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string NAME;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public QUALIFIERTYPE TYPE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(QUALIFIERPROPAGATED.@false)]
	public QUALIFIERPROPAGATED PROPAGATED;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(QUALIFIEROVERRIDABLE.@true)]
	public QUALIFIEROVERRIDABLE OVERRIDABLE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(QUALIFIERTOSUBCLASS.@true)]
	public QUALIFIERTOSUBCLASS TOSUBCLASS;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(QUALIFIERTOINSTANCE.@false)]
	public QUALIFIERTOINSTANCE TOINSTANCE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(QUALIFIERTRANSLATABLE.@false)]
	public QUALIFIERTRANSLATABLE TRANSLATABLE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace = "http://www.w3.org/XML/1998/namespace")]
	public string lang;

	/// <remarks/>
	public QUALIFIER()
	{
		this.PROPAGATED = QUALIFIERPROPAGATED.@false;
		this.OVERRIDABLE = QUALIFIEROVERRIDABLE.@true;
		this.TOSUBCLASS = QUALIFIERTOSUBCLASS.@true;
		this.TOINSTANCE = QUALIFIERTOINSTANCE.@false;
		this.TRANSLATABLE = QUALIFIERTRANSLATABLE.@false;
	}
	
	/// <summary>
	/// 名前を取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public string _Name
	{
		get { return this.NAME; }
	}
	
	/// <summary>
	/// 値一覧を取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public List<string> _Values
	{
		get
		{
			List<string> retVal = new List<string>();
			if (this.Item == null)
			{
				return retVal;
			}
			if (this.Item is string)
			{
				retVal.Add((string)this.Item);
			}
			else if (this.Item is VALUEARRAY && ((VALUEARRAY)this.Item).VALUE != null)
			{
				retVal.AddRange(((VALUEARRAY)this.Item).VALUE);
			}
			return retVal;
		}
	}
	/// <summary>
	/// 値一覧を取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public List<string> _ValueList
	{
		get
		{
			List<string> retVal = new List<string>();
			if (this.Item == null)
			{
				return retVal;
			}
			if (this.Item is string)
			{
				retVal.Add(convertValue((string)this.Item));
			}
			else if (this.Item is VALUEARRAY && ((VALUEARRAY)this.Item).VALUE != null)
			{
				foreach (string s in ((VALUEARRAY)this.Item).VALUE)
				{
					retVal.Add(convertValue(s));
				}
			}
			return retVal;
		}
	}
	
	string convertValue(string value)
	{
		if (value == null)
		{
			return string.Empty;
		}
		string retVal;
		switch (this.TYPE)
		{
			case QUALIFIERTYPE.uint8:
			case QUALIFIERTYPE.sint8:
			case QUALIFIERTYPE.uint16:
			case QUALIFIERTYPE.sint16:
			case QUALIFIERTYPE.uint32:
			case QUALIFIERTYPE.sint32:
			case QUALIFIERTYPE.uint64:
			case QUALIFIERTYPE.sint64:
				WbemUtility.TryConvertToIntStr(value, out retVal);
				break;
			case QUALIFIERTYPE.boolean:
				WbemUtility.TryConvertToBoolStr(value, out retVal);
				break;
			case QUALIFIERTYPE.real32:
			case QUALIFIERTYPE.real64:
				WbemUtility.TryConvertToRealStr(value, out retVal);
				break;
			default:
				retVal = value;
				break;
		}
		return retVal;
	}
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class PROPERTY : ICimProperty, ICimItem
{
	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("QUALIFIER")]
	public QUALIFIER[] QUALIFIER;
	
	/// <remarks/>
	public string VALUE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string NAME;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string CLASSORIGIN;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(PROPERTYPROPAGATED.@false)]
	public PROPERTYPROPAGATED PROPAGATED;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public PROPERTYEmbeddedObject EmbeddedObject;

	/// <remarks/>
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool EmbeddedObjectSpecified;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public PROPERTYTYPE TYPE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace = "http://www.w3.org/XML/1998/namespace")]
	public string lang;
	
	/// <remarks/>
	public PROPERTY()
	{
		this.PROPAGATED = PROPERTYPROPAGATED.@false;
	}

	/// <summary>
	/// プロパティ名を取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public string _Name
	{
		get { return this.NAME; }
	}
	/// <summary>
	/// プロパティの型を取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public string _Type
	{
		get { return this.TYPE.ToString(); }
	}
	
	/// <summary>
	/// プロパティの値を取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public string _Value
	{
		get
		{
			if (this.VALUE == null)
			{
				return string.Empty;
			}
			return this.VALUE;
		}
	}
	
	
	/// <summary>
	/// クオリファイア一覧を取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public QualifierList _Qualifiers
	{
		get
		{
			if (this.QUALIFIER == null)
			{
				return new QualifierList();
			}
			return new QualifierList(this.QUALIFIER);
		}
	}
	
	/// <summary>
	/// キープロパティか判定します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public bool _IsKeyProperty
	{
		get
		{
			if (this.QUALIFIER == null)
			{
				return false;
			}
			
			foreach (var q in QUALIFIER)
			{

				if (q.NAME == "Key")
				{
					if (q.TYPE == QUALIFIERTYPE.boolean)
					{
						if (q.Item != null && string.Equals(q.Item.ToString(), "true", System.StringComparison.OrdinalIgnoreCase))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// 値がインスタンスか判定します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public bool _IsInstance
	{
		get 
		{
			return EmbeddedObject == PROPERTYEmbeddedObject.instance;
		}
	}
	
	public PROPERTY(string name, PROPERTYTYPE type, string value)
	{
		this.NAME = name;
		this.TYPE = type;
		this.VALUE = value;
	}

    public string ConvertToString()
    {
        if (this.VALUE == null)
        {
            return string.Empty;
        }
        string retVal;
        switch (this.TYPE)
        {
            case PROPERTYTYPE.uint8:
            case PROPERTYTYPE.sint8:
            case PROPERTYTYPE.uint16:
            case PROPERTYTYPE.sint16:
            case PROPERTYTYPE.uint32:
            case PROPERTYTYPE.sint32:
            case PROPERTYTYPE.uint64:
            case PROPERTYTYPE.sint64:
                WbemUtility.TryConvertToIntStr(this.VALUE, out retVal);
                break;
            case PROPERTYTYPE.boolean:
                WbemUtility.TryConvertToBoolStr(this.VALUE, out retVal);
                break;

            case PROPERTYTYPE.real32:
            case PROPERTYTYPE.real64:
                WbemUtility.TryConvertToRealStr(this.VALUE, out retVal);
                break;
            case PROPERTYTYPE.datetime:
                WbemUtility.TryConvertToDateTimeStr(this.VALUE, out retVal);
                break;

            default:
                retVal = this.VALUE;
                break;
        }
        return retVal;
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute("PROPERTY.ARRAY", Namespace = "", IsNullable = false)]
public class PROPERTYARRAY : ICimProperty, ICimItem
{
	
	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("QUALIFIER")]
	public QUALIFIER[] QUALIFIER;

	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("VALUE.ARRAY")]
	public VALUEARRAY VALUEARRAY;
	
	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string NAME;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public PROPERTYARRAYTYPE TYPE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string ARRAYSIZE;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string CLASSORIGIN;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	[System.ComponentModel.DefaultValueAttribute(PROPERTYARRAYPROPAGATED.@false)]
	public PROPERTYARRAYPROPAGATED PROPAGATED;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public PROPERTYARRAYEmbeddedObject EmbeddedObject;

	/// <remarks/>
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool EmbeddedObjectSpecified;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace = "http://www.w3.org/XML/1998/namespace")]
	public string lang;
	
	/// <remarks/>
	public PROPERTYARRAY()
	{
		this.PROPAGATED = PROPERTYARRAYPROPAGATED.@false;
	}
	
	/// <summary>
	/// プロパティ名を取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public string _Name
	{
		get { return this.NAME; }
	}
	
	/// <summary>
	/// プロパティの型を取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public string _Type
	{
		get { return this.TYPE.ToString(); }
	}
	
	/// <summary>
	/// プロパティの値を取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public string _Value
	{
		get
		{
			if (this.VALUEARRAY == null)
			{
				return string.Empty;
			}
			return this.VALUEARRAY.ToString();
		}
	}
	
	/// <summary>
	/// クオリファイア一覧を取得します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public QualifierList _Qualifiers
	{
		get
		{
			if (this.QUALIFIER == null)
			{
				return new QualifierList();
			}
			return new QualifierList(this.QUALIFIER);
		}
	}
	
	/// <summary>
	/// キープロパティか判定します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public bool _IsKeyProperty
	{
		get
		{
			if (this.QUALIFIER == null)
			{
				return false;
			}

			foreach (var q in QUALIFIER)
			{

				if (q.NAME == "Key")
				{
					if (q.TYPE == QUALIFIERTYPE.boolean)
					{
						if (q.Item != null && string.Equals(q.Item.ToString(), "true", System.StringComparison.OrdinalIgnoreCase))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// 値がインスタンスか判定します。
	/// </summary>
	[System.Xml.Serialization.XmlIgnore()]
	public bool _IsInstance
	{
		get
		{
			return EmbeddedObject == PROPERTYARRAYEmbeddedObject.instance;
		}
	}

    public string ConvertToString()
    {
        if (this.VALUEARRAY == null || this.VALUEARRAY.VALUE == null)
        {
            return string.Empty;
        }
        List<string> ary = new List<string>();
        string buf;
        foreach (string v in this.VALUEARRAY.VALUE)
        {
            switch (this.TYPE)
            {
                case PROPERTYARRAYTYPE.uint8:
                case PROPERTYARRAYTYPE.sint8:
                case PROPERTYARRAYTYPE.uint16:
                case PROPERTYARRAYTYPE.sint16:
                case PROPERTYARRAYTYPE.uint32:
                case PROPERTYARRAYTYPE.sint32:
                case PROPERTYARRAYTYPE.uint64:
                case PROPERTYARRAYTYPE.sint64:
                    WbemUtility.TryConvertToIntStr(v, out buf);
                    ary.Add(buf);
                    break;
                case PROPERTYARRAYTYPE.boolean:
                    WbemUtility.TryConvertToBoolStr(v, out buf);
                    ary.Add(buf);
                    break;

                case PROPERTYARRAYTYPE.real32:
                case PROPERTYARRAYTYPE.real64:
                    WbemUtility.TryConvertToRealStr(v, out buf);
                    ary.Add(buf);
                    break;
                case PROPERTYARRAYTYPE.datetime:
                    WbemUtility.TryConvertToDateTimeStr(v, out buf);
                    ary.Add(buf);
                    break;

                default:
                    ary.Add(v);
                    break;
            }
        }
        return string.Join(",", ary);
    }
}

}
