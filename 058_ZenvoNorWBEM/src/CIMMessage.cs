#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZenvoNor.WBEM
{
    /// <summary>
    /// Message elements of the CIM-XML DTD (DSP0201): the request envelope (MESSAGE, SIMPLEREQ,
    /// IMETHODCALL, METHODCALL, IPARAMVALUE, PARAMVALUE) and the reply (SIMPLERSP, IMETHODRESPONSE,
    /// METHODRESPONSE, IRETURNVALUE, RETURNVALUE, ERROR), with the _ accessors the client reads
    /// replies through.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class MESSAGE
    {
        [XmlElement("SIMPLEREQ", typeof(SIMPLEREQ))]
        [XmlElement("SIMPLERSP", typeof(SIMPLERSP))]
        [XmlElement("SIMPLEEXPREQ", typeof(SIMPLEEXPREQ))]
        [XmlElement("SIMPLEEXPRSP", typeof(SIMPLEEXPRSP))]
        public object Item;

        [XmlAttribute()]
        public string ID;

        [XmlAttribute()]
        public string PROTOCOLVERSION;

        public MESSAGE()
        {
        }

        public MESSAGE(string id, string protocolVersion)
        {
            this.ID = id;
            this.PROTOCOLVERSION = protocolVersion;
        }

        /// <summary>The simple response, or null for a request.</summary>
        [XmlIgnore()]
        public SIMPLERSP _SimpleRsp
        {
            get { return Item as SIMPLERSP; }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class SIMPLEREQ
    {
        [XmlElement("IMETHODCALL", typeof(IMETHODCALL))]
        [XmlElement("METHODCALL", typeof(METHODCALL))]
        public object Item;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class IMETHODCALL
    {
        [XmlArrayItem("NAMESPACE", IsNullable = false)]
        public NAMESPACE[] LOCALNAMESPACEPATH;

        [XmlElement("IPARAMVALUE")]
        public IPARAMVALUE[] IPARAMVALUE;

        [XmlAttribute()]
        public string NAME;

        public IMETHODCALL()
        {
        }

        public IMETHODCALL(string name)
        {
            this.NAME = name;
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class METHODCALL
    {
        [XmlElement("LOCALCLASSPATH", typeof(LOCALCLASSPATH))]
        [XmlElement("LOCALINSTANCEPATH", typeof(LOCALINSTANCEPATH))]
        public object Item;

        [XmlElement("PARAMVALUE")]
        public PARAMVALUE[] PARAMVALUE;

        [XmlAttribute()]
        public string NAME;

        public METHODCALL()
        {
        }

        public METHODCALL(string name)
        {
            this.NAME = name;
        }
    }

    /// <summary>A named parameter of an intrinsic method call.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class IPARAMVALUE
    {
        [XmlElement("VALUE", typeof(string))]
        [XmlElement("VALUE.ARRAY", typeof(VALUEARRAY))]
        [XmlElement("VALUE.REFERENCE", typeof(VALUEREFERENCE))]
        [XmlElement("CLASSNAME", typeof(CLASSNAME))]
        [XmlElement("INSTANCENAME", typeof(INSTANCENAME))]
        [XmlElement("QUALIFIER.DECLARATION", typeof(QUALIFIERDECLARATION))]
        [XmlElement("CLASS", typeof(CLASS))]
        [XmlElement("INSTANCE", typeof(INSTANCE))]
        [XmlElement("VALUE.NAMEDINSTANCE", typeof(VALUENAMEDINSTANCE))]
        public object Item;

        [XmlAttribute()]
        public string NAME;

        public IPARAMVALUE()
        {
        }

        public IPARAMVALUE(string name, string value)
        {
            this.NAME = name;
            this.Item = value;
        }

        public IPARAMVALUE(string name, object value)
        {
            this.NAME = name;
            this.Item = value;
        }
    }

    /// <summary>A named parameter of an extrinsic method call or reply.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class PARAMVALUE : ICimItem
    {
        [XmlElement("VALUE", typeof(string))]
        [XmlElement("VALUE.REFERENCE", typeof(VALUEREFERENCE))]
        [XmlElement("VALUE.ARRAY", typeof(VALUEARRAY))]
        [XmlElement("VALUE.REFARRAY", typeof(VALUEREFARRAY))]
        [XmlElement("CLASSNAME", typeof(CLASSNAME))]
        [XmlElement("INSTANCENAME", typeof(INSTANCENAME))]
        [XmlElement("CLASS", typeof(CLASS))]
        [XmlElement("INSTANCE", typeof(INSTANCE))]
        [XmlElement("VALUE.NAMEDINSTANCE", typeof(VALUENAMEDINSTANCE))]
        public object Item;

        [XmlAttribute()]
        public string NAME;

        [XmlAttribute()]
        public PARAMVALUEPARAMTYPE PARAMTYPE;

        [XmlIgnore()]
        public bool PARAMTYPESpecified;

        public PARAMVALUE()
        {
        }

        public PARAMVALUE(string name, PARAMVALUEPARAMTYPE type, object value)
        {
            this.NAME = name;
            this.PARAMTYPE = type;
            this.PARAMTYPESpecified = true;
            this.Item = value;
        }

        [XmlIgnore()]
        public string _Name
        {
            get { return this.NAME; }
        }

        /// <summary>The value, or the values of an array, as strings.</summary>
        [XmlIgnore()]
        public List<string> _Values
        {
            get
            {
                var values = new List<string>();
                if (Item is string)
                {
                    values.Add((string)Item);
                }
                else if (Item is VALUEARRAY && ((VALUEARRAY)Item).VALUE != null)
                {
                    values.AddRange(((VALUEARRAY)Item).VALUE);
                }
                return values;
            }
        }

        /// <summary>The reference, or the references of an array.</summary>
        [XmlIgnore()]
        public List<VALUEREFERENCE> _RefValues
        {
            get
            {
                var values = new List<VALUEREFERENCE>();
                if (Item is VALUEREFERENCE)
                {
                    values.Add((VALUEREFERENCE)Item);
                }
                else if (Item is VALUEREFARRAY && ((VALUEREFARRAY)Item).VALUEREFERENCE != null)
                {
                    values.AddRange(((VALUEREFARRAY)Item).VALUEREFERENCE);
                }
                return values;
            }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot("VALUE.REFARRAY", Namespace = "", IsNullable = false)]
    public class VALUEREFARRAY
    {
        [XmlElement("VALUE.REFERENCE")]
        public VALUEREFERENCE[] VALUEREFERENCE;

        public VALUEREFARRAY()
        {
        }

        /// <summary>An array of the given references (050's SMI-S parameters).</summary>
        public VALUEREFARRAY(params VALUEREFERENCE[] references)
        {
            this.VALUEREFERENCE = references;
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot("VALUE.NAMEDINSTANCE", Namespace = "", IsNullable = false)]
    public class VALUENAMEDINSTANCE
    {
        public INSTANCENAME INSTANCENAME;

        public INSTANCE INSTANCE;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class SIMPLERSP
    {
        [XmlElement("METHODRESPONSE", typeof(METHODRESPONSE))]
        [XmlElement("IMETHODRESPONSE", typeof(IMETHODRESPONSE))]
        public object Item;

        /// <summary>The extrinsic method response, or null.</summary>
        [XmlIgnore()]
        public METHODRESPONSE _MethodResponse
        {
            get { return Item as METHODRESPONSE; }
        }

        /// <summary>The intrinsic method response, or null.</summary>
        [XmlIgnore()]
        public IMETHODRESPONSE _IMethodResponse
        {
            get { return Item as IMETHODRESPONSE; }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class IMETHODRESPONSE
    {
        [XmlElement("ERROR", typeof(ERROR))]
        [XmlElement("IRETURNVALUE", typeof(IRETURNVALUE))]
        public object Item;

        [XmlAttribute()]
        public string NAME;

        [XmlIgnore()]
        public ERROR _Error
        {
            get { return Item as ERROR; }
        }

        [XmlIgnore()]
        public IRETURNVALUE _IReturnValue
        {
            get { return Item as IRETURNVALUE; }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class METHODRESPONSE
    {
        [XmlElement("ERROR", typeof(ERROR))]
        [XmlElement("RETURNVALUE", typeof(RETURNVALUE))]
        [XmlElement("PARAMVALUE", typeof(PARAMVALUE))]
        public object[] Items;

        [XmlAttribute()]
        public string NAME;

        [XmlIgnore()]
        public ERROR _Error
        {
            get { return find<ERROR>(); }
        }

        [XmlIgnore()]
        public RETURNVALUE _ReturnValue
        {
            get { return find<RETURNVALUE>(); }
        }

        /// <summary>The output parameters by name.</summary>
        [XmlIgnore()]
        public CimItemList<PARAMVALUE> _ParamVals
        {
            get { return new CimItemList<PARAMVALUE>(this.Items); }
        }

        private T find<T>() where T : class
        {
            if (Items == null)
            {
                return null;
            }
            foreach (var item in Items)
            {
                if (item is T)
                {
                    return (T)item;
                }
            }
            return null;
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class IRETURNVALUE
    {
        [XmlElement("CLASSNAME", typeof(CLASSNAME))]
        [XmlElement("INSTANCENAME", typeof(INSTANCENAME))]
        [XmlElement("VALUE", typeof(string))]
        [XmlElement("VALUE.OBJECTWITHPATH", typeof(VALUEOBJECTWITHPATH))]
        [XmlElement("VALUE.OBJECTWITHLOCALPATH", typeof(VALUEOBJECTWITHLOCALPATH))]
        [XmlElement("VALUE.OBJECT", typeof(VALUEOBJECT))]
        [XmlElement("QUALIFIER.DECLARATION", typeof(QUALIFIERDECLARATION))]
        [XmlElement("VALUE.ARRAY", typeof(VALUEARRAY))]
        [XmlElement("VALUE.REFERENCE", typeof(VALUEREFERENCE))]
        [XmlElement("CLASS", typeof(CLASS))]
        [XmlElement("INSTANCE", typeof(INSTANCE))]
        [XmlElement("VALUE.NAMEDINSTANCE", typeof(VALUENAMEDINSTANCE))]
        public object[] Items;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class RETURNVALUE
    {
        [XmlElement("VALUE", typeof(string))]
        [XmlElement("VALUE.REFERENCE", typeof(VALUEREFERENCE))]
        public object Item;

        [XmlAttribute()]
        public PARAMVALUEPARAMTYPE PARAMTYPE;

        [XmlIgnore()]
        public bool PARAMTYPESpecified;

        /// <summary>The returned value as a string, normalised by its type as PROPERTY does.</summary>
        public string ConvertToString()
        {
            if (this.Item == null)
            {
                return string.Empty;
            }
            string value = this.Item.ToString();
            if (!PARAMTYPESpecified)
            {
                return value;
            }
            string retVal;
            switch (this.PARAMTYPE)
            {
                case PARAMVALUEPARAMTYPE.uint8:
                case PARAMVALUEPARAMTYPE.sint8:
                case PARAMVALUEPARAMTYPE.uint16:
                case PARAMVALUEPARAMTYPE.sint16:
                case PARAMVALUEPARAMTYPE.uint32:
                case PARAMVALUEPARAMTYPE.sint32:
                case PARAMVALUEPARAMTYPE.uint64:
                case PARAMVALUEPARAMTYPE.sint64:
                    WbemUtility.TryConvertToIntStr(value, out retVal);
                    break;
                case PARAMVALUEPARAMTYPE.boolean:
                    WbemUtility.TryConvertToBoolStr(value, out retVal);
                    break;
                case PARAMVALUEPARAMTYPE.real32:
                case PARAMVALUEPARAMTYPE.real64:
                    WbemUtility.TryConvertToRealStr(value, out retVal);
                    break;
                case PARAMVALUEPARAMTYPE.datetime:
                    WbemUtility.TryConvertToDateTimeStr(value, out retVal);
                    break;
                default:
                    retVal = value;
                    break;
            }
            return retVal;
        }
    }

    /// <summary>An error reply: CODE is the CIM status code, DESCRIPTION its text.</summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ERROR
    {
        [XmlElement("INSTANCE")]
        public INSTANCE[] INSTANCE;

        [XmlAttribute()]
        public string CODE;

        [XmlAttribute()]
        public string DESCRIPTION;

        /// <summary>CODE as a status code.</summary>
        [XmlIgnore()]
        public CIMStatusCode _ErrorCode
        {
            get
            {
                uint code;
                uint.TryParse(this.CODE, out code);
                return (CIMStatusCode)code;
            }
        }

        public override string ToString()
        {
            return this._ErrorCode.ToString();
        }
    }

    /// <summary>A path that names a class or an instance (CLASSNAME, INSTANCENAME).</summary>
    public interface IModelPath
    {
    }

    /// <summary>
    /// CIM items of one kind by name (names compare without case, as CIM names do): a missing
    /// name gives null.
    /// </summary>
    public class CimItemList<T> : List<T> where T : class, ICimItem
    {
        public CimItemList()
        {
        }

        public CimItemList(System.Collections.IEnumerable items)
        {
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                if (item is T)
                {
                    Add((T)item);
                }
            }
        }

        public T this[string name]
        {
            get { return Find(item => string.Equals(item._Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public bool Contains(string name)
        {
            return this[name] != null;
        }
    }

    /// <summary>Properties of a class or an instance by name.</summary>
    public class PropertyList : CimItemList<ICimProperty>
    {
        public PropertyList() { }
        public PropertyList(System.Collections.IEnumerable items) : base(items) { }
    }

    /// <summary>Qualifiers by name.</summary>
    public class QualifierList : CimItemList<QUALIFIER>
    {
        public QualifierList() { }
        public QualifierList(System.Collections.IEnumerable items) : base(items) { }
    }

    /// <summary>Methods of a class by name.</summary>
    public class MethodList : CimItemList<METHOD>
    {
        public MethodList() { }
        public MethodList(System.Collections.IEnumerable items) : base(items) { }
    }

    /// <summary>Parameters of a method by name.</summary>
    public class ParameterList : CimItemList<ICimParameter>
    {
        public ParameterList() { }
        public ParameterList(System.Collections.IEnumerable items) : base(items) { }
    }

    /// <summary>Key bindings of an instance name by name.</summary>
    public class KeyBindingList : CimItemList<KEYBINDING>
    {
        public KeyBindingList() { }
        public KeyBindingList(System.Collections.IEnumerable items) : base(items) { }
    }
}
