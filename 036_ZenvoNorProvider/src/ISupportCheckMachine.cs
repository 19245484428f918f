/*
 * Exposes, read-only, the machine whose support is judged; it extends no other interface.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// 機器のサポート可否を判定するためのインターフェイスを表します。
    /// </summary>
    public interface ISupportCheckMachine
    {
        Machine SupportCheckMachine
        {
            get;
        }
    }
}
