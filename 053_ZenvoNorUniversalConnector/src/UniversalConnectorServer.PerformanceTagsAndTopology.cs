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
using ZenvoNor.DataAccess;
using Caltetix.SystemMonitor.Performance;
using MachineType = ZenvoNor.MachineType;
using System.Text;

namespace ZenvoNor.UniversalConnector
{
    using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
    /// <summary>
    /// System Provisioning web service
    /// </summary>
    /// <remarks>
    /// Definition of API list to found on PvM.
    /// </remarks>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
#region Monitoring Profile methods
        /// <summary>
        /// Enumerates the resource pool of specified manager.
        /// </summary>
        /// <param name="managerNameList">Manager name list</param>
        /// <returns>
        /// If it is '0', the correct result.
        /// If it is '513', the API was executed without PvM's environment setting.
        /// If it is '518' , specified the managerNameList is invalid value.
        /// If it is '519545', Failed to connect VirtualCenter.
        /// If it is '528554', Failed to connect JobManager.
        /// If it is '528105', Failed to communicate JobManager.
        /// </returns>
        public Dictionary<ResourcePoolCompound, MonitoringProfile> EnumerateMonitoringResourcePool(string[] managerNameList)
        {
            // Each call builds a new task and invokes it once. No task is shared between calls.
            EnumerateMonitoringResourcePool task = new EnumerateMonitoringResourcePool(managerNameList);
            return task.Invoke();
        }

        /// <summary>
        /// Gets the resource pool of specified resource pool compound id.
        /// </summary>
        /// <param name="resourcePoolCompoundId">resource pool compound id</param>
        /// <returns>
        /// If it is '0', the correct result.
        /// It is '518', specified the resourcePoolCompoundId is invalid value.
        /// If it is '513', the API was executed without PvM's environment setting.
        /// </returns>
        public ResourcePoolCompound GetResourcePoolCompound(Guid resourcePoolCompoundId)
        {
            GetResourcePoolCompound task = new GetResourcePoolCompound(resourcePoolCompoundId);
            return task.Invoke();
        }


        /// <summary>
        /// Gets the resource pool monitoring profile.
        /// </summary>
        /// <returns>
        /// Resource pool monitoring profile.
        /// </returns>
        /// <remarks>
        /// This function is returns a first resource pool monitoring profile when 
        /// there are more than 2 resource pool monitoring profiles
        /// </remarks>
        public MonitoringProfile GetResourcePoolMonitoringProfile()
        {
            GetResourcePoolMonitoringProfile task = new GetResourcePoolMonitoringProfile();
            return task.Invoke();
        }


        /// <summary>
        /// Gets the list of performance indicator for report. 
        /// </summary>
        /// <param name="definitionFile">the name of definition file.</param>
        /// <param name="type">ServerGroupTypeEnum.</param>
        public string[] GetPerformanceIndicatorsForReport(string definitionFile, ServerGroupType type)
        {
            GetPerformanceIndicatorsForReport task = new GetPerformanceIndicatorsForReport(definitionFile, type);
            return task.Invoke();
        }

        /// <summary>
        /// Imports the monitoring profile.
        /// </summary>
        /// <param name="FileName">Name of the file.</param>
        /// <param name="Overwrite">if set to <c>true</c> [overwrite].</param>
        [API(Outline = "ImportMonitoringProfile")]
        public string[] ImportMonitoringProfile(string FileName, bool Overwrite)
        {
            ImportMonitoringProfile profile = new ImportMonitoringProfile(FileName, Overwrite);
            return profile.Invoke();
        }

        /// <summary>
        /// Exports the monitoring profile.
        /// </summary>
        /// <param name="FileName">Name of the file.</param>
        [API(Outline = "ExportMonitoringProfile")]
        public bool ExportMonitoringProfile(string FileName)
        {
            ExportMonitoringProfile profile = new ExportMonitoringProfile(FileName);
            return profile.Invoke();
        }

#endregion

#region SystemMonitor Performance Management methods
        /// <summary>
        /// Logons to SystemMonitor.
        /// </summary>
        /// <param name="sysmonService">host name or IP address of SystemMonitor</param>
        /// <param name="userName">account to logon to SystemMonitor</param>
        /// <param name="password">password correspoinding to userName</param>
        /// <param name="port">port number</param>
        /// <returns>
        /// If it is '0' , the correct result
        /// If it is  '513' , environment was not set
        /// If it is '512' , appears when there was no record
        /// </returns>
        public void LogOnSysmonPfm(string sysmonService, string userName, string password, int port)
        {
            TryInvokeUsers((delegate()
            {
                PerformanceDataProvider.Instance.Logon(sysmonService, userName, password, port);
                // The value is returned only to satisfy the delegate, and the caller discards it.
                return true;
            }));
        }

        /// <summary>
        /// Getting Performance data through SystemMonitorPerformance
        /// </summary>
        /// <param name="querySpec">querySpec[] obtained from PvM</param>
        /// <returns>
        /// If it is '0' , the correct result.
        /// If it is  '513', environment was not set.
        /// If it is '512' ,  Appears when there was no record
        /// </returns>
        public PerformanceDataSeries[] GetDataFromSysmonPfm(QuerySpec[] querySpec)
        {
            // The "as" cast yields null, rather than throwing, when the delegate's result is not a
            // PerformanceDataSeries array.
            return TryInvokeUsers((delegate()
            {
                return PerformanceDataProvider.Instance.GetData(querySpec);
            })) as PerformanceDataSeries[];
        }

