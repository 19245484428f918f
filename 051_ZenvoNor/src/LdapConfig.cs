namespace ZenvoNor {
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class LdapConfig {
        
        private string versionField;

        private LDAP lDAPField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LDAP LDAP {
            get {
                return this.lDAPField;
            }
            set {
                this.lDAPField = value;
            }
        }

        /// <summary>
        /// Ldap.xmlの読み込み
        /// </summary>
        /// <param name="path">Ldap.xmlのあるフォルダへのパス</param>
        /// <param name="name">ファイル名</param>
        /// <returns></returns>
        public static LdapConfig ReadXml(string path, string name)
        {
            try
            {
                LdapConfig ldapConfig = null;
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(LdapConfig));
                using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(System.IO.Path.Combine(path, name)))
                {
                    ldapConfig = (LdapConfig)xmlSerializer.Deserialize(xmlReader);
                }
                if (ldapConfig != null)
                {
                    ldapConfig.Trim();
                }
                return ldapConfig;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 読み込んだXmlに一部のフィールドに前後にあるスペースをトリムする
        /// </summary>
        private void Trim()
        {
            // Version
            if (this.Version != null)
            {
                this.Version = this.Version.Trim();
            }
            // LDAP.General
            General generalField = this.LDAP.General;
            if (generalField.Name != null)
            {
                this.LDAP.General.Name = generalField.Name.Trim();
            }
            if (generalField.Target != null)
            {
                this.LDAP.General.Target = generalField.Target.Trim();
            }
            if (generalField.UserGroupName != null)
            {
                this.LDAP.General.UserGroupName = generalField.UserGroupName.Trim();
            }
            // LDAP.Connection
            Connection connection = this.LDAP.Connection;
            if (connection.Host != null)
            {
                this.LDAP.Connection.Host = connection.Host.Trim();
            }
            if (connection.UserDnPattern != null)
            {
                this.LDAP.Connection.UserDnPattern = connection.UserDnPattern.Trim();
            }
            if (connection.AdminDn != null)
            {
                this.LDAP.Connection.AdminDn = connection.AdminDn.Trim();
            }
            if (connection.AdminPassword != null)
            {
                this.LDAP.Connection.AdminPassword = connection.AdminPassword.Trim();
            }
            if (connection.Port != null)
            {
                this.LDAP.Connection.Port = connection.Port.Trim();
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LDAP {
        
        private General generalField;
        
        private Connection connectionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public General General {
            get {
                return this.generalField;
            }
            set {
                this.generalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Connection Connection {
            get {
                return this.connectionField;
            }
            set {
                this.connectionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class General {
        
        private string nameField;
        
        private bool enableField;
        
        private string accountAuthenticationField;
        
        private string targetField;
        
        private string userGroupNameField;
        
        public General()
        {
            this.enableField = true;
            this.accountAuthenticationField = "1";
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool Enable {
            get {
                return this.enableField;
            }
            set {
                this.enableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="nonNegativeInteger")]
        public string AccountAuthentication {
            get {
                return this.accountAuthenticationField;
            }
            set {
                this.accountAuthenticationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Target {
            get {
                return this.targetField;
            }
            set {
                this.targetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string UserGroupName {
            get {
                return this.userGroupNameField;
            }
            set {
                this.userGroupNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Connection {
        
        private LDAPType lDAPTypeField;
        
        private string hostField;
        
        private string portField;
        
        private string userDnPatternField;
        
        private string adminDnField;
        
        private string adminPasswordField;
        
        private ConnectionSync syncField;
        
        public Connection()
        {
            this.lDAPTypeField = LDAPType.Item0;
            this.hostField = "localhost";
            this.portField = "389";
            this.userDnPatternField = "local/{0}";
            this.adminDnField = "local/{0}";
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public LDAPType LDAPType {
            get {
                return this.lDAPTypeField;
            }
            set {
                this.lDAPTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Host {
            get {
                return this.hostField;
            }
            set {
                this.hostField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="nonNegativeInteger")]
        public string Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string UserDnPattern {
            get {
                return this.userDnPatternField;
            }
            set {
                this.userDnPatternField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.ComponentModel.DefaultValueAttribute("local/{0}")]
        public string AdminDn {
            get {
                return this.adminDnField;
            }
            set {
                this.adminDnField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AdminPassword {
            get {
                return this.adminPasswordField;
            }
            set {
                this.adminPasswordField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ConnectionSync Sync {
            get {
                return this.syncField;
            }
            set {
                this.syncField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class ConnectionSync {
        
        private string maxLimitField;
        
        private string[] groupField;
         
        public ConnectionSync()
        {
            this.maxLimitField = "1000";
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="nonNegativeInteger")]
        public string MaxLimit {
            get {
                return this.maxLimitField;
            }
            set {
                this.maxLimitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Group", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] Group {
            get {
                return this.groupField;
            }
            set {
                this.groupField = value;
            }
        }
    }
}
