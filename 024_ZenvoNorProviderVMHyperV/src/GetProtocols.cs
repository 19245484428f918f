/*
 * Reports which account protocols can be used to connect to a machine. GUI connections to a
 * machine whose type carries both the virtual machine and virtual machine server flags get the
 * Windows account protocol. Every other case gets none. The constructor stores the inputs, and
 * WorkerImpl fills SupportProtocols.
 */
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 仮想マシンのプロトコル一覧を取得する
    /// </summary>
    internal class GetProtocols : HyperVOperation, ZenvoNor.Provider.IGetProtocols
    {
        #region インターフェース定義

        /// <summary>
        /// 引数
        /// </summary>
        public ConnectType ConnectType { get; set; }

        /// <summary>
        /// 帰り値
        /// </summary>
        public ZenvoNor.Model.Protocol[] SupportProtocols { get; set; }

        /// <summary>
        /// 仮想マシンのマシンオブジェクト。
        /// 仮想マシンサーバーの場合はnull
        /// </summary>
        public ZenvoNor.Model.Machine Machine { get; set; }

        #endregion


        #region 初期化

        /// <summary>
        /// I: プロトコル一覧取得パラメータ
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <param name="machine">対象マシン</param>
        /// <param name="connectType">接続種別</param>
        internal GetProtocols(Manager manager, ZenvoNor.Model.Machine machine, ConnectType connectType)
            : base(manager)
        {
            this.Machine = machine;
            this.ConnectType = connectType;
        }

        #endregion

        /// <summary>
        /// O: プロトコル一覧取得処理
        /// </summary>
        protected override void WorkerImpl()
        {
            HyperVOperation.Trace.Log("ConnectType:{0}", ConnectType);

            List<Protocol> protolList = new List<Protocol>();
            // All three conditions must hold: ConnectType is Gui, Machine is not null, and
            // Machine.Type has both flag bits set. A type with only VIRTUAL_MACHINE fails the mask
            // comparison.
            if ((ConnectType == ConnectType.Gui) &&
                (Machine != null) &&
                ((Machine.Type & (MachineType.VIRTUAL_MACHINE | MachineType.VIRTUAL_MACHINE_SERVER)) ==
                        (MachineType.VIRTUAL_MACHINE | MachineType.VIRTUAL_MACHINE_SERVER)))
            {
                //Windowsアカウントのプロトコルを追加
                protolList.Add(new Protocol(AccountProtocolType.Windows));
            }

            // After the work runs, SupportProtocols is an array with either one Windows protocol
            // or no entries, never null.
            this.SupportProtocols = protolList.ToArray();
        }
    }
}
