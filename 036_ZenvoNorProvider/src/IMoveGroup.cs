namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IMoveGroupの作成を規定したインターフェースです。
    /// </summary>
    public interface IMoveGroup : IOperation {

        /// <summary>
        /// 移動先のグループパスを取得します。
        /// </summary>
        string GroupPath { get; }

        /// <summary>
        /// 移動対象のオブジェクトを取得します。
        /// </summary>
        ServerGroup ServerGroup { get; }

    }

    /// <summary>
    /// IMoveTemplateを作成する方法を規定します。
    /// </summary>
    public interface IMoveGroupFactory : IOperationFactory {

        /// <summary>
        /// IMoveGroupを作成します。
        /// </summary>
        /// <param name="manager">移動するグループを管理するマネージャです。</param>
        /// <param name="groupPath">移動先のグループパスです。</param>
        /// <param name="serverGroup">移動対象のグループです。</param>
        IMoveGroup MoveGroup( Manager manager, string groupPath, ServerGroup serverGroup );

    }

}
