/*
 * Declares topology queries keyed by a node id plus an IntegratedTopologyNodeType, which return
 * the full or popup topology, and a per-node machine summary.
 */
using System;
using ZenvoNor.UniversalConnector;
using ZenvoNor;
using ZenvoNor.Model;

namespace WebConsole.Business
{
    public interface IIntegratedTopologyManager
	{
        IntegratedTopology GetIntegratedTopology(Guid nodeId, ZenvoNor.IntegratedTopologyNodeType nodeType);
        PopupTopology GetPopupTopology(Guid nodeId, ZenvoNor.IntegratedTopologyNodeType nodeType);
        GroupMachineSummary GetMachineSummaryById(Guid nodeId);
	}
}
