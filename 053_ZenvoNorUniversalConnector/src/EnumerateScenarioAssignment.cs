/*
 * Lists the resource assignments of one scenario, rewriting each TargetPath with a prefix chosen
 * by the assignment's source. Managed, OS image and system image sources get operations:/.
 * Selected resources get resource:/ only when their machine exists and is registered. Assignments
 * from any other source are returned unchanged.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
  /// <summary>
  ///SystemProvisioningユニバーサルコネクタのListScenarioAssignmentメソッドの機能を実装します。
  /// </summary>
  internal class EnumerateScenarioAssignment : OperationContract<List<ScenarioAssignment>> {
    private const string targetScenarioIdKey = "scenarioId";

    private Guid targetScenarioId = Guid.Empty;

    /// <summary>
    /// メソッド実行に必要な権限を取得します。
    /// </summary>
    protected override UserAccountType Authority {
      get {
        return UserAccountType.Operators;
      }
    }

    /// <summary>
    /// <see cref="EnumerateScenarioAssignment"/>クラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="targetScenarioId">ソフトウェア識別子</param>
    public EnumerateScenarioAssignment(Guid targetScenarioId) {
      // The id is stored both in ParameterList and in the field; InvokeImpl reads the field.
      ParameterList[targetScenarioIdKey] = this.targetScenarioId = targetScenarioId;
    }

    /// <summary>
    /// メソッド実行処理を実装します。
    /// 基底クラスから自動的に呼び出されます。
    /// </summary>
    /// <returns>選択したシナリオに割り当てられた配布資源の一覧</returns>
    protected override List<ScenarioAssignment> InvokeImpl() {
      List<ScenarioAssignment> retVal = new List<ScenarioAssignment>();

      using (Transaction session = Cmdb.Default.GetTransaction()) {
        // DAO を取得する。
        Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
        Dao.ScenarioAssignment scenarioAssignmentDao = session.GetDao<Dao.ScenarioAssignment>();
        var machineDao = session.GetDao<Dao.Machine>();

        // 対象ソフトウェア取得。
        var scenario = scenarioDao.Read(targetScenarioId);
        if (scenario == null) {
          throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSoftwareNotFound));
        }

        foreach (ScenarioAssignment assignment in scenarioAssignmentDao.Enumerate(scenario)) {
          // For example, a ManagedResource assignment with TargetPath web/app is returned as
          // operations:/web/app; the object is changed in place.
          if (assignment.Source == ProfileSource.ManagedResource ||
              assignment.Source == ProfileSource.OsImage ||
              assignment.Source == ProfileSource.SystemImage) {
            // 作成資源から取得された割り当ては、頭に"operations:/"を付ける。
            assignment.TargetPath = "operations:/" + assignment.TargetPath;
          } else if (assignment.Source == ProfileSource.SelectedResource) {
            // 自動登録からのみ取得された割り当ては、頭に"resource:/"を付ける。
            Machine machine = machineDao.Read(assignment.TargetId);
            // A selected resource whose machine is missing or not Registered is dropped from the
            // result.
            if (machine == null || machine.ManagedStatus != ManagedStatus.Registered) {
              continue;
            }
            assignment.TargetPath = "resource:/" + assignment.TargetPath;
          }

          // Assignments whose source matches neither branch reach this point with their path
          // untouched.
          retVal.Add(assignment);
        }
      }

      return retVal;
    }
  }
}
