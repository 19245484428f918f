/*
 * Starts a job that exports one image of a template to a local folder. The constructor records
 * template id, image id and folder in ParameterList and builds an ExportTemplateLocal, which holds
 * the same values and supplies both the folder check and the single action order.
 * ValidateParameter runs the base checks and then the folder check. GetActionOrder locks the
 * template and image, verifies them, gives each a universal identifier if it lacks one, unlocks
 * them and asks the method object for the orders. GetResult returns the job id, or rethrows a
 * synchronous failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>Templateをローカルにエクスポートするクラス。</summary>
	class ExportTemplate : JobOperation<string>
	{
		protected override UserAccountType Authority { get { return UserAccountType.ReadOnly; } }

        /// <summary>
        /// Role permission checking is switched on, with the template id as the only target
        /// resource and Scenario as its type.
        /// </summary>
        protected override Boolean CheckRolePermission
        {
            get { return true; }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                return new List<Guid> { (Guid)ParameterList[__TemplateId] };
            }
        }

        protected override ElementType TargetResourceType
        {
            get
            {
                return ElementType.Scenario;
            }
        }

        /// <summary>インスタンスを初期化します。</summary>
        public ExportTemplate(ExportTemplateSpec spec)
        {
            ParameterList[__TemplateId] = spec.TemplateId;
            ParameterList[__ImageId] = spec.ImageId;
            ParameterList[__FolderFullPath] = spec.FolderFullPath;

            method = new ExportTemplateLocal(spec.TemplateId, spec.ImageId, spec.FolderFullPath);
        }

        /// <summary>パラメータを検証します。</summary>
        sealed protected override void ValidateParameter()
        {
            base.ValidateParameter();
            try
            {
                this.method.ValidateParameter();
            }
            catch (Exception e)
            {
                // Any failure from the method's check, such as DirectoryNotFoundException for a
                // missing folder, is rethrown as ArgumentException carrying the original message.
                throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), e.Message));
            }
        }

        #region Method

        /// <summary>アクションオーダを返す。</summary>
        protected override ActionOrder[] GetActionOrder()
        {
            Logger.DebugLogging(DLevel.INFO, "template id                 : " + method.TemplateId.ToString());
            Logger.DebugLogging(DLevel.INFO, "image id                    : " + method.ImageId);
            Logger.DebugLogging(DLevel.INFO, "folder path                 : " + method.FolderFullPath);

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.Scenario scenarioDao = transaction.GetDao<Dao.Scenario>();
                Dao.ScenarioImage scenarioImageDao = transaction.GetDao<Dao.ScenarioImage>();

                Model.Scenario scenario = null;
                ScenarioImage scenarioImage = null;
                // Set when either entity receives a new universal identifier, so the transaction
                // is committed only when something was written.
                Boolean dirty = false;

                // The template and image stay reserved while they are read and possibly updated;
                // the finally block releases the reservation even when a check throws.
                Model.Reservation[] reserved = LockResource(method.TemplateId, method.ImageId);
                try
                {
                    scenario = scenarioDao.Read(method.TemplateId);
                    if (scenario == null)
                    {
                        throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "templateId"));
                    }
                    //入力チェック
                    if ((scenario.ManagedSubStatus & (ManagedSubStatus.Creating | ManagedSubStatus.Deleting)) > 0)
                    {
                        // Reached when either the Creating or the Deleting bit is set; e.g. a
                        // status with only Creating gives a nonzero AND and is refused.
                        throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "templateId"));
                    }

                    //ScenarioにUniversalIdentifierがなければ付与
                    if (scenario.UniversalIdentifier == Guid.Empty)
                    {
                        scenario.UniversalIdentifier = Guid.NewGuid();
                        scenarioDao.Update(scenario);
                        dirty = true;
                    }

                    //ユニーク、かつイメージが登録されているかチェックする。
                    if (scenarioImageDao.Enumerate(scenario).All(i => i.Identifier != method.ImageId))
                    {
                        // All returns true for an empty sequence, so a template with no images is
                        // refused here too; otherwise the image id must match one of the
                        // template's images.
                        throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "imageId"));
                    }

                    // The image is then read by id to get the full record used for the identifier
                    // check and the order.
                    scenarioImage = scenarioImageDao.Read(method.ImageId);
                    if (scenarioImage == null)
                    {
                        throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "imageId"));
                    }

                    //ScenarioImageにUniversalIdentifierがなければ付与
                    if (scenarioImage.UniversalIdentifier == Guid.Empty)
                    {
                        scenarioImage.UniversalIdentifier = Guid.NewGuid();
                        scenarioImageDao.Update(scenarioImage);
                        dirty = true;
                    }

                    // One commit covers both possible updates; when neither identifier was empty,
                    // nothing is committed.
                    if (dirty)
                    {
                        transaction.Commit();
                    }
                }
                finally
                {
                    UnlockResource(reserved);
                }

                // Runs after the reservation is released but before the transaction is disposed,
                // using the entities read above.
                return method.GetActionOrder(scenario, scenarioImage);
            }
		}

        /// <summary>処理の結果を返す。</summary>
        protected override String GetResult(Job job)
        {
            // In synchronous mode, the exception recorded in the first action frame is rethrown so
            // the caller sees the export failure instead of a job id. In asynchronous mode the job
            // id is returned regardless.
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                var caughtEx = job.GetActionFrame()[0].HappenedException;
                if (caughtEx != null)
                {
                    throw caughtEx;
                }
            }

            Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);

            return job.JobId;
        }

        ExportTemplateMethod method;

        const String __TemplateId = "templateId";
        const String __ImageId = "imageId";
        const String __FolderFullPath = "folderFullPath";

        #endregion

        //エクスポート対象の指定法毎の派生クラスです。
        internal abstract class ExportTemplateMethod
        {
            public Guid TemplateId { get; set; }
            public Guid ImageId { get; set; }
            public String FolderFullPath { get; set; }

            public ExportTemplateMethod(Guid templateId, Guid imageId, string folderFullPath)
            {
                TemplateId = templateId;
                ImageId = imageId;
                FolderFullPath = folderFullPath;
            }

            abstract public void ValidateParameter();

            abstract public ActionOrder[] GetActionOrder(Model.Scenario template, ScenarioImage image);
        }

        //ローカルにエクスポートするための派生クラスです。
        internal class ExportTemplateLocal : ExportTemplateMethod
        {
            public ExportTemplateLocal(Guid templateId, Guid imageId, string folderFullPath)
                        : base(templateId, imageId, folderFullPath)
            {
            }

            public override void ValidateParameter()
            {
                // Only confirms the folder exists at validation time; ExportTemplate turns the
                // exception into an ArgumentException.
                if (!System.IO.Directory.Exists(FolderFullPath))
                {
                    throw new System.IO.DirectoryNotFoundException(FolderFullPath);
                }
            }

            /// <summary>
            /// Builds exactly one export order: an empty folder id, slot 0, null for the third
            /// argument, and a DirectoryContents whose BaseFullPath is the target folder.
            /// </summary>
            public override ActionOrder[] GetActionOrder(Model.Scenario template, ScenarioImage image)
            {
                var taskOrder = new List<ActionOrder>();

                Guid folderId = Guid.Empty;
                Int32 slotNo = 0;

                Model.Scenario scenario = template;
                ScenarioImage scenarioImage = image;

                ActionOrder taskOrderParam;
                DirectoryContents exportContentsInfomation = new DirectoryContents();
                exportContentsInfomation.BaseFullPath = FolderFullPath;
                taskOrderParam = ActionOrder.ExportTemplateOrder(folderId, slotNo, null, scenario, scenarioImage, exportContentsInfomation);

                taskOrder.Add(taskOrderParam);
                return taskOrder.ToArray();
            }
        }
	}
}
