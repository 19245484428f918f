/*
 * Registers a new Win/Linux DPM manager. Worker checks the manager type and rejects the request if
 * any of the manager's IP addresses is already registered. It then builds a connection model from
 * the chosen URL and, through WinlinuxDpmApi, verifies the password and reads the product name and
 * version. Only after both succeed does it create the CMDB record in a transaction. When a later
 * step fails, SetWebServer is called for the connection model before the error is rethrown, and
 * every exception leaves Worker as an OperationException carrying the manager's name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// The class to add the subsystem.
    /// </summary>
    internal class AddManager : OperationBase, IAddManager
    {
        /// <summary>
        /// The constructor of the AddManager class.
        /// </summary>
        /// <param name="manager">The model object of the information of the subsystem to be added.</param>
        public AddManager(Model.Manager manager)
            : base(manager, false)
        {

        }

        /// <summary>
        /// Add the subsystem.
        /// </summary>
        protected override void Worker()
        {
            string className = Utility.GetClassName();
            // Declared outside the try so that CheckPassword and GetWebSvInfo can fill it; its
            // text becomes the message of the exception thrown when either call fails.
            string errorMessage = "";
            try
            {
                DpmProviderLog.Begin(className);

                // The ArgumentException thrown here is caught by the outer catch and wrapped, so
                // callers only ever receive an OperationException.
                if (Manager.Type != ManagerType.DpmWinLinux)
                {
                    DpmProviderLog.Error(className, String.Format("ERROR ManagerType: {0}", Manager.Type.ToString()));
                    throw new ArgumentException("Manager Type error. Is not DpmWinLinux");
                }
                DpmProviderLog.Manager(className, Manager);

                List<IPAddress> ipaddressList = null; 
                uint result;
                string errmsgText = "";

                //Get the IP Address List
                ipaddressList = ManagerOperation.GetIpAddress(Manager);
                // The first address already known as a registered manager aborts the add before
                // any DPM API call, so nothing needs to be reset on this path.
                foreach (IPAddress ipaddress in ipaddressList)
                {
                    if (Utility.IsRegisteredManager(ipaddress))
                    {
                        DpmProviderLog.Error(className, String.Format("ERROR Already registered manager: {0}", ipaddress.ToString()));
                        throw new Exception(String.Format(Resources.PVM_DPM_SUBSYSTEM_ALREADY_REGISTERED, ipaddress.ToString()));
                    }
                }

                List<Uri> urllist = ManagerOperation.GetUrlList(Manager);
                Uri url = ManagerOperation.GetConnectUrl(urllist);
                // From here on, inputManager rather than Manager is the object checked against the
                // server and stored. Manager is still used for the error name in the outer catch.
                Model.Manager inputManager = ManagerOperation.ConvertToManagaer(url, Manager);

                WinlinuxDpmApi api = new WinlinuxDpmApi();

                // Success needs both a true return value and a result of 0, so result is reset
                // before the checks.
                result = 0;
                errmsgText = "";

                //CheckPassword
                string epassword = Encoding.Decode(inputManager.Password);
                bool resultpassword = api.CheckPassword(inputManager.IpAddress.ToString(), epassword, ref result, ref errorMessage);
                if (resultpassword == false || result != 0)
                {
                    DpmProviderLog.Error(className, String.Format("ERROR Failed to check pasword: {0} {1}", inputManager.IpAddress.ToString(), errorMessage));
                    // The outcome of this call is only logged, so the exception carries the
                    // password error rather than the SetWebServer error.
                    if (!api.SetWebServer(ManagerOperation.ConvertToDpmWebSvCon(inputManager), false, false, ref result, ref errmsgText))
                    {
                        DpmProviderLog.Error(className, String.Format("ERROR SetWebServer: {0} {1}", inputManager.IpAddress.ToString(), errmsgText));
                    }
                    throw new Exception(errorMessage);
                }

                //Get Product Name and Version
                DpmWebSvInfo[] dpmWebSvInfo = null;
                // On failure it handles the error the same way as the password check: SetWebServer
                // with both flags false, then throw with errorMessage.
                if (!api.GetWebSvInfo(inputManager.IpAddress.ToString(), ref dpmWebSvInfo, ref result, ref errorMessage))
                {
                    DpmProviderLog.Error(className, String.Format("ERROR Failed to GetWebSvInfo: {0} {1}", inputManager.IpAddress.ToString(), errorMessage));
                    if (!api.SetWebServer(ManagerOperation.ConvertToDpmWebSvCon(inputManager), false, false, ref result, ref errmsgText))
                    {
                        DpmProviderLog.Error(className, String.Format("ERROR SetWebServer: {0} {1}", inputManager.IpAddress.ToString(), errmsgText));
                    }
                    throw new Exception(errorMessage);
                }
                DpmProviderLog.DpmWebSvInfos(className, dpmWebSvInfo);
                //Update Data
                inputManager.ProductName = dpmWebSvInfo[0].ProductName;
                // Only the first returned entry is used. An empty array would throw
                // IndexOutOfRangeException into the outer catch without any SetWebServer call.
                inputManager.Version = dpmWebSvInfo[0].ProductVersion;
                // These flags are set before Create so that the new record is stored with them
                // already in place.
                inputManager.ConnectionStatus = ConnectionStatus.Normal;
                inputManager.SubstanceFlag = true;
                inputManager.RefreshAllTarget = true;

                // This inner try covers only the CMDB write. Its catch calls SetWebServer,
                // ignoring the result, and then uses throw; so the outer catch still wraps the
                // original exception.
                try
                {
                    //Add CMDB
                    using (Transaction tx = Cmdb.Default.GetTransaction())
                    {
                        Manager dao = tx.GetDao<Manager>();
                        dao.Create(inputManager);
                        tx.Commit();
                    }
                }
                catch (Exception ex)
                {
                    DpmProviderLog.Error(className, String.Format("ERROR Failed to register DPMServer in cmdb: {0} {1}", inputManager.IpAddress.ToString(), ex.Message));
                    api.SetWebServer(ManagerOperation.ConvertToDpmWebSvCon(inputManager), false, false, ref result, ref errmsgText);

                    throw;
                }

                // Reached only on success; on the failure paths the outer catch logs the exception
                // instead.
                DpmProviderLog.End(className);
            }
            catch (Exception ex)
            {
                DpmProviderLog.Exception(className, ex);

                // The name comes from the caller's Manager, not inputManager, and a null name
                // becomes an empty string in the message.
                string name = ManagerOperation.GetManagerName(Manager);

                // Only the message of the original exception is kept; the exception itself is not
                // attached as an inner exception.
                throw new OperationException(
                    string.Format(Resources.PVM_DPM_MANAGER_ADD_ERR, (name ?? ""), ex.Message));
            }
        }
    }
}
