using System.Diagnostics;

using System.ServiceModel;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;


using System.IO;


[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[DebuggerStepThroughAttribute()]
public partial class UniversalConnectorServerClient : System.ServiceModel.ClientBase<IUniversalConnectorServer>, IUniversalConnectorServer
{
    public void UpdateBmcAliveMonitoringConfiguration(BmcAliveMonitoringConfiguration conf)
    {
        base.Channel.UpdateBmcAliveMonitoringConfiguration(conf);
    }

    public AliveMonitoringDefinition UpdateAliveMonitoringDefinition(AliveMonitoringDefinition def)
    {
        return base.Channel.UpdateAliveMonitoringDefinition(def);
    }

    public System.IO.Stream GetConsoleThumbnailImage(System.Guid machineIdentifier, int width, int height, bool refresh)
    {
        return base.Channel.GetConsoleThumbnailImage(machineIdentifier, width, height, refresh);
    }

    public void CreateCustomObject(CreateCustomObjectSpec spec)
    {
        base.Channel.CreateCustomObject(spec);
    }

    public void DeleteCustomObject(DeleteCustomObjectSpec spec)
    {
        base.Channel.DeleteCustomObject(spec);
    }

    public CustomObject[] FetchCustomObject(FetchCustomObjectSpec spec)
    {
        return base.Channel.FetchCustomObject(spec);
    }

    public string ChangeObjectStatus(System.Guid[] targetIds, ElementType type, string[] mode)
    {
        return base.Channel.ChangeObjectStatus(targetIds, type, mode);
    }

    public string ResetObjectHardwareStatus(System.Guid[] targetIds, ElementType type)
    {
        return base.Channel.ResetObjectHardwareStatus(targetIds, type);
    }

    public string ConnectTargetResource(System.Guid customObjectId, System.Guid resourceId, ElementType type, ObjectDirection direction)
    {
        return base.Channel.ConnectTargetResource(customObjectId, resourceId, type, direction);
    }

    public string DisconnectTargetResource(System.Guid customObjectId, System.Guid[] resourceIds)
    {
        return base.Channel.DisconnectTargetResource(customObjectId, resourceIds);
    }

    public string UpdateObject(System.Guid targetId, ElementType type, CustomObject co, bool isPolicyUpdate)
    {
        return base.Channel.UpdateObject(targetId, type, co, isPolicyUpdate);
    }

    public CustomObject[] EnumerateCustomObject()
    {
        return base.Channel.EnumerateCustomObject();
    }

    public CustomObject[] EnumerateCustomObjectAll()
    {
        return base.Channel.EnumerateCustomObjectAll();
    }

    public CustomObjectDetail[] EnumerateCustomObjectDetail()
    {
        return base.Channel.EnumerateCustomObjectDetail();
    }

    public CustomObjectDetail QueryCustomObjectDetail(System.Guid customObjectId)
    {
        return base.Channel.QueryCustomObjectDetail(customObjectId);
    }

    public CustomObjectNodeDetail QueryCustomObjectNodeDetail(System.Guid nodeId)
    {
        return base.Channel.QueryCustomObjectNodeDetail(nodeId);
    }

    public PolicyCollection EnumeratePolicyOfTarget(System.Guid targetId, ElementType type)
    {
        return base.Channel.EnumeratePolicyOfTarget(targetId, type);
    }

    public void UpdateObjectByXml(UpdateObjectByXmlSpec spec)
    {
        base.Channel.UpdateObjectByXml(spec);
    }
    
    public CustomProperty[] EnumerateCustomProperty(System.Guid targetId)
    {
        return base.Channel.EnumerateCustomProperty(targetId);
    }
    
    public CustomProperty[] EnumerateCustomPropertyByType(System.Guid targetId, CustomPropertyType type)
    {
        return base.Channel.EnumerateCustomPropertyByType(targetId, type);
    }
    
    public CustomProperty[] EnumerateCustomPropertyOfVirtualMachine(System.Guid vmId)
    {
        return base.Channel.EnumerateCustomPropertyOfVirtualMachine(vmId);
    }
    
    public void UpdateCustomProperty(CustomProperty[] customPropertyList)
    {
        base.Channel.UpdateCustomProperty(customPropertyList);
    }

    public void CreateDependencySetting(DependencySetting dependencySetting)
    {
        base.Channel.CreateDependencySetting(dependencySetting);
    }

    public void DeleteDependencySetting(System.Guid[] dependencySettingIds)
    {
        base.Channel.DeleteDependencySetting(dependencySettingIds);
    }

    public void UpdateDependencySetting(DependencySetting dependencySetting)
    {
        base.Channel.UpdateDependencySetting(dependencySetting);
    }

    public DependencySetting GetDependencySetting(System.Guid dependencySettingId)
    {
        return base.Channel.GetDependencySetting(dependencySettingId);
    }

    public DependencySetting[] EnumerateDependencySetting()
    {
        return base.Channel.EnumerateDependencySetting();
    }

    public void CreateServerDependency(ServerDependency[] serverDependencies)
    {
        base.Channel.CreateServerDependency(serverDependencies);
    }

    public void DeleteServerDependency(System.Guid[] serverDependencyIds)
    {
        base.Channel.DeleteServerDependency(serverDependencyIds);
    }

    public ServerDependency[] EnumerateServerDependency(System.Guid dependencySettingId)
    {
        return base.Channel.EnumerateServerDependency(dependencySettingId);
    }

    public EventHistory[] EnumerateEventHistory(System.DateTime baseDate, int index, EventFilter[] filterList, System.Guid[] identifierList)
    {
        return base.Channel.EnumerateEventHistory(baseDate, index, filterList, identifierList);
    }

    public EventAction[] EnumerateEventActionByEventHistoryId(System.Guid eventHistoryIdentifier)
    {
        return base.Channel.EnumerateEventActionByEventHistoryId(eventHistoryIdentifier);
    }

    public ManagementLogHistory[] EnumerateLogHistoryByEventNumber(EventHistoryLevel level, string eventNumber)
    {
        return base.Channel.EnumerateLogHistoryByEventNumber(level, eventNumber);
    }

    public ManagementLogHistory[] EnumerateLogHistoryByJobNumber(EventHistoryLevel level, System.Collections.Generic.KeyValuePair<int, int>[] jobNumber)
    {
        return base.Channel.EnumerateLogHistoryByJobNumber(level, jobNumber);
    }

    public void UpdateEventConfirmed(System.Collections.Generic.KeyValuePair<System.Guid, bool>[] confirmed)
    {
        base.Channel.UpdateEventConfirmed(confirmed);
    }

    public EventHistory GetEventHistoryByEventNumber(string eventNumber)
    {
        return base.Channel.GetEventHistoryByEventNumber(eventNumber);
    }

    public ManagementLogHistory[] EnumerateLogHistoryByModel(System.Guid identifier, string name, ElementType type, System.Guid baseId, bool periodFlag, int maxCount, EventHistoryLevel level)
    {
        return base.Channel.EnumerateLogHistoryByModel(identifier, name, type, baseId, periodFlag, maxCount, level);
    }

    public JobDetail[] EnumerateJobHistoryByModel(System.Guid identifier, string name, ElementType type, System.Guid baseId, bool periodFlag, int maxCount)
    {
        return base.Channel.EnumerateJobHistoryByModel(identifier, name, type, baseId, periodFlag, maxCount);
    }

    public System.Collections.Generic.Dictionary<EventInfo, DisableEventType> EnumerateDisableEvents()
    {
        return base.Channel.EnumerateDisableEvents();
    }

    public void UpdateDisableEvent(EventInfo[] providerEventList, DisableEventType type)
    {
        base.Channel.UpdateDisableEvent(providerEventList, type);
    }

    public void UpdateDisableEventByNumber(string[] eventNumberList, DisableEventType type)
    {
        base.Channel.UpdateDisableEventByNumber(eventNumberList, type);
    }

    public void DeleteDisableEvent(EventInfo[] providerEventList)
    {
        base.Channel.DeleteDisableEvent(providerEventList);
    }

    public System.Collections.Generic.Dictionary<System.Guid, EventHistory[]> EnumerateStatusErrorEventByTargetId(System.Guid[] targetIds, StatusType statusType)
    {
        return base.Channel.EnumerateStatusErrorEventByTargetId(targetIds, statusType);
    }
    
    public EventHistory[] EnumerateEventHistoryOfTarget(System.Guid targetId, ElementType type)
    {
        return base.Channel.EnumerateEventHistoryOfTarget(targetId, type);
    }
}
