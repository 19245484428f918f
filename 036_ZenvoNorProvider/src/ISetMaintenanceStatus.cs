/*
 * Maintenance status operation exposing, read-only, the target machine, the maintenance owner and
 * the disk move option.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// メンテナンスステータスの操作を管理するためのインターフェイスを表します。
    /// </summary>
    public interface ISetMaintenanceStatus : IOperation
    {
        Machine Machine
        {
            get;
        }
        MaintenanceOwner MaintenanceOwner
        {
            get;
        }
        DiskMoveOption DiskMoveOption
        {
            get;
        }
    }
}
