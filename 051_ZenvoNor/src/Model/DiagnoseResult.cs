/*
 * Extends DatabaseSize with diagnosis details: the product edition, the recovery model, an earlier
 * log size, flagged indexes and warning messages keyed by diagnosis type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class DiagnoseResult : DatabaseSize
    {
        [DataMember]
        public string ProductEdition { get; set; }

        [DataMember]
        public RecoveryModelType RecoveryModelType { get; set; }

        [DataMember]
        public Double PreviousLogAllocatedSize { get; set; }

        private List<CmdbIndexStatus> m_WarnedIndexes = new List<CmdbIndexStatus>();
        [DataMember]
        public List<CmdbIndexStatus> WarnedIndexes
        {
            get { return m_WarnedIndexes; }
            set { m_WarnedIndexes = value; }
        }

        [DataMember]
        public int PreviousWarnedIndexCount { get; set; }

        /// <summary>
        /// Warnings.Values の文字列リスト
        /// </summary>
        private List<string> m_Messages = new List<string>();
        [Obsolete("Warningsメンバを使用してください。")]
        [DataMember]
        public List<string> Messages
        {
            get { return m_Messages; }
        }

        /// <summary>
        /// 種類ごとのワーニングメッセージ Dictionary
        /// </summary>
        private Dictionary<DiagnoseDatabaseType, string> m_Warnings = new Dictionary<DiagnoseDatabaseType, string>();
        /// <summary>
        /// The dictionary holds one message per DiagnoseDatabaseType. Using Add with a key already
        /// present throws, while the indexer replaces the earlier message.
        /// </summary>
        [DataMember]
        public Dictionary<DiagnoseDatabaseType, string> Warnings
        {
            get { return m_Warnings; }
            set { m_Warnings = value; }
        }

        /// <summary>
        /// Warnings プロパティに要素が一つも入っていなければ True を返す
        /// </summary>
        [DataMember]
        public bool IsNormal
        {
            get
            {
                // Only Warnings is counted, so entries in Messages or WarnedIndexes do not affect
                // the result. If Warnings has been set to null, this getter throws
                // NullReferenceException.
                return Warnings.Count == 0;
            }
        }
    }
}
