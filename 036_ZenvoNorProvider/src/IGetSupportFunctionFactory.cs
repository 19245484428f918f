namespace ZenvoNor.Provider {

    using System.Collections.Generic;

    /// <summary>
    /// IGetSupportFunctionの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetSupportFunctionFactory : IOperationFactory {

        /// <summary>
        /// IGetSupportFunctionを作成します。
        /// </summary>
        List<TALTANORSupportFeatures> SupportFunctions { get; }

    }

}
