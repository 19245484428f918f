/*
 * Maps each requested software id to its option details, or to null when the software is neither
 * payload nor script. Each id gets its own transaction in which the scenario is read. An unknown
 * id throws and aborts the whole call. For qualifying types, every scenario image is listed with
 * an empty command option. Nothing here depends on a target, so no deploy image relations are
 * consulted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
  /// <summary>
  ///SystemProvisioningユニバーサルコネクタのListOptionBySoftwareIdsメソッドの機能を実装します。
  /// </summary>
  internal class EnumerateOptionBySoftwareIds : OperationContract<Dictionary<Guid, SoftwareCommandOptionDetail>> {
    private const string KEY_SOFTWAREIDS = "softwareIds";


    /// <summary>
    /// メソッド実行に必要な権限を取得します。
    /// </summary>
    protected override UserAccountType Authority {
      get {
        return UserAccountType.Operators;
      }
    }


    /// <summary>
    /// <see cref="EnumerateOptionBySoftwareIds"/>クラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="softwareIds">ソフトウェア識別子</param>
    public EnumerateOptionBySoftwareIds(IEnumerable<Guid> softwareIds) {
      ParameterList[KEY_SOFTWAREIDS] = softwareIds;
    }


    /// <summary>
    /// メソッド実行処理を実装します。
    /// 基底クラスから自動的に呼び出されます。
    /// </summary>
    /// <returns>継承した操作オプション一覧</returns>
    protected override Dictionary<Guid, SoftwareCommandOptionDetail> InvokeImpl() {
      // 戻り値
      Dictionary<Guid, SoftwareCommandOptionDetail> result = new Dictionary<Guid, SoftwareCommandOptionDetail>();
      // ソフトウェアIDを取ってくる
      foreach (Guid softwareId in (IEnumerable<Guid>)ParameterList[KEY_SOFTWAREIDS]) {
        SoftwareCommandOptionDetail option = null;
        // ソフトウェア種別を取ってくる
        using (Transaction session = Cmdb.Default.GetTransaction()) {
          Model.Scenario scenario = GetScenario(session, softwareId);
          // アプリケーション、アップデートの場合のみ取ってくる
          if (IsApplicationOrUpdate(scenario)) {
            option = GetPackageInfo(session, scenario);
          }
        }
        // The indexer overwrites, so a repeated id keeps the last value instead of throwing.
        result[softwareId] = option;
      }

      return result;
    }

    /// <summary>
    /// ソフトウェア情報を取得する
    /// </summary>
    /// <param name="session">トランザクション情報</param>
    /// <param name="softwareId">ソフトウェアID</param>
    /// <returns>ソフトウェア情報</returns>
    private Model.Scenario GetScenario(Transaction session, Guid softwareId) {
      Dao.Scenario scenario = session.GetDao<Dao.Scenario>();
      Model.Scenario result = scenario.Read(softwareId);
      if (result == null) {
        throw new ArgumentException(Resource.ArgumentExceptionMessageSoftwareNotFound);
      }
      return result;
    }

    /// <summary>
    /// オプション一覧文取得
    /// </summary>
    /// <param name="session">トランザクション情報</param>
    /// <param name="scenario">シナリオ情報</param>
    /// <returns>オプション一覧</returns>
    private SoftwareCommandOptionDetail GetPackageInfo(Transaction session, Model.Scenario scenario) {
      SoftwareCommandOptionDetail result = new SoftwareCommandOptionDetail();
      Dao.ScenarioImage context = session.GetDao<Dao.ScenarioImage>();
      // Images are added in the DAO's enumeration order, and the resulting array keeps that order.
      foreach (ScenarioImage s in context.Enumerate(scenario)) {
        SoftwareImageDetail item = new SoftwareImageDetail();
        item.Copy<ScenarioImage>(s);
        // コマンドオプションは空文字列
        item.CommandOption = String.Empty;
        item.ScenarioPoint = 0;
        // The array grows by one per image, starting from empty while it is still null. With no
        // images the loop never runs, and SoftwareImageDetailList and IsReflectResult keep the
        // values the new object has.
        result.SoftwareImageDetailList = (result.SoftwareImageDetailList ?? new SoftwareImageDetail[0]).Concat(new[] { item }).ToArray();
        result.IsReflectResult = false;
      }
      return result;
    }

    /// <summary>
    /// アプリケーション取得
    /// </summary>
    /// <param name="scenario">シナリオ情報</param>
    /// <returns>アプリケーション： true</returns>
    private Boolean IsApplicationOrUpdate(Model.Scenario scenario) {
      Boolean result = false;
      // True when Type has any bit of Payload or any bit of Script. For example, Script combined
      // with other flags qualifies, while a type with neither does not.
      if ((scenario.Type & ScenarioType.Payload) != 0 ||
        (scenario.Type & ScenarioType.Script) != 0) {
        result = true;
      }
      return result;
    }
  }
}
