using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    // 6.2[A] VDE対応＞ＶＤＥ拡張機能

    /// <summary>
    ///チーミング対象NIC接続情報(NIC_TEAMING_REL)
    /// </summary>
    [DataContract]
    public class NicTeamingRelation : ModelBase
    {
        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public NicTeamingRelation() { }

        /// <summary>
        /// The constructor sets both IDs. There is no parameterless constructor, and DataContract
        /// deserialization does not need one because it does not run constructors.
        /// </summary>
        public NicTeamingRelation(Guid elementId, Guid realNicId)
        {
            ElementId = elementId;
            RealNicId = realNicId;
        }

        /// <summary>チーミングNICのパーツID</summary>
        private Guid m_VirtualNicId;
        /// <summary>物理NIC パーツID</summary>
        private Guid m_RealNicId;

        #region プロパティ
        /// <summary>
        /// チーミングNICのパーツID<br/>
        /// ElementIdの実装
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // ElementId maps onto VirtualNicId. Neither ID records a diff, so changes to this link
            // are never tracked.
            get { return VirtualNicId; }
            set { VirtualNicId = value; }
        }

        /// <summary>
        /// チーミングNICのパーツID
        /// </summary>
        [DataMember]
        public Guid VirtualNicId
        {
            get { return m_VirtualNicId; }
            set { m_VirtualNicId = value; }
        }

        /// <summary>
        /// 物理NIC パーツID
        /// </summary>
        [DataMember]
        public Guid RealNicId
        {
            get { return m_RealNicId; }
            set { m_RealNicId = value; }
        }
        #endregion
    }

    /// <summary>
    /// チーミング対象NIC接続情報(NIC_TEAMING_REL)
    /// </summary>
    [CollectionDataContract]
    public class NicTeamingRelationCollection : ModelCollection<NicTeamingRelation> { }
}
