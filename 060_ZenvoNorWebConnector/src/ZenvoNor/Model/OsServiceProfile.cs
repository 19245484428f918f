using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// OSãµã¼ãã¹ãã­ãã¡ã¤ã«
    /// </summary>
    [DebuggerStepThrough]
    [DataContract(Name = "OsServiceProfile", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class OsServiceProfile : ZenvoNor.Model.ModelBase
    {
        private Guid IdentifierField;
        private string NameField;
        private Guid ParentIdField;
        private ZenvoNor.ProfileSource SourceField;
        private string SourceNameField;

        [DataMember]
        public Guid Identifier
        {
            get { return IdentifierField; }
            set { IdentifierField = value; }
        }

        [DataMember]
        public string Name
        {
            get { return NameField; }
            set { NameField = value; }
        }

        [DataMember]
        public Guid ParentId
        {
            get { return ParentIdField; }
            set { ParentIdField = value; }
        }

        [DataMember]
        public ZenvoNor.ProfileSource Source
        {
            get { return SourceField; }
            set { SourceField = value; }
        }

        [DataMember]
        public string SourceName
        {
            get { return SourceNameField; }
            set { SourceNameField = value; }
        }

        public OsServiceProfile()
        {
        }
    }
}
