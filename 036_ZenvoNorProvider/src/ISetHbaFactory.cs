/*
 * Creates an ISetHba from parts and a disk controller, without taking a manager.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// HBAボード構成情報変更タスク
    /// HBAボード構成情報変更に関する操作のインタフェースクラスです
    /// </summary>
    public interface ISetHbaFactory : IOperationFactory
    {
        ISetHba SetHba(Parts parts, DiskController diskController);
    }
}
