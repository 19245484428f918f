using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// This class provides methods to EnumerateGroupAndHost.
    /// </summary>
    internal class EnumerateGroupAndHost : EnumerateGroupTreeNode
    {
        /// <summary>
        /// This node Authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Operators;
            }
        }

        /// <summary>
        /// Initializes a new instance of the EnumerateGroupAndHost class.
        /// </summary>
        public EnumerateGroupAndHost() : base(false)
        {
        }

        /// <summary>
        /// Create TALTANORNode using model.
        /// </summary>
        /// <param name="session">Transaction.</param>
        /// <param name="model">Model object.</param>
        /// <param name="parentNode">Parent TALTANORNode.</param>
        /// <returns>TALTANORNode.</returns>
        protected override TALTANORNode CreateTALTANORNode(Transaction session, Object model, TALTANORNode parentNode)
        {
            TALTANORNode node = base.CreateTALTANORNode(session, model, parentNode);
            // The base class handles its own model types, and a node with an empty identifier
            // means the base did not recognise the model.
            if (node != null && node.Identifier != Guid.Empty)
            {
                return node;
            }

            if (model is ServerDefinition)
            {
                //Create server.
                ServerDefinition host = model as ServerDefinition;
                // The node may be replaced through ref, and the returned node is whatever this
                // call leaves behind.
                TALTANORNode.CreateServerDefinitionNode(ref node, host, parentNode);
            }
            return node;
        }

        /// <summary>
        /// Enumerate under model.
        /// </summary>
        /// <param name="session">Transaction.</param>
        /// <param name="model">Model object.</param>
        /// <returns>Dcoument leaf list.</returns>
        protected override List<Object> EnumerateUnderModel(Transaction session, Object model)
        {
            ServerGroup group = model as ServerGroup;
            if (group == null)
            {
                return new List<Object>();
            }

            // If group is neither a category nor a general group, do nothing.
            if (group.Type != ServerGroupType.Category && group.Type != ServerGroupType.General)
            {
                return new List<Object>();
            }

            if (this.GroupDao == null)
            {
                GroupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
            }
            if (this.HostDao == null)
            {
                HostDao = session.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
            }

            // A category shows its groups, a general group shows its hosts.
            if (group.Type == ServerGroupType.Category)
            {
                return new List<Object>(GroupDao.Enumerate(group));
            }
            else
            {
                return new List<Object>(HostDao.Enumerate(group));
            }
        }
    }
}
