// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.PerformanceTagsAndTopology.cs serves, with its signatures and its usings; generated from that piece.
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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<ResourcePoolCompound, MonitoringProfile> EnumerateMonitoringResourcePool(string[] managerNameList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ResourcePoolCompound GetResourcePoolCompound(Guid resourcePoolCompoundId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MonitoringProfile GetResourcePoolMonitoringProfile();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string[] GetPerformanceIndicatorsForReport(string definitionFile, ServerGroupType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string[] ImportMonitoringProfile(string FileName, bool Overwrite);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        bool ExportMonitoringProfile(string FileName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void LogOnSysmonPfm(string sysmonService, string userName, string password, int port);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PerformanceDataSeries[] GetDataFromSysmonPfm(QuerySpec[] querySpec);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PerformanceIndicator[] EnumeratePerformanceIndicator(string sysmonService);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        TagCloudCluster GetTagCloudClusterBySmartGroupIdAndManagedStatus(TagCloudSpec spec, Guid smartGroupId, ManagedStatus managedStatus, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        TagCloudCluster GetTagCloudClusterByManagedStatus(TagCloudSpec spec, ManagedStatus managedStatus, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        TagCloudCluster GetTagCloudClusterByPhysicalGroupId(TagCloudSpec spec, Guid physicalGroupId, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        TagCloudCluster GetTagCloudClusterBySmartGroupIdAndMachineType(TagCloudSpec spec, Guid smartGroupId, MachineType machineType, RunningStatus? runningStatus, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        TagCloudCluster GetTagCloudClusterByManagerId(TagCloudSpec spec, Guid managerId, RunningStatus runningStatus, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        TagCloudCluster GetTagCloudClusterByVMServerId(TagCloudSpec spec, Guid vmServerId, RunningStatus runningStatus, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        TagCloudCluster GetTagCloudClusterByDataCenterId(TagCloudSpec spec, Guid dataCenterId, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        TagCloudCluster GetOperationTagCloudClusterByServerGroupId(TagCloudSpec spec, Guid serverGroupId, List<TagCloudHistory> tagCloudHistories);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string GetTagByMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string GetTagByHostId(Guid hostIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetTagByMachineId(Guid machineIdentifier, string tag);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetTagByHostId(Guid hostIdentifier, string tag);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetTagByStoragePoolId(Guid storagePoolId, string tag);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetTagByDiskVolumeId(Guid diskVolumeId, string tag);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateSoftwareTreeNode();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateStorageTreeNode();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateMachineTreeNode();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateGroupTreeNode();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateVirtualResourceTreeNode();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateNetworkTreeNode();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateCustomObjectTreeNode();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateTreeNode(NodeType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateChildTALTANORNode(Guid parentNodeId, ElementType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateTopTALTANORNode(ElementType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<TALTANORNode> EnumerateGroupAndHost();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IntegratedTopology GetIntegratedTopology(Guid nodeId, IntegratedTopologyNodeType nodeType);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PopupTopology GetPopupTopology(Guid nodeId, IntegratedTopologyNodeType nodeType);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ManagerCollection EnumerateVirtualTop();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PhysicalGroupCollection EnumerateDataCenterByManagerId(Guid virtualCenterIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineCollection EnumerateVMServerByDataCenterId(Guid dataCenterIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateDataCenter(ZenvoNor.Model.PhysicalGroup dataCenter, Guid managerIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string AddVMServer(ZenvoNor.Model.Manager vmsManager, Guid dataCenterIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteVMServers(Guid[] vmsMachineIdentifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string MoveVMServers(Guid[] vmsMachineIdentifierList, Guid sourceDataCenterIdentifier, Guid destinationDataCenterIdentifier);
    }
}
