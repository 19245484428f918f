/*
 * Shutdown operation exposing its target machine; the safe shutdown factory also returns it.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// シャットダウンを管理するためのインターフェイスを表します。
    /// </summary>
    public interface IShutdown : IOperation
    {
        Machine Machine
        {
            get;
        }
    }
}
