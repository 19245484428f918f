using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ZenvoNor.WBEM
{

    [GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class INSTANCEPATH : IObjectPath
    {
        public NAMESPACEPATH NAMESPACEPATH;
        public INSTANCENAME INSTANCENAME;

        [XmlIgnore()]
        public INSTANCE _Instance;

        public INSTANCEPATH(){}

        #region IObjectPath メンバ

        [XmlIgnore()] public string _Name { get { return this.INSTANCENAME.ToString(); } }

        #endregion

        public override string ToString()
        {
          if ( this.NAMESPACEPATH == null )
          {
            return this.INSTANCENAME.ToString();
          }
          return string.Format( "{0}:{1}", this.NAMESPACEPATH, this.INSTANCENAME );
        }

    }
}
