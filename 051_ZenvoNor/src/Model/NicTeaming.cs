/*
 * Holds one NIC teaming record as a serializable data contract, and defines a collection type for
 * lists of such records. The identifier is exposed both as Identifier and as the overriding
 * ElementId, and neither setter records a change. PartsId, Software, Type and Description each
 * store the new value first. Then, unless IgnoreDiffFlag is set, they pass the property name, a
 * type-name string and that stored value to AddDiff.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    // 6.2[A] VDE対応＞ＶＤＥ拡張機能

    /// <summary>
    ///チーミング情報(NIC_TEAMING_REL)
    /// </summary>
    [DataContract]
    public class NicTeaming : ModelBase
    {
        /// <summary>チーミングID</summary>
        private Guid m_Identifier;
        /// <summary>パーツ情報のパーツID</summary>
        private Guid m_PartsId;
        /// <summary>NIC Teaming Software</summary>
        private TeamingSoftware m_Software;
        /// <summary>チーミングタイプ</summary>
        private TeamingType m_Type;
        /// <summary>説明</summary>
        private string m_Description;

        #region プロパティ
        /// <summary>
        /// チーミングID<br/>
        /// ElementIdの実装
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // ElementId reads and writes through Identifier, so both always hold the same Guid,
            // and setting either records no diff entry.
            get { return Identifier; }
            set { Identifier = value; }
        }

        /// <summary>
        /// チーミングID
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// パーツ情報のパーツID
        /// </summary>
        [DataMember]
        public Guid PartsId
        {
            get { return m_PartsId; }
            set
            {
                // The field is written before AddDiff so the recorded value is the new one. No
                // comparison with the old value is made, so assigning an unchanged Guid still
                // records an entry when diffs are enabled.
                m_PartsId = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("PartsId", "System.Guid", m_PartsId);
            }
        }

        /// <summary>
        /// NIC Teaming Software
        /// </summary>
        [DataMember]
        public TeamingSoftware Software
        {
            get { return m_Software; }
            set
            {
                m_Software = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("Software", "TeamingSoftware", m_Software);
            }
        }

        /// <summary>
        /// チーミングタイプ
        /// </summary>
        [DataMember]
        public TeamingType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("Type", "TeamingType", m_Type);
            }
        }

        /// <summary>
        /// 説明
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return m_Description; }
            set
            {
                // A null Description is stored and passed to AddDiff as null, since the setter
                // makes no check.
                m_Description = value;
                if (IgnoreDiffFlag == false)
                    AddDiff("Description", "System.String", m_Description);
            }
        }

        #endregion
    }

    /// <summary>
    /// チーミング情報(NIC_TEAMING_REL)
    /// </summary>
    [CollectionDataContract]
    public class NicTeamingCollection : ModelCollection<NicTeaming> { }
}
