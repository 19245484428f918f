namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IGetVirtualMachineFormatの取得を規定したインターフェースです。
    /// </summary>
    public interface IGetVirtualMachineFormat : IOperation {

        /// <summary>
        /// ExecuteModeRequestsでModeRequestsに指定したオブジェクトを取得します。
        /// </summary>
        Machine Machine { get; }

        /// <summary>
        /// 仮想ディスクのフォーマットリストを返します。
        /// </summary>
        FileExtensionType[] Formats { get; }
    }

    /// <summary>
    /// IGetVirtualMachineFormatの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetVirtualMachineFormatFactory : IOperationFactory {

        /// <summary>
        /// IGetVirtualMachineFormatを作成します。
        /// </summary>
        IGetVirtualMachineFormat GetVirtualMachineFormat( Manager manager, Machine machine );

    }

}
