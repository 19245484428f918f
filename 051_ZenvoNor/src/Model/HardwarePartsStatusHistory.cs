/*
 * Records one status-history entry keyed by PartsStatusId, with status, event number, message and
 * update time, as a data contract. ElementId is an alias of Identifier, and Identifier's setter
 * records no diff. Each other setter assigns its field and, when IgnoreDiffFlag is false, passes
 * AddDiff the property name, a type name and the new value. The flag therefore decides whether an
 * assignment is tracked; it does not block the assignment.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// RealMachinの部分ステータスの更新履歴
    /// </summary>
    [DataContract]
    public class HardwarePartsStatusHistory : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_PartsStatusId;
        private string m_Status;
        /// <summary>
        /// The event number is kept as a string, so no numeric format is enforced on it.
        /// </summary>
        private string m_EventNumber;
        private string m_Message;
        /// <summary>
        /// Null until set; no default time is filled in here.
        /// </summary>
        private DateTime? m_UpdateDate;

        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return this.Identifier;
            }
            set
            {
                this.Identifier = value;
            }
        }

        [DataMember]
        public Guid Identifier
        {
            get
            {
                return this.m_Identifier;
            }
            set
            {
                // Assigns without a diff, so changing the identity is not tracked the way the
                // other fields are.
                this.m_Identifier = value;
            }
        }

        [DataMember]
        public Guid PartsStatusId
        {
            get
            {
                return this.m_PartsStatusId;
            }
            set
            {
                this.m_PartsStatusId = value;
                if (!IgnoreDiffFlag)
                {
                    // Logged with the type name System.Guid from typeof(Guid).FullName.
                    this.AddDiff("PartsStatusId", typeof(Guid).FullName, this.m_PartsStatusId);
                }
            }
        }

        [DataMember]
        public string Status
        {
            get
            {
                return this.m_Status;
            }
            set
            {
                this.m_Status = value;
                if (!IgnoreDiffFlag)
                {
                    this.AddDiff("Status", typeof(string).FullName, this.m_Status);
                }
            }
        }
        [DataMember]
        public string EventNumber
        {
            get
            {
                return this.m_EventNumber;
            }
            set
            {
                this.m_EventNumber = value;
                if (!IgnoreDiffFlag)
                {
                    this.AddDiff("EventNumber", typeof(string).FullName, this.m_EventNumber);
                }
            }
        }

        [DataMember]
        public string Message
        {
            get
            {
                return this.m_Message;
            }
            set
            {
                this.m_Message = value;
                if (!IgnoreDiffFlag)
                {
                    this.AddDiff("Message", typeof(string).FullName, this.m_Message);
                }
            }
        }

        [DataMember]
        public DateTime? UpdateDate
        {
            get
            {
                return this.m_UpdateDate;
            }
            set
            {
                this.m_UpdateDate = value;
                if (!IgnoreDiffFlag)
                {
                    // Uses a literal type name since typeof(DateTime?).FullName gives the
                    // Nullable`1 generic form rather than "System.DateTime?".
                    this.AddDiff("UpdateDate", "System.DateTime?", this.m_UpdateDate);
                }
            }
        }
    }
}
