/*
 * Data access for link aggregation elements and their relation rows; each class binds a table
 * adapter from the shared session in its constructor. Deleting a link aggregation removes the
 * element through the base Delete. It then clears the ACL relations and the link aggregation
 * relations that name it, and the relation class deletes those from both sides.
 */
using System;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Adapter.LinkAggregationTableAdapters;
using ZenvoNor.Model;
using LinkAggregationModel = ZenvoNor.Model.LinkAggregation;
using LinkAggregationRelationModel = ZenvoNor.Model.LinkAggregationRelation;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class LinkAggregation : Element<LinkAggregationModel>
    {
        internal LinkAggregation(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_LinkAggregationTableAdapter>();
        }

        public override void Delete(LinkAggregationModel model)
        {
            // The element row goes first here. The relation cleanups that follow need only
            // model.Identifier, and both run inside one ModifyModel call.
            base.Delete(model);

            ModifyModel(() =>
            {
                AclRelation dao = Session.GetDao<AclRelation>();
                dao.DeleteRelated(model.Identifier);

                LinkAggregationRelation dao2 = Session.GetDao<LinkAggregationRelation>();
                dao2.DeleteRelated(model.Identifier);
            });
        }
    }

    public class LinkAggregationRelation : Relation<LinkAggregationRelationModel>
    {
        internal LinkAggregationRelation(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.LinkAggregationRelationTableAdapters.TBL_LinkAggregationRelationTableAdapter>();
        }

        /// <summary>
        /// Clears every relation row that names elementId, whether it is the link aggregation side
        /// or the target side, so no row is left pointing at the removed element. The casts reach
        /// the adapter's own delete queries.
        /// </summary>
        public void DeleteRelated(Guid elementId)
        {
            ModifyModel(() =>
            {
                ((ZenvoNor.ConfigurationManagement.Adapter.LinkAggregationRelationTableAdapters.TBL_LinkAggregationRelationTableAdapter)TableAdapter).DeleteByLinkAggregationId(elementId);

                ((ZenvoNor.ConfigurationManagement.Adapter.LinkAggregationRelationTableAdapters.TBL_LinkAggregationRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
            });
        }
    }
}
