using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider {
    /// <summary>
    /// 装着機械情報の重要度を上げるオペレーションです。
    /// </summary>
    public interface INotifyMachineLocation : IOperation {

        /// <summary>
        /// 機械情報の装着位置を取得します。
        /// </summary>
        Dictionary<string, List<ZenvoNor.Model.Machine>> Machines {get;}
    }

    /// <summary>
    /// INotifyMachineLocationの作成を規定したインターフェースです。
    /// </summary>
    public interface INotifyMachineLocationFactory : IOperationFactory {

        /// <summary>
        /// INotifyMachineLocationを作成します。
        /// </summary>
        /// <param name="manager">マネージャを指定します。</param>
        /// <param name="machines">machinesを指定します。</param>
        INotifyMachineLocation NotifyMachineLocation( ZenvoNor.Model.Manager manager, Dictionary<string, List<ZenvoNor.Model.Machine>> machines );
    }
}
