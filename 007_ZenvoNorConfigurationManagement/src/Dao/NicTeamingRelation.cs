using System;
using ZenvoNor.Model;
using Adapter = ZenvoNor.ConfigurationManagement.Adapter;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Relation DAO of NIC teaming: the virtual NIC and the real NICs it teams.
    /// </summary>
    public class NicTeamingRelation : Relation<global::ZenvoNor.Model.NicTeamingRelation>
    {
        internal NicTeamingRelation(Transaction session)
            : base(session)
        {
            TableAdapter = session
                .GetAdapter<Adapter.NicTeamingRelationTableAdapters.TBL_NicTeamingRelationTableAdapter>();
        }

        /// <summary>
        /// Deletes every relation in which the element is the virtual NIC or a real NIC.
        /// </summary>
        public void DeleteRelated(Guid elementId)
        {
            ModifyModel(() =>
            {
                ((Adapter.NicTeamingRelationTableAdapters.TBL_NicTeamingRelationTableAdapter)TableAdapter).DeleteByVirtualNicId(elementId);
                ((Adapter.NicTeamingRelationTableAdapters.TBL_NicTeamingRelationTableAdapter)TableAdapter).DeleteByRealNicId(elementId);
            });
        }
    }
}
