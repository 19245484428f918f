/*
 * Returns the deploy history of one machine, either every entry or the default selection,
 * depending on the flag given at construction. The machine must exist; otherwise an
 * ArgumentNullException is thrown inside the transaction.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
  /// <summary>
  ///SystemProvisioningユニバーサルコネクタのListDeployHistoryByMachineIdメソッドの機能を実装します。
  /// </summary>
  internal class EnumerateDeployHistoryByMachineId : OperationContract<IEnumerable<DeployHistory>> {
    private const string id = "machineId";
    /// <summary>
    /// Kept in a field rather than in ParameterList; only the machine id travels through the
    /// parameter list.
    /// </summary>
    private bool allFlag;

    /// <summary>
    /// メソッド実行に必要な権限を取得します。
    /// </summary>
    protected override UserAccountType Authority {
      get {
        return UserAccountType.Operators;
      }
    }

    /// <summary>
    /// <see cref="EnumerateDeployHistoryByMachineId"/>クラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="machineId">マシン識別子</param>
    /// <param name="allFlag">全ての履歴取得フラグ</param>
    public EnumerateDeployHistoryByMachineId(Guid machineId, bool allFlag) {
      ParameterList[id] = machineId;
      this.allFlag = allFlag;
    }

    /// <summary>
    /// メソッド実行処理を実装します。
    /// 基底クラスから自動的に呼び出されます。
    /// </summary>
    /// <returns>選択したマシンの配備履歴一覧</returns>
    /// <exception cref="ArgumentNullException">指定したマシンが存在しない場合</exception>
    protected override IEnumerable<DeployHistory> InvokeImpl() {
      // Every path that returns replaces this empty list with one built from the DAO results.
      List<DeployHistory> retDeployHistoryList = new List<DeployHistory>();
      using (Transaction session = Cmdb.Default.GetTransaction()) {
        // コンテキストの取得。
        Dao.DeployHistory context = session.GetDao<Dao.DeployHistory>();
        Dao.Machine machineContext = session.GetDao<Dao.Machine>();

        Machine machine = machineContext.Read((Guid)ParameterList[id]);
        if (machine == null) {
          throw new ArgumentNullException(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "machine"));
        }
        // true calls EnumerateAll and false calls Enumerate on the same machine; either result is
        // copied into a list while the session is open.
        if (allFlag) {
          retDeployHistoryList = new List<DeployHistory>(context.EnumerateAll(machine));
        } else {
          retDeployHistoryList = new List<DeployHistory>(context.Enumerate(machine));
        }
      }
      return retDeployHistoryList;
    }
  }
}
