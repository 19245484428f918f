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
    public class LOCALINSTANCEPATH : IObjectPath
    {

        [XmlArrayItemAttribute("NAMESPACE", IsNullable = false)]
        public NAMESPACE[] LOCALNAMESPACEPATH;

        public INSTANCENAME INSTANCENAME;

        public LOCALINSTANCEPATH(){}

        public LOCALINSTANCEPATH( INSTANCENAME instanceName, params string[] nameSpaces )
        {
            this.INSTANCENAME = instanceName;
            this.LOCALNAMESPACEPATH = Array.ConvertAll<string, NAMESPACE>( nameSpaces, nameSpaceName => { return new NAMESPACE( nameSpaceName );}  );
        }

        #region IObjectPath メンバ

        [XmlIgnore()] public string _Name { get { return this.INSTANCENAME.ToString(); } }

        #endregion

        public override string ToString()
        {
          if ( this.LOCALNAMESPACEPATH == null || this.LOCALNAMESPACEPATH.Length == 0 )
          {
            return this.INSTANCENAME.ToString();
          }
          return string.Format( "{0}:{1}", string.Join( "/", (object[])this.LOCALNAMESPACEPATH), this.INSTANCENAME );
        }
    }
}
