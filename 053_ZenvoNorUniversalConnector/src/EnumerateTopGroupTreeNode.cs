/*
 * Group tree node whose per-model enumeration always returns nothing and whose authority is
 * Undefined; construction just forwards the start model and API name to the base.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    internal class EnumerateTopGroupTreeNode : EnumerateGroupTreeNode
    {
		#region Constructor

        public EnumerateTopGroupTreeNode(Guid startModelId, string apiName)
			:
			base(startModelId, apiName)
		{

		}

        #endregion Constructor
		
		/// <summary>
		/// Ignores the session and model and returns a fresh empty list, so no entries appear under
		/// any model.
		/// </summary>
		protected override List<object> EnumerateUnderModel(Transaction session, object model)
        {
			return new List<object>();
        }

        protected override UserAccountType Authority
        {
	        get
	        {
		        return UserAccountType.Undefined;
	        }
        }
    }
}
