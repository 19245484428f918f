using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// グループとリソースの関連モデルクラスを定義します。
    /// </summary>
    [DataContract()]
    public class GroupRelation : ModelBase
    {
        /// <summary>
        /// Backing fields for the data members. The two-argument constructor leaves NicNumber at 0
        /// and TagType at false.
        /// </summary>
        private Guid m_GroupId;
        private Guid m_TargetId;
        private Int32 m_NicNumber;
        private Boolean m_TagType;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public GroupRelation() { }

        /// <summary>
        /// コンストラクタのオーバーロード
        /// </summary>
        /// <param name="groupId">グループID</param>
        /// <param name="targetId">ターゲットID</param>
        /// <param name="nicNumber">NIC番号</param>
        /// <param name="tagType">物理／未管理種別</param>
        public GroupRelation(Guid groupId, Guid targetId, Int32 nicNumber, Boolean tagType)
        {
            this.GroupId = groupId;
            this.TargetId = targetId;
            this.NicNumber = nicNumber;
            this.TagType = tagType;
        }

        /// <summary>
        /// コンストラクタのオーバーロード
        /// </summary>
        /// <param name="elementId">グループID</param>
        /// <param name="targetId">ターゲットID</param>
        public GroupRelation(Guid elementId, Guid targetId)
        {
            // ElementId writes through to GroupId, so this constructor sets the group ID under the
            // base-class name.
            this.ElementId = elementId;
            this.TargetId = targetId;
        }

        /// <summary>
        /// ELEMENT IDを取得、設定します。
        /// </summary>
        [DataMember()]
        public override Guid ElementId
        {
            // ElementId has no field of its own. It is an alias of GroupId, and setting either one
            // changes both.
            get { return GroupId; }
            set { this.GroupId = value; }
        }

        /// <summary>
        /// グループIDを取得、設定します。
        /// </summary>
        [DataMember()]
        public Guid GroupId
        {
            get { return this.m_GroupId; }
            set
            {
                this.m_GroupId = value;
            }
        }

        /// <summary>
        /// ターゲットIDを取得、設定します。
        /// </summary>
        [DataMember()]
        public Guid TargetId
        {
            get { return m_TargetId; }
            set { m_TargetId = value; }
        }

        /// <summary>
        /// NIC番号を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int32 NicNumber
        {
            get { return this.m_NicNumber; }
            set { this.m_NicNumber = value; }
        }

        /// <summary>
        /// 物理／未管理種別を取得、設定します。
        /// </summary>
        [DataMember()]
        public Boolean TagType
        {
            get { return this.m_TagType; }
            set { this.m_TagType = value; }
        }


    }
}
