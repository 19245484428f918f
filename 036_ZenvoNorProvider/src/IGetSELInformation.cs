namespace ZenvoNor.Provider {

    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IGetSELInformationの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetSELInformation : IOperation {

        /// <summary>
        /// 仮想マシンを取得します。
        /// </summary>
        Machine Machine { get; }

        /// <summary>
        /// SELの状態を取得します。
        /// </summary>
        SELStatus SELStatus { get; }

        /// <summary>
        /// SELのエントリを取得します。
        /// </summary>
        List<SELEntry> SELEntries { get; }

    }

    /// <summary>
    /// IGetSELInformationの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetSELInformationFactory : IOperationFactory {

        /// <summary>
        /// IGetSELInformationを作成します。
        /// </summary>
        IGetSELInformation GetSELInformation( Manager manager, Machine machine );

    }

}
