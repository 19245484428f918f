using System;
using System.Xml.Serialization;
using ZenvoNor.Model;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.MachineRelationTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// This class supplies the access methods for TBL_MachineRelation.
    /// </summary>
    public class MachineRelation : Relation<Model.MachineRelation>
    {
        /// <summary>
        /// The initialization.
        /// </summary>
        /// <param name="session">Management.MasterData.Dao.Transaction class instances.</param>
        internal MachineRelation(Transaction session)
            : base(session)
        {
            this.TableAdapter = session.GetAdapter<TBL_MachineRelationTableAdapter>();
        }

        #region Modify Method
        /// <summary>
        /// Remove Relation that against the target Element.
        /// </summary>
        /// <param name="elementId">The target relation identifier</param>
        public void DeleteRelated(Guid elementId)
        {
            // Both directions are removed inside one ModifyModel call: rows where the element is
            // the machine and rows where it is the target, so no relation to the element remains.
            this.ModifyModel(() =>
            {
                ((TBL_MachineRelationTableAdapter)(this.TableAdapter)).DeleteByMachineId(elementId);
                ((TBL_MachineRelationTableAdapter)(this.TableAdapter)).DeleteByTargetId(elementId);
            });
        }
        #endregion

    }
}
