/*
 * Carries statistics for one index as a plain data contract: its name and table, an average
 * fragmentation value, a row count and four size figures. It does not derive from ModelBase, so
 * there is no ElementId or diff tracking. Each property only stores and returns its field.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class CmdbIndexStatus
    {
        private string m_Name;
        [DataMember]
        public string Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                this.m_Name = value;
            }
        }
        /// <summary>
        /// Stored as given; the class computes nothing from the other figures and checks no range.
        /// </summary>
        private double m_FragmentationAverage;
        [DataMember]
        public double FragmentationAverage
        {
            get
            {
                return this.m_FragmentationAverage;
            }
            set
            {
                this.m_FragmentationAverage = value;
            }
        }
        private string m_TableName;
        [DataMember]
        public string TableName
        {
            get
            {
                return this.m_TableName;
            }
            set
            {
                this.m_TableName = value;
            }
        }
        /// <summary>
        /// A 64-bit count, so it holds more rows than an int could.
        /// </summary>
        private long m_Rows;
        [DataMember]
        public long Rows
        {
            get
            {
                return this.m_Rows;
            }
            set
            {
                this.m_Rows = value;
            }
        }
        /// <summary>
        /// Reserved, Data, IndexSize and Unused are independent doubles; nothing here ties them to
        /// one another.
        /// </summary>
        private double m_Reserved;
        [DataMember]
        public double Reserved
        {
            get
            {
                return this.m_Reserved;
            }
            set
            {
                this.m_Reserved = value;
            }
        }
        private double m_Data;
        [DataMember]
        public double Data
        {
            get
            {
                return this.m_Data;
            }
            set
            {
                this.m_Data = value;
            }
        }
        private double m_IndexSize;
        [DataMember]
        public double IndexSize
        {
            get
            {
                return this.m_IndexSize;
            }
            set
            {
                this.m_IndexSize = value;
            }
        }
        private double m_Unused;
        [DataMember]
        public double Unused
        {
            get
            {
                return this.m_Unused;
            }
            set
            {
                this.m_Unused = value;
            }
        }
    }
}
