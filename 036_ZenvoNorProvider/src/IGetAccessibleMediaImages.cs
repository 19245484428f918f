namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// 仮想マシンがアクセスしているイメージファイルを取得する操作です。
    /// </summary>
    public interface IGetAccessibleMediaImages : IOperation {

        /// <summary>
        /// 操作対象の仮想マシンモデルオブジェクトを取得します。
        /// </summary>
        Machine VM { get; }

        /// <summary>
        /// イメージファイルを取得します。
        /// </summary>
        DatastoreFile[] Images { get; }

    }

    /// <summary>
    /// IGetAccessibleMediaImages作成を規定したインターフェースです。
    /// </summary>
    public interface IGetAccessibleMediaImagesFactory : IOperationFactory {

        /// <summary>
        /// IGetAccessibleMediaImages を作成する方法を規定します。
        /// </summary>
        /// <param name="manager">管理対象の仮想マシンを管理するマネージャです。</param>
        /// <param name="vm">操作対象の仮想マシンの Machine モデルオブジェクトです。</param>
        IGetAccessibleMediaImages GetAccessibleMediaImages( Manager manager, Machine vm );

    }

}