        /// <summary>
        /// Getting PerformanceIndicator through SystemMonitorPerformance
        /// </summary>
        /// <param name="sysmonService">host name or IP address of SystemMonitor</param>
        /// <returns>
        /// If it is '0', the correct result.
        /// If it is '513', environment was not set
        /// If it is '512', appears when there was no record No.
        /// </returns>
        public PerformanceIndicator[] EnumeratePerformanceIndicator(string sysmonService)
        {
            // The "as" cast yields null when the result is not a PerformanceIndicator array.
            return TryInvokeUsers((delegate()
            {
                return PerformanceDataProvider.Instance.EnumeratePerformanceIndicator(sysmonService);
            })) as PerformanceIndicator[];
        }
#endregion

#region TagCloud API

        /// <summary>
        /// HAクラスタ単位のタグクラウド情報の取得 
        /// </summary>
        /// <param name="spec">検索条件</param>
        /// <param name="smartGroupId">スマートグループ識別子</param>
        /// <param name="managedStatus">管理状態</param>
        /// <param name="tagCloudHistories">指定したスマートグループのタグクラウド履歴タグ一覧</param>
        /// <returns>以下の情報を含むタグクラウドクラスタ</returns>
        ///  - ビューの情報
        ///    - 名称(物理グループ名)
        ///    - サイズ(計算値)
        ///    - タグクラウド
        ///  - タグ一覧
        ///    - 物理グループ
        ///    - マネージャ
        ///    - 仮想サーバ
        public TagCloudCluster GetTagCloudClusterBySmartGroupIdAndManagedStatus(TagCloudSpec spec, Guid smartGroupId, ManagedStatus managedStatus, List<TagCloudHistory> tagCloudHistories)
        {
            GetTagCloudClusterBySmartGroupIdAndManagedStatus task = new GetTagCloudClusterBySmartGroupIdAndManagedStatus(spec, smartGroupId, managedStatus, tagCloudHistories);
            return task.Invoke();
        }

        /// <summary>
        /// オペレーショングループ単位のタグクラウド情報の取得 
        /// </summary>
        /// <param name="spec">検索条件</param>
        /// <param name="managedStatus">管理状態</param>
        /// <param name="tagCloudHistories">指定したスマートグループのタグクラウド履歴タグ一覧</param>
        /// <returns>以下の情報を含むタグクラウドクラスタ</returns>
        ///  - ビューの情報
        ///    - 名称(物理グループ名)
        ///    - サイズ(計算値)
        ///    - タグクラウド
        ///  - タグ一覧
        ///    - 物理グループ
        ///    - マネージャ
        ///    - 仮想サーバ
        public TagCloudCluster GetTagCloudClusterByManagedStatus(TagCloudSpec spec, ManagedStatus managedStatus, List<TagCloudHistory> tagCloudHistories)
        {
            GetTagCloudClusterByManagedStatus task = new GetTagCloudClusterByManagedStatus(spec, managedStatus, tagCloudHistories);
            return task.Invoke();
        }

        /// 
        /// 物理グループ単位のタグクラウド情報の取得 
        /// 
        /// 検索条件
        /// 物理グループ識別子
        /// 指定したスマートグループのタグクラウド履歴タグ一覧
        /// 以下の情報を含むタグクラウドクラスタ
        ///  - ビューの情報
        ///    - 名称(物理グループ名)
        ///    - サイズ(計算値)
        ///    - タグクラウド
        ///  - タグ一覧
        ///    - 物理グループ
        ///    - マネージャ
        ///    - 仮想サーバ
        public TagCloudCluster GetTagCloudClusterByPhysicalGroupId(TagCloudSpec spec, Guid physicalGroupId, List<TagCloudHistory> tagCloudHistories)
        {
            GetTagCloudClusterByPhysicalGroupId task = new GetTagCloudClusterByPhysicalGroupId(spec, physicalGroupId, tagCloudHistories);
            return task.Invoke();
        }

        /// 
        /// スマートグループと仮想マシンマシン名単位のタグクラウド情報の取得 
        /// 
        /// 検索条件
        /// スマートグループ識別子
        /// 仮想マシンマシン名
        /// 稼動状態
        /// 指定したスマートグループのタグクラウド履歴タグ一覧
        /// 以下の情報を含むタグクラウドクラスタ
        ///  - ビューの情報
        ///    - ラベル
        ///    - サイズ(計算値)
        ///    - タグクラウド
        ///  - タグ一覧
        ///    - 物理グループ
        ///    - マネージャ
        ///    - 仮想サーバ
        public TagCloudCluster GetTagCloudClusterBySmartGroupIdAndMachineType(TagCloudSpec spec, Guid smartGroupId, MachineType machineType, RunningStatus? runningStatus, List<TagCloudHistory> tagCloudHistories)
        {
            GetTagCloudClusterBySmartGroupIdAndMachineType task = new GetTagCloudClusterBySmartGroupIdAndMachineType(spec, smartGroupId, machineType, runningStatus, tagCloudHistories);
            return task.Invoke();
        }

