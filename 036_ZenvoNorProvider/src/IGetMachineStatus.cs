namespace ZenvoNor.Provider {

    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;

    /// <summary>
    /// 仮想マシンの状態を取得する操作です。
    /// </summary>
    public interface IGetMachineStatus : IOperation {

        /// <summary>
        /// 状態を取得する対象の仮想マシンのコレクションを取得します。
        /// </summary>
        ICollection<Machine> Machines { get; }

        /// <summary>
        /// 取得した仮想マシンの状態を取得します。
        /// </summary>
        Dictionary<Guid, MachineStatus> MachineStatus { get; }

        /// <summary>
        /// メモリのオーバーコミット比を取得します。
        /// </summary>
        double MemoryOverCommitRatio { get; }

    }

    /// <summary>
    /// IGetMachineStatusを作成する方法を規定します。
    /// </summary>
    public interface IGetMachineStatusFactory : IOperationFactory {

        /// <summary>
        /// IGetMachineStatusを作成します。
        /// </summary>
        /// <param name="manager">操作対象の仮想マシンを管理するマネージャです。</param>
        /// <param name="scope">状態取得の取得範囲です。</param>
        /// <param name="machines">状態取得を行う仮想マシンのコレクションです。</param>
        IGetMachineStatus GetMachineStatus( Manager manager, MachineStatusScope scope, ICollection<Machine> machines );

    }

}
