namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IFailoverVMを作成するファクトリです。
    /// </summary>
    public interface IFailoverVMFactory : IOperationFactory {

        /// <summary>
        /// IFailoverVMを作成します。
        /// </summary>
        IFailoverVM FailoverVM( Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine );

    }

}