        /// 
        ///  仮想マネージャ単位のタグクラウド情報の取得 
        /// 
        /// 検索条件
        /// 仮想マネージャ識別子
        /// 稼動状態
        /// 指定したスマートグループのタグクラウド履歴タグ一覧
        /// 以下の情報を含むタグクラウドクラスタ
        ///  - ビューの情報
        ///    - 名称(仮想マネージャ名)
        ///    - サイズ(計算値)
        ///    - タグクラウド
        ///  - タグ一覧
        ///    - 物理グループ
        ///    - マネージャ
        ///    - 仮想サーバ
        public TagCloudCluster GetTagCloudClusterByManagerId(TagCloudSpec spec, Guid virtualManagerId, RunningStatus runningStatus, List<TagCloudHistory> tagCloudHistories)
        {
            GetTagCloudClusterByManagerId task = new GetTagCloudClusterByManagerId(spec, virtualManagerId, runningStatus, tagCloudHistories);
            return task.Invoke();
        }

        /// 
        /// 仮想サーバ単位のタグクラウド情報の取得 
        /// 
        /// 検索条件
        /// 仮想サーバ識別子
        /// 稼動状態
        /// 指定したスマートグループのタグクラウド履歴タグ一覧
        /// 以下の情報を含むタグクラウドクラスタ
        ///  - ビューの情報
        ///    - 名称(仮想サーバ名)
        ///    - サイズ(計算値)
        ///    - タグクラウド
        ///  - タグ一覧
        ///    - 物理グループ
        ///    - マネージャ
        ///    - 仮想サーバ
        public TagCloudCluster GetTagCloudClusterByVMServerId(TagCloudSpec spec, Guid vmServerId, RunningStatus runningStatus, List<TagCloudHistory> tagCloudHistories)
        {
            GetTagCloudClusterByVMServerId task = new GetTagCloudClusterByVMServerId(spec, vmServerId, runningStatus, tagCloudHistories);
            return task.Invoke();
        }

        /// 
        /// データセンタ単位のタグクラウド情報の取得 
        /// 
        /// 検索条件
        /// データセンタ識別子
        /// 指定したコンバートホストのタグクラウド履歴タグ一覧
        /// 以下の情報を含むタグクラウドクラスタ
        ///  - ビューの情報
        ///    - 名称(仮想マネージャ名)
        ///    - サイズ(計算値)
        ///    - タグクラウド
        ///  - タグ一覧
        ///    - 物理グループ
        ///    - マネージャ
        ///    - 仮想サーバ
        public TagCloudCluster GetTagCloudClusterByDataCenterId(TagCloudSpec spec, Guid dataCenterId, List<TagCloudHistory> tagCloudHistories)
        {
            GetTagCloudClusterByDataCenterId task = new GetTagCloudClusterByDataCenterId(spec, dataCenterId, tagCloudHistories);
            return task.Invoke();
        }

        /// 
        /// 稼動中のオペレーショングループを所属する物理グループの単位のタグクラウド情報の取得 
        /// 
        /// 検索条件
        /// オペレーショングループ識別子
        /// 指定したスマートグループのタグクラウド履歴タグ一覧
        /// 以下の情報を含むタグクラウドクラスタ
        ///  - ビューの情報
        ///    - 名称(物理グループ名)
        ///    - サイズ
        ///    - タグクラウド
        ///  - タグ一覧
        ///    - 物理グループ
        ///    - マネージャ
        ///    - 仮想サーバ
        public TagCloudCluster GetOperationTagCloudClusterByServerGroupId(TagCloudSpec spec, Guid serverGroupId, List<TagCloudHistory> tagCloudHistories)
        {
            GetOperationTagCloudClusterByServerGroupId task = new GetOperationTagCloudClusterByServerGroupId(spec, serverGroupId, tagCloudHistories);
            return task.Invoke();
        }

        /// 
        /// マシンIDを指定して、マシンのタグキーワードを取得します。
        /// 
        /// マシンのID
        /// 以下の情報を含むタグキーワード
        ///  - マシンのタグキーワード
        /// 
        public string GetTagByMachineId(Guid machineIdentifier)
        {
            // The parameter name and the calling method's name are passed along with the id, so
            // the shared task can report which API and which argument were involved.
            GetTagKeyword task = new GetTagKeyword(machineIdentifier, "machineIdentifier", MethodInfo.GetCurrentMethod().Name);
            return task.Invoke();
        }

        /// 
        /// ホストIDを指定して、ホストのタグキーワードを取得します。
        /// 
        /// ホストのID
        /// 以下の情報を含むタグキーワード
        ///  - ホストのタグキーワード
        
        public string GetTagByHostId(Guid hostIdentifier)
        {
            // The same task as the machine lookup serves this method, told apart by the parameter
            // name and method name.
            GetTagKeyword task = new GetTagKeyword(hostIdentifier, "hostIdentifier", MethodInfo.GetCurrentMethod().Name);
            return task.Invoke();
        }

        /// 
        /// マシンIDを指定して、マシンのタグキーワードを指定したタグキーワードに変更します。
        /// 
        /// マシンのID
        /// タグキーワード
        public void SetTagByMachineId(Guid machineIdentifier, string tag)
        {
            SetTagKeyword task = new SetTagByMachineId(tag, machineIdentifier);
            task.Invoke();
        }

        /// 
        /// ホストIDを指定して、ホストのタグキーワードを指定したタグキーワードに変更します。
        /// 
        /// ホストのID
        /// タグキーワード
        public void SetTagByHostId(Guid hostIdentifier, string tag)
        {
            SetTagKeyword task = new SetTagByHostId(tag, hostIdentifier);
            task.Invoke();
        }

