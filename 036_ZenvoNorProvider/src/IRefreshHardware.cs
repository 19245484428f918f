namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IRefreshHardwareの作成を規定したインターフェースです。
    /// </summary>
    public interface IRefreshHardware : IOperation {

        /// <summary>
        /// 対象のハードウェアオブジェクトを取得します。
        /// </summary>
        ModelBase HardwareDevice { get; }

    }

    /// <summary>
    /// IRefreshHardwareを作成する方法を規定します。
    /// </summary>
    public interface IRefreshHardwareFactory : IOperationFactory {

        /// <summary>
        /// IRefreshHardwareを作成します。
        /// </summary>
        /// <param name="hardware">リフレッシュ対象のハードウェアです。</param>
        IRefreshHardware RefreshHardware( ModelBase hardware );

    }

}
