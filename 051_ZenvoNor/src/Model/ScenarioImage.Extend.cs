/*
 * Extends the partial ScenarioImage with a serializable RelMachineId and a settable collection of
 * ScenarioImageRelation entries.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    public partial class ScenarioImage
    {
        #region Columns of Relation
        [DataMemberAttribute()]
        public Guid RelMachineId
        {
            get;
            set;
        }
        #endregion

        #region Relation Collection
        /// <summary>
        /// Null until a caller assigns it; the property neither creates nor copies the collection.
        /// </summary>
        protected ScenarioImageRelationCollection m_ImageRelationCollection;
        public ScenarioImageRelationCollection ImageRelationCollection
        {
            get { return m_ImageRelationCollection; }
            set { m_ImageRelationCollection = value; }
        }
        #endregion
    }
}
