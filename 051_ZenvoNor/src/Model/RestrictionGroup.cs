/*
 * Models one restriction group as a data-contract entity, with a RestrictionGroupCollection type
 * for lists. A group has a name, a type, a description and a ParentGroupId that refers to another
 * group by Guid. Tracked setters store the value and then call AddDiff unless IgnoreDiffFlag is
 * set, while Identifier is never tracked.
 */
using System;

using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    #region RestrictionGroup

    [DataContract()]
    public partial class RestrictionGroup : ModelBase
    {
        /// <summary>
        /// Maps the ModelBase ElementId onto Identifier, so setting either one updates the same
        /// field.
        /// </summary>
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

        /// <summary>
        /// The parent is referenced by Guid only. Nothing here checks that it differs from
        /// Identifier or that the parent exists, and Guid.Empty is stored like any other value.
        /// </summary>
        private System.Guid m_ParentGroupId;

        [DataMember()]
        public System.Guid ParentGroupId
        {
            get { return m_ParentGroupId; }
            set
            {
                m_ParentGroupId = value;
                if (IgnoreDiffFlag == false) AddDiff("ParentGroupId", "System.Guid", m_ParentGroupId);
            }
        }

        private RestrictionGroupType m_Type;

        [DataMember()]
        public RestrictionGroupType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                if (IgnoreDiffFlag == false) AddDiff("Type", "RestrictionGroupType", m_Type);
            }
        }

        private string m_Description;

        [DataMember()]
        public string Description
        {
            get { return m_Description; }
            set
            {
                // Description may be null or empty, and it is stored and diffed as given.
                m_Description = value;
                if (IgnoreDiffFlag == false) AddDiff("Description", "System.String", m_Description);
            }
        }

    }

    #endregion

    #region RestrictionGroupCollection

    [CollectionDataContract()]
    public partial class RestrictionGroupCollection : ModelCollection<RestrictionGroup>
    {
    }

    #endregion

}
