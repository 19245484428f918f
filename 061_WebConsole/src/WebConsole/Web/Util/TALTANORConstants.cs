namespace WebConsole.Web.Util
{
    /// <summary>
    /// Constants of the console's tables (written from their callers).
    /// </summary>
    public static class TALTANORConstants
    {

        // The machine property page's action (MachinePropertySettingAction): its JSON keys (DataKey_), request
        // names (ParamName_, ParameterName_), session key, table cell types, scripts and formats. Their values
        // stand in no file (nor does the page's script): this tree's own, each the plainest its callers admit,
        // the name after its prefix.
        public const string DataKey_CustomSettingListTable = "CustomSettingListTable";
        public const string DataKey_DeployHistoryInformation = "DeployHistoryInformation";
        public const string DataKey_DeployHistoryTypeComboBox = "DeployHistoryTypeComboBox";
        public const string DataKey_Description = "Description";
        public const string DataKey_Destination = "Destination";
        public const string DataKey_ExternalSoftwaresTable = "ExternalSoftwaresTable";
        public const string DataKey_HbaAddress = "HbaAddress";
        public const string DataKey_HbaAddressComboBox = "HbaAddressComboBox";
        public const string DataKey_HbaComboBox = "HbaComboBox";
        public const string DataKey_HbaConnector = "HbaConnector";
        public const string DataKey_HbaId = "HbaId";
        public const string DataKey_HbaIndex = "HbaIndex";
        public const string DataKey_HbaInformation = "HbaInformation";
        public const string DataKey_ImageChangeTable = "ImageChangeTable";
        public const string DataKey_InternalSoftwareInformation = "InternalSoftwareInformation";
        public const string DataKey_IsFirstNic = "IsFirstNic";
        public const string DataKey_Location = "Location";
        public const string DataKey_MacAddress = "MacAddress";
        public const string DataKey_MachineGeneralInformation = "MachineGeneralInformation";
        public const string DataKey_MachineName = "MachineName";
        public const string DataKey_ManagedAccountInfo = "ManagedAccountInfo";
        public const string DataKey_ManagerName = "ManagerName";
        public const string DataKey_MaxNic = "MaxNic";
        public const string DataKey_ModelName = "ModelName";
        public const string DataKey_NicId = "NicId";
        public const string DataKey_NicInformation = "NicInformation";
        public const string DataKey_NicNumberComboBox = "NicNumberComboBox";
        public const string DataKey_NodepathData = "NodepathData";
        public const string DataKey_OtherSoftwareInformation = "OtherSoftwareInformation";
        public const string DataKey_PortComboBox = "PortComboBox";
        // The property TALTANORUtility.Sort orders the networks and switches by.
        public const string DataKey_PropertyName = "Name";
        public const string DataKey_ProtectFlag = "ProtectFlag";
        public const string DataKey_ServerType = "ServerType";
        public const string DataKey_SlotNumber = "SlotNumber";
        public const string DataKey_SoftTimeComboBox = "SoftTimeComboBox";
        public const string DataKey_SoftwareTypeComboBox = "SoftwareTypeComboBox";
        public const string DataKey_SwitchComboBox = "SwitchComboBox";
        public const string DataKey_TabIndex = "TabIndex";
        public const string DataKey_Tag = "Tag";
        public const string DataKey_UUID = "UUID";
        public const string DataKey_UsedIndexList = "UsedIndexList";
        public const string DataKey_WaitingSoftwareInformation = "WaitingSoftwareInformation";
        public const string ParamName_ExistSofts = "ExistSofts";
        public const string ParamName_HbaId = "HbaId";
        public const string ParamName_NicId = "NicId";
        public const string ParamName_SwitchId = "SwitchId";
        public const string ParameterName_Action = "Action";
        public const string ParameterName_Id = "Id";
        /// <summary>The session key of the machine's HBA list.</summary>
        public const string HBAList = "HBAList";
        /// <summary>Guid.ToString's format of the console's ids (32 digits).</summary>
        public const string GuidFormatN = "N";
        /// <summary>The length of an id in that format, before the account type a row id carries.</summary>
        public const int GuidLength = 32;
        /// <summary>The separator of the used HBA indexes' list.</summary>
        public const string SepratorHbaIndex = ",";
        /// <summary>The table cell types (TALTANORTableCell.type) of an image and a link.</summary>
        public const string TableCellImage = "image";
        public const string TableCellLink = "link";
        /// <summary>The scripts an edit image calls with the NIC's or HBA's id.</summary>
        public const string ScriptBeforeEditNIC = "beforeEditNIC('{0}');";
        public const string ScriptBeforeEditHBA = "beforeEditHBA('{0}');";
        /// <summary>The page's local resource of the connect-confirm image's text.</summary>
        public const string ResourceName_TextConnectConfirm = "Text_ConnectConfirm";
        /// <summary>
        /// The server configuration table of a host's network settings.
        /// </summary>
        public static class DisplayServerConfiguration
        {
            /// <summary>
            /// Its columns, in display order (NetworkUtility builds the table with five).
            /// </summary>
            public enum Column
            {
                NicNumber = 0,
                NetworkName = 1,
                SwitchName = 2,
                VlanName = 3,
                Tag = 4
            }
        }
    }
}
