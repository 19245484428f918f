/*
 * Forwards custom-object, custom-property, dependency, event-history and disabled-event requests
 * to the IUniversalConnectorServer contract over a WCF channel. Each method passes its arguments
 * unchanged to base.Channel, the proxy that ClientBase builds from its configured endpoint, and
 * returns the deserialized reply unchanged. No method checks arguments, caches results or keeps
 * state of its own. The shared channel is the only state the methods have in common, and each call
 * is a separate request through it. Errors from the service or the transport surface as exceptions
 * from the channel call and are not caught here.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Xml.Serialization;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;
using ZenvoNor;


public partial class UniversalConnectorServerClient : System.ServiceModel.ClientBase<IUniversalConnectorServer>, IUniversalConnectorServer {
    
    public void UpdateBmcAliveMonitoringConfiguration(ZenvoNor.Model.BmcAliveMonitoringConfiguration conf) {
        // ClientBase creates the channel on first access, and every method here shares it. Once
        // the client is closed, aborted or faulted, this call and every later one through the same
        // instance throws, so a new client instance is needed.
        base.Channel.UpdateBmcAliveMonitoringConfiguration(conf);
    }
    
    public ZenvoNor.Model.AliveMonitoringDefinition UpdateAliveMonitoringDefinition(ZenvoNor.Model.AliveMonitoringDefinition def) {
        return base.Channel.UpdateAliveMonitoringDefinition(def);
    }
    
    /// <summary>
    /// The Stream comes straight from the channel, so the caller owns it and should dispose it
    /// after reading. Width, height and refresh are sent as given, with no range check on the
    /// sizes.
    /// </summary>
    public System.IO.Stream GetConsoleThumbnailImage(System.Guid machineIdentifier, int width, int height, bool refresh) {
        return base.Channel.GetConsoleThumbnailImage(machineIdentifier, width, height, refresh);
    }
    
    /// <summary>
    /// Create, delete and fetch each take a single spec object. A field added to a spec therefore
    /// changes what is sent without changing these signatures, and nothing is added to the spec
    /// before sending.
    /// </summary>
    public void CreateCustomObject(ZenvoNor.UniversalConnector.CreateCustomObjectSpec spec) {
        base.Channel.CreateCustomObject(spec);
    }
    
    public void DeleteCustomObject(ZenvoNor.UniversalConnector.DeleteCustomObjectSpec spec) {
        base.Channel.DeleteCustomObject(spec);
    }
    
    public ZenvoNor.Model.CustomObject[] FetchCustomObject(ZenvoNor.UniversalConnector.FetchCustomObjectSpec spec) {
        return base.Channel.FetchCustomObject(spec);
    }

    /// <summary>
    /// The string reply is returned without inspection, so the caller must read any status or error
    /// text it carries. The mode array is sent exactly as given.
    /// </summary>
    public string ChangeObjectStatus(System.Guid[] targetIds, ZenvoNor.ElementType type, string[] mode) {
        return base.Channel.ChangeObjectStatus(targetIds, type, mode);
    }

    public string ResetObjectHardwareStatus(System.Guid[] targetIds, ZenvoNor.ElementType type) {
        return base.Channel.ResetObjectHardwareStatus(targetIds, type);
    }

    /// <summary>
    /// Type and direction travel as enum values, so client and service must agree on the enum
    /// members for the value to serialize.
    /// </summary>
    public string ConnectTargetResource(System.Guid customObjectId, System.Guid resourceId, ZenvoNor.ElementType type, ZenvoNor.ObjectDirection direction) {
        return base.Channel.ConnectTargetResource(customObjectId, resourceId, type, direction);
    }
    
    public string DisconnectTargetResource(System.Guid customObjectId, System.Guid[] resourceIds) {
        return base.Channel.DisconnectTargetResource(customObjectId, resourceIds);
    }
    
    /// <summary>
    /// This method does not branch on isPolicyUpdate; it is forwarded as a plain flag together with
    /// the object.
    /// </summary>
    public string UpdateObject(System.Guid targetId, ZenvoNor.ElementType type, ZenvoNor.Model.CustomObject co, bool isPolicyUpdate) {
        return base.Channel.UpdateObject(targetId, type, co, isPolicyUpdate);
    }
    /// <summary>
    /// EnumerateCustomObject and EnumerateCustomObjectAll are separate service operations. The
    /// proxy does not derive one from the other, so the service alone decides how their results
    /// differ.
    /// </summary>
    public ZenvoNor.Model.CustomObject[] EnumerateCustomObject() {
        return base.Channel.EnumerateCustomObject();
    }

    public ZenvoNor.Model.CustomObject[] EnumerateCustomObjectAll() {
        return base.Channel.EnumerateCustomObjectAll();
    }
    public ZenvoNor.UniversalConnector.CustomObjectDetail[] EnumerateCustomObjectDetail() {
        return base.Channel.EnumerateCustomObjectDetail();
    }
    
    public ZenvoNor.UniversalConnector.CustomObjectDetail QueryCustomObjectDetail(System.Guid customObjectId) {
        return base.Channel.QueryCustomObjectDetail(customObjectId);
    }
    
    public ZenvoNor.UniversalConnector.CustomObjectNodeDetail QueryCustomObjectNodeDetail(System.Guid nodeId) {
        return base.Channel.QueryCustomObjectNodeDetail(nodeId);
    }
    
    public ZenvoNor.Model.PolicyCollection EnumeratePolicyOfTarget(System.Guid targetId, ZenvoNor.ElementType type) {
        return base.Channel.EnumeratePolicyOfTarget(targetId, type);
    }
    
    /// <summary>
    /// The spec is sent as a whole object, and nothing in it is parsed or validated on this side
    /// before sending.
    /// </summary>
    public void UpdateObjectByXml(ZenvoNor.UniversalConnector.UpdateObjectByXmlSpec spec) {
        base.Channel.UpdateObjectByXml(spec);
    }
    
    public ZenvoNor.Model.CustomProperty[] EnumerateCustomProperty(System.Guid targetId) {
        return base.Channel.EnumerateCustomProperty(targetId);
    }
    
    public ZenvoNor.Model.CustomProperty[] EnumerateCustomPropertyByType(System.Guid targetId, ZenvoNor.CustomPropertyType type) {
        return base.Channel.EnumerateCustomPropertyByType(targetId, type);
    }
    
    public ZenvoNor.Model.CustomProperty[] EnumerateCustomPropertyOfVirtualMachine(System.Guid vmId) {
        return base.Channel.EnumerateCustomPropertyOfVirtualMachine(vmId);
    }
    
    /// <summary>
    /// The whole list goes in one message rather than being split here, so a very large list is
    /// bounded by the binding's message size limits.
    /// </summary>
    public void UpdateCustomProperty(ZenvoNor.Model.CustomProperty[] customPropertyList) {
        base.Channel.UpdateCustomProperty(customPropertyList);
    }
    
    public void CreateDependencySetting(ZenvoNor.Model.DependencySetting dependencySetting) {
        base.Channel.CreateDependencySetting(dependencySetting);
    }
    
    /// <summary>
    /// The ids go as one array, and neither an empty array nor repeated ids are filtered out before
    /// sending.
    /// </summary>
    public void DeleteDependencySetting(System.Guid[] dependencySettingIds) {
        base.Channel.DeleteDependencySetting(dependencySettingIds);
    }
    
    public void UpdateDependencySetting(ZenvoNor.Model.DependencySetting dependencySetting) {
        base.Channel.UpdateDependencySetting(dependencySetting);
    }
    
    public ZenvoNor.Model.DependencySetting GetDependencySetting(System.Guid dependencySettingId) {
        return base.Channel.GetDependencySetting(dependencySettingId);
    }
    
    public ZenvoNor.Model.DependencySetting[] EnumerateDependencySetting() {
        return base.Channel.EnumerateDependencySetting();
    }
    
    public void CreateServerDependency(ZenvoNor.Model.ServerDependency[] serverDependencies) {
        base.Channel.CreateServerDependency(serverDependencies);
    }
    public void DeleteServerDependency(System.Guid[] serverDependencyIds) {
        base.Channel.DeleteServerDependency(serverDependencyIds);
    }
    public ZenvoNor.Model.ServerDependency[] EnumerateServerDependency(System.Guid dependencySettingId) {
        return base.Channel.EnumerateServerDependency(dependencySettingId);
    }

    /// <summary>
    /// The proxy keeps no position between calls, so the caller must supply baseDate and index on
    /// every request. Both filter arrays are forwarded untouched.
    /// </summary>
    public ZenvoNor.Model.EventHistory[] EnumerateEventHistory(System.DateTime baseDate, int index, ZenvoNor.Model.EventFilter[] filterList, System.Guid[] identifierList) {
        return base.Channel.EnumerateEventHistory(baseDate, index, filterList, identifierList);
    }
    public ZenvoNor.Model.EventAction[] EnumerateEventActionByEventHistoryId(System.Guid eventHistoryIdentifier) {
        return base.Channel.EnumerateEventActionByEventHistoryId(eventHistoryIdentifier);
    }
    public ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryByEventNumber(ZenvoNor.EventHistoryLevel level, string eventNumber) {
        return base.Channel.EnumerateLogHistoryByEventNumber(level, eventNumber);
    }
    /// <summary>
    /// The int pairs are sent in the order given, with no sorting or deduplication.
    /// </summary>
    public ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryByJobNumber(ZenvoNor.EventHistoryLevel level, System.Collections.Generic.KeyValuePair<int, int>[] jobNumber) {
        return base.Channel.EnumerateLogHistoryByJobNumber(level, jobNumber);
    }
    /// <summary>
    /// Each Guid/bool pair is sent as given, and the array is not checked for repeated Guids, so
    /// duplicates reach the service unchanged.
    /// </summary>
    public void UpdateEventConfirmed(System.Collections.Generic.KeyValuePair<System.Guid, bool>[] confirmed) {
        base.Channel.UpdateEventConfirmed(confirmed);
    }
    public ZenvoNor.Model.EventHistory GetEventHistoryByEventNumber(string eventNumber) {
        return base.Channel.GetEventHistoryByEventNumber(eventNumber);
    }
    /// <summary>
    /// All seven arguments pass through without bounds checks, so a zero or negative maxCount
    /// reaches the service as is.
    /// </summary>
    public ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryByModel(System.Guid identifier, string name, ZenvoNor.ElementType type, System.Guid baseId, bool periodFlag, int maxCount, ZenvoNor.EventHistoryLevel level) {
        return base.Channel.EnumerateLogHistoryByModel(identifier, name, type, baseId, periodFlag, maxCount, level);
    }
    public ZenvoNor.UniversalConnector.JobDetail[] EnumerateJobHistoryByModel(System.Guid identifier, string name, ZenvoNor.ElementType type, System.Guid baseId, bool periodFlag, int maxCount) {
        return base.Channel.EnumerateJobHistoryByModel(identifier, name, type, baseId, periodFlag, maxCount);
    }

    /// <summary>
    /// The serializer rebuilds the Dictionary from the reply. Lookups in it on the client therefore
    /// use the default equality of the EventInfo key type.
    /// </summary>
    public System.Collections.Generic.Dictionary<ZenvoNor.UniversalConnector.EventInfo, ZenvoNor.DisableEventType> EnumerateDisableEvents() {
        return base.Channel.EnumerateDisableEvents();
    }
    public void UpdateDisableEvent(ZenvoNor.UniversalConnector.EventInfo[] providerEventList, ZenvoNor.DisableEventType type) {
        base.Channel.UpdateDisableEvent(providerEventList, type);
    }
    public void UpdateDisableEventByNumber(string[] eventNumberList, ZenvoNor.DisableEventType type) {
        base.Channel.UpdateDisableEventByNumber(eventNumberList, type);
    }

    public void DeleteDisableEvent(ZenvoNor.UniversalConnector.EventInfo[] providerEventList) {
        base.Channel.DeleteDisableEvent(providerEventList);
    }
    /// <summary>
    /// A new dictionary is built from each reply. It reflects the answer at call time, and changes
    /// made to it do not reach the service.
    /// </summary>
    public System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.EventHistory[]> EnumerateStatusErrorEventByTargetId(System.Guid[] targetIds, ZenvoNor.StatusType statusType) {
        return base.Channel.EnumerateStatusErrorEventByTargetId(targetIds, statusType);
    }
    /// <summary>
    /// No filtering by targetId or type is done here; the method only forwards both values and
    /// returns the array it gets back.
    /// </summary>
    public ZenvoNor.Model.EventHistory[] EnumerateEventHistoryOfTarget(System.Guid targetId, ZenvoNor.ElementType type) {
        return base.Channel.EnumerateEventHistoryOfTarget(targetId, type);
    }
}
