/*
 * Datastore scan operation exposing the VM server's manager and machine, and a StorageProfile
 * array holding the datastore information.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// ストレージ情報の操作を管理するインターフェイスを表します。
    /// </summary>
    public interface IScanDatastore : IOperation
    {
        Manager VMServerManager
        {
            get;
        }
        
        Machine VMServerMachine
        {
            get;
        }

        StorageProfile[] DatastoreInfo
        {
            get;
        }
    }
}
