/*
 * Data-access object for routing definitions, which belong to a router through ParentId.
 * RouterDefinition uses it to remove or load all routings of one router at once, with the table
 * adapter held by the shared Transaction session.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter.RoutingDefinitionTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	public class RoutingDefinition : Element<Model.RoutingDefinition>
	{
		internal RoutingDefinition (Transaction session) : base(session)
		{
			TableAdapter = session.GetAdapter<TBL_RoutingDefinitionTableAdapter>();
		}

		/// <summary>
		/// Calls the adapter directly instead of going through ModifyModel. RouterDefinition.Delete
		/// calls it from inside its own ModifyModel delegate.
		/// </summary>
		public void DeleteByParentId (Guid parentid)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), parentid, "parentid");
			((TBL_RoutingDefinitionTableAdapter)TableAdapter).DeleteByParentId(parentid);
		}

		/// <summary>
		/// Returns every routing definition whose ParentId equals the given router identifier.
		/// RouterDefinition calls it for each router it reads.
		/// </summary>
		public IEnumerable<Model.RoutingDefinition> EnumerateByParentId (Guid parentid)
		{
			return EnumerateModel<Model.RoutingDefinition>(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), parentid, "parentid");
				return ((TBL_RoutingDefinitionTableAdapter)TableAdapter).EnumerateByParentId(parentid);
			});
		}
	}
}