        /// 
        /// ストレージプールのIDを指定して、ストレージプールのタグキーワードを指定したタグキーワードに変更します。
        /// 
        /// ストレージプールのID
        /// タグキーワード
        public void SetTagByStoragePoolId(Guid storagePoolId, string tag)
        {
            SetTagKeyword task = new SetTagByStoragePoolId(tag, storagePoolId);
            task.Invoke();
        }

        ///
        /// ディスクボリュームのIDを指定して、ディスクボリュームのタグキーワードを指定したタグキーワードに変更します。
        ///
        /// ディスクボリュームのID
        /// タグキーワード

        public void SetTagByDiskVolumeId(Guid diskVolumeId, string tag)
        {
            SetTagKeyword task = new SetTagByDiskVolumeId(tag, diskVolumeId);
            task.Invoke();
        }

#endregion

#region UniversalGroup

        /// 
        /// ソフトウェアグループ ツリーを取得します。
        /// 
        /// ソフトウェアグループ ツリー内の、ノードを表すオブジェクトの
        ///  System.Collections.Generic.IEnumerable{T} ジェネリック型。
        /// 
        /// OperationGroupCollection が empty の際は、
        /// 権限がないユーザがアクセスした場合にあたるため、
        ///  戻り値は empty となる
        /// 
        /// 
        /// 
        ///  
        ///  - ネットアップ[Manager]
        ///    - 88336d7a-4831-465a-aa74-2fa0012ccf1e[ManagerController]
        ///      - 5512ac97-68e8-459b-9831-be440175d4b6[HwSltCtrlGrp]
        ///        - 5512b2d6-68e8-45bb-9831-be440175d4b6[驛に暲2]
        ///        - 5512b2b0-68e8-4551-9831-be440175d4b6[驛に暲1]
        ///    - 29762a1a-db2e-4b45-b7b6-a151017eba55[ManagerController]
        ///      - 0c9a4025-865a-4e90-a7d3-a21100c7e5db[HwSltCtrlGrp]
        ///        - 97586bdc-3958-422a-b4c9-década85ebd59[驛に暲蟷・4]
        ///        - 1bd231a4-b83b-4af4-a660-257c43c1e984[驛に暲蟷・5]
        ///        - 42a5e6b4-9b04-4447-9e99-e64347da5222[驛に暲蟷・1]
        /// 
        public IEnumerable<TALTANORNode> EnumerateSoftwareTreeNode()
        {
            EnumerateSoftwareTreeNode task = new EnumerateSoftwareTreeNode();
            return task.Invoke();
        }

        /// 
        /// ストレージグループ ツリーを取得します。
        /// 
        /// ストレージグループ ツリー内の、ノードを表すオブジェクトの
        ///  System.Collections.Generic.IEnumerable{T} ジェネリック型。
        /// 
        /// OperationGroupCollection が empty の際は、
        /// 権限がないユーザがアクセスした場合にあたるため、
        ///  戻り値は empty となる
        /// 
        /// 
        ///  
        ///  - ネットアップ[Manager]
        ///    - 88336d7a-4831-465a-aa74-2fa0012ccf1e[ManagerController]
        ///      - 1197b932-f908-4f0c-acce-e66275a1cfd4[窶披倆舊mgr脳 ・0]
        ///        - e7aad01b-d70f-43f3-9f73-1b242a4b0176[驛に暲蟷・0]
        ///        - 2eba5410-f259-4258-b677-e1cd64881acf[驛に暲蟷・1]
        ///        - a5966014-4809-44f8-8091-c9ffb4a28b64[驛に暲蟷・2]
        ///        - ab15ec98-47e1-46b1-831e-483ffaeb916d[驛に暲蟷・3]
        ///        - 31faf1ed-3d82-43c3-b81a-fcef1b9ae662[55vmfs another]
        ///        - dc26826b-9c11-4a47-a724-3f7fe876f4ca[44_his_vmfs]
        ///        - 9653ecd6-46a6-42a1-8000-0325940f2d27[4f58102d-af3b2ddb-1f9f-00196607bc5f]
        ///        - baaa6987-1da5-4f71-8dfb-c265a1553c9c[VDS_Share_03]
        ///        - f0d2a761-af76-4003-8540-9b99725100cf[VDS_Share_02]
        ///        - ecbb62fc-d498-43ca-855d-5f39addf5504[VDS_Share_01]
        /// 
        public IEnumerable<TALTANORNode> EnumerateStorageTreeNode()
        {
            EnumerateStorageTreeNode task = new EnumerateStorageTreeNode();
            return task.Invoke();
        }

