/*
 * Builds, for a list of machines, the scenario setting that applies before a backup or before a
 * restore, keyed by machine id. The scenario point given to the constructor decides whether any
 * lookup happens. It also decides which scenario type, Backup or Restore, gets a ManagerName entry
 * added to its ExtendedParameters. Every listed machine that exists must have a non-empty setting,
 * or the whole call fails.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
  /// <summary>
  ///SystemProvisioningユニバーサルコネクタのListBackupRestoreSettingメソッドの機能を実装します。
  /// </summary>
  internal class EnumerateBackupRestoreSetting : OperationContract<Dictionary<Guid, ScenarioSetting>> {
    private ScenarioPoint scenarioPointSetting;

    /// <summary>
    /// メソッド実行に必要な権限を取得します。
    /// </summary>
    protected override UserAccountType Authority {
      get {
        return UserAccountType.Operators;
      }
    }

    /// <summary>
    /// <see cref="EnumerateBackupRestoreSetting"/>クラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="machineIds">マシン識別子のリスト</param>
    /// <param name="scenarioPoint">シナリオポイント</param>
    public EnumerateBackupRestoreSetting(List<Guid> machineIds, ScenarioPoint scenarioPoint) {
      ParameterList[machineIdParmKey] = machineIds;
      scenarioPointSetting = scenarioPoint;
    }

    /// <summary>
    /// Instance field initializers run before the constructor body, so this key is already set when
    /// the constructor writes to ParameterList.
    /// </summary>
    private string machineIdParmKey = "MachineIdParam";

    /// <summary>
    /// メソッド実行処理を実装します。
    /// 基底クラスから自動的に呼び出されます。
    /// </summary>
    /// <returns>指定したマシンのシナリオ設定一覧</returns>
    protected override Dictionary<Guid, ScenarioSetting> InvokeImpl() {
      List<Guid> machineIds = new List<Guid>((List<Guid>)ParameterList[machineIdParmKey]);
      Dictionary<Guid, ScenarioSetting> scenarioSettingList = new Dictionary<Guid, ScenarioSetting>();

      // Any point other than BeforeBackup or BeforeRestore returns an empty dictionary without
      // opening a transaction.
      if (scenarioPointSetting != ScenarioPoint.BeforeBackup && scenarioPointSetting != ScenarioPoint.BeforeRestore) {
        return scenarioSettingList;
      }

      using (Transaction transaction = Cmdb.Default.GetTransaction()) {
        Dao.Scenario scenarioContext = transaction.GetDao<Dao.Scenario>();
        Dao.Machine machineContext = transaction.GetDao<Dao.Machine>();
        Dao.Manager managerContext = transaction.GetDao<Dao.Manager>();
        foreach (Guid machineId in machineIds) {
          Machine machine = machineContext.Read(machineId);
          // Ids that match no machine are skipped and get no entry in the result.
          if (machine != null) {
            ScenarioSetting scenarioSetting = scenarioContext.FindScenarioSetting(machine, scenarioPointSetting);
            if (scenarioSetting == null || scenarioSetting.Scenarios == null || scenarioSetting.Scenarios.Count == 0) {
              // One machine without usable scenarios throws and discards the entries already
              // built. The message names the machine and whether a backup or a restore was asked
              // for.
              throw new ArgumentException(String.Format(Culture, Resource.ExecuteExceptionCannotBackupRestore,
                scenarioPointSetting == ScenarioPoint.BeforeBackup ? Resource.Backup : Resource.Restore, machine.Name));
            }

            Manager manager = null;
            ScenarioType targetType = (scenarioPointSetting == ScenarioPoint.BeforeBackup) ? ScenarioType.Backup : ScenarioType.Restore;
            foreach (Model.Scenario scenario in scenarioSetting.Scenarios) {
              if ((scenario.Type & targetType) == targetType) {
                // manager ends up as the last owner enumerated for the scenario.
                foreach (Manager ownManager in managerContext.Enumerate(scenario)) {
                  manager = ownManager;
                }
                String managerName = ManagerUtility.GetManagerNameInternal(manager);
                scenario.ExtendedParameters.Add("ManagerName", managerName);
              }
            }
            // Dictionary.Add throws ArgumentException if the same machine id appears twice in the
            // input list.
            scenarioSettingList.Add(machineId, scenarioSetting);
          }
        }
      }
      return scenarioSettingList;
    }
  }
}
