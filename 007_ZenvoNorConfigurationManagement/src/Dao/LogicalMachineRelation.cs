/*
 * Deletes logical machine relation rows through an adapter bound from the session. It clears every
 * row where the given element is the logical machine and every row where it is the physical
 * machine.
 */
using System;
using ZenvoNor.ConfigurationManagement.Adapter.LogicalMachineRelationTableAdapters;
using ZenvoNor.Model;
using LogicalMachineRelationModel = ZenvoNor.Model.LogicalMachineRelation;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class LogicalMachineRelation : Relation<LogicalMachineRelationModel>
    {
        internal LogicalMachineRelation(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_LogicalMachineRelationTableAdapter>();
        }

        /// <summary>
        /// Either a logical or a physical machine identifier can be passed.
        /// </summary>
        public void DeleteRelated(Guid elementId)
        {
            ModifyModel(() =>
            {
                ((TBL_LogicalMachineRelationTableAdapter)TableAdapter).DeleteByLogicalMachineId(elementId);

                ((TBL_LogicalMachineRelationTableAdapter)TableAdapter).DeleteByPhysicalMachineId(elementId);
            });
        }
    }
}
