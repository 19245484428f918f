/*
 * Builds deletion job orders for chosen images of one scenario template. GetActionOrder reads the
 * template id and image ids back from ParameterList and loads the template and all its images in
 * one transaction. It refuses the whole request if any id is unknown or is the template's default
 * image, and otherwise emits one DeleteImage order per requested image. GetResult then maps the
 * finished job to its id, or rethrows the first frame's error in sync mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

namespace ZenvoNor.UniversalConnector
{
    internal class DeleteImage : JobOperation<string>
    {
        protected override UserAccountType Authority
        {
            get{ return UserAccountType.System; }
        }

        //ParameterList用
        private const string softwareIdParmKey = "softwareId";
        private const string scenarioImageIdsParamKey = "scenarioImageIds";

        public DeleteImage(Guid softwareId, IEnumerable<Guid> scenarioImageIds)
        {
            // The ids are only stored in ParameterList, and GetActionOrder casts them back. The
            // keys and types here must therefore match the casts there.
            this.ParameterList[softwareIdParmKey] = softwareId;
            this.ParameterList[scenarioImageIdsParamKey] = scenarioImageIds;
        }

        protected override ActionOrder[] GetActionOrder()
        {
            Guid paramSoftwareId = (Guid)this.ParameterList[softwareIdParmKey];
            IEnumerable<Guid> paramImageIds = (IEnumerable<Guid>)this.ParameterList[scenarioImageIdsParamKey];

            List<ActionOrder> result = new List<ActionOrder>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Scenario scenarioDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Scenario>();
                ZenvoNor.ConfigurationManagement.Dao.ScenarioImage imageDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ScenarioImage>();

                List<ScenarioImage> deleteImages = new List<ScenarioImage>();
                Dictionary<Guid, ScenarioImage> imageInfos = new Dictionary<Guid, ScenarioImage>();
                int index = 0;

                // A missing template fails the request before any image is looked at.
                Model.Scenario softwareInfo = scenarioDao.Read(paramSoftwareId);
                if (softwareInfo == null)
                {   // 対象テンテンプレートが存在しない場合
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSoftwareNotFound));
                }

                using (new ReserveResource(softwareInfo))
                { } //対象のイメージを編集中のみです

                // All of the template's images are indexed by id so that each requested id is
                // checked with one lookup.
                foreach (ScenarioImage info in imageDao.Enumerate(softwareInfo))
                {
                    imageInfos.Add(info.Identifier, info);
                }

                // Checks run in request order and the first bad id throws, so no orders are built
                // for a partly invalid list. An id belonging to another template counts as not
                // found.
                foreach (Guid guid in paramImageIds)
                {
                    if (!imageInfos.ContainsKey(guid))
                    {   // 対象イメージが既に削除されている場合
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted, "Image"));
                    }
                    if (softwareInfo.ScenarioImageId == guid)
                    {   // 指定したImageがデフォルトイメージならエラー
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotDelete, imageInfos[guid].Name));
                    }
                    deleteImages.Add(imageInfos[guid]);
                }
                // A template with exactly one image refuses deletion even when the id list is
                // empty. This check runs after the per-id checks, so their errors come first.
                if (imageInfos.Count == 1)
                {   // イメージが１つ以下の場合
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotDelete, "Defualt Image"));
                }

                foreach (ScenarioImage info in deleteImages)
                {
                    // Orders are indexed 0, 1, 2 and so on in request order, with the DoNotCare
                    // condition and the image name in the description.
                    ActionOrder order = ActionOrder.DeleteImageOrder(Guid.Empty, index, info);
                    order.Condition = PolicyActionCondition.DoNotCare.ToString();
                    order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", info.Name);
                    result.Add(order);
                    Logger.DebugLogging(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DeleteImage: Image is {0}", info.Name));
                    index++;
                }

                //ログ用メッセージを設定する
                this.logParameter = string.Format(CultureInfo.CurrentCulture, "Template : {0}", softwareInfo.Name);
            }

            return result.ToArray();
        }

        protected override string GetResult(Job job)
        {
            if (this.IsSync == true && job.GetActionFrame().Length > 0)
            {
                Exception happendException = job.GetActionFrame()[0].HappenedException;
                if (happendException != null)
                {
                    throw happendException;
                }
            }
            return job.JobId;
        }
    }
}
