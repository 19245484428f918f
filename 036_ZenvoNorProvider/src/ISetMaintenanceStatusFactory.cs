/*
 * Creates an ISetMaintenanceStatus from a manager, a machine, a maintenance owner and a disk move
 * option; the last three have the same types as the properties ISetMaintenanceStatus exposes.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// メンテナンスステータス設定操作
    /// メンテナンスステータス設定操作の仕様を生成します。
    /// </summary>
    public interface ISetMaintenanceStatusFactory : IOperationFactory
    {
        ISetMaintenanceStatus SetMaintenanceStatus(Manager manager,
                                                   Machine machine,
                                                   MaintenanceOwner maintenanceOwner,
                                                   DiskMoveOption diskMoveOption);
    }
}
