/*
 * Returns the backup images of one software. The id is stored at construction and, at invocation,
 * handed straight to BackupImageUtility.GetBackupImagesBySoftwareId; this class does no lookup or
 * check of its own.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {
  /// <summary>
  ///SystemProvisioningユニバーサルコネクタのListBackupImageBySoftwareIdメソッドの機能を実装します。
  /// </summary>
  internal class EnumerateBackupImageBySoftwareId : OperationContract<ScenarioImageCollection> {
    private const string KEY_SOFTWAREID = "softwareId";

    /// <summary>
    /// メソッド実行に必要な権限を取得します。
    /// </summary>
    protected override UserAccountType Authority {
      get {
        return UserAccountType.Operators;
      }
    }

    /// <summary>
    /// <see cref="EnumerateBackupImageBySoftwareId"/>クラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="targetId">ソフトウェア識別子</param>
    public EnumerateBackupImageBySoftwareId(Guid targetId) {
      // Stored under KEY_SOFTWAREID, the same key from which InvokeImpl casts the value back to
      // Guid.
      ParameterList[KEY_SOFTWAREID] = targetId;
    }

    /// <summary>
    /// メソッド実行処理を実装します。
    /// 基底クラスから自動的に呼び出されます。
    /// </summary>
    /// <returns>指定したソフトウェアのバックアップイメージ</returns>
    protected override ScenarioImageCollection InvokeImpl() {
      Guid softwareId = (Guid)ParameterList[KEY_SOFTWAREID];
      // The result is returned exactly as the utility gives it.
      return BackupImageUtility.GetBackupImagesBySoftwareId(softwareId);
    }
  }
}
