/*
 * Holds the status of one named hardware part for a target as a data contract. ElementId reads and
 * writes Identifier, and neither records a diff. Every other setter stores the value first and
 * then, unless IgnoreDiffFlag is set, hands AddDiff the property name, a type name string and the
 * stored value. With the flag set, assignments still change the fields but are not recorded.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// RealMachineのハードウェア部品ステータス
    /// </summary>
    [DataContract]
    public class HardwarePartsStatus : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_TargetId;
        private string m_HardwarePartsName;
        private string m_Status;
        /// <summary>
        /// Nullable, so a status with no update time stays null instead of DateTime.MinValue.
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
                this.m_Identifier = value;
            }
        }

        [DataMember]
        public Guid TargetId
        {
            get
            {
                return this.m_TargetId;
            }
            set
            {
                this.m_TargetId = value;
                // The check comes after the assignment, so the field changes even when no diff is
                // recorded.
                if (!IgnoreDiffFlag)
                {
                    this.AddDiff("TargetId", typeof(Guid).FullName, this.m_TargetId);
                }
            }
        }

        [DataMember]
        public string HardwarePartsName
        {
            get
            {
                return this.m_HardwarePartsName;
            }
            set
            {
                this.m_HardwarePartsName = value;
                if (!IgnoreDiffFlag)
                {
                    // typeof(String).FullName is System.String, the type name logged for this
                    // diff.
                    this.AddDiff("HardwarePartsName", typeof(String).FullName, this.m_HardwarePartsName);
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
                    this.AddDiff("Status", typeof(String).FullName, this.m_Status);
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
                    // The type name is a literal because typeof(DateTime?).FullName would give the
                    // generic Nullable`1 form, not "System.DateTime?".
                    this.AddDiff("UpdateDate", "System.DateTime?", this.m_UpdateDate);
                }
            }
        }
    }
}
