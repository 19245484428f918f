/*
 * Wraps the creation of a VM template from an existing VM as an operation. The constructor only
 * stores the scenario, custom profile, source VM, VM server manager, VM server machine and
 * datastore, and the read-only properties expose them. Worker later hands them to
 * CmdbUtility.CreateTemplate. Nothing is validated or looked up before Worker runs, so the CMDB
 * code receives exactly the objects passed in.
 */
namespace ZenvoNor.Provider.VM {

    public class CreateVMScenario : OperationBase, ICreateTemplate {

        #region Private メンバ変数

        /// <summary>
        /// Set once in the constructor and never reassigned, so each property below returns exactly
        /// the reference the caller passed, including null.
        /// </summary>
        private ZenvoNor.Model.Scenario template;
        private ZenvoNor.Model.CustomProfile customProfile;
        private ZenvoNor.Model.Machine sourceVM;
        private ZenvoNor.Model.Manager vmServerManager;
        private ZenvoNor.Model.Machine vmServerMachine;
        private ZenvoNor.Model.DiskPartition datastore;

        #endregion

        #region Public プロパティ

        /// <summary>
        /// 子 Template にアクセスします。
        /// </summary>
        public ZenvoNor.Model.Scenario Template {
            get { return this.template; }
        }

        /// <summary>
        /// CustomProfile にアクセスします。
        /// </summary>
        public ZenvoNor.Model.CustomProfile CustomProfile {
            get { return this.customProfile; }
        }

        /// <summary>
        /// 子 VM にアクセスします。
        /// </summary>
        public ZenvoNor.Model.Machine SourceVM {
            get { return this.sourceVM; }
        }

        /// <summary>
        /// 子 VMServerManager にアクセスします。
        /// </summary>
        public ZenvoNor.Model.Manager VMServerManager {
            get { return this.vmServerManager; }
        }

        /// <summary>
        /// 子 VMServerMachine にアクセスします。
        /// </summary>
        public ZenvoNor.Model.Machine VMServerMachine {
            get { return this.vmServerMachine; }
        }

        /// <summary>
        /// 格納先 Datastore にアクセスします。
        /// </summary>
        public ZenvoNor.Model.DiskPartition Datastore {
            get { return this.datastore; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 既存の VM から VM テンプレートを作成する処理のインスタンスを初期化します。
        /// </summary>
        public CreateVMScenario(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Scenario template, ZenvoNor.Model.CustomProfile customProfile, ZenvoNor.Model.Machine sourceVM, ZenvoNor.Model.Manager vmServerManager, ZenvoNor.Model.Machine vmServerMachine, ZenvoNor.Model.DiskPartition datastore)
            : base(manager, true) {
            // There are no null checks here; a missing argument only shows up when Worker passes
            // it on to CmdbUtility.
            this.template = template;
            this.customProfile = customProfile;
            this.sourceVM = sourceVM;
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastore = datastore;
        }

        #endregion

        #region プロセッシング メソッド - protected

        /// <summary>
        /// 処理ワーカ
        /// </summary>
        protected sealed override void Worker() {
            // Runs inside the OperationBase processing flow rather than at construction;
            // NotifyMessage from the base class is handed in as the callback the utility reports
            // through.
            CmdbUtility.CreateTemplate(template, customProfile, sourceVM, vmServerManager, NotifyMessage);
        }

        #endregion
    }
}
