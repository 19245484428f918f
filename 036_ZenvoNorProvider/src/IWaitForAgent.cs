using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// Agentの立ち上がりを待機する操作を表します。
    /// </summary>
    public interface IWaitForAgent : IOperation
    {
        /// <summary>
        /// Agentの立ち上がりを待つ機器を取得します。
        /// </summary>
        Machine Machine
        {
            get;
        }

        /// <summary>
        /// サーバの立ち上がりを待つか否かを取得あるいは設定します
        /// </summary>
        bool WaitForMachineBoot
        {
            // Settable after creation, so callers can turn the wait for machine boot on or off
            // before the operation runs.
            get;
            set;
        }
    }
}
