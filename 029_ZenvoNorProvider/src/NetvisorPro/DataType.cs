using System;
using ZenvoNor.WBEM;

namespace ZenvoNor.Provider.NetvisorPro {
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class MULTIEXPREQ {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SIMPLEEXPREQ SIMPLEEXPREQ;
        
        [System.Xml.Serialization.XmlElementAttribute("SIMPLEEXPREQ", Order=1)]
        public SIMPLEEXPREQ[] SIMPLEEXPREQ1;
        
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class SIMPLEEXPREQ {
        
        public EXPMETHODCALL EXPMETHODCALL;
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class EXPMETHODCALL {
        
        [System.Xml.Serialization.XmlElementAttribute("EXPPARAMVALUE")]
        public EXPPARAMVALUE[] EXPPARAMVALUE;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME;
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class EXPPARAMVALUE {
        
        [System.Xml.Serialization.XmlElementAttribute("INSTANCE", typeof(INSTANCE))]
        [System.Xml.Serialization.XmlElementAttribute("IMETHODRESPONSE", typeof(IMETHODRESPONSE))]
        [System.Xml.Serialization.XmlElementAttribute("METHODRESPONSE", typeof(METHODRESPONSE))]
        [System.Xml.Serialization.XmlElementAttribute("VALUE", typeof(string))]
        public object Item;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class IMETHODRESPONSE {
        
        [System.Xml.Serialization.XmlElementAttribute("IRETURNVALUE", typeof(IRETURNVALUE))]
        [System.Xml.Serialization.XmlElementAttribute("ERROR", typeof(ERROR))]
        public object Item;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME;


        /// <summary>
        /// ItemをIRETURNVALUEとして取得する。
        /// </summary>
        public IRETURNVALUE IRETURNVALUE {
          get {
            IRETURNVALUE retVal = Item as IRETURNVALUE;
            if (retVal == null) {
              throw new NullReferenceException(
                  string.Format(System.Globalization.CultureInfo.CurrentCulture,
                  Resources.ErrorWbemMessage,
                  typeof(IRETURNVALUE).Name,
                  Resources.ErrorNull));
            }
            return retVal;
          }
        }
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ERROR {
        
        [System.Xml.Serialization.XmlElementAttribute("INSTANCE")]
        public INSTANCE[] INSTANCE;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DESCRIPTION;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CODE;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class METHODRESPONSE {
        
        [System.Xml.Serialization.XmlElementAttribute("RETURNVALUE", typeof(RETURNVALUE))]
        [System.Xml.Serialization.XmlElementAttribute("ERROR", typeof(ERROR))]
        [System.Xml.Serialization.XmlElementAttribute("PARAMVALUE", typeof(PARAMVALUE))]
        public object[] Items;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class RETURNVALUE {
        
        [System.Xml.Serialization.XmlElementAttribute("VALUE.REFERENCE", typeof(VALUEREFERENCE))]
        [System.Xml.Serialization.XmlElementAttribute("VALUE", typeof(string))]
        public object Item;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PARAMVALUEPARAMTYPE PARAMTYPE;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PARAMTYPESpecified;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class CIM {
        
        [System.Xml.Serialization.XmlElementAttribute("MESSAGE", typeof(MESSAGE))]
        [System.Xml.Serialization.XmlElementAttribute("DECLARATION", typeof(DECLARATION))]
        public object Item;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DTDVERSION;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CIMVERSION;

        public CIM() {
        }

        public CIM(string dtdVersion, string cimVersion) {
            this.DTDVERSION = dtdVersion;
            this.CIMVERSION = cimVersion;
        }

        /// <summary>
        /// ItemをMESSAGEとして取得する。
        /// </summary>
        public MESSAGE MESSAGE 
        {
          get {
            MESSAGE retMessage = Item as MESSAGE;
            if (retMessage == null) {
              throw new NullReferenceException(
                  string.Format(System.Globalization.CultureInfo.CurrentCulture,
                  Resources.ErrorWbemMessage,
                  typeof(MESSAGE).Name,
                  Resources.ErrorNull));
            }
            return retMessage;
          }
        }
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class DECLARATION {
        
        [System.Xml.Serialization.XmlElementAttribute("DECLGROUP", typeof(DECLGROUP))]
        [System.Xml.Serialization.XmlElementAttribute("DECLGROUP.WITHNAME", typeof(DECLGROUPWITHNAME))]
        [System.Xml.Serialization.XmlElementAttribute("DECLGROUP.WITHPATH", typeof(DECLGROUPWITHPATH))]
        public object[] Items;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class DECLGROUP {
        
        [System.Xml.Serialization.XmlArrayItemAttribute("NAMESPACE", IsNullable=false)]
        public NAMESPACE[] LOCALNAMESPACEPATH;
        
        public NAMESPACEPATH NAMESPACEPATH;
        
        [System.Xml.Serialization.XmlElementAttribute("QUALIFIER.DECLARATION")]
        public QUALIFIERDECLARATION[] QUALIFIERDECLARATION;
        
        [System.Xml.Serialization.XmlElementAttribute("VALUE.OBJECT")]
        public VALUEOBJECT[] VALUEOBJECT;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot("DECLGROUP.WITHNAME", Namespace="", IsNullable=false)]
    public class DECLGROUPWITHNAME {
        
        [System.Xml.Serialization.XmlArrayItemAttribute("NAMESPACE", IsNullable=false)]
        public NAMESPACE[] LOCALNAMESPACEPATH;
        
        public NAMESPACEPATH NAMESPACEPATH;
        
        [System.Xml.Serialization.XmlElementAttribute("QUALIFIER.DECLARATION")]
        public QUALIFIERDECLARATION[] QUALIFIERDECLARATION;
        
        [System.Xml.Serialization.XmlElementAttribute("VALUE.NAMEDOBJECT")]
        public VALUENAMEDOBJECT[] VALUENAMEDOBJECT;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot("VALUE.NAMEDOBJECT", Namespace="", IsNullable=false)]
    public class VALUENAMEDOBJECT {
        
        [System.Xml.Serialization.XmlElementAttribute("CLASS", typeof(CLASS))]
        [System.Xml.Serialization.XmlElementAttribute("INSTANCE", typeof(INSTANCE))]
        [System.Xml.Serialization.XmlElementAttribute("INSTANCENAME", typeof(INSTANCENAME))]
        public object[] Items;
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("DECLGROUP.WITHPATH", Namespace="", IsNullable=false)]
    public class DECLGROUPWITHPATH {
        
        [System.Xml.Serialization.XmlElementAttribute("VALUE.OBJECTWITHPATH", typeof(VALUEOBJECTWITHPATH))]
        [System.Xml.Serialization.XmlElementAttribute("VALUE.OBJECTWITHLOCALPATH", typeof(VALUEOBJECTWITHLOCALPATH))]
        public object[] Items;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class MESSAGE {
        
        [System.Xml.Serialization.XmlElementAttribute("MULTIEXPRSP", typeof(MULTIEXPRSP))]
        [System.Xml.Serialization.XmlElementAttribute("MULTIREQ", typeof(MULTIREQ))]
        [System.Xml.Serialization.XmlElementAttribute("SIMPLEEXPRSP", typeof(SIMPLEEXPRSP))]
        [System.Xml.Serialization.XmlElementAttribute("SIMPLEREQ", typeof(SIMPLEREQ))]
        [System.Xml.Serialization.XmlElementAttribute("SIMPLERSP", typeof(SIMPLERSP))]
        [System.Xml.Serialization.XmlElementAttribute("MULTIRSP", typeof(MULTIRSP))]
        [System.Xml.Serialization.XmlElementAttribute("SIMPLEEXPREQ", typeof(SIMPLEEXPREQ))]
        [System.Xml.Serialization.XmlElementAttribute("MULTIEXPREQ", typeof(MULTIEXPREQ))]
        public object Item;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PROTOCOLVERSION;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID;


        public MESSAGE() {
        }


        /// <summary>
        /// メッセージIDとプロトコルバージョンを設定する。
        /// </summary>
        public MESSAGE(string id, string protocolVersion) {
          this.ID = id;
          this.PROTOCOLVERSION = protocolVersion;
        }


        /// <summary>
        /// ItemをSIMPLERSPとして取得する。
        /// </summary>
        public SIMPLERSP SIMPLERSP 
        {
          get {
            SIMPLERSP retVal = Item as SIMPLERSP;
            if (retVal == null) {
              throw new NullReferenceException(
                  string.Format(System.Globalization.CultureInfo.CurrentCulture,
                  Resources.ErrorWbemMessage,
                  typeof(SIMPLERSP).Name,
                  Resources.ErrorNull));
            }
            return retVal;
          }
        }
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class MULTIEXPRSP {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SIMPLEEXPRSP SIMPLEEXPRSP;
        
        [System.Xml.Serialization.XmlElementAttribute("SIMPLEEXPRSP", Order=1)]
        public SIMPLEEXPRSP[] SIMPLEEXPRSP1;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class SIMPLEEXPRSP {
        
        public EXPMETHODRESPONSE EXPMETHODRESPONSE;
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class EXPMETHODRESPONSE {
        
        [System.Xml.Serialization.XmlElementAttribute("IRETURNVALUE", typeof(IRETURNVALUE))]
        [System.Xml.Serialization.XmlElementAttribute("ERROR", typeof(ERROR))]
        public object Item;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME;
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class MULTIREQ {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SIMPLEREQ SIMPLEREQ;
        
        [System.Xml.Serialization.XmlElementAttribute("SIMPLEREQ", Order=1)]
        public SIMPLEREQ[] SIMPLEREQ1;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class SIMPLEREQ {
        
        [System.Xml.Serialization.XmlElementAttribute("METHODCALL", typeof(METHODCALL))]
        [System.Xml.Serialization.XmlElementAttribute("IMETHODCALL", typeof(IMETHODCALL))]
        public object Item;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class IMETHODCALL {
        
        [System.Xml.Serialization.XmlArrayItemAttribute("NAMESPACE", IsNullable=false)]
        public NAMESPACE[] LOCALNAMESPACEPATH;
        
        [System.Xml.Serialization.XmlElementAttribute("IPARAMVALUE")]
        public IPARAMVALUE[] IPARAMVALUE;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME;


        public IMETHODCALL() {
        }


        public IMETHODCALL(string name) {
          this.NAME = name;
        }
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class IPARAMVALUE {
        
        [System.Xml.Serialization.XmlElementAttribute("CLASS", typeof(CLASS))]
        [System.Xml.Serialization.XmlElementAttribute("INSTANCE", typeof(INSTANCE))]
        [System.Xml.Serialization.XmlElementAttribute("CLASSNAME", typeof(CLASSNAME))]
        [System.Xml.Serialization.XmlElementAttribute("INSTANCENAME", typeof(INSTANCENAME))]
        [System.Xml.Serialization.XmlElementAttribute("QUALIFIER.DECLARATION", typeof(QUALIFIERDECLARATION))]
        [System.Xml.Serialization.XmlElementAttribute("VALUE", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("VALUE.ARRAY", typeof(VALUEARRAY))]
        [System.Xml.Serialization.XmlElementAttribute("VALUE.NAMEDINSTANCE", typeof(VALUENAMEDINSTANCE))]
        [System.Xml.Serialization.XmlElementAttribute("VALUE.REFERENCE", typeof(VALUEREFERENCE))]
        public object Item;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME;


        public IPARAMVALUE() {
        }


        /// <summary>
        /// メソッドへの入力値を設定。
        /// </summary>
        public IPARAMVALUE(string name,string value) {
          this.NAME = name;
          this.Item = value;
        }
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class METHODCALL {
        
        [System.Xml.Serialization.XmlElementAttribute("LOCALCLASSPATH", typeof(LOCALCLASSPATH))]
        [System.Xml.Serialization.XmlElementAttribute("LOCALINSTANCEPATH", typeof(LOCALINSTANCEPATH))]
        public object Item;
        
        [System.Xml.Serialization.XmlElementAttribute("PARAMVALUE")]
        public PARAMVALUE[] PARAMVALUE;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME;


        public METHODCALL() {
        }


        /// <summary>
        /// メソッド名を設定する。
        /// </summary>
        public METHODCALL(string name) {
          this.NAME = name;
        }
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class MULTIRSP {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SIMPLERSP SIMPLERSP;
        
        [System.Xml.Serialization.XmlElementAttribute("SIMPLERSP", Order=1)]
        public SIMPLERSP[] SIMPLERSP1;
    }
    
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType=true)]
    [System.Xml.Serialization.XmlRoot(Namespace="", IsNullable=false)]
    public class SIMPLERSP {
        
        [System.Xml.Serialization.XmlElementAttribute("METHODRESPONSE", typeof(METHODRESPONSE))]
        [System.Xml.Serialization.XmlElementAttribute("IMETHODRESPONSE", typeof(IMETHODRESPONSE))]
        public object Item;


        /// <summary>
        /// ItemをMETHODRESPONSEとして取得する。
        /// </summary>
        public METHODRESPONSE METHODRESPONSE 
        {
          get {
            METHODRESPONSE retVal = Item as METHODRESPONSE;
            if (retVal == null) {
              throw new NullReferenceException(
                  string.Format(System.Globalization.CultureInfo.CurrentCulture,
                  Resources.ErrorWbemMessage,
                  typeof(METHODRESPONSE).Name,
                  Resources.ErrorNull));
            }
            return retVal;
          }
        }


        /// <summary>
        /// ItemをIMETHODRESPONSEとして取得する。
        /// </summary>
        public IMETHODRESPONSE IMETHODRESPONSE 
        {
          get {
            IMETHODRESPONSE retVal = Item as IMETHODRESPONSE;
            if (retVal == null) {
              throw new NullReferenceException(
                  string.Format(System.Globalization.CultureInfo.CurrentCulture,
                  Resources.ErrorWbemMessage,
                  typeof(IMETHODRESPONSE).Name,
                  Resources.ErrorNull));
            }
            return retVal;
          }
        }
    }
}