        /// 
        /// マシン ツリーを取得します。
        /// 
        /// マシン ツリー内の、ノードを表すオブジェクトの
        ///  System.Collections.Generic.IEnumerable{T} ジェネリック型。
        /// 
        /// OperationGroupCollection が empty の際は、
        /// 権限がないユーザがアクセスした場合にあたるため、
        ///  戻り値は empty となる
        /// 
        /// 
        ///  
        ///  - ネットアップ[Manager]
        ///    - 88336d7a-4831-465a-aa74-2fa0012ccf1e[ManagerController]
        ///      - 26859eb6-1cf0-470d-94e5-a96eca4caa1f[Server]
        ///      - b3fcd62d-5922-4e1d-82bc-98197fa89f91[驛に暲蟷・2]
        ///      - 37cd6b95-3e27-40e5-a3cf-9c025f910c9c[驛に暲蟷・3]
        ///      - e2ce0b47-d4d1-4195-9a27-a5fa9a50abf3[驛に暲蟷・0]
        ///      - 85e93678-2da3-4d53-a66d-c6a6aa1b19b7[驛に暲蟷・1]
        ///    - 29762a1a-db2e-4b45-b7b6-a151017eba55[ManagerController]
        ///      - 51689e1d-ba73-4fd6-a158-5fe1ea7bc732[驛に暲蟷・5]
        ///      - 9bddd789-7da2-43a9-916c-48a995b5fa39[驛に暲蟷・6]
        ///      - 53e7531c-791f-4625-8cfc-575ed9151576[Server]
        ///      - 4ed191d5-af77-474d-bb7f-3be0254fd9d6[驛に暲蟷・4]
        /// 
        public IEnumerable<TALTANORNode> EnumerateMachineTreeNode()
        {
            EnumerateMachineTreeNode task = new EnumerateMachineTreeNode();
            return task.Invoke();
        }

        /// 
        /// グループ ツリーを取得します。
        /// 
        /// グループ ツリー内の、ノードを表すオブジェクトの
        ///  System.Collections.Generic.IEnumerable{T} ジェネリック型。
        /// 
        /// OperationGroupCollection が empty の際は、
        /// 権限がないユーザがアクセスした場合にあたるため、
        ///  戻り値は empty となる
        /// 
        public IEnumerable<TALTANORNode> EnumerateGroupTreeNode()
        {
            // The whole tree is requested with false. EnumerateTreeNode uses the same false for
            // Group, so the two calls return the same tree.
            EnumerateGroupTreeNode task = new EnumerateGroupTreeNode(false);
            return task.Invoke();
        }

        /// 
        /// 仮想リソース ツリーを取得します。
        /// 
        public IEnumerable<TALTANORNode> EnumerateVirtualResourceTreeNode()
        {
            EnumerateVirtualResourceTreeNode task = new EnumerateVirtualResourceTreeNode();
            return task.Invoke();
        }

        /// 
        /// ネットワーク ツリーを取得します。
        /// 
        public IEnumerable<TALTANORNode> EnumerateNetworkTreeNode()
        {
            EnumerateNetworkTreeNode task = new EnumerateNetworkTreeNode();
            return task.Invoke();
        }

        /// 
        /// カスタムオブジェクト ツリーを取得します。
        /// 
        public IEnumerable<TALTANORNode> EnumerateCustomObjectTreeNode()
        {
            EnumerateCustomObjectTreeNode task = new EnumerateCustomObjectTreeNode();
            return task.Invoke();
        }

        /// 
        /// 指定した種類のツリーを取得します。未対応の種類は空のリストを返します。
        /// 
        public IEnumerable<TALTANORNode> EnumerateTreeNode(NodeType type)
        {
            // Each case builds a new task. Types not listed return an empty list, never null. The console asks
            // for each tree by its top node type (OperationTop, MachineGroupTop, ...).
            switch (type)
            {
                case NodeType.Group:
                case NodeType.OperationTop:
                    EnumerateGroupTreeNode groupTask = new EnumerateGroupTreeNode(false);
                    return groupTask.Invoke();
                case NodeType.Machine:
                case NodeType.MachineGroupTop:
                    EnumerateMachineTreeNode machineTask = new EnumerateMachineTreeNode();
                    return machineTask.Invoke();
                case NodeType.Network:
                case NodeType.NetworkGroupTop:
                    EnumerateNetworkTreeNode networkTask = new EnumerateNetworkTreeNode();
                    return networkTask.Invoke();
                case NodeType.Storage:
                case NodeType.StorageGroupTop:
                    EnumerateStorageTreeNode storageTask = new EnumerateStorageTreeNode();
                    return storageTask.Invoke();
                case NodeType.Software:
                case NodeType.SoftwareGroupTop:
                    EnumerateSoftwareTreeNode softwareTask = new EnumerateSoftwareTreeNode();
                    return softwareTask.Invoke();
                case NodeType.CustomObject:
                case NodeType.CustomObjectGroupTop:
                    EnumerateCustomObjectTreeNode customObjectTask = new EnumerateCustomObjectTreeNode();
                    return customObjectTask.Invoke();
                case NodeType.VirtualResource:
                case NodeType.VirtualTop:
                    EnumerateVirtualResourceTreeNode virtualResourceTask = new EnumerateVirtualResourceTreeNode();
                    return virtualResourceTask.Invoke();
                default:
                    return new List<TALTANORNode>();
            }
        }

        /// 
        /// 指定した親ノードの子ノードを取得します。グループ以外は空のリストを返します。
        /// 
        public IEnumerable<TALTANORNode> EnumerateChildTALTANORNode(Guid parentNodeId, ElementType type)
        {
            if (type == ElementType.ServerGroup)
            {
                // Only groups have children here. Every other type returns an empty list.
                EnumerateGroupTreeNode task = new EnumerateGroupTreeNode(parentNodeId, MethodBase.GetCurrentMethod().Name);
                return task.Invoke();
            }
            return new List<TALTANORNode>();
        }

