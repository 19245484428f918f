/*
 * Holds a group's machine counts by status as a serializable data contract, with two sums worked
 * out from them. Eight settable counts are stored in fields. Other adds Pool, Unknown and
 * Discovered, and Total adds Other to the five remaining counts. The computed properties have
 * empty private setters so the data contract serializer accepts them as members; a value read back
 * in is dropped, and the sum is computed again from the counts.
 */
#region using

using System.Runtime.Serialization;

#endregion

namespace ZenvoNor.Model
{
    [DataContract]
    public class GroupMachineSummary
    {
        private int m_Unknown;
        private int m_Normal;
        private int m_Error;
        private int m_Warning;
        private int m_Maintenance;
        private int m_Execute;
        private int m_Pool;
        private int m_Discovered;

        [DataMember]
        public int Unknown
        {
            get { return m_Unknown; }
            set { m_Unknown = value; }
        }

        [DataMember]
        public int Normal
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }

        [DataMember]
        public int Error
        {
            get { return m_Error; }
            set { m_Error = value; }
        }

        [DataMember]
        public int Warning
        {
            get { return m_Warning; }
            set { m_Warning = value; }
        }

        [DataMember]
        public int Maintenance
        {
            get { return m_Maintenance; }
            set { m_Maintenance = value; }
        }

        [DataMember]
        public int Execute
        {
            get { return m_Execute; }
            set { m_Execute = value; }
        }

        [DataMember]
        public int Pool
        {
            get { return m_Pool; }
            set { m_Pool = value; }
        }

        [DataMember]
        public int Discovered
        {
            get { return m_Discovered; }
            set { m_Discovered = value; }
        }

        [DataMember]
        public int Other
        {
            // Example: Pool 2, Unknown 1 and Discovered 3 give Other 6.
            get { return this.Pool + this.Unknown + this.Discovered; }
            private set { }
        }

        [DataMember]
        public int Total
        {
            // Each status is counted once, because Other already covers Pool, Unknown and
            // Discovered. Example: Normal 5, Error 1 and Other 6, with the rest zero, give 12.
            get { return this.Normal + this.Error + this.Warning + this.Maintenance + this.Execute + this.Other; }
            private set { }
        }

    }
}
