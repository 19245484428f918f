namespace ZenvoNor.Provider {

    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;

    /// <summary>
    /// 仮想マシンのサマリ情報を取得する操作です。
    /// </summary>
    public interface IGetMachineSummary : IOperation {

        /// <summary>
        /// サマリ情報の取得対象とする仮想マシンのコレクションを取得します。
        /// </summary>
        ICollection<Machine> Machines { get; }

        /// <summary>
        /// サマリ情報を取得する範囲を取得します。
        /// </summary>
        MachineSummaryScope SummaryScope { get; }

        /// <summary>
        /// 取得したサマリ情報を取得します。
        /// </summary>
        Dictionary<Guid, MachineSummary> MachineSummary { get; }

    }

    /// <summary>
    /// IGetMachineSummaryを作成する方法を規定します。
    /// </summary>
    public interface IGetMachineSummaryFactory : IOperationFactory {

        /// <summary>
        /// IGetMachineSummaryを作成します。
        /// </summary>
        /// <param name="manager">操作対象の仮想マシンを管理するマネージャです。</param>
        /// <param name="machines">操作対象の仮想マシンの Machine モデルオブジェクトです。</param>
        /// <param name="scope">サマリ情報を取得するスコープです。</param>
        IGetMachineSummary GetMachineSummary( Manager manager, ICollection<Machine> machines, MachineSummaryScope scope );

    }

}
