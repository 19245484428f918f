/*
 * Holds one configuration entry for a machine as a data-contract entity: its name, a
 * MachineConfigrationType, a Data string and the owning MachineId, plus a
 * MachineConfigurationCollection type for lists. Setters for these four store the value and then
 * call AddDiff unless IgnoreDiffFlag is set; the key does not.
 */
using System;

using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    #region MachineConfiguration

    [DataContract()]
    public partial class MachineConfiguration : ModelBase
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

        private string m_Name;

        [DataMember()]
        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                if (IgnoreDiffFlag == false) AddDiff("Name", "System.String", m_Name);
            }
        }

        private MachineConfigrationType m_Type;

        [DataMember()]
        public MachineConfigrationType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                // The type string passed to AddDiff matches the property's declared type name,
                // MachineConfigrationType, exactly.
                if (IgnoreDiffFlag == false) AddDiff("Type", "MachineConfigrationType", m_Type);
            }
        }

        private string m_Data;

        [DataMember()]
        public string Data
        {
            get { return m_Data; }
            set
            {
                // Data is stored as one whole string. No parsing or length check happens here, and
                // null is accepted.
                m_Data = value;
                if (IgnoreDiffFlag == false) AddDiff("Data", "System.String", m_Data);
            }
        }

        private System.Guid m_MachineId;

        [DataMember()]
        public System.Guid MachineId
        {
            get { return m_MachineId; }
            set
            {
                // MachineId is a plain Guid, so Guid.Empty is stored like any other value, and
                // nothing here checks that the machine exists.
                m_MachineId = value;
                if (IgnoreDiffFlag == false) AddDiff("MachineId", "System.Guid", m_MachineId);
            }
        }
    }

    #endregion

    #region MachineConfigurationCollection

    [CollectionDataContract()]
    public partial class MachineConfigurationCollection : ModelCollection<MachineConfiguration>
    {
    }

    #endregion

}
