/*
 * Returns the backup images of one machine. It finds the first image manager linked to the machine
 * and, after the transaction has closed, passes that manager to
 * BackupImageUtility.GetBackupImagesByManager.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
  /// <summary>
  ///SystemProvisioningユニバーサルコネクタのListBackupImageByMachineIdメソッドの機能を実装します。
  /// </summary>
  internal class EnumerateBackupImageByMachineId : OperationContract<ScenarioImageCollection> {
    private const string KEY_MACHINEID = "machineId";

    /// <summary>
    /// メソッド実行に必要な権限を取得します。
    /// </summary>
    protected override UserAccountType Authority {
      get {
        return UserAccountType.Operators;
      }
    }

    /// <summary>
    /// <see cref="EnumerateBackupImageByMachineId"/>クラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="targetId">マシン識別子</param>
    public EnumerateBackupImageByMachineId(Guid targetId) {
      ParameterList[KEY_MACHINEID] = targetId;
    }

    /// <summary>
    /// メソッド実行処理を実装します。
    /// 基底クラスから自動的に呼び出されます。
    /// </summary>
    /// <returns>指定したマシンのバックアップイメージ</returns>
    protected override ScenarioImageCollection InvokeImpl() {
      Manager manager = null;
      Guid machineId = (Guid)ParameterList[KEY_MACHINEID];

      using (Transaction transaction = Cmdb.Default.GetTransaction()) {
        Dao.Manager managerContext = transaction.GetDao<Dao.Manager>();
        Dao.Machine machineContext = transaction.GetDao<Dao.Machine>();
        Machine machine = machineContext.Read(machineId);
        if (machine == null) {
          // An unknown machine id yields an empty collection rather than an exception.
          return new ScenarioImageCollection();
        }

        // Only the first image manager enumerated for the machine is used; any others are ignored.
        foreach (Manager imageManager in managerContext.Enumerate(machine, ManagerType.ImageManager)) {
          manager = imageManager;
          break;
        }
      }

      // manager is still null here when the machine has no image manager, and it is passed on as
      // null.
      return BackupImageUtility.GetBackupImagesByManager(manager);
    }
  }
}
