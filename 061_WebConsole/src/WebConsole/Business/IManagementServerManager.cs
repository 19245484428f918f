using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;

namespace WebConsole.Business
{
    /// <summary>
    /// define interface of machine manager operation.
    /// </summary>
    public interface IManagementServerManager
    {
        /// <summary>
        /// Enumerate all of machine manager.
        /// </summary>
        /// <returns></returns>
        ManagementServerInformation [] EnumerateManagementServer();

        /// <summary>
        /// Create new machine manager.
        /// </summary>
        /// <param name="managementServerInformation"></param>
        /// <returns></returns>
        void CreateManagementServer(ManagementServerInformation managementServerInformation);

        /// <summary>
        /// Update machine manager.
        /// </summary>
        /// <param name="managementServerInformation">new machine manager information</param>
        /// <param name="updataPassword">true: update user or password; false: not update user and password</param>
        void UpdateManagementServer(ManagementServerInformation managementServerInformation, bool updataPassword);

        /// <summary>
        /// Delete machine managers.
        /// </summary>
        /// <param name="managementServerNameList"></param>
        void DeleteManagementServer(string [] managementServerNameList);

        /// <summary>
        /// Collect the managementserver information data and save information to Assetdb.
        /// </summary>
        /// <returns></returns>
        void CollectManagementServerInformation();
    }
}
