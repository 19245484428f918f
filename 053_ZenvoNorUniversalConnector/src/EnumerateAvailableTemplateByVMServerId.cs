/*
 * Lists the software-delivery scenarios usable from one virtual machine server. InvokeImpl checks
 * that the id names a machine flagged as a VM server. It then finds the first DataCenter group
 * holding that machine and the first virtual manager owning it. Next it walks every DataCenter of
 * that manager, every VM server in each, and the scenarios of each server's owning manager.
 * Accepted scenarios are deduplicated, renamed with the server name and converted to
 * SoftwareDetail entries, all within one CMDB transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
  /// <summary>
  ///SystemProvisioningユニバーサルコネクタのListAvailableTemplateByVMServerIdメソッドの機能を実装します。
  /// </summary>
  internal class EnumerateAvailableTemplateByVMServerId : OperationContract<IEnumerable<DataAccess.SoftwareDetail>> {
    private const string vmserverIdParamKey = "vmserverId";

    /// <summary>
    /// メソッド実行に必要な権限を取得します。
    /// </summary>
    protected override UserAccountType Authority {
      get {
        return UserAccountType.Operators;
      }
    }

    /// <summary>
    /// <see cref="EnumerateAvailableTemplateByVMServerId"/>クラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="vmserverId">仮想マネージャの物理マシンの識別子</param>
    public EnumerateAvailableTemplateByVMServerId(Guid vmserverId) {
      // The id is kept in ParameterList under vmserverIdParamKey and read back by InvokeImpl, so
      // the key must match in both places.
      ParameterList[vmserverIdParamKey] = vmserverId;
    }

    /// <summary>
    /// メソッド実行処理を実装します。
    /// 基底クラスから自動的に呼び出されます。
    /// </summary>
    /// <returns>選択した物理マシンで使用可能な仮想マネージャを使用しているシナリオの情報</returns>
    /// <exception cref="ArgumentException">物理マシンや関連する情報が見つからないとき</exception>
    protected override IEnumerable<DataAccess.SoftwareDetail> InvokeImpl() {
      List<DataAccess.SoftwareDetail> softwareDetailList;

      using (Transaction session = Cmdb.Default.GetTransaction()) {
        Dao.Scenario scenarioContext = session.GetDao<Dao.Scenario>();
        Dao.Machine machineContext = session.GetDao<Dao.Machine>();
        Dao.Manager ownerContext = session.GetDao<Dao.Manager>();
        Dao.PhysicalGroup physicalGroupContext = session.GetDao<Dao.PhysicalGroup>();
        {
          Guid vmserverId = (Guid)ParameterList[vmserverIdParamKey];

          Machine vmserver = machineContext.Read(vmserverId);
          if (vmserver == null) {
            throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageServerNotFound));
          }
          // This is a bitwise test, so a machine whose Type has VirtualMachineServer plus other
          // flags passes, while one lacking that bit is rejected.
          if ((vmserver.Type & MachineType.VirtualMachineServer) != MachineType.VirtualMachineServer) {
            throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, vmserver.Name));
          }

          PhysicalGroup dataCenter = null;
          // Only the first group of type DataCenter is used; it is later compared with each
          // scanned group to tell the server's own data center from the others.
          foreach (PhysicalGroup physicalGroup in physicalGroupContext.Enumerate(vmserver)) {
            if (physicalGroup.Type == PhysicalGroupType.DataCenter) {
              dataCenter = physicalGroup;
              break;
            }
          }

          if (dataCenter == null) {
            throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DataCenter"));
          }

          Manager vcMgr = null;
          // The first owner that ManagerUtility.IsVirtualManager accepts becomes vcMgr; its data
          // centers set the search scope and its identifier is passed to the conversion.
          foreach (Manager manager in ownerContext.Enumerate(vmserver)) {
            if (ManagerUtility.IsVirtualManager(manager)) {
              vcMgr = manager;
              break;
            }
          }

          if (vcMgr == null) {
            throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Manager"));
          }

          List<Model.Scenario> scenarioList = new List<Model.Scenario>();
          // Holds the identifiers of scenarios already accepted. A scenario is recorded only after
          // it passes every filter, so one rejected by the scope rule under another data center
          // can still be accepted through a later server.
          List<Guid> addedScenarioList = new List<Guid>();

          foreach (PhysicalGroup serverGroup in physicalGroupContext.Enumerate(vcMgr, PhysicalGroupType.DataCenter)) {
            foreach (Machine targetServer in machineContext.Enumerate(serverGroup)) {
              if ((targetServer.Type & MachineType.VirtualMachineServer) == MachineType.VirtualMachineServer) {
                Manager ownerMgr = ownerContext.Find(targetServer);
                if (ownerMgr != null) {

                  foreach (var scenario in scenarioContext.Enumerate(ownerMgr)) {

                    if (addedScenarioList.Contains(scenario.Identifier)) {
                      continue;
                    }

                    // ソフトウェア配布以外のシナリオおよび一時停止シナリオはリストに含めない
                    if ((scenario.Type & ScenarioType.SoftwareDelivery) != ScenarioType.SoftwareDelivery ||
                        (scenario.Type & ScenarioType.Suspend) == ScenarioType.Suspend) {
                      continue;
                    }

                    // 同じDataCenterにない場合、グループ対象のシナリオ以外はリストに含めない。
                    if (dataCenter.Identifier != serverGroup.Identifier && scenario.TargetScope != TargetScope.GroupTarget) {
                      continue;
                    }

                    // Renames the model object in place after the first server that accepts it;
                    // for example, server host1 and scenario App give host1 / App. Later
                    // duplicates are skipped before this point.
                    scenario.Name = targetServer.Name + " / " + scenario.Name;
                    scenarioList.Add(scenario);
                    addedScenarioList.Add(scenario.Identifier);
                  }
                }
              }
            }
          }

          // The list is built here, inside the using block, so the converted sequence is
          // enumerated while the session is still open.
          softwareDetailList = new List<DataAccess.SoftwareDetail>(DataAccess.Scenario.ConvertSoftwareDetail(session, vcMgr.Identifier, ScenarioPoint.Undefined, ScenarioRelationType.BeforeEntry, scenarioList));
        }
      }

      return softwareDetailList;
    }
  }
}
