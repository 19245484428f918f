/*
 * Holds one deployment-history record as a data contract: machine, scenario and image identifiers
 * and names, sizes, counters, priority and dates, each exposed through a serializable property
 * over a private field. The ModelBase identity ElementId reads and writes Identifier, and neither
 * of them records a change. Every other setter stores the new value first and then, unless
 * IgnoreDiffFlag is set, hands AddDiff the property name, a type label and that value, so changes
 * are tracked per column. DeployHistoryCollection wraps these records as a data-contract
 * collection.
 */
using System;
using PvmLogWrapper;

namespace ZenvoNor.Model
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class DeployHistory : ModelBase
    {

        #region Member Declaration

        /// <summary>
        /// Single backing store for both Identifier and ElementId; it stays Guid.Empty until one of
        /// them is assigned.
        /// </summary>
        private System.Guid m_Identifier;

        private ScenarioPoint m_ScenarioPoint;

        /// <summary>
        /// Nullable so a record can exist with no deploy date; null is stored and diffed as is.
        /// </summary>
        private System.Nullable<System.DateTime> m_DeployDate;

        /// <summary>
        /// MachineId and MachineUuid are separate Guids with no rule linking them; both default to
        /// Guid.Empty.
        /// </summary>
        private System.Guid m_MachineId;

        private System.Guid m_MachineUuid;

        private string m_MachineName;

        private System.Guid m_ScenarioId;

        private System.Guid m_ScenarioUuid;

        private string m_ScenarioName;

        private string m_Location;

        private string m_ScenarioPath;

        private ScenarioType m_ScenarioType;

        private string m_ManagedName;

        private System.Guid m_ScenarioImageId;

        private string m_ScenarioImageName;

        /// <summary>
        /// Size and Usage are plain ints with no range checks, so zero and negative values are kept
        /// as given.
        /// </summary>
        private int m_Size;

        private int m_Usage;

        private FormatType m_FormatType;

        private string m_HostName;

        private string m_ImageLocation;

        private string m_ImagePath;

        private string m_MasterMachineName;

        private string m_SnapshotName;

        /// <summary>
        /// Nullable like m_DeployDate, so an image with no recorded update carries null rather than
        /// a default date.
        /// </summary>
        private System.Nullable<System.DateTime> m_ImageUpdateDate;

        /// <summary>
        /// CurrentNumber and GenerationNumber are independent counters; nothing here keeps one
        /// below or in step with the other.
        /// </summary>
        private int m_CurrentNumber;

        private int m_GenerationNumber;

        private System.Guid m_ServerDefinitionId;

        private int m_Priority;

        private string m_Description;

        #endregion

        #region Properties

        /// <summary>
        /// Overrides the base identity to read and write Identifier, so the two names always hold
        /// one value; since both carry DataMember, that Guid appears twice in serialized form.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public override System.Guid ElementId
        {
            get
            {
                return this.Identifier;
            }
            set
            {
                // Routing through Identifier instead of the field keeps all writes to the identity
                // on one path.
                Identifier = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier
        {
            get
            {
                return this.m_Identifier;
            }
            // No AddDiff call here, so changing the identity is never recorded as a column change,
            // whatever IgnoreDiffFlag holds.
            set
            {
                this.m_Identifier = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ScenarioPoint ScenarioPoint
        {
            get
            {
                return this.m_ScenarioPoint;
            }
            set
            {
                // The value is assigned before AddDiff so the diff carries the new value, not the
                // old one.
                this.m_ScenarioPoint = value;
                // The type label is the bare type name, unlike the System.* labels used for
                // primitive columns.
                if (!IgnoreDiffFlag) AddDiff("ScenarioPoint", "ScenarioPoint", m_ScenarioPoint);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DeployDate
        {
            get
            {
                return this.m_DeployDate;
            }
            set
            {
                this.m_DeployDate = value;
                // Nullable columns are labelled "System.DateTime?"; a null assignment is still
                // passed to AddDiff.
                if (!IgnoreDiffFlag) AddDiff("DeployDate", "System.DateTime?", m_DeployDate);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineId
        {
            get
            {
                return this.m_MachineId;
            }
            set
            {
                // The setter never compares old and new values, so assigning the current Guid
                // again still reaches AddDiff.
                this.m_MachineId = value;
                if (!IgnoreDiffFlag) AddDiff("MachineId", "System.Guid", m_MachineId);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineUuid
        {
            get
            {
                return this.m_MachineUuid;
            }
            set
            {
                this.m_MachineUuid = value;
                // Tracked under its own name, so MachineId and MachineUuid changes appear as
                // separate diffs.
                if (!IgnoreDiffFlag) AddDiff("MachineUuid", "System.Guid", m_MachineUuid);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineName
        {
            get
            {
                return this.m_MachineName;
            }
            set
            {
                this.m_MachineName = value;
                // Strings are stored untouched: null, empty or padded names reach the field and
                // AddDiff exactly as given.
                if (!IgnoreDiffFlag) AddDiff("MachineName", "System.String", m_MachineName);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ScenarioId
        {
            get
            {
                return this.m_ScenarioId;
            }
            set
            {
                this.m_ScenarioId = value;
                // The serializer assigns members through these setters too, so the IgnoreDiffFlag
                // check also governs what is recorded while an object is being filled from
                // serialized data.
                if (!IgnoreDiffFlag) AddDiff("ScenarioId", "System.Guid", m_ScenarioId);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ScenarioUuid
        {
            get
            {
                return this.m_ScenarioUuid;
            }
            set
            {
                this.m_ScenarioUuid = value;
                // Same pattern as ScenarioId: store, then diff under the property's own name with
                // the "System.Guid" label.
                if (!IgnoreDiffFlag) AddDiff("ScenarioUuid", "System.Guid", m_ScenarioUuid);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ScenarioName
        {
            get
            {
                return this.m_ScenarioName;
            }
            set
            {
                this.m_ScenarioName = value;
                if (!IgnoreDiffFlag) AddDiff("ScenarioName", "System.String", m_ScenarioName);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Location
        {
            get
            {
                return this.m_Location;
            }
            set
            {
                this.m_Location = value;
                // Location and ScenarioPath are separate columns; neither setter derives or checks
                // one from the other.
                if (!IgnoreDiffFlag) AddDiff("Location", "System.String", m_Location);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ScenarioPath
        {
            get
            {
                return this.m_ScenarioPath;
            }
            set
            {
                this.m_ScenarioPath = value;
                if (!IgnoreDiffFlag) AddDiff("ScenarioPath", "System.String", m_ScenarioPath);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ScenarioType ScenarioType
        {
            get
            {
                return this.m_ScenarioType;
            }
            set
            {
                this.m_ScenarioType = value;
                // Enum-like columns such as this one use their short type name as the label, here
                // "ScenarioType".
                if (!IgnoreDiffFlag) AddDiff("ScenarioType", "ScenarioType", m_ScenarioType);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ManagedName
        {
            get
            {
                return this.m_ManagedName;
            }
            set
            {
                this.m_ManagedName = value;
                if (!IgnoreDiffFlag) AddDiff("ManagedName", "System.String", m_ManagedName);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ScenarioImageId
        {
            get
            {
                return this.m_ScenarioImageId;
            }
            set
            {
                this.m_ScenarioImageId = value;
                // Image identity is kept apart from the scenario identity; setting one never
                // updates the other.
                if (!IgnoreDiffFlag) AddDiff("ScenarioImageId", "System.Guid", m_ScenarioImageId);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ScenarioImageName
        {
            get
            {
                return this.m_ScenarioImageName;
            }
            set
            {
                this.m_ScenarioImageName = value;
                if (!IgnoreDiffFlag) AddDiff("ScenarioImageName", "System.String", m_ScenarioImageName);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Size
        {
            get
            {
                return this.m_Size;
            }
            set
            {
                this.m_Size = value;
                // No bounds check before diffing, so for example a Size of -1 is stored and
                // recorded with the label "System.Int32".
                if (!IgnoreDiffFlag) AddDiff("Size", "System.Int32", m_Size);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Usage
        {
            get
            {
                return this.m_Usage;
            }
            set
            {
                this.m_Usage = value;
                // Usage is diffed independently of Size; no rule keeps Usage at or below Size.
                if (!IgnoreDiffFlag) AddDiff("Usage", "System.Int32", m_Usage);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public FormatType FormatType
        {
            get
            {
                return this.m_FormatType;
            }
            set
            {
                this.m_FormatType = value;
                // Labelled with the short name "FormatType", matching the ScenarioPoint and
                // ScenarioType columns.
                if (!IgnoreDiffFlag) AddDiff("FormatType", "FormatType", m_FormatType);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HostName
        {
            get
            {
                return this.m_HostName;
            }
            set
            {
                this.m_HostName = value;
                // Unlike ComputerSystemProfile.HostName, this HostName is a tracked column whose
                // changes go to AddDiff.
                if (!IgnoreDiffFlag) AddDiff("HostName", "System.String", m_HostName);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ImageLocation
        {
            get
            {
                return this.m_ImageLocation;
            }
            set
            {
                this.m_ImageLocation = value;
                // ImageLocation and ImagePath mirror Location and ScenarioPath for the image, each
                // tracked separately.
                if (!IgnoreDiffFlag) AddDiff("ImageLocation", "System.String", m_ImageLocation);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ImagePath
        {
            get
            {
                return this.m_ImagePath;
            }
            set
            {
                this.m_ImagePath = value;
                if (!IgnoreDiffFlag) AddDiff("ImagePath", "System.String", m_ImagePath);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MasterMachineName
        {
            get
            {
                return this.m_MasterMachineName;
            }
            set
            {
                this.m_MasterMachineName = value;
                // Stored and diffed as given; no check ties it to MachineName.
                if (!IgnoreDiffFlag) AddDiff("MasterMachineName", "System.String", m_MasterMachineName);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SnapshotName
        {
            get
            {
                return this.m_SnapshotName;
            }
            set
            {
                this.m_SnapshotName = value;
                if (!IgnoreDiffFlag) AddDiff("SnapshotName", "System.String", m_SnapshotName);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ImageUpdateDate
        {
            get
            {
                return this.m_ImageUpdateDate;
            }
            set
            {
                this.m_ImageUpdateDate = value;
                // Null here is recorded like any other value, with the label "System.DateTime?".
                if (!IgnoreDiffFlag) AddDiff("ImageUpdateDate", "System.DateTime?", m_ImageUpdateDate);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CurrentNumber
        {
            get
            {
                return this.m_CurrentNumber;
            }
            set
            {
                this.m_CurrentNumber = value;
                // Each assignment triggers its own diff, so setting CurrentNumber and
                // GenerationNumber together yields two entries.
                if (!IgnoreDiffFlag) AddDiff("CurrentNumber", "System.Int32", m_CurrentNumber);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GenerationNumber
        {
            get
            {
                return this.m_GenerationNumber;
            }
            set
            {
                this.m_GenerationNumber = value;
                if (!IgnoreDiffFlag) AddDiff("GenerationNumber", "System.Int32", m_GenerationNumber);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ServerDefinitionId
        {
            get
            {
                return this.m_ServerDefinitionId;
            }
            set
            {
                this.m_ServerDefinitionId = value;
                // Guid.Empty is accepted and diffed like any other identifier.
                if (!IgnoreDiffFlag) AddDiff("ServerDefinitionId", "System.Guid", m_ServerDefinitionId);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Priority
        {
            get
            {
                return this.m_Priority;
            }
            set
            {
                this.m_Priority = value;
                // Any int is accepted as a priority; ordering by it, if any, happens outside this
                // class.
                if (!IgnoreDiffFlag) AddDiff("Priority", "System.Int32", m_Priority);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description
        {
            get
            {
                return this.m_Description;
            }
            set
            {
                this.m_Description = value;
                // Last tracked column; like the other strings, null is stored and diffed
                // unchanged.
                if (!IgnoreDiffFlag) AddDiff("Description", "System.String", m_Description);
            }
        }


        #endregion
    }

    /// <summary>
    /// Collection type for DeployHistory records so lists of them serialize as one data-contract
    /// collection.
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute()]
    public class DeployHistoryCollection : ModelCollection<DeployHistory>
    {

    }
}
