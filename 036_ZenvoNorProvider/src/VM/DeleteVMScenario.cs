/*
 * Wraps deleting a VM template as an operation: the constructor stores the scenario, and Worker
 * passes it to CmdbUtility.DeleteTemplate together with NotifyMessage.
 */
namespace ZenvoNor.Provider.VM {

    public class DeleteVMScenario : OperationBase, IDeleteTemplate {

        #region Private メンバ変数

        private ZenvoNor.Model.Scenario template;

        #endregion

        #region Public プロパティ

        /// <summary>
        /// 子 Template にアクセスします。
        /// </summary>
        public ZenvoNor.Model.Scenario Template {
            get { return this.template; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// VM テンプレートを削除する処理のインスタンスを初期化します。
        /// </summary>
        public DeleteVMScenario(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Scenario template)
            : base(manager, true) {
            this.template = template;
        }

        #endregion

        #region プロセッシング メソッド - protected

        /// <summary>
        /// 処理ワーカ
        /// </summary>
        protected sealed override void Worker() {
            // The scenario is used as given, with no null check, and any exception from
            // DeleteTemplate is not caught here.
            CmdbUtility.DeleteTemplate(template, NotifyMessage);
        }

        #endregion
    }
}
