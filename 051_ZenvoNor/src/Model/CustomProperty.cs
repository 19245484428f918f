/*
 * Describes one named custom value attached to another element: TargetId and TargetType identify
 * that element, while Name, Value, Type and Description carry the property itself. Value is always
 * stored as a string, whatever Type holds; nothing here converts it or checks it against Type.
 * Setters for every member except Identifier and ElementId store the value. Unless IgnoreDiffFlag
 * is set, they then hand the property name, a type name string and the new value to AddDiff
 * inherited from ModelBase.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class CustomProperty : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_TargetId;
        private ElementType m_TargetType;
        private string m_Name;
        private string m_Value;
        private CustomPropertyType m_Type;
        private string m_Description;

        /// <summary>
        /// ElementId and Identifier share one backing field, so assigning ElementId is the same as
        /// assigning Identifier and records no diff.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return Identifier;
            }
            set
            {
                Identifier = value;
            }
        }

        [DataMember]
        public Guid Identifier
        {
            get
            {
                return m_Identifier;
            }
            set
            {
                m_Identifier = value;
            }
        }

        [DataMember]
        public Guid TargetId
        {
            get
            {
                return m_TargetId;
            }
            set
            {
                m_TargetId = value;
                // Setting TargetId leaves TargetType unchanged, and each records its own diff
                // entry, so pointing the property at a different kind of element takes both
                // setters.
                if (!IgnoreDiffFlag)
                {
                    AddDiff("TargetId", "System.Guid", m_TargetId);
                }
            }
        }

        [DataMember]
        public ElementType TargetType
        {
            get
            {
                return m_TargetType;
            }
            set
            {
                m_TargetType = value;
                if (!IgnoreDiffFlag)
                {
                    // Enum-typed properties pass the bare enum name as the type string, while
                    // built-in types pass System-qualified names such as System.String.
                    AddDiff("TargetType", "ElementType", m_TargetType);
                }
            }
        }

        [DataMember]
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Name", "System.String", m_Name);
                }
            }
        }

        [DataMember]
        public string Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // Null and empty strings are stored and reported unchanged; nothing here requires
                // a Value or a Name.
                m_Value = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Value", "System.String", m_Value);
                }
            }
        }

        [DataMember]
        public CustomPropertyType Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Type", "CustomPropertyType", m_Type);
                }
            }
        }

        [DataMember]
        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Description", "System.String", m_Description);
                }
            }
        }

    }

    [CollectionDataContract]
    public class CustomPropertyCollection : ModelCollection<CustomProperty>
    {
        public CustomPropertyCollection() { }
    }
}
