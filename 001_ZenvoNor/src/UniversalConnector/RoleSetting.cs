namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Runtime.Serialization;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using Role = ZenvoNor.Model.Role;

    #region RoleSetting

    /// <summary>
    /// RoleSetting
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "RoleSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class RoleSetting : object, System.Runtime.Serialization.IExtensibleDataObject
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

        private bool IsTakeOverField;

        /// <summary>
        /// IsTakeOver
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsTakeOver
        {
            get
            {
                return this.IsTakeOverField;
            }
            set
            {
                this.IsTakeOverField = value;
            }
        }

        private string LocationField;

        /// <summary>
        /// Location
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Location
        {
            get
            {
                return this.LocationField;
            }
            set
            {
                this.LocationField = value;
            }
        }

        private System.Guid LocationIdField;

        /// <summary>
        /// LocationId
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid LocationId
        {
            get
            {
                return this.LocationIdField;
            }
            set
            {
                this.LocationIdField = value;
            }
        }

        private ElementType LocationTypeField;

        /// <summary>
        /// LocationType
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ElementType LocationType
        {
            get
            {
                return this.LocationTypeField;
            }
            set
            {
                this.LocationTypeField = value;
            }
        }

        private ViewType LocationViewTypeField;

        /// <summary>
        /// LocationViewType
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ViewType LocationViewType
        {
            get
            {
                return this.LocationViewTypeField;
            }
            set
            {
                this.LocationViewTypeField = value;
            }
        }

        private Role RoleField;

        /// <summary>
        /// Role
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Role Role
        {
            get
            {
                return this.RoleField;
            }
            set
            {
                this.RoleField = value;
            }
        }

        private UserAccount UserField;

        /// <summary>
        /// User
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public UserAccount User
        {
            get
            {
                return this.UserField;
            }
            set
            {
                this.UserField = value;
            }
        }

        #endregion Itself Propertyies

    }

    #endregion RoleSetting
}