        /// 
        /// 最上位のノードを取得します。グループ以外は空のリストを返します。
        /// 
        public IEnumerable<TALTANORNode> EnumerateTopTALTANORNode(ElementType type)
        {
            if (type == ElementType.ServerGroup)
            {
                // Guid.Empty is passed as the parent to ask for the top level.
                EnumerateTopGroupTreeNode task = new EnumerateTopGroupTreeNode(Guid.Empty, MethodBase.GetCurrentMethod().Name);
                return task.Invoke();
            }
            return new List<TALTANORNode>();
        }

        /// 
        /// グループとホストを取得します。
        /// 
        public IEnumerable<TALTANORNode> EnumerateGroupAndHost()
        {
            EnumerateGroupAndHost task = new EnumerateGroupAndHost();
            return task.Invoke();
        }

        /// 
        /// 指定したノードの統合トポロジを取得します。
        /// 
        public IntegratedTopology GetIntegratedTopology(Guid nodeId, IntegratedTopologyNodeType nodeType)
        {
            GetIntegratedTopology task = new GetIntegratedTopology(nodeId, nodeType);
            return task.Invoke();
        }

        /// 
        /// 指定したノードのポップアップ用トポロジを取得します。
        /// 
        public PopupTopology GetPopupTopology(Guid nodeId, IntegratedTopologyNodeType nodeType)
        {
            GetPopupTopology task = new GetPopupTopology(nodeId, nodeType);
            return task.Invoke();
        }

#endregion

#region Virtual resource methods

        /// <summary>
        /// Enumerates the virtual managers.
        /// </summary>
        public ManagerCollection EnumerateVirtualTop()
        {
            // The "as" cast yields null when the result is not a ManagerCollection.
            return TryInvokeUsers((delegate()
            {
                ManagerCollection virtualManagers = new ManagerCollection();
                // Every manager is read and only virtual managers are kept, so a call with no
                // virtual managers returns an empty collection.
                foreach (ZenvoNor.Model.Manager manager in DataAccessBase<ZenvoNor.Model.Manager, ManagerCollection>.Enumerate())
                {
                    if (ManagerUtility.IsVirtualManager(manager))
                    {
                        virtualManagers.Add(manager);
                    }
                }
                return virtualManagers;
            })) as ManagerCollection;
        }

