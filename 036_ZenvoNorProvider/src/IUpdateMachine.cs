/*
 * Machine update operation exposing, read-only, the machine, the flag isUuid and the two strings
 * keyValue and newValue.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// 機器情報の更新を管理するためのインターフェイスを表します。
    /// </summary>
    public interface IUpdateMachine : IOperation
    {
        Machine Machine
        {
            get;
        }
        bool isUuid
        {
            get;
        }
        string keyValue
        {
            get;
        }
        string newValue
        {
            get;
        }
    }
}
