/*
 * Adds to IOperation a single read-only Machine, the target of the reset request.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// リセット要求の操作を管理するためのインターフェイスを表します。
    /// </summary>
    public interface IResetRequest : IOperation
    {
        Machine Machine
        {
            get;
        }
    }
}