        /// <summary>
        /// Enumerates the data centers of the specified virtual manager.
        /// </summary>
        /// <param name="virtualCenterIdentifier">Identifier of the virtual manager</param>
        public PhysicalGroupCollection EnumerateDataCenterByManagerId(Guid virtualCenterIdentifier)
        {
            return TryInvokeUsers((delegate()
            {
                Logger.DebugLogging(DLevel.Information, "VirtualCenter Identifier               : " + virtualCenterIdentifier);
                // An empty identifier is rejected before any read is made.
                if (virtualCenterIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "virtualCenterIdentifier"));
                }
                PhysicalGroupCollection dataCenters = new PhysicalGroupCollection();
                ZenvoNor.Model.Manager manager = ZenvoNor.DataAccess.Manager.Read(virtualCenterIdentifier);
                foreach (ZenvoNor.Model.PhysicalGroup dataCenter in ZenvoNor.DataAccess.PhysicalGroup.Enumerate(manager))
                {
                    dataCenters.Add(dataCenter);
                }
                return dataCenters;
            })) as PhysicalGroupCollection;
        }

        /// <summary>
        /// Enumerates the virtual machine servers of the specified data center.
        /// </summary>
        /// <param name="dataCenterIdentifier">Identifier of the data center</param>
        public MachineCollection EnumerateVMServerByDataCenterId(Guid dataCenterIdentifier)
        {
            return TryInvokeUsers((delegate()
            {
                Logger.DebugLogging(DLevel.Information, "DataCenter Identifier               : " + dataCenterIdentifier);
                // An empty identifier is rejected before the data center is read.
                if (dataCenterIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "dataCenterIdentifier"));
                }
                ZenvoNor.Model.PhysicalGroup dataCenter = ZenvoNor.DataAccess.PhysicalGroup.Read(dataCenterIdentifier);
                MachineCollection vmServers = new MachineCollection();
                foreach (ZenvoNor.Model.Machine machine in ZenvoNor.DataAccess.Machine.Enumerate(dataCenter))
                {
                    // This is a flag test. A machine whose Type has VirtualMachineServer set along
                    // with other flags is still included.
                    if ((machine.Type & MachineType.VirtualMachineServer) == MachineType.VirtualMachineServer)
                    {
                        vmServers.Add(machine);
                    }
                }
                return vmServers;
            })) as MachineCollection;
        }

        /// <summary>
        /// Creates a data center under the specified manager.
        /// </summary>
        /// <param name="dataCenter">Data center to create</param>
        /// <param name="managerIdentifier">Identifier of the manager</param>
        [API(Outline = "AddDataCenter")]
        public void CreateDataCenter(ZenvoNor.Model.PhysicalGroup dataCenter, Guid managerIdentifier)
        {
            TryInvokeAdministrators((delegate()
            {
                if (dataCenter == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "dataCenter"));
                }
                // A null Name skips the length and character checks. A name longer than 80
                // characters, or one that fails the check against letters, digits, space, hyphen,
                // underscore and parentheses, is rejected.
                if (dataCenter != null && dataCenter.Name != null)
                {
                    if (dataCenter.Name.Length > 80 || Utility.IsFreeString(dataCenter.Name, "[^ 0-9a-zA-Z\\-_()]"))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, dataCenter.Name));
                    }
                }
                // The manager id is checked only after the name, so a bad name is reported first.
                if (managerIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "managerIdentifier"));
                }
                AddDataCenter(dataCenter, managerIdentifier);
                // The delegate has to return a value, and true here only marks completion.
                return true;
            }));
        }

        /// <summary>
        /// Adds a virtual machine server to the specified data center.
        /// </summary>
        /// <param name="vmsManager">Virtual machine server to add</param>
        /// <param name="dataCenterIdentifier">Identifier of the data center</param>
        /// <returns>Job id</returns>
        [API(Outline = "AddVirtualMachineServer")]
        public string AddVMServer(ZenvoNor.Model.Manager vmsManager, Guid dataCenterIdentifier)
        {
            // The result of TryInvokeAdministrators is cast to string. A null result passes
            // through, and any other type throws InvalidCastException.
            return (string)TryInvokeAdministrators((delegate()
            {
                if (vmsManager == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, "VmsManager"));
                }
                if (dataCenterIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, "DataCenter"));
                }
                ZenvoNor.Model.PhysicalGroup dataCenter = ZenvoNor.DataAccess.PhysicalGroup.Read(dataCenterIdentifier);
                // A missing record and a physical group that is not a DataCenter both produce the
                // same "DataCenter" error.
                if (dataCenter == null || dataCenter.Type != PhysicalGroupType.DataCenter)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, "DataCenter"));
                }

                // The vCenter lookup happens only for VMware managers. For every other type,
                // hasVCenterManager stays false and the host name is always checked.
                bool hasVCenterManager = false;
                bool checkHostName = true;
                if (vmsManager.Type == ManagerType.VMware)
                {
                    foreach (ZenvoNor.Model.Manager manager in ZenvoNor.DataAccess.Manager.Enumerate(dataCenter))
                    {
                        if (manager.Type == ManagerType.VMWAREVCENTER)
                        {
                            hasVCenterManager = true;
                        }
                    }
                }
                // When the data center already holds a vCenter manager, a URL may stand in for the
                // host name. A manager with neither is rejected, and a manager with only a URL
                // skips the host name check below.
                if (hasVCenterManager)
                {
                    if (string.IsNullOrEmpty(vmsManager.HostName))
                    {
                        if (vmsManager.Url == null || string.IsNullOrEmpty(vmsManager.Url.ToString()))
                        {
                            throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, "vmsManager"));
                        }
                    }
                    if (string.IsNullOrEmpty(vmsManager.HostName))
                    {
                        checkHostName = false;
                    }
                }
                // A non-null host name must be 1 to 255 characters from the listed set. A null
                // host name skips this check entirely.
                if (checkHostName && vmsManager.HostName != null && !Utility.IsFreeString(vmsManager.HostName, "^[-a-zA-Z0-9!%*+,/:=?@\\[\\]^_{}~.]{1,255}$"))
                {
                    // The message shows the literal "HostName" when the value is empty, so the
                    // text never has a blank where the name should be.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, string.IsNullOrEmpty(vmsManager.HostName) ? "HostName" : vmsManager.HostName));
                }

                // The current event is looked up by managed thread id, so this lookup must run on
                // the same thread that registered the event for this call. Moving the body onto
                // another thread would pick up a different entry or none.
                UniversalConnectorEvent currentEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = new EventBase[] { currentEvent };
                string managerName = GetManagerNameInternal(vmsManager);

                IPAddress ipAddress = null;
                // A host name that parses as an IP address is moved into IpAddress and HostName is
                // set to empty, but only when no IpAddress was already given. This runs after
                // validation and after the manager name is built, so both of those still see the
                // caller's original host name.
                if (vmsManager.IpAddress == null && vmsManager.HostName != null && Utility.IsIPAddress(vmsManager.HostName, out ipAddress))
                {
                    vmsManager.IpAddress = ipAddress;
                    vmsManager.HostName = string.Empty;
                }
                // The password is encoded in place on the caller's object just before the job is
                // built. Passing the same object through this method twice would encode it twice.
                vmsManager.Password = Encoding.Encode(vmsManager.Password);

                ZenvoNor.Model.Machine machine = new ZenvoNor.Model.Machine();
                string detail = string.Format(CultureInfo.CurrentCulture, "Manager is {0}, Datacenter is {1}", managerName, dataCenter.Name);
                Logger.DebugLogging(DLevel.Information, string.Format(CultureInfo.CurrentCulture, "ActionOrder.AddVirtualMachineServer: {0}", detail));
                // When the event has no history, an empty message is logged in its place, followed
                // by the detail text.
                ManagementLog.InformationLog(currentEvent.ID, EventHistoryLevel.Information, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", currentEvent.EventHistory != null ? currentEvent.EventHistory.Message : "", detail));

                // The job is started from here, and its id is returned to the caller while the
                // work carries on inside the job.
                Job job = ActionOrder.AddVirtualMachineServer(Guid.Empty, events, false, vmsManager, machine, dataCenter);
                Logger.DebugLogging(DLevel.Information, "JobId : " + job.JobId);
                return job.JobId;
            }));
        }

        /// <summary>
        /// Deletes the specified virtual machine servers.
        /// </summary>
        /// <param name="vmsMachineIdentifierList">Identifiers of the virtual machine servers</param>
        /// <returns>Job id</returns>
        [API(Outline = "DeleteVirtualMachineServer")]
        public string DeleteVMServers(Guid[] vmsMachineIdentifierList)
        {
            return (string)TryInvokeAdministrators((delegate()
            {
                if (vmsMachineIdentifierList == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "vmsMachineIdentifierList"));
                }
                if (vmsMachineIdentifierList.Length < 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "vmsMachineIdentifierList"));
                }

                UniversalConnectorEvent currentEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = new EventBase[] { currentEvent };
                List<ActionOrder> orders = new List<ActionOrder>();
                // Each order gets its 0-based position in the input list. For example, three
                // identifiers give orders 0, 1 and 2 in the same order as the list. A repeated
                // identifier gets its own order.
                int orderIndex = 0;
                foreach (Guid machineIdentifier in vmsMachineIdentifierList)
                {
                    Logger.DebugLogging(DLevel.Detail, "VMServer Machine Identifier     : " + machineIdentifier);
                    ZenvoNor.Model.Machine machine = ZenvoNor.DataAccess.Machine.Read(machineIdentifier);
                    // Any identifier without a machine or a manager throws before the job exists,
                    // so no order from the list runs.
                    if (machine == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                    }
                    ZenvoNor.Model.Manager manager = ZenvoNor.DataAccess.Manager.Find(machine);
                    if (manager == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageVMServerNotFound);
                    }
                    Logger.DebugLogging(DLevel.Information, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DeleteVirtualMachineServerOrder: VirtualMachineServer is {0}", machine.Name));
                    ActionOrder order = ActionOrder.DeleteVirtualMachineServerOrder(Guid.Empty, orderIndex, manager, machine);
                    // The machine name is appended to the order description, so each order in the
                    // job can be told apart in logs and history.
                    order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", machine.Name);
                    orders.Add(order);
                    orderIndex++;
                }
                // This is logged once per job, after every order has been built.
                ManagementLog.InformationLog(currentEvent.ID, EventHistoryLevel.Information, string.Format(CultureInfo.CurrentCulture, "{0}", currentEvent.EventHistory != null ? currentEvent.EventHistory.Message : ""));

                Job job = new Job(events, orders.ToArray());
                // Delete starts its job with false and move starts its job with true. Keep each
                // flag as it is when changing either path.
                job.DoJob(false);
                Logger.DebugLogging(DLevel.Information, "JobId : " + job.JobId);
                return job.JobId;
            }));
        }

        /// <summary>
        /// Moves the specified virtual machine servers to another data center.
        /// </summary>
        /// <param name="vmsMachineIdentifierList">Identifiers of the virtual machine servers</param>
        /// <param name="sourceDataCenterIdentifier">Identifier of the source data center</param>
        /// <param name="destinationDataCenterIdentifier">Identifier of the destination data center</param>
        /// <returns>Job id</returns>
        [API(Outline = "MoveVirtualMachineServer")]
        public string MoveVMServers(Guid[] vmsMachineIdentifierList, Guid sourceDataCenterIdentifier, Guid destinationDataCenterIdentifier)
        {
            return (string)TryInvokeAdministrators((delegate()
            {
                if (vmsMachineIdentifierList == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "vmsMachineIdentifierList"));
                }
                if (vmsMachineIdentifierList.Length < 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "vmsMachineIdentifierList"));
                }
                if (sourceDataCenterIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "sourceDataCenterIdentifier"));
                }
                if (destinationDataCenterIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "destinationDataCenterIdentifier"));
                }

                UniversalConnectorEvent currentEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = new EventBase[] { currentEvent };
                List<ActionOrder> orders = new List<ActionOrder>();
                int orderIndex = 0;
                foreach (Guid machineIdentifier in vmsMachineIdentifierList)
                {
                    Logger.DebugLogging(DLevel.Detail, "VMServer Machine Identifier     : " + machineIdentifier);
                    ZenvoNor.Model.Machine machine = ZenvoNor.DataAccess.Machine.Read(machineIdentifier);
                    if (machine == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                    }
                    ZenvoNor.Model.Manager manager = ZenvoNor.DataAccess.Manager.Find(machine);
                    if (manager == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageVMServerNotFound);
                    }
                    // The destination is read again on every pass, and every order gets the same
                    // destination data center.
                    ZenvoNor.Model.PhysicalGroup destinationDataCenter = ZenvoNor.DataAccess.PhysicalGroup.Read(destinationDataCenterIdentifier);
                    if (destinationDataCenter == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotFound, "DataCenter");
                    }
                    Logger.DebugLogging(DLevel.Information, string.Format(CultureInfo.CurrentCulture, "ActionOrder.MoveVirtualMachineServerOrder: VirtualMachineServer is {0}", machine.Name));
                    // Each order is built from the machine's manager and the destination only. The
                    // machine itself is used only for the lookup and the description.
                    ActionOrder order = ActionOrder.MoveVirtualMachineServerOrder(Guid.Empty, orderIndex, manager, destinationDataCenter);
                    order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", machine.Name);
                    orders.Add(order);
                    orderIndex++;
                }
                ManagementLog.InformationLog(currentEvent.ID, EventHistoryLevel.Information, string.Format(CultureInfo.CurrentCulture, "{0}", currentEvent.EventHistory != null ? currentEvent.EventHistory.Message : ""));

                Job job = new Job(events, orders.ToArray());
                job.DoJob(true);
                Logger.DebugLogging(DLevel.Information, "JobId : " + job.JobId);
                return job.JobId;
            }));
        }

#endregion
    }
}
