/*
 * Groups installed software records by target machine for a given set of machine ids. InvokeImpl
 * reads every installed software record once and files each record whose TargetId was requested
 * under that id. Machines with nothing installed therefore get no key at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
  /// <summary>
  ///SystemProvisioningユニバーサルコネクタのListInstalledSoftwareByMachineIdsメソッドの機能を実装します。
  /// </summary>
  internal class EnumerateInstalledSoftwareByMachineIds : OperationContract<Dictionary<Guid, List<InstalledSoftware>>> {
    private const string id = "machineIds";

    /// <summary>
    /// メソッド実行に必要な権限を取得します。
    /// </summary>
    protected override UserAccountType Authority {
      get {
        return UserAccountType.Operators;
      }
    }

    /// <summary>
    /// <see cref="EnumerateInstalledSoftwareByMachineIds"/>クラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="machineIds">マシン識別子</param>
    public EnumerateInstalledSoftwareByMachineIds(Guid[] machineIds) {
      // The array is stored as is and copied into a list only at invocation.
      ParameterList[id] = machineIds;
    }

    /// <summary>
    /// メソッド実行処理を実装します。
    /// 基底クラスから自動的に呼び出されます。
    /// </summary>
    /// <returns>選択したマシンのインストール済みソフトウェア</returns>
    protected override Dictionary<Guid, List<InstalledSoftware>> InvokeImpl() {
      Dictionary<Guid, List<InstalledSoftware>> installedSotwareList = new Dictionary<Guid, List<InstalledSoftware>>();

      using (Transaction session = Cmdb.Default.GetTransaction()) {
        // コンテキストの取得。
        Dao.InstalledSoftware context = session.GetDao<Dao.InstalledSoftware>();

        // 識別子リストの取得。
        List<Guid> machineIds = new List<Guid>((Guid[])ParameterList[id]);

        // An empty id array returns an empty dictionary without reading any records.
        if (machineIds.Count == 0) {
          return installedSotwareList;
        }

        // 全インストール済みソフトウェアを列挙し、対象マシンごとに格納する
        foreach (var item in context.Enumerate()) {
          // List.Contains searches linearly, so each record costs one pass over the requested ids;
          // repeated ids in the input have no effect.
          if (machineIds.Contains(item.TargetId)) {
            if (installedSotwareList.ContainsKey(item.TargetId)) {
              installedSotwareList[item.TargetId].Add(item);
            } else {
              // The first record of a machine creates its list; later records are appended in
              // enumeration order.
              installedSotwareList.Add(item.TargetId, new List<InstalledSoftware>(new InstalledSoftware[] { item }));
            }
          }
        }
      }
      return installedSotwareList;
    }
  }
}
