/*
 * Deletes replica images of a scenario on behalf of a calling part, building on
 * ReplicaControlUnitBase. The constructor stores the scenario and the image list, derives the
 * operation type from the scenario with VMOperationUtil, and traces each image name and the type.
 * Invoke hands each image, in list order, to Delete from the base class. IsDeleteReplicaImage
 * reports whether the operation type is anything other than HwProfileClone.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using static ZenvoNor.ActionSequence.ASLockManager;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;
    using Resource = ZenvoNor.ActionSequence.Resource;

    /// <summary>
    /// 複製イメージを削除する
    /// </summary>
    internal class DeleteReplicaUnit : ReplicaControlUnitBase
    {
        /// <summary>
        /// オペレーションタイプ
        /// </summary>
        private OperationType opType;

        /// <summary>
        /// テンプレート
        /// </summary>
        private Scenario template;

        /// <summary>
        /// 削除対象の複製イメージ
        /// </summary>
        private List<ScenarioImage> replicaImages;

        /// <summary>
        /// テンプレート
        /// </summary>
        public Scenario Template
        {
            get
            {
                return this.template;
            }
        }

        /// <summary>
        /// 複製イメージ
        /// </summary>
        public List<ScenarioImage> ReplicaImages
        {
            get
            {
                return this.replicaImages;
            }
        }

        /// <summary>
        /// オペレーションタイプ
        /// </summary>
        protected OperationType OpType
        {
            get
            {
                return this.opType;
            }
        }

        /// <summary>
        /// Initializes a new instance of the DeleteReplicaUnit class.
        /// </summary>
        /// <param name="caller">パーツコール</param>
        /// <param name="template">参照するテンプレート</param>
        /// <param name="replicaImages">削除する複製イメージ</param>
        public DeleteReplicaUnit(PartBase caller, Scenario template, List<ScenarioImage> replicaImages)
            : base(caller)
        {
            this.template = template;
            this.replicaImages = replicaImages;
            // The type is computed once here and kept in a field, so later changes to the scenario
            // object do not change it.
            this.opType = VMOperationUtil.GetOperationType(template);

            this.Initialize();
        }

        /// <summary>
        /// Invoke
        /// </summary>
        public void Invoke()
        {
            if (this.replicaImages == null)
            {
                // The list is checked for null here, with the ScenarioImage resource text as the
                // exception argument.
                throw new ArgumentNullException(Resource.Part_ScenarioImage);
            }

            foreach (ScenarioImage image in this.replicaImages)
            {
                // Images are deleted one at a time in list order, and an exception from one image
                // stops the rest.
                this.Delete(image);
            }
        }

        /// <summary>
        /// 複製イメージを削除するオペレーションタイプかを返却する。
        /// </summary>
        /// <returns>削除する場合はtrue</returns>
        public bool IsDeleteReplicaImage()
        {
            return this.OpType != OperationType.HwProfileClone;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            foreach (ScenarioImage image in this.replicaImages)
            {
                // Images with a null name are left out of the trace only; Invoke still deletes
                // them.
                if (image.Name != null)
                {
                    this.Trace3("Image[{0}]", image.Name);
                }
            }

            this.Trace3("OperationType[{0}]", this.OpType.ToString());
        }
    }
}
