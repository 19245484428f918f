/*
 * Models a link between a scenario image and a machine; ElementId aliases ScenarioImageId, so the
 * base identity of a relation is its image id. ScenarioImageRelationCollection groups such links
 * as a data-contract collection.
 */
using System;

namespace ZenvoNor.Model
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ScenarioImageRelation : ModelBase
    {
        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public ScenarioImageRelation() { }

        /// <summary>
        /// Goes through ElementId, which writes ScenarioImageId, so new ScenarioImageRelation(a, b)
        /// leaves ScenarioImageId = a and MachineId = b.
        /// </summary>
        public ScenarioImageRelation(Guid elementId, Guid machineId)
        {
            ElementId = elementId;
            MachineId = machineId;
        }

        #region Column

        /// <summary>
        /// Both ElementId and ScenarioImageId are data members, so the image id is serialized under
        /// two names.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public override Guid ElementId
        {
            get
            {
                return ScenarioImageId;
            }
            set
            {
                ScenarioImageId = value;
            }
        }

        /// <summary>
        /// None of the relation's setters call AddDiff, so changes to a relation record no diffs.
        /// </summary>
        private Guid m_ScenarioImageId;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Guid ScenarioImageId
        {
            get { return m_ScenarioImageId; }
            set { m_ScenarioImageId = value; }
        }

        private Guid m_MachineId;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Guid MachineId
        {
            get { return m_MachineId; }
            set { m_MachineId = value; }
        }

        #endregion
    }
    [System.Runtime.Serialization.CollectionDataContractAttribute()]
    public class ScenarioImageRelationCollection : ModelCollection<ScenarioImageRelation>
    {

    }
}
