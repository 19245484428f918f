/*
 * Reports, for one target and one software at the scenario point chosen at construction, whether
 * the result is reflected and which images carry command options. InvokeImpl reads the scenario
 * first, so an unknown software id fails before anything else. It then reads the scenario relation
 * for the flag. Finally it lists the scenario's images and overlays the target's deploy image
 * relations on them. All three lookups share one transaction.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
  /// <summary>
  ///SystemProvisioningユニバーサルコネクタのListCommandOptionsメソッドの機能を実装します。
  /// </summary>
  internal class EnumerateCommandOptions : OperationContract<SoftwareCommandOptionDetail> {
    private const string KEY_TARGET = "targetId";
    private const string KEY_SOFTWARE = "softwareId";

    /// <summary>
    /// Fixed at construction; it is used for the relation lookups and also stamped as the
    /// ScenarioPoint of each returned image.
    /// </summary>
    ScenarioPoint scenarioPoint;

    /// <summary>
    /// メソッド実行に必要な権限を取得します。
    /// </summary>
    protected override UserAccountType Authority {
      get {
        return UserAccountType.Operators;
      }
    }

    /// <summary>
    /// <see cref="EnumerateCommandOptions"/>クラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="targetId">対象識別子</param>
    /// <param name="softwareId">ソフトウェア識別子</param>
    /// <param name="scenarioPoint">シナリオポイント</param>
    public EnumerateCommandOptions(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint) {
      ParameterList[KEY_TARGET] = targetId;
      ParameterList[KEY_SOFTWARE] = softwareId;
      this.scenarioPoint = scenarioPoint;
    }

    /// <summary>
    /// メソッド実行処理を実装します。
    /// 基底クラスから自動的に呼び出されます。
    /// </summary>
    /// <returns>継承した操作オプション一覧</returns>
    protected override SoftwareCommandOptionDetail InvokeImpl() {
      Guid targetId = (Guid)ParameterList[KEY_TARGET];
      Guid softwareId = (Guid)ParameterList[KEY_SOFTWARE];
      SoftwareCommandOptionDetail resultOptionDetail = new SoftwareCommandOptionDetail();

      using (Transaction transaction = Cmdb.Default.GetTransaction()) {
        Model.Scenario scenario = GetScenario(transaction, softwareId);
        resultOptionDetail.IsReflectResult = GetIsReflectResult(transaction, softwareId, targetId);
        // ToArray copies the list into the array that the detail exposes.
        resultOptionDetail.SoftwareImageDetailList = GetSoftwareImageDetail(transaction, scenario, targetId).ToArray();
      }

      return resultOptionDetail;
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
    /// ソフトウェア情報取得
    /// </summary>
    /// <param name="session">トランザクション情報</param>
    /// <param name="softwareId">ソフトウェアID</param>
    /// <param name="targetId">対象ID</param>
    /// <returns>ソフトウェア配備情報</returns>
    private Boolean GetIsReflectResult(Transaction session, Guid softwareId, Guid targetId) {
      Dao.ScenarioRelation scenarioRelation = session.GetDao<Dao.ScenarioRelation>();
      // A missing relation for this software, target and point throws, so the call returns no
      // partial result.
      ScenarioRelation relation = scenarioRelation.Read(softwareId, targetId, scenarioPoint);
      if (relation == null) {
        throw new ArgumentException(Resource.ArgumentExceptionMessageSoftwareNotFound);
      }
      Boolean relationValue;
      // Boolean.TryParse ignores case and surrounding white space, so True gives true and false
      // gives false. Any text that is not a boolean, such as yes, falls through to false.
      if (Boolean.TryParse(relation.ExclusiveKey, out relationValue)) {
        return relationValue;
      }
      return false;
    }

    /// <summary>
    /// ソフトウェア情報取得
    ///</summary>
    /// <param name="session">トランザクション情報</param>
    /// <param name="scenario">シナリオ情報</param>
    /// <param name="targetId">対象ID</param>
    /// <returns>ソフトウェアイメージ情報</returns>
    private List<SoftwareImageDetail> GetSoftwareImageDetail(Transaction session, Model.Scenario scenario, Guid targetId) {
      Dao.DeployImageRelation relation = session.GetDao<Dao.DeployImageRelation>();
      Dao.ScenarioImage scenarioImage = session.GetDao<Dao.ScenarioImage>();

      List<SoftwareImageDetail> result = new List<SoftwareImageDetail>();
      // デプロイイメージを格納
      foreach (ScenarioImage s in scenarioImage.Enumerate(scenario)) {
        // Every image of the scenario starts without a command option; the next loop enables
        // options only for images that the target has relations for.
        SoftwareImageDetail resultItem = new SoftwareImageDetail();
        resultItem.Copy<ScenarioImage>(s);
        resultItem.ScenarioPoint = scenarioPoint;
        result.Add(resultItem);
      }

      // デプロイイメージリレーションからイメージを引き当てる
      foreach (DeployImageRelation imageRelation in relation.Enumerate(targetId, scenarioPoint, scenario)) {
        // A relation is matched to an image by ScenarioImageId; Find returns the first image with
        // that Identifier, or null.
        SoftwareImageDetail detail = result.Find(delegate(SoftwareImageDetail item) {
          return item.Identifier == imageRelation.ScenarioImageId;
        });
        // Relations that point to an image outside the scenario's image list are ignored.
        if (detail != null) {
          detail.CommandOption = imageRelation.ExclusiveKey;
          detail.EnabledCommandOption = true;
        }
      }
      return result;
    }
  }
}
