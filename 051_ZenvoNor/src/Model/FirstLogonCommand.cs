/*
 * Describes one command line run at first logon, with its parent Guid, an order number, and the
 * profile source and source name it came from. ParentId, OrderNumber and CommandLine report each
 * change through AddDiff unless IgnoreDiffFlag is set. Source, SourceName, Identifier and
 * ElementId are plain fields.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class FirstLogonCommand : ModelBase
    {
        private ProfileSource m_Source;
        [DataMember]
        public ProfileSource Source
        {
            get { return m_Source; }
            set { m_Source = value; }
        }

        private string m_SourceName;
        [DataMember]
        public string SourceName
        {
            get { return m_SourceName; }
            set { m_SourceName = value; }
        }

        private Guid m_Identifier;
        private Guid m_ParentId;
        private int m_OrderNumber;
        private string m_CommandLine;

        /// <summary>
        /// ElementId forwards to Identifier, so both data members carry one Guid.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get { return Identifier; }
            set { Identifier = value; }
        }

        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        [DataMember]
        public Guid ParentId
        {
            get { return m_ParentId; }
            set {
                m_ParentId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ParentId", typeof(Guid).ToString(), m_ParentId);
                }
            }
        }

        [DataMember]
        public int OrderNumber
        {
            get { return m_OrderNumber; }
            set
            {
                // OrderNumber is stored as given; nothing here checks that numbers are unique or
                // contiguous among commands under the same ParentId.
                m_OrderNumber = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("OrderNumber", typeof(Int32).ToString(), m_OrderNumber);
                }
            }
        }

        [DataMember]
        public string CommandLine
        {
            get { return m_CommandLine; }
            set
            {
                // The command line is kept as one string, null included, with no parsing or
                // quoting applied.
                m_CommandLine = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("CommandLine", typeof(String).ToString(), m_CommandLine);
                }
            }
        }
    }
}
