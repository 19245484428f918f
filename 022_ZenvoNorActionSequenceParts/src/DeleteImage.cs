/*
 * Deletes a base image of a scenario as an action-sequence part. Lock must run before Invoke. Lock
 * calls ValidateParameter, which loads the owning scenario into Template, refuses images that
 * cannot be deleted, and collects the replica machines that use the image; Lock then adds the
 * scenario and those machines to the lock targets. Invoke passes a one-element list holding the
 * image, together with Template, to a DeleteReplicaUnit that does the deletion. Cancel forwards to
 * that unit once it exists.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using static ZenvoNor.ActionSequence.ASLockManager;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;
    using Resource = ZenvoNor.ActionSequence.Resource;

    #region DeleteImage

    /// <summary>
    /// 管理対象のベースイメージを削除します。
    /// </summary>
    [Accessible]
    public class DeleteImage : PartBase
    {
        /// <summary>
        /// 削除対象イメージ
        /// </summary>
        private const string SCENARIOIMAGE = "scenarioimage";

        /// <summary>
        /// 削除対象Scenario
        /// </summary>
        private Scenario Template;

        /// <summary>
        /// 複製イメージ削除ユニット
        /// </summary>
        private DeleteReplicaUnit drUnit;

        /// <summary>
        /// 削除対象イメージ
        /// </summary>
        private ScenarioImage ScenarioImage
        {
            get
            {
                // Reads the parameter on each access, so the result is null when the parameter is
                // missing or is not a ScenarioImage.
                return PartsParams[SCENARIOIMAGE] as ScenarioImage;
            }
        }


        /// <summary>
        /// イメージを利用しているリソース
        /// </summary>
        List<Machine> replicaVMs = new List<Machine>();

        /// <summary>
        /// Initializes a new instance of the DeleteImage class.
        /// </summary>
        public DeleteImage()
        {
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SCENARIOIMAGE, typeof(ScenarioImage)));
            this.PartsParamsDescription.Add(SCENARIOIMAGE, new PartBase.ParamsDescription(Resource.DeleteImage_ParamImage));
            this.LockTarget.AddLockTargetKey(SCENARIOIMAGE, LockAction.Write, true);

            this.PartsDescription = Resource.DeleteImage_PartsDescription;
            this.EventStart = 3108;
            this.EventEnd = 3109;
            this.EventCancel = 3110;
            this.EventError = 3111;
        }

        /// <summary>
        /// コア処理
        /// </summary>
        public override void Invoke()
        {
            try
            {
                List<ScenarioImage> deleteImages = new List<ScenarioImage>();
                // The unit takes a list, so the single image is wrapped in one.
                deleteImages.Add(this.ScenarioImage);

                // Template is set only by ValidateParameter during Lock, so Invoke relies on Lock
                // having run first.
                this.drUnit = new DeleteReplicaUnit(this, this.Template, deleteImages);
                this.drUnit.Invoke();
            }
            catch (Exception ex)
            {
                this.Logger(DLevel.ERROR, ex.GetType().Name, ex);
                // The status text naming the image is set before the exception is rethrown, so the
                // sequence sees which image failed.
                this.StatusDescription = string.Format(Resource.DeleteImage_Fail, this.ScenarioImage.Name);
                throw;
            }
        }

        /// <summary>
        /// ロック処理
        /// </summary>
        public override void Lock()
        {
            this.ValidateParameter();

            // The scenario gets WriteAndBlockSame, while each replica machine below gets plain
            // Write.
            this.LockTarget.AddLockTargetId(this.Template.Identifier, LockAction.WriteAndBlockSame, true);

            foreach (Machine vm in this.replicaVMs)
            {
                this.LockTarget.AddLockTargetId(vm.Identifier, LockAction.Write, true);
            }
            
            // base.Lock is called last so that the ids added above are included in the lock.
            base.Lock();
        }

        /// <summary>
        /// キャンセル処理
        /// </summary>
        public override void Cancel()
        {
            // base.Cancel runs first; drUnit stays null until Invoke creates it, so a cancel
            // before Invoke only reaches the base.
            base.Cancel();

            if (this.drUnit != null)
            {
                this.drUnit.Cancel();
            }
        }

        /// <summary>
        /// 引数チェック
        /// </summary>
        private void ValidateParameter()
        {
            // The image parameter must be present before its ScenarioId can be used to load the
            // scenario.
            if (this.ScenarioImage == null)
            {
                this.ThrowArgumentException(Resource.Part_ScenarioImage);
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // 対象の情報取得
                this.Template = session.GetDao<ConfigurationManagement.Dao.Scenario>().Read(ScenarioImage.ScenarioId);

                if (this.Template == null)
                {
                    // テンプレート
                    this.ThrowArgumentException(Resource.Part_TemplateInfo);
                }

                // オペレーションの取得
                OperationType replicaOpType = VMOperationUtil.GetOperationType(this.Template);

                // イメージ削除非対応リソースのチェック
                if (replicaOpType == OperationType.HwProfileClone || replicaOpType == OperationType.FullClone)
                {
                    // Scenarios using HwProfileClone or FullClone reach this point and are refused
                    // with a not-supported error naming the image.
                    string message = string.Format(Resource.DeleteImage_CannnotSupportType, this.ScenarioImage.Name);
                    this.ThrowNotSupportedException(message);
                }

                // 基準となる仮想マシン（ベースライン）の場合は削除できない

                // Scenarioのデフォルトイメージと同一かどうかをチェック
                if (this.Template.ScenarioImageId == this.ScenarioImage.Identifier)
                {
                    // The image recorded as the scenario's default through ScenarioImageId cannot
                    // be deleted; the message names both the image and the scenario.
                    string message = string.Format(Resource.DeleteImage_CannotDeleteDefaultImage, this.ScenarioImage.Name, this.Template.ManagedName);
                    this.ThrowFailOperationException(message);
                }

                // ベースイメージからカスタマイズしたイメージ（スナップショットから複製したイメージ）の場合は削除できない
                if (session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ScenarioImage>().IsCustomizedImage(this.ScenarioImage))
                {
                    // An image that the image DAO reports as customized is refused.
                    string message = string.Format(Resource.DeleteImage_CannnotInvoke, this.ScenarioImage.Name);
                    this.ThrowFailOperationException(message);
                }
                
                // 参照中のVMの存在チェック（LinkedClone, LinkedCreate）
                if (replicaOpType == OperationType.LinkedClone || replicaOpType == OperationType.LinkedCreate)
                {
                    // For linked clone and linked create, any machine counted as installed from
                    // the image blocks the deletion; other operation types skip this count.
                    if (session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>().GetInstalledCount(this.ScenarioImage) > 0)
                    {
                        string message = string.Format(Resource.DeleteImageReferenceVMExist, this.ScenarioImage.Name);
                        this.ThrowFailOperationException(message);
                    }
                }

                // ロック対象に対象イメージを使用している複製VMを追加
                foreach (Machine vm in session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>().EnumerateReplicaVM(this.ScenarioImage))
                {
                    // These machines are not deleted here; they are only recorded so that Lock can
                    // write-lock them.
                    this.replicaVMs.Add(vm);
                }
            }
        }
    }
    #endregion
}
