/*
 * Turns an import-template request into a job. The constructor records the target manager and
 * datastore IDs in ParameterList and wraps the spec in an ImportTemplateLocal strategy object.
 * Validation runs the base checks first, then the strategy's null checks, and reports any failure
 * as a localized ArgumentException. GetActionOrder opens a CMDB transaction and loads the master
 * VM (only when the template names one), the VM server manager and the disk partition. It passes
 * them to the strategy, which returns a single import action. GetResult returns the job ID, or in
 * synchronous mode rethrows the exception recorded on the first action frame.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// テンプレートをインポートする処理の根幹をなすクラス
    /// </summary>
    internal class ImportTemplate : JobOperation<string>
    {
        /// <summary>
        /// インポート方法に依存する関数をクラス化したもの
        /// </summary>
        private ImportTemplateMethod method;

        /// <summary>
        /// ユーザーの権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Operators; } }

        /// <summary>
        /// ロール権限をチェックするかどうか
        /// </summary>
        protected override bool CheckRolePermission { get { return true; } }

        /// <summary>
        /// 対象リソースIDリスト
        /// </summary>
        protected override System.Collections.Generic.List<System.Guid> TargetResourceIdList { get { return new System.Collections.Generic.List<System.Guid>() { (System.Guid)ParameterList["vmServerManagerId"] }; } }

        /// <summary>
        /// 対象リソースの種類
        /// </summary>
        protected override ElementType TargetResourceType { get { return ElementType.Manager; } }

        /// <summary>
        /// インポートするための指示を生成する
        /// </summary>
        /// <param name="spec">インポートするための指示</param>
        public ImportTemplate(ImportTemplateSpec spec)
        {
            // A spec without a profile leaves machineProfile null, and the strategy is built with
            // null. Otherwise the strategy gets a separate MachineProfile object filled by Copy,
            // not the spec's own instance.
            MachineProfile machineProfile = null;
            if (spec.MachineProfile != null)
            {
                machineProfile = new MachineProfile();
                machineProfile.Copy(spec.MachineProfile);
            }

            // TargetResourceIdList casts this entry back to Guid and returns it as the single
            // target resource for the role-permission check against a Manager resource.
            ParameterList["vmServerManagerId"] = spec.VmServerManagerId;
            ParameterList["diskPartitionId"] = spec.DiskPartitionId;

            // Only the local strategy is built here. The spec's IsUseDefaultImage becomes the
            // strategy's IsDefault.
            method = new ImportTemplateLocal(spec.Contents, spec.Scenario, spec.ScenarioImage,
                spec.VmServerManagerId, spec.DiskPartitionId, machineProfile, spec.IsUseDefaultImage, spec.Force);

        }

        /// <summary>
        /// 登録されているパラメタの検証を行う
        /// </summary>
        protected sealed override void ValidateParameter()
        {
            // Base checks run first. Any exception from the strategy's checks, for example an
            // ArgumentNullException for a null template, is rethrown as an ArgumentException whose
            // localized text embeds only the inner message, so callers see a single exception
            // type.
            base.ValidateParameter();
            try
            {
                method.ValidateParameter();
            }
            catch (Exception ex)
            {
                throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), ex.Message));
            }
        }

        /// <summary>
        /// 動作指示からActionOrderを生成する。
        /// </summary>
        /// <returns>生成したActionOrder</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // Template.Name and Image.Name are dereferenced here, so these lines rely on Template
            // and Image not being null, which the strategy's ValidateParameter rejects.
            Logger.DebugLogging(DLevel.OPERATION_LEVEL3, "vms manager id              : " + method.VmServerManagerId);
            Logger.DebugLogging(DLevel.OPERATION_LEVEL3, "disk id                     : " + method.DiskPartitionId);
            Logger.DebugLogging(DLevel.OPERATION_LEVEL3, "template name               : " + method.Template.Name);
            Logger.DebugLogging(DLevel.OPERATION_LEVEL3, "image name                  : " + method.Image.Name);

            // DBから必要な情報を取ってくる
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                // All three DAOs come from the same transaction, so every lookup below runs in it.
                var machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                var managerDao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();
                var diskPartitionDao = transaction.GetDao<ConfigurationManagement.Dao.DiskPartition>();
                ZenvoNor.Model.Machine masterVm = null;
                // Guid.Empty means the template is tied to no machine, so masterVm stays null and
                // is passed to the strategy as null. A non-empty ID that no longer resolves is an
                // argument error naming software.MachineId.
                if (method.Template.MachineId != Guid.Empty)
                {
                    masterVm = machineDao.Read(method.Template.MachineId);
                    if (masterVm == null)
                    { throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "software.MachineId")); }
                }
                // A missing manager or a missing partition each fail with an ArgumentException
                // naming that parameter. The transaction is only read from and is never committed.
                var vmServerManager = managerDao.Read(method.VmServerManagerId);
                if (vmServerManager == null)
                { throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "vmServerManagerId")); }
                var diskPartition = diskPartitionDao.Read(method.DiskPartitionId);
                if (diskPartition == null)
                { throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "diskPartitionId")); }
                // The return happens inside the using block, so the transaction is disposed only
                // after the strategy has built its orders.
                return method.GetActionOrder(method.Template, method.Image, vmServerManager, diskPartition, masterVm);
            }
        }

        /// <summary>
        /// 実行のアクションフレーム情報から、<see cref="ZenvoNor.UniversalConnector.ImportTemplate"/>のGetResultに返すべき結果を算出する。
        /// </summary>  
        /// <param name="job">処理に使用したジョブ</param>
        /// <returns>GetResultに返すべき結果</returns>
        protected override string GetResult(Job job)
        {
            // In synchronous mode, an exception recorded on the first action frame is rethrown
            // instead of returning the job ID. In asynchronous mode, or when there are no frames,
            // the ID is returned.
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                var exception = job.GetActionFrame()[0].HappenedException;
                if (exception != null)
                {
                    throw exception;
                }
            }
            Logger.DebugLogging(DLevel.OPERATION_LEVEL3, "JobId : " + job.JobId); 
            // The job ID string is the operation's result value.
            return job.JobId;
        }

        /// <summary>
        /// インポート方法に依存する関数
        /// </summary>
        internal abstract class ImportTemplateMethod
        {
            /// <summary>
            /// ディレクトリに格納されている情報
            /// </summary>
            public DirectoryContents Contents { private set; get; }

            /// <summary>
            /// インポートするテンプレート
            /// </summary>
            public Model.Scenario Template { private set; get; }

            /// <summary>
            /// インポートするイメージ
            /// </summary>
            public ScenarioImage Image { private set; get; }

            /// <summary>
            /// インポート先の仮想マシン管理ID
            /// </summary>
            public Guid VmServerManagerId { private set; get; }

            /// <summary>
            /// インポート先のデータストアID
            /// </summary>
            public Guid DiskPartitionId { private set; get; }

            /// <summary>
            /// マシンプロファイル情報
            /// </summary>
            public MachineProfile MachineProfile { private set; get; }

            /// <summary>
            /// デフォルトイメージかどうかのフラグ
            /// </summary>
            public bool IsDefault { private set; get; }

            /// <summary>
            /// 強制インポートかどうかのフラグ
            /// </summary>
            public bool Force { private set; get; }

            /// <summary>
            /// 初期化
            /// </summary>
            /// <param name="contents">ディレクトリに格納されている情報</param>
            /// <param name="template">インポートするテンプレート</param>
            /// <param name="image">インポートするイメージ</param>
            /// <param name="vmServerManagerId">インポート先の仮想マシン管理ID</param>
            /// <param name="diskPartitionId">インポート先のデータストアID</param>
            /// <param name="machineProfile">マシンプロファイル情報</param>
            /// <param name="isDefault">デフォルトイメージかどうかのフラグ</param>
            /// <param name="force">強制インポートかどうかのフラグ</param>
            public ImportTemplateMethod(DirectoryContents contents, Model.Scenario template, ScenarioImage image, Guid vmServerManagerId, Guid diskPartitionId,
                                        MachineProfile machineProfile, bool isDefault, bool force)
            {
                // All eight values are stored as given behind private setters, so they stay fixed
                // for the strategy's lifetime. No checks run here; validation waits for
                // ValidateParameter.
                Contents = contents;
                Template = template;
                Image = image;
                VmServerManagerId = vmServerManagerId;
                DiskPartitionId = diskPartitionId;
                MachineProfile = machineProfile;
                IsDefault = isDefault;
                Force = force;
            }

            /// <summary>
            /// 登録されているパラメタの検証を行う
            /// </summary>
            public virtual void ValidateParameter()
            {
                // Checks run in the order Contents, Template, Image and stop at the first null.
                // MachineProfile and the two IDs are not checked, so a null profile is accepted.
                if (Contents == null)
                {
                    throw new System.ArgumentNullException("contents");
                }
                if (Template == null)
                {
                    throw new System.ArgumentNullException("template");
                }
                if (Image == null)
                {
                    throw new System.ArgumentNullException("image");
                }
            }

            /// <summary>
            /// テンプレート適用のActionOrderを生成する
            /// </summary>
            /// <param name="template">インポートするテンプレート</param>
            /// <param name="image">インポートするイメージ</param>
            /// <param name="vmServerManager">インポート先の仮想マシン管理</param>
            /// <param name="datastore">インポート先のデータストア</param>
            /// <param name="masterVm">テンプレートが紐づく仮想マシン</param>
            /// <returns>生成したActionOrder</returns>
            public abstract ActionOrder[] GetActionOrder(Model.Scenario template, ScenarioImage image, 
                                                            ZenvoNor.Model.Manager vmServerManager,
                                                            ZenvoNor.Model.DiskPartition datastore, 
                                                            ZenvoNor.Model.Machine masterVm);
        }

        /// <summary>
        /// ローカルインポートの動作に関する関数
        /// </summary>
        internal class ImportTemplateLocal : ImportTemplateMethod
        {
            /// <summary>
            /// 初期化
            /// </summary>
            /// <param name="contents">ディレクトリに格納されている情報</param>
            /// <param name="template">インポートするテンプレート</param>
            /// <param name="image">インポートするイメージ</param>
            /// <param name="vmServerManagerId">インポート先の仮想マシン管理ID</param>
            /// <param name="diskPartitionId">インポート先のデータストアID</param>
            /// <param name="machineProfile">マシンプロファイル情報</param>
            /// <param name="isDefault">デフォルトイメージかどうかのフラグ</param>
            /// <param name="force">強制インポートかどうかのフラグ</param>
            public ImportTemplateLocal(DirectoryContents contents, Model.Scenario template, ScenarioImage image, Guid vmServerManagerId, Guid diskPartitionId,
                                        MachineProfile machineProfile, bool isDefault, bool force)
                :base(contents, template, image, vmServerManagerId, diskPartitionId, machineProfile, isDefault, force)
            {
            }

            /// <summary>
            /// テンプレート適用のActionOrderを生成する
            /// </summary>
            /// <param name="template">インポートするテンプレート</param>
            /// <param name="image">インポートするイメージ</param>
            /// <param name="vmServerManager">インポート先の仮想マシン管理</param>
            /// <param name="datastore">インポート先のデータストア</param>
            /// <param name="masterVm">テンプレートが紐づく仮想マシン</param>
            /// <returns>生成したActionOrder</returns>
            public override ActionOrder[] GetActionOrder(Model.Scenario template, ScenarioImage image,
                                                            ZenvoNor.Model.Manager vmServerManager,
                                                            ZenvoNor.Model.DiskPartition datastore,
                                                            ZenvoNor.Model.Machine masterVm)
            {
                // Builds a one-element array. The profile, contents, default flag and force flag
                // come from this object's properties, while the template, image and loaded records
                // come from the arguments.
                var orderList = new List<ActionOrder>();

                var order = ActionOrder.ImportTemplateOrder(Guid.Empty, 0, null, template, image, masterVm, MachineProfile, vmServerManager, datastore, Contents, IsDefault, Force);
                orderList.Add(order);
                return orderList.ToArray();
            }
        }
    }
}
