/*
 * Holds one firewall setting as a data-contract entity, together with its list of FirewallProfile
 * entries and a FirewallSettingCollection type. Scalar setters other than the key record a diff
 * through AddDiff unless IgnoreDiffFlag is set. FirewallDeviceId and FirewallProfiles do not
 * record one, so edits to them, or to the list's contents, are not reported through AddDiff.
 */
using System;

using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    #region FirewallSetting

    [DataContract()]
    public partial class FirewallSetting : ModelBase
    {
        [DataMember()]
        public override System.Guid ElementId
        {
            get { return Identifier; }
            set { Identifier = value; }
        }

        private System.Guid m_Identifier;

        [DataMember()]
        public System.Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        private System.Guid m_NetworkId;

        [DataMember()]
        public System.Guid NetworkId
        {
            get { return m_NetworkId; }
            set
            {
                m_NetworkId = value;
                if (IgnoreDiffFlag == false) AddDiff("NetworkId", "System.Guid", m_NetworkId);
            }
        }

        private bool m_EnableFlag;

        [DataMember()]
        public bool EnableFlag
        {
            get { return m_EnableFlag; }
            set
            {
                m_EnableFlag = value;
                if (IgnoreDiffFlag == false) AddDiff("EnableFlag", "System.Boolean", m_EnableFlag);
            }
        }

        private string m_FirewallName;

        [DataMember()]
        public string FirewallName
        {
            get { return m_FirewallName; }
            set
            {
                m_FirewallName = value;
                if (IgnoreDiffFlag == false) AddDiff("FirewallName", "System.String", m_FirewallName);
            }
        }

        private bool m_AddressTranslationFlag;

        [DataMember()]
        public bool AddressTranslationFlag
        {
            get { return m_AddressTranslationFlag; }
            set
            {
                m_AddressTranslationFlag = value;
                if (IgnoreDiffFlag == false) AddDiff("AddressTranslationFlag", "System.Boolean", m_AddressTranslationFlag);
            }
        }

        [DataMember()]
        public System.Guid FirewallDeviceId { get; set; }

        /// <summary>
        /// The list is created eagerly here. Serializers that honour [DataContract], such as
        /// DataContractSerializer, build objects without running field initializers, so this field
        /// may still be null after deserialization.
        /// </summary>
        private IList<FirewallProfile> m_FirewallProfiles = new List<FirewallProfile>();

        [DataMember()]
        public IList<FirewallProfile> FirewallProfiles
        {
            get
            {
                // Replaces a null list with an empty one, so callers can always add to the result.
                // The list returned is the live backing list, not a copy.
                if (m_FirewallProfiles == null)
                {
                    m_FirewallProfiles = new List<FirewallProfile>();
                }
                return m_FirewallProfiles;
            }
            private set
            {
                // Copies the incoming sequence into a new List, so later changes to the source do
                // not affect this object. A null value stays null here and becomes an empty list
                // on the next get.
                m_FirewallProfiles = value == null ? null : new List<FirewallProfile>(value);
            }
        }
    }

    #endregion

    #region FirewallSettingCollection

    [CollectionDataContract()]
    public partial class FirewallSettingCollection : ModelCollection<FirewallSetting>
    {
    }

    #endregion
}
