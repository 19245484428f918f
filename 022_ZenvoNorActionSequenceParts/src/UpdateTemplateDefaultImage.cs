/*
 * Sets a template's default image in the CMDB as one action-sequence step. The constructor
 * declares the Template, image and isSetDefault inputs and registers their locks; Invoke checks
 * the inputs, rereads both records inside one transaction, picks the image id for the template and
 * commits.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using System;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// テンプレート初期イメージを更新が完了したので更新処理を行うクラスです。
    /// </summary>
    public class UpdateTemplateDefaultImage : PartBase
    {
        #region パラメータキー
        private const string TEMPLATE = "Template";
        private const string TEMPLATE_IMAGE = "image";
        private const string IS_SET_DEFAULT = "isSetDefault";
        #endregion

        /// <summary> 
        /// コンストラクタ
        /// </summary>
        public UpdateTemplateDefaultImage()
        {
            PartsDescription = Resource.UpdateTemplateDefaultImage_PartsDescription;
            ParamKeyList.Add(new KeyValuePair<string, Type>(TEMPLATE, typeof(ZenvoNor.Model.Scenario)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TEMPLATE_IMAGE, typeof(ZenvoNor.Model.ScenarioImage)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(IS_SET_DEFAULT, typeof(bool)));

            // The template is locked for update and the image only as an operation target,
            // matching Invoke, which writes only the template record.
            LockTarget.AddLockTargetKey(TEMPLATE, ZenvoNor.ActionSequence.ASLockManager.LockAction.UpdateTarget, true);
            LockTarget.AddLockTargetKey(TEMPLATE_IMAGE, ZenvoNor.ActionSequence.ASLockManager.LockAction.OperationTarget, true);
        }

        /// <summary>
        /// テンプレート初期イメージの更新を行います
        /// </summary>
        public override void Invoke()
        {
            // パラメータチェック
            ZenvoNor.Model.Scenario scenario = PartsParams[TEMPLATE] as ZenvoNor.Model.Scenario;
            if (scenario == null) { ThrowArgumentException(TEMPLATE); }


            ZenvoNor.Model.ScenarioImage scenarioImage = PartsParams[TEMPLATE_IMAGE] as ZenvoNor.Model.ScenarioImage;
            if (scenarioImage == null) { ThrowArgumentException(TEMPLATE_IMAGE); }

            object setDefaultParam = PartsParams[IS_SET_DEFAULT];
            // Anything but a boxed bool, null included, is rejected before the unboxing below.
            if (setDefaultParam == null || !(setDefaultParam is bool)) { ThrowArgumentException(IS_SET_DEFAULT); }
            bool isSetDefault = (bool)PartsParams[IS_SET_DEFAULT];

            // CMDBアクセス
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Scenario accessorScenario = tran.GetDao<Scenario>();
                ScenarioImage accessorScenarioImage = tran.GetDao<ScenarioImage>();

                // Scenarioチェック
                ZenvoNor.Model.Scenario targetScenario = accessorScenario.Read(scenario.Identifier);
                // Both records are reread from the CMDB, so the update works on stored values
                // rather than the passed-in objects; a missing record fails the part.
                if (targetScenario == null)
                {
                    this.ThrowFailStatusException(String.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, scenario.Identifier.ToString()));
                }

                // scenarioImageチェック
                ZenvoNor.Model.ScenarioImage targetScenarioImage = accessorScenarioImage.Read(scenarioImage.Identifier);
                if (targetScenarioImage == null)
                {
                    this.ThrowFailStatusException(String.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, scenarioImage.Identifier.ToString()));
                }

                // With isSetDefault true the image always becomes the default; with false it is
                // applied only when the template has none, e.g. an existing default stays while an
                // Empty id gets the image's id.
                if (isSetDefault)
                {
                    // テンプレート初期イメージ更新
                    targetScenario.ScenarioImageId = targetScenarioImage.Identifier;
                }
                
                // 未設定の場合のみ更新
                if (targetScenario.ScenarioImageId == Guid.Empty)
                {
                    targetScenario.ScenarioImageId = targetScenarioImage.Identifier;
                }

                // The template is written even when neither branch changed it.
                accessorScenario.Update(targetScenario);

                tran.Commit();
            }
        }
    }
}
