namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// テンプレートを変更する操作の規定です。
    /// </summary>
    public interface IModifyTemplate : IOperation {

        /// <summary>
        /// 操作対象のテンプレートのモデルオブジェクトです。
        /// </summary>
        Scenario Template { get; }

    }

    /// <summary>
    /// IModifyTemplateを作成する方法を規定します。
    /// </summary>
    public interface IModifyTemplateFactory : IOperationFactory {

        /// <summary>
        /// IModifyTemplateを作成します。
        /// </summary>
        /// <param name="manager">操作対象のテンプレートを管理するマネージャです。</param>
        /// <param name="template">操作対象のテンプレートです。</param>
        IModifyTemplate ModifyTemplate( Manager manager, Scenario template );

    }

}
