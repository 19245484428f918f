/*
 * Holds size figures for one database's data, log and secondary data files plus two page counts,
 * and derives percentages and a memory figure from them each time they are read. The derived
 * properties have empty private setters, so a value written to them is discarded and the getter
 * recomputes from the stored sizes. Copy transfers the writable public properties from another
 * instance by reflection, making this object a property-by-property duplicate of the source for
 * what DatabaseSize declares.
 */
using System.Data;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// データベースサイズ情報
    /// </summary>
    [DataContractAttribute(Namespace = ModelBase.NameSpace)]
    public class DatabaseSize
    {
        #region Private変数

        private string m_DatabaseName;

        private string m_DataName;
        private string m_DataLocation;
        /// <summary>
        /// Sizes are doubles in megabytes according to the property comments; nothing here keeps
        /// the unallocated figure at or below the allocated one, and when it is larger the ratio
        /// comes out above 100.
        /// </summary>
        private double m_DataAllocatedSize;
        private double m_DataUnallocatedSize;

        private string m_LogName;
        private string m_LogLocation;
        private double m_LogAllocatedSize;
        private double m_LogUnallocatedSize;

        private string m_SecondaryDataName;
        private string m_SecondaryDataLocation;
        private double m_SecondaryDataAllocatedSize;
        private double m_SecondaryDataUnallocatedSize;
        #endregion

        #region Dataメンバプロパティ
        /// <summary>
        /// データベース名
        /// </summary>
        [DataMember]
        public string DatabaseName
        {
            get { return m_DatabaseName; }
            set { m_DatabaseName = value; }
        }
        #region DATAファイル
        /// <summary>
        /// 論理ファイル名
        /// </summary>
        [DataMember]
        public string DataName
        {
            get { return m_DataName; }
            set { m_DataName = value; }
        }

        /// <summary>
        /// ファイルの場所
        /// </summary>
        [DataMember]
        public string DataLocation
        {
            get { return m_DataLocation; }
            set { m_DataLocation = value; }
        }

        /// <summary>
        /// 割り当て済み領域(MByte)
        /// </summary>
        [DataMember]
        public double DataAllocatedSize
        {
            get { return m_DataAllocatedSize; }
            set { m_DataAllocatedSize = value; }

        }

        /// <summary>
        /// 空き領域(MByte)
        /// </summary>
        [DataMember]
        public double DataUnallocatedSize
        {
            get { return m_DataUnallocatedSize; }
            set { m_DataUnallocatedSize = value; }
        }

        /// <summary>
        /// 空き領域サイズ割合(％)
        /// </summary>
        [DataMember]
        public double DataUnallocatedRatio
        {
            get
            {
                // A zero allocated size returns 0 instead of dividing, so an empty or unset file
                // reports 0 percent rather than NaN or infinity. Example: allocated 200,
                // unallocated 50 gives 100 * 50 / 200 = 25.
                if (m_DataAllocatedSize != 0)
                {
                    return (100 * m_DataUnallocatedSize) / m_DataAllocatedSize;
                }
                return 0;
            }
            // The empty setter gives the property a set accessor for the data member while storing
            // nothing, so a received value is thrown away and the getter recomputes.
            private set { }
        }
        #endregion
        #region LOGファイル
        /// <summary>
        /// 論理ファイル名
        /// </summary>
        [DataMember]
        public string LogName
        {
            get { return m_LogName; }
            set { m_LogName = value; }
        }

        /// <summary>
        /// ファイルの場所
        /// </summary>
        [DataMember]
        public string LogLocation
        {
            get { return m_LogLocation; }
            set { m_LogLocation = value; }
        }

        /// <summary>
        /// 割り当て済み領域(MByte)
        /// </summary>
        [DataMember]
        public double LogAllocatedSize
        {
            get { return m_LogAllocatedSize; }
            set { m_LogAllocatedSize = value; }
        }

        /// <summary>
        /// 空き領域(MByte)
        /// </summary>
        [DataMember]
        public double LogUnallocatedSize
        {
            get { return m_LogUnallocatedSize; }
            set { m_LogUnallocatedSize = value; }

        }

        /// <summary>
        /// 空き領域サイズ割合(％)
        /// </summary>
        [DataMember]
        public double LogUnallocatedRatio
        {
            get
            {
                if (m_LogAllocatedSize != 0)
                {
                    // Same rule as the data file ratio: zero allocated log space yields 0.
                    // Example: allocated 64, unallocated 16 gives 100 * 16 / 64 = 25.
                    return (100 * m_LogUnallocatedSize) / m_LogAllocatedSize;
                }
                return 0;
            }
            private set { }
        }
        #endregion
        #region SECONDARYファイル
        /// <summary>
        /// 論理ファイル名
        /// </summary>
        [DataMember]
        public string SecondaryDataName
        {
            get { return m_SecondaryDataName; }
            set { m_SecondaryDataName = value; }
        }

        /// <summary>
        /// ファイルの場所
        /// </summary>
        [DataMember]
        public string SecondaryDataLocation
        {
            get { return m_SecondaryDataLocation; }
            set { m_SecondaryDataLocation = value; }
        }

        /// <summary>
        /// 割り当て済み領域(MByte)
        /// </summary>
        [DataMember]
        public double SecondaryDataAllocatedSize
        {
            get { return m_SecondaryDataAllocatedSize; }
            set { m_SecondaryDataAllocatedSize = value; }
        }

        /// <summary>
        /// 空き領域(MByte)
        /// </summary>
        [DataMember]
        public double SecondaryDataUnallocatedSize
        {
            get { return m_SecondaryDataUnallocatedSize; }
            set { m_SecondaryDataUnallocatedSize = value; }
        }
        /// <summary>
        /// 空き領域サイズ割合(％)
        /// </summary>
        [DataMember]
        public double SecondaryDataUnallocatedRatio
        {
            get
            {
                if (m_SecondaryDataAllocatedSize != 0)
                {
                    // Same rule for the secondary file; if its sizes are never set they stay at
                    // 0.0 and the ratio reads 0.
                    return (100 * m_SecondaryDataUnallocatedSize) / m_SecondaryDataAllocatedSize;
                }
                return 0;
            }
            private set { }
        }
        #endregion
        #region MEMORY
        /// <summary>
        /// 予約済みのデータベースページ数
        /// </summary>
        [DataMember]
        public long ReservedPages
        {
            get;
            set;
        }

        /// <summary>
        /// バッファプールから確保したデータベースページ数
        /// </summary>
        [DataMember]
        public long StolenPages
        {
            get;
            set;
        }

        /// <summary>
        /// 最大メモリ使用量
        /// </summary>
        [DataMember]
        public long MaxMemorySize
        {
            get
            {
                // Integer division of the page total by 100 truncates: ReservedPages 1500 plus
                // StolenPages 550 is 2050, which yields 20, and any total below 100 yields 0.
                return (ReservedPages + StolenPages) / 100;
            }
            private set { }
        }
        #endregion

        #endregion


        #region Public関数

        /// <summary>
        /// オブジェクトのコピー
        /// </summary>
        /// <param name="source">コピー元</param>
        public void Copy(DatabaseSize source)
        {
            // The null check on source comes before any property is read or written, so this
            // instance is untouched when it acts.
            Utility.ThrowNullException(Utility.GetMethodName(), "source", source);

            // Using typeof(DatabaseSize) fixes the set to the public properties of this class, so
            // extra properties of a derived source or target are not copied.
            foreach (System.Reflection.PropertyInfo property in typeof(DatabaseSize).GetProperties())
            {
                // The derived ratio and memory properties have a set accessor, so they pass this
                // check; writing to them keeps nothing because their setters are empty, and their
                // values follow from the copied sizes and page counts.
                if (property.CanWrite == false)
                {
                    continue;
                }

                // コピー
                property.SetValue(this, property.GetValue(source, null), null);
            }
        }
        #endregion
    }
}
