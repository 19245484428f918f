/*
 * Collects every scenario image that belongs to a system backup scenario of any image manager. It
 * walks the image managers, then their scenarios, then the images of each kept scenario, all in
 * one transaction, and returns one flat collection.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
  /// <summary>
  ///SystemProvisioningユニバーサルコネクタのListBackupImageメソッドの機能を実装します。
  /// </summary>
  internal class EnumerateBackupImage : OperationContract<ScenarioImageCollection> {

    /// <summary>
    /// メソッド実行に必要な権限を取得します。
    /// </summary>
    protected override UserAccountType Authority {
      get {
        return UserAccountType.Operators;
      }
    }

    /// <summary>
    /// <see cref="EnumerateBackupImage"/>クラスのインスタンスを初期化します。
    /// </summary>
    public EnumerateBackupImage() { }

    /// <summary>
    /// メソッド実行処理を実装します。
    /// 基底クラスから自動的に呼び出されます。
    /// </summary>
    /// <returns>全てのバックアップイメージ</returns>
    protected override ScenarioImageCollection InvokeImpl() {
      ScenarioImageCollection backupImages = new ScenarioImageCollection();

      using (Transaction transaction = Cmdb.Default.GetTransaction()) {
        Dao.ScenarioImage image = transaction.GetDao<Dao.ScenarioImage>();
        Dao.Scenario software = transaction.GetDao<Dao.Scenario>();
        Dao.Manager managerContext = transaction.GetDao<Dao.Manager>();

        foreach (Manager imageManager in managerContext.Enumerate(ManagerType.ImageManager)) {
          // ManagedName is split on '/' and only the first segment is compared:
          // System_Backup/host1 is kept, while System_Backup2/host1 is dropped. A name without '/'
          // is compared whole.
          foreach (Model.Scenario scenario in software.Enumerate(imageManager)) {
            // システムバックアップのシナリオのみ対象とする
            if (scenario.ManagedName.Split('/')[0] != "System_Backup") { continue; }

            foreach (ScenarioImage i in image.Enumerate(scenario)) {
              backupImages.Add(i);
            }
          }
        }
      }

      // The collection is empty when no image manager has a matching scenario.
      return backupImages;
    }
  }
}
