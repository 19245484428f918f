namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Runtime.Serialization;
    using ZenvoNor.Model;

    #region UserGroup

    /// <summary>
    /// UserGroup
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "UserGroup", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class UserGroup : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        #region Extensible Part

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        #endregion Extensible Part

        #region Itself Propertyies

        private string DescriptionField;

        /// <summary>
        /// Description
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description
        {
            get
            {
                return this.DescriptionField;
            }
            set
            {
                this.DescriptionField = value;
            }
        }

        private System.Guid IdentifierField;

        /// <summary>
        /// Identifier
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
                this.IdentifierField = value;
            }
        }

        private string NameField;

        /// <summary>
        /// Name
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

        private RoleSetting[] OwnedRoleSettingsField;

        /// <summary>
        /// OwnedRoleSettings
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RoleSetting[] OwnedRoleSettings
        {
            get
            {
                return this.OwnedRoleSettingsField;
            }
            set
            {
                this.OwnedRoleSettingsField = value;
            }
        }

        private Role[] OwnedRolesField;

        /// <summary>
        /// OwnedRoles
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Role[] OwnedRoles
        {
            get
            {
                return this.OwnedRolesField;
            }
            set
            {
                this.OwnedRolesField = value;
            }
        }

        private UserAccount[] OwnedUsersField;

        /// <summary>
        /// OwnedUsers
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public UserAccount[] OwnedUsers
        {
            get
            {
                return this.OwnedUsersField;
            }
            set
            {
                this.OwnedUsersField = value;
            }
        }
        #endregion Itself Propertyies
    }

    #endregion UserGroup
}
