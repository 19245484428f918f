/*
 * Links a scenario image to a target, together with a scenario point, a priority and an exclusive
 * key string. The identity ModelBase works with is the scenario image id itself, so the relation's
 * ElementId and ScenarioImageId are one value. The full constructor chains to the two-id
 * constructor first and then sets the remaining fields; none of the setters report changes.
 */
using System;
using System.Runtime.Serialization;
namespace ZenvoNor.Model
{
    /// <summary>
    /// イメージ配備中間情報エンティティ
    /// </summary>
    [DataContractAttribute(Namespace = ModelBase.NameSpace)]
    public class DeployImageRelation : ModelBase
    {
        #region Privateメンバ変数
        private Guid m_ScenarioImageId;

        private Guid m_TargetId;

        private ScenarioPoint m_ScenarioPoint;

        private int m_Priority;

        private string m_ExclusiveKey;

        #endregion
        #region Publicコンストラクタ
        /// <summary>
        /// An empty relation, filled from a row by the relation table adapter.
        /// </summary>
        public DeployImageRelation() { }

        /// <summary>
        /// モデルの作成
        /// </summary>
        /// <param name="scenarioImageId">シナリオイメージのID</param>
        /// <param name="targetId">ターゲットのID</param>
        /// <param name="scenarioPoint">シナリオイメージのポイント</param>
        /// <param name="priority">優先度</param>
        /// <param name="exclusiveKey">確保を行う単位となる複合キー</param>
        public DeployImageRelation(Guid scenarioImageId, Guid targetId, ScenarioPoint scenarioPoint, int priority, string exclusiveKey)
            : this(scenarioImageId, targetId)
        {
            // These assignments run after the chained constructor has set both ids, so the
            // finished object holds every argument; priority and exclusive key are stored as given
            // without checks.
            ScenarioPoint = scenarioPoint;
            Priority = priority;
            ExclusiveKey = exclusiveKey;
        }

        /// <summary>
        /// モデルの作成
        /// </summary>
        /// <param name="elementId">シナリオイメージのID</param>
        /// <param name="targetId">ターゲットのID</param>
        public DeployImageRelation(Guid elementId, Guid targetId)
        {
            // Assigning through ElementId writes m_ScenarioImageId, so the argument named
            // elementId becomes ScenarioImageId.
            ElementId = elementId;
            TargetId = targetId;
        }
        #endregion

        #region DataMemberプロパティ

        /// <summary>
        /// ElementIDの拡張（シナリオイメージのIDのAlias)
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // Alias with no field of its own: reading or writing ElementId reads or writes
            // ScenarioImageId.
            get { return ScenarioImageId; }
            set { ScenarioImageId = value; }
        }

        /// <summary>
        /// シナリオイメージのID
        /// </summary>
        [DataMember]
        public Guid ScenarioImageId
        {
            get { return m_ScenarioImageId; }
            set { m_ScenarioImageId = value; }
        }

        /// <summary>
        /// ターゲットID
        /// </summary>
        [DataMember]
        public Guid TargetId
        {
            get { return m_TargetId; }
            set { m_TargetId = value; }
        }

        /// <summary>
        /// シナリオポイント
        /// </summary>
        [DataMember]
        public ScenarioPoint ScenarioPoint
        {
            get { return m_ScenarioPoint; }
            set { m_ScenarioPoint = value; }
        }

        /// <summary>
        /// 優先度
        /// </summary>
        [DataMember]
        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        /// <summary>
        /// 確保を行う単位となる複合キー
        /// </summary>
        [DataMember]
        public string ExclusiveKey
        {
            // A null or empty key is stored as is; nothing here builds, splits or validates the
            // composite key.
            get { return m_ExclusiveKey; }
            set { m_ExclusiveKey = value; }
        }
        #endregion
    }
}
