/*
 * Data access for Duplicate records. It reads one by scenario and lists those installed on a
 * machine. On delete it first updates scenario references and then removes the row through the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Ainedupeobgpf[^xN̏WB
    /// </summary>
    public class Duplicate : Element<Model.Duplicate>
    {
        /// <summary>
        /// RXgN^
        /// </summary>
        /// <param name="session">TransactionIuWFNg</param>
        internal Duplicate(Transaction session) : base(session) 
        {
            //iznɑΉTableAdapter擾
            TableAdapter = session.GetAdapter<Adapter.DuplicateTableAdapters.TBL_DuplicateTableAdapter>();
        }

        /// <summary>
        /// ㏑
        /// </summary>
        public override void Delete(Model.Duplicate model)
        {
            // The null check runs before ModifyModel, so a null model fails before any reference
            // is touched.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // Utility.UpdateReferenceId is given the TBL_Scenario table, its DuplicateId column,
            // this Identifier and Guid.Empty. It runs before base.Delete removes the row itself.
            ModifyModel(() =>
            {
                //VibCXʂi폜Ƃ̂̃VibCXgpŌ^C)
                Utility.UpdateReferenceId(Session, "TBL_Scenario", "DuplicateId", model.Identifier, Guid.Empty);
            });
            base.Delete(model);
        }

        /// <summary>
        /// }VɊ֘AѕtĂAcpof[^xÑRNVǂݎB
        /// </summary>
        /// <param name="model">}V</param>
        /// <returns>{}Vf[^j</returns>
        public Model.Duplicate Read(Model.Scenario model)
        {
            return ReadModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // The adapter returns a single Duplicate for the scenario, and it receives the
                // whole scenario model rather than just its Identifier.
                return ((Adapter.DuplicateTableAdapters.TBL_DuplicateTableAdapter)TableAdapter).Read(model);
            });
        }

        /// <summary>
        /// Enumerates the duplicates installed on the machine.
        /// </summary>
        /// <param name="model">Machine</param>
        /// <returns>Installed duplicates</returns>
        public IEnumerable<Model.Duplicate> EnumerateInstalled(Model.Machine model)
        {
            return EnumerateModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // A null machine fails inside the EnumerateModel delegate, before the adapter is
                // queried.
                return ((Adapter.DuplicateTableAdapters.TBL_DuplicateTableAdapter)TableAdapter).Enumerate(model);
            });
        }

    }
}
