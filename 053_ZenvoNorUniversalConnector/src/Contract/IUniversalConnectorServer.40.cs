// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.40.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Linq;
using System.ServiceModel;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Threading;

using ZenvoNor.Core;
using ZenvoNor.Model;
using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
using ZenvoNor.DataAccess;
using Caltetix.SystemMonitor.Performance;
using MachineType = ZenvoNor.MachineType;
using System.Text;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        Dictionary<ResourcePoolCompound, MonitoringProfile> EnumerateMonitoringResourcePool(string[] managerNameList);

        [OperationContract]
        ResourcePoolCompound GetResourcePoolCompound(Guid resourcePoolCompoundId);

        [OperationContract]
        MonitoringProfile GetResourcePoolMonitoringProfile();

        [OperationContract]
        string[] GetPerformanceIndicatorsForReport(string definitionFile, ServerGroupType type);

        [OperationContract]
        string[] ImportMonitoringProfile(string FileName, bool Overwrite);

        [OperationContract]
        bool ExportMonitoringProfile(string FileName);

        [OperationContract]
        void LogOnSysmonPfm(string sysmonService, string userName, string password, int port);

        [OperationContract]
        PerformanceDataSeries[] GetDataFromSysmonPfm(QuerySpec[] querySpec);

        [OperationContract]
        PerformanceIndicator[] EnumeratePerformanceIndicator(string sysmonService);

        [OperationContract]
        TagCloudCluster GetTagCloudClusterBySmartGroupIdAndManagedStatus(TagCloudSpec spec, Guid smartGroupId, ManagedStatus managedStatus, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        TagCloudCluster GetTagCloudClusterByManagedStatus(TagCloudSpec spec, ManagedStatus managedStatus, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        TagCloudCluster GetTagCloudClusterByPhysicalGroupId(TagCloudSpec spec, Guid physicalGroupId, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        TagCloudCluster GetTagCloudClusterBySmartGroupIdAndMachineType(TagCloudSpec spec, Guid smartGroupId, MachineType machineType, RunningStatus? runningStatus, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        TagCloudCluster GetTagCloudClusterByManagerId(TagCloudSpec spec, Guid virtualManagerId, RunningStatus runningStatus, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        TagCloudCluster GetTagCloudClusterByVMServerId(TagCloudSpec spec, Guid vmServerId, RunningStatus runningStatus, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        TagCloudCluster GetTagCloudClusterByDataCenterId(TagCloudSpec spec, Guid dataCenterId, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        TagCloudCluster GetOperationTagCloudClusterByServerGroupId(TagCloudSpec spec, Guid serverGroupId, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        string GetTagByMachineId(Guid machineIdentifier);

        [OperationContract]
        string GetTagByHostId(Guid hostIdentifier);

        [OperationContract]
        void SetTagByMachineId(Guid machineIdentifier, string tag);

        [OperationContract]
        void SetTagByHostId(Guid hostIdentifier, string tag);

        [OperationContract]
        void SetTagByStoragePoolId(Guid storagePoolId, string tag);

        [OperationContract]
        void SetTagByDiskVolumeId(Guid diskVolumeId, string tag);

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateSoftwareTreeNode();

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateStorageTreeNode();

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateMachineTreeNode();

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateGroupTreeNode();

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateVirtualResourceTreeNode();

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateNetworkTreeNode();

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateCustomObjectTreeNode();

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateTreeNode(NodeType type);

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateChildTALTANORNode(Guid parentNodeId, ElementType type);

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateTopTALTANORNode(ElementType type);

        [OperationContract]
        IEnumerable<TALTANORNode> EnumerateGroupAndHost();

        [OperationContract]
        IntegratedTopology GetIntegratedTopology(Guid nodeId, IntegratedTopologyNodeType nodeType);

        [OperationContract]
        PopupTopology GetPopupTopology(Guid nodeId, IntegratedTopologyNodeType nodeType);

        [OperationContract]
        ManagerCollection EnumerateVirtualTop();

        [OperationContract]
        PhysicalGroupCollection EnumerateDataCenterByManagerId(Guid virtualCenterIdentifier);

        [OperationContract]
        MachineCollection EnumerateVMServerByDataCenterId(Guid dataCenterIdentifier);

        [OperationContract]
        void CreateDataCenter(ZenvoNor.Model.PhysicalGroup dataCenter, Guid managerIdentifier);

        [OperationContract]
        string AddVMServer(ZenvoNor.Model.Manager vmsManager, Guid dataCenterIdentifier);

        [OperationContract]
        string DeleteVMServers(Guid[] vmsMachineIdentifierList);

        [OperationContract]
        string MoveVMServers(Guid[] vmsMachineIdentifierList, Guid sourceDataCenterIdentifier, Guid destinationDataCenterIdentifier);
    }
}
