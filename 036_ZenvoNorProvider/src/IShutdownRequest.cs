/*
 * Shutdown request operation, a type apart from IShutdown, exposing only its target machine.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// シャットダウン要求を管理するためのインターフェイスを表します。
    /// </summary>
    public interface IShutdownRequest : IOperation
    {
        Machine Machine
        {
            get;
        }
    }
}
