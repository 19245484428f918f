/*
 * Takes two managers: the operation's own manager, and the VM server's manager paired with its
 * machine.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// ストレージ情報の操作を管理するインタフェースを表すインターフェースです
    /// </summary>
    public interface IScanDatastoreFactory : IOperationFactory
    {
        IScanDatastore ScanDatastore( Manager manager, Manager vmServerManager, Machine vmServerMachine );
    }
}
