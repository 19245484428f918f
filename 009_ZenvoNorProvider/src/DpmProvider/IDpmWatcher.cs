using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.DpmProvider
{
    /// <summary>
    /// DpmSubWatcherが監視対象のDPM上のサーバ情報を判定させる処理(ShutdownWatcher, RebootWatcher)
    /// </summary>
    internal interface IDpmWatcher
    {
        /// <summary>
        /// 監視している状態になったかどうかを確認する。
        /// </summary>
        /// <param name="dpmMachine">確認対象のDPM上のサーバ情報</param>
        /// <returns>監視している状態になった場合はtrue</returns>
        bool Check(DpmTgtData dpmMachine);
    }
}
