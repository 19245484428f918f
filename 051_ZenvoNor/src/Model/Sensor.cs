/*
 * Holds one sensor's record data and latest reading as a data contract: its group, numbers,
 * threshold and rearm values kept as strings, type and unit codes kept as ints, a status enum and
 * a reading time. ElementId is an alias of Identifier, and those two setters record no diff. Every
 * other writable property except SensorTypeByte stores the value and, unless IgnoreDiffFlag is
 * set, passes AddDiff the property name, a type name and the stored value. Read-only companions
 * turn the strings into double? or int?, giving null for null or empty text, and narrow the int
 * codes to byte, so malformed text or out-of-range codes throw when those properties are read.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class Sensor : ModelBase
    {
        /// <summary>
        /// Identity key; changes to it are not passed to AddDiff, unlike the fields below.
        /// </summary>
        private Guid m_Identifier;
        private Guid m_SensorGroupId;
        private int m_SensorNumber;
        private int m_RecordID;
        private string m_IDStrings;
        /// <summary>
        /// Threshold values are stored as text and only parsed by the matching read-only double?
        /// properties, so any string, even a non-numeric one, can be assigned.
        /// </summary>
        private string m_LowCritical;
        private string m_NonLowCritical;
        private string m_NonUpperCritical;
        private string m_UpperCritical;
        /// <summary>
        /// Kept as a string; nothing in this class parses or checks its content.
        /// </summary>
        private string m_SDRBytes;
        /// <summary>
        /// These int codes are narrowed to byte by SensorTypeByte, EventReadingByte, BaseUnitByte,
        /// ModifierUnitByte and LinearizationByte, which throw if a stored value lies outside
        /// 0–255.
        /// </summary>
        private int m_SensorTypeValue;
        private int m_EventReading;
        private int m_BaseUnit;
        private SensorUnitType m_SensorUnit;
        private int m_ModifierUnit;
        private int m_Linearization;
        /// <summary>
        /// Raw reading text; ReadingValueDecimal parses it as double, and ReadingStateData parses
        /// m_ReadingState as int.
        /// </summary>
        private string m_ReadingValue;
        private string m_ReadingState;
        private SensorStatus m_Status;
        /// <summary>
        /// False by default, so a new sensor is not excluded.
        /// </summary>
        private bool m_ExclusionStatus;
        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue until a reading date is assigned.
        /// </summary>
        private DateTime m_LastReadingDate;

        /// <summary>
        /// Rearm and nonrecoverable limits are kept as text like the thresholds above and parsed on
        /// read by their *Value or *Decimal counterparts, except the two nonrecoverable rearm
        /// strings, which have no parsing counterpart.
        /// </summary>
        private string m_UpperCriticalRearm;
        private string m_UpperWarningRearm;
        private string m_LowerCriticalRearm;
        private string m_LowerWarningRearm;
        private string m_UpperNonrecoverable;                
        private string m_UpperNonrecoverableRearm;
        private string m_LowerNonrecoverable;                
        private string m_LowerNonrecoverableRearm;

        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return Identifier;
            }
            // Writes through Identifier, so the id serialized under ElementId and under Identifier
            // is always the same.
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
            // No AddDiff call, so changing the identifier is not tracked.
            set
            {
                m_Identifier = value;
            }
        }
        [DataMember]
        public Guid SensorGroupId
        {
            get
            {
                return m_SensorGroupId;
            }
            set
            {
                m_SensorGroupId = value;
                // The flag is tested after the assignment, so with IgnoreDiffFlag set the field
                // still changes and only the diff is skipped.
                if (!IgnoreDiffFlag)
                {
                    this.AddDiff("SensorGroupId", typeof(System.Guid).FullName, m_SensorGroupId);
                }
            }
        }
        /// <summary>
        /// SensorNumber and RecordID are separate ints, each logged on its own; nothing keeps them
        /// in step.
        /// </summary>
        [DataMember]
        public int SensorNumber
        {
            get
            {
                return m_SensorNumber;
            }
            set
            {
                m_SensorNumber = value;
                if (!IgnoreDiffFlag)
                {
                    this.AddDiff("SensorNumber", typeof(int).FullName, m_SensorNumber);
                }
            }
        }
        [DataMember]
        public int RecordID
        {
            get
            {
                return m_RecordID;
            }
            set
            {
                m_RecordID = value;
                if (!IgnoreDiffFlag)
                {
                    // typeof(System.Int32).FullName and typeof(int).FullName are the same string,
                    // System.Int32, so all int properties here log one type name.
                    AddDiff("RecordID", typeof(System.Int32).FullName, m_RecordID);
                }
            }
        }
        /// <summary>
        /// Stored and logged as given; both empty and null are accepted.
        /// </summary>
        [DataMember]
        public string IDStrings
        {
            get
            {
                return m_IDStrings;
            }
            set
            {
                m_IDStrings = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("IDStrings", typeof(string).FullName, m_IDStrings);
                }
            }
        }
        [DataMember]
        /// <summary>
        /// corresponds with LowerNonCritical sensor SDR value
        /// </summary>
        public string LowCritical
        {
            get
            {
                return m_LowCritical;
            }
            set
            {
                m_LowCritical = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("LowCritical", typeof(string).FullName, m_LowCritical);
                }
            }
        }
        [DataMember]
        /// <summary>
        /// corresponds with LowerNonRecoverable
        /// </summary>
        public string NonLowCritical
        {
            get
            {
                return m_NonLowCritical;
            }
            set
            {
                m_NonLowCritical = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("NonLowCritical", typeof(string).FullName, m_NonLowCritical);
                }
            }
        }
        [DataMember]
        /// <summary>
        /// corresponds with UpperNonRecoverable sensor SDR value
        /// </summary>
        public string NonUpperCritical
        {
            get
            {
                return m_NonUpperCritical;
            }
            set
            {
                m_NonUpperCritical = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("NonUpperCritical", typeof(string).FullName, m_NonUpperCritical);
                }
            }
        }
        [DataMember]
        /// <summary>
        /// corresponds with UpperCritical sensor SDR value
        /// </summary>
        public string UpperCritical
        {
            get
            {
                return m_UpperCritical;
            }
            set
            {
                m_UpperCritical = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("UpperCritical", typeof(string).FullName, m_UpperCritical);
                }
            }
        }
        [DataMember]
        public string SDRBytes
        {
            get
            {
                return m_SDRBytes;
            }
            set
            {
                // SDR bytes are stored as a string; the byte properties below come from the int
                // fields, not from this text.
                m_SDRBytes = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("SDRBytes", typeof(string).FullName, m_SDRBytes);
                }
            }
        }
        [DataMember]
        public int SensorTypeValue
        {
            get
            {
                return m_SensorTypeValue;
            }
            // Writing here records a diff, whereas SensorTypeByte's setter writes the same field
            // directly and records none.
            set
            {
                m_SensorTypeValue = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("SensorTypeValue", typeof(System.Int32).FullName, m_SensorTypeValue);
                }
            }
        }
        [DataMember]
        public int EventReading
        {
            get
            {
                return m_EventReading;
            }
            set
            {
                m_EventReading = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("EventReading", typeof(System.Int32).FullName, m_EventReading);
                }
            }
        }
        [DataMember]
        public int BaseUnit
        {
            get
            {
                return m_BaseUnit;
            }
            set
            {
                m_BaseUnit = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("BaseUnit", typeof(System.Int32).FullName, m_BaseUnit);
                }
            }
        }
        [DataMember]
        public SensorUnitType SensorUnit
        {
            get
            {
                return m_SensorUnit;
            }
            set
            {
                m_SensorUnit = value;
                if (!IgnoreDiffFlag)
                {
                    // Uses Name, so the diff carries the short enum name SensorUnitType, while
                    // most properties here use FullName.
                    AddDiff("SensorUnit", typeof(SensorUnitType).Name, m_SensorUnit);
                }
            }
        }
        [DataMember]
        public int ModifierUnit
        {
            get
            {
                return m_ModifierUnit;
            }
            set
            {
                m_ModifierUnit = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ModifierUnit", typeof(System.Int32).FullName, m_ModifierUnit);
                }
            }
        }
        [DataMember]
        public int Linearization
        {
            get
            {
                return m_Linearization;
            }
            set
            {
                m_Linearization = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Linearization", typeof(System.Int32).FullName, m_Linearization);
                }
            }
        }
        /// <summary>
        /// Writing a new reading logs a diff but leaves LastReadingDate alone; the two are set
        /// independently.
        /// </summary>
        [DataMember]
        public string ReadingValue
        {
            get
            {
                return m_ReadingValue;
            }
            set
            {
                m_ReadingValue = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ReadingValue", typeof(string).FullName, m_ReadingValue);
                }
            }
        }
        /// <summary>
        /// Kept as text; ReadingStateData gives its integer form on demand.
        /// </summary>
        [DataMember]
        public string ReadingState
        {
            get
            {
                return m_ReadingState;
            }
            set
            {
                m_ReadingState = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ReadingState", typeof(string).FullName, m_ReadingState);
                }
            }
        }
        [DataMember]
        public SensorStatus Status
        {
            get
            {
                return m_Status;
            }
            set
            {
                m_Status = value;
                if (!IgnoreDiffFlag)
                {
                    // Also logs the short name SensorStatus, taken from Name rather than FullName.
                    AddDiff("Status", typeof(SensorStatus).Name, m_Status);
                }
            }
        }
        /// <summary>
        /// A settable flag logged like the other fields; nothing in this class reads it.
        /// </summary>
        [DataMember]
        public bool ExclusionStatus
        {
            get
            {
                return m_ExclusionStatus;
            }
            set
            {
                m_ExclusionStatus = value;
                if (!IgnoreDiffFlag)
                {
                    // System.Boolean is the FullName of bool, the type name recorded here.
                    AddDiff("ExclusionStatus", typeof(System.Boolean).FullName, m_ExclusionStatus);
                }
            }
        }
        [DataMember]
        public DateTime LastReadingDate
        {
            get
            {
                return m_LastReadingDate;
            }
            set
            {
                m_LastReadingDate = value;
                if (!IgnoreDiffFlag)
                {
                    // Logged under System.DateTime; unlike the nullable update dates of the status
                    // models, this date cannot be null.
                    AddDiff("LastReadingDate", typeof(DateTime).FullName, m_LastReadingDate);
                }
            }
        }


        /// <summary>
        /// corresponds with UpperCriticalRearm sensor SDR value
        /// </summary>
        [DataMember]
        public string UpperCriticalRearm
        {
            get
            {
                return m_UpperCriticalRearm;
            }
            set
            {
                m_UpperCriticalRearm = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("UpperCriticalRearm", typeof(string).FullName, m_UpperCriticalRearm);
                }
            }
        }

        /// <summary>
        /// corresponds with UpperWarningRearm
        /// </summary>
        [DataMember]
        public string UpperWarningRearm
        {
            get
            {
                return m_UpperWarningRearm;
            }
            set
            {
                m_UpperWarningRearm = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("UpperWarningRearm", typeof(string).FullName, m_UpperWarningRearm);
                }
            }
        }

        /// <summary>
        /// corresponds with LowerCriticalRearm
        /// </summary>
        [DataMember]
        public string LowerCriticalRearm
        {
            get
            {
                return m_LowerCriticalRearm;
            }
            set
            {
                m_LowerCriticalRearm = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("LowerCriticalRearm", typeof(string).FullName, m_LowerCriticalRearm);
                }
            }
        }

        /// <summary>
        /// corresponds with LowerWarningRearm
        /// </summary>
        [DataMember]
        public string LowerWarningRearm
        {
            get
            {
                return m_LowerWarningRearm;
            }
            set
            {
                m_LowerWarningRearm = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("LowerWarningRearm", typeof(string).FullName, m_LowerWarningRearm);
                }
            }
        }

        /// <summary>
        /// corresponds with UpperNonrecoverable sensor SDR value
        /// </summary>
        [DataMember]
        public string UpperNonrecoverable
        {
            get { return m_UpperNonrecoverable; }
            // The same pattern in compact form: assign, then record the diff unless IgnoreDiffFlag
            // is set.
            set
            {
                m_UpperNonrecoverable = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("UpperNonrecoverable", typeof(string).FullName, m_UpperNonrecoverable);
                }
            }
        }

        /// <summary>
        /// corresponds with UpperNonrecoverableRearm
        /// </summary>
        [DataMember]
        public string UpperNonrecoverableRearm
        {
            get { return m_UpperNonrecoverableRearm; }
            set
            {
                m_UpperNonrecoverableRearm = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("UpperNonrecoverableRearm", typeof(string).FullName, m_UpperNonrecoverableRearm);
                }
            }
        }

        /// <summary>
        /// corresponds with LowerNonrecoverable sensor SDR value
        /// </summary>
        [DataMember]
        public string LowerNonrecoverable
        {
            get { return m_LowerNonrecoverable; }
            set
            {
                m_LowerNonrecoverable = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("LowerNonrecoverable", typeof(string).FullName, m_LowerNonrecoverable);
                }
            }
        }

        /// <summary>
        /// corresponds with LowerNonrecoverableRearm
        /// </summary>
        [DataMember]
        public string LowerNonrecoverableRearm
        {
            get { return m_LowerNonrecoverableRearm; }
            set
            {
                m_LowerNonrecoverableRearm = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("LowerNonrecoverableRearm", typeof(string).FullName, m_LowerNonrecoverableRearm);
                }
            }
        }

        [DataMember]
        public double? LowCriticalDecimal
        {
            get
            {
                if (string.IsNullOrEmpty(this.LowCritical))
                {
                    return null;
                }
                // The parsed double is wrapped by the double? return type; exponent forms such as
                // "1e3" also parse, giving 1000.
                return Convert.ToDouble(this.LowCritical);
            }
        }

        /// <summary>
        /// The same null-or-parse rule as LowCriticalDecimal, applied to NonLowCritical.
        /// </summary>
        [DataMember]
        public double? NonLowCriticalDecimal
        {
            get
            {
                if (string.IsNullOrEmpty(this.NonLowCritical))
                {
                    return null;
                }
                return Convert.ToDouble(this.NonLowCritical);
            }
        }

        /// <summary>
        /// The same rule for NonUpperCritical; "" gives null and "-3" gives -3.0.
        /// </summary>
        [DataMember]
        public double? NonUpperCriticalDecimal
        {
            get
            {
                if (string.IsNullOrEmpty(this.NonUpperCritical))
                {
                    return null;
                }
                return Convert.ToDouble(this.NonUpperCritical);
            }
        }

        [DataMember]
        public double? UpperCriticalDecimal
        {
            get
            {
                if (string.IsNullOrEmpty(this.UpperCritical))
                {
                    return null;
                }
                return Convert.ToDouble(this.UpperCritical);
            }
        }

        /// <summary>
        /// Byte view of m_SensorTypeValue; the getter throws OverflowException when the int lies
        /// outside 0–255, for example 300, while 7 returns 7.
        /// </summary>
        [DataMember]
        public byte SensorTypeByte
        {
            get
            {
                return Convert.ToByte(this.m_SensorTypeValue);
            }
            set
            {
                // The byte widens to int and is stored directly in the field, bypassing
                // SensorTypeValue's setter, so no diff is recorded even when IgnoreDiffFlag is
                // false.
                this.m_SensorTypeValue = value;
            }
        }

        /// <summary>
        /// Read-only byte view of m_EventReading with the same 0–255 limit; -1 throws
        /// OverflowException.
        /// </summary>
        [DataMember]
        public byte EventReadingByte
        {
            get
            {
                return Convert.ToByte(this.m_EventReading);
            }
        }

        /// <summary>
        /// Read-only byte view of m_BaseUnit; values 0–255 convert unchanged, and others throw.
        /// </summary>
        [DataMember]
        public byte BaseUnitByte
        {
            get
            {
                return Convert.ToByte(this.m_BaseUnit);
            }
        }

        /// <summary>
        /// The same byte narrowing for m_ModifierUnit.
        /// </summary>
        [DataMember]
        public byte ModifierUnitByte
        {
            get
            {
                return Convert.ToByte(this.m_ModifierUnit);
            }
        }

        /// <summary>
        /// The same byte narrowing for m_Linearization; 256 throws and 255 returns 255.
        /// </summary>
        [DataMember]
        public byte LinearizationByte
        {
            get
            {
                return Convert.ToByte(this.m_Linearization);
            }
        }

        /// <summary>
        /// Reads the field directly: null or empty gives null, otherwise the current-culture double
        /// parse of the reading text.
        /// </summary>
        [DataMember]
        public double? ReadingValueDecimal
        {
            get
            {
                if (System.String.IsNullOrEmpty(m_ReadingValue))
                {
                    return null;
                }
                return System.Convert.ToDouble(m_ReadingValue);
            }
        }

        /// <summary>
        /// Parses m_ReadingState with Convert.ToInt32, so "3" gives 3, while "3.0" or text outside
        /// the int range throws.
        /// </summary>
        [DataMember]
        public int? ReadingStateData
        {
            get
            {
                if (String.IsNullOrEmpty(this.m_ReadingState))
                {
                    return null;
                }
                return Convert.ToInt32(this.m_ReadingState);
            }
        }

        /// <summary>
        /// Null for missing text, otherwise UpperCriticalRearm parsed as double.
        /// </summary>
        [DataMember]
        public double? UpperCriticalRearmValue
        {
            get
            {
                if (String.IsNullOrEmpty(this.UpperCriticalRearm))
                {
                    return null;
                }
                return Convert.ToDouble(this.UpperCriticalRearm);
            }
        }

        /// <summary>
        /// The same null-or-double rule for UpperWarningRearm.
        /// </summary>
        [DataMember]
        public double? UpperWarningRearmValue
        {
            get
            {
                if (String.IsNullOrEmpty(this.UpperWarningRearm))
                {
                    return null;
                }
                return Convert.ToDouble(this.UpperWarningRearm);
            }
        }

        /// <summary>
        /// The same rule for LowerCriticalRearm.
        /// </summary>
        [DataMember]
        public double? LowerCriticalRearmValue
        {
            get
            {
                if (String.IsNullOrEmpty(this.LowerCriticalRearm))
                {
                    return null;
                }
                return Convert.ToDouble(this.LowerCriticalRearm);
            }
        }

        /// <summary>
        /// The same rule for LowerWarningRearm.
        /// </summary>
        [DataMember]
        public double? LowerWarningRearmValue
        {
            get
            {
                if (String.IsNullOrEmpty(this.LowerWarningRearm))
                {
                    return null;
                }
                return Convert.ToDouble(this.LowerWarningRearm);
            }
        }

        /// <summary>
        /// Parses LowerNonrecoverable; there is no such read-only view for
        /// LowerNonrecoverableRearm.
        /// </summary>
        [DataMember]
        public double? LowerNonRecoverableDecimal
        {
            get
            {
                if (String.IsNullOrEmpty(this.LowerNonrecoverable))
                {
                    return null;
                }
                return Convert.ToDouble(this.LowerNonrecoverable);
            }
        }

        /// <summary>
        /// Parses UpperNonrecoverable the same way; UpperNonrecoverableRearm stays text only.
        /// </summary>
        [DataMember]
        public double? UpperNonRecoverableDecimal
        {
            get
            {
                if (String.IsNullOrEmpty(this.UpperNonrecoverable))
                {
                    return null;
                }
                return Convert.ToDouble(this.UpperNonrecoverable);
            }
        }


    }
}
