/*
 * Updates an already registered Win/Linux DPM manager. Worker first reads the stored record into
 * TargetManager and requires both the stored and the requested type to be DpmWinLinux. If
 * ManagerExist reports the stored manager, SetWebServer is called for it with flags false and
 * true, which the log labels as deleting it from DPMLib. A connection model built from the new
 * settings is then checked for its password and product information. If those checks or the CMDB
 * update fail, SetWebServer is called for the new model (false, false) and for the stored one
 * (true, false) before the error is thrown. On success the CMDB record is updated and, if the
 * manager's name changed, its scenario names are updated too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;
using ZenvoNor.Provider.DpmProvider;
using Utility = ZenvoNor.Provider.DpmProvider.Utility;
using DpmMgr = ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// The class to update the subsystem.
    /// </summary>
    internal class ModifyManager : OperationBase, IModifyManager
    {
        /// <summary>
        /// Property to acquire Member variable updatePassword
        /// </summary>
        public bool UpdatePassword
        {
            // Read-only after construction; it is passed to Utility.UpdateManager to decide
            // whether the stored password is overwritten.
            get { return updatePassword; }
        }
        /// <summary>
        /// Flag to determine whether to update the password.
        /// </summary>
        private bool updatePassword;

        /// <summary>
        /// Member variable to store the value of the system component data to be updated.
        /// </summary>
        private Model.Manager TargetManager;

        /// <summary>
        /// The constructor of the ModifyManager class.
        /// </summary>
        /// <param name="manager">The model object of the information of the subsystem to be updated.</param>
        /// <param name="updatePassword">Flag to determine whether to update the password.true:update,false:not update</param>
        public ModifyManager(Model.Manager manager, bool updatePassword)
            : base(manager, false)
        {
            this.updatePassword = updatePassword;
        }

        /// <summary>
        /// Update the subsystem.
        /// </summary>
        protected override void Worker()
        {
            string className = Utility.GetClassName();
            // Filled by CheckPassword and GetWebSvInfo and used as the exception text when either
            // call fails; errmsgText is kept separately for the SetWebServer calls.
            string errorMessage = "";

            try
            {
                DpmProviderLog.Begin(className);

                // The transaction is used only to read and validate the record; nothing is
                // committed in this block.
                using (Transaction tx = Cmdb.Default.GetTransaction())
                {
                    Manager manager = tx.GetDao<Manager>();

                    // TargetManager keeps the stored state from before the update. It is needed
                    // later for the SetWebServer calls on failure and for the old manager name.
                    TargetManager = manager.Read(Manager.Identifier);
                    if (TargetManager == null)
                    {
                        DpmProviderLog.Error(className, String.Format("ERROR DPMServer doesn't exist in cmdb: {0}", Manager.IpAddress.ToString()));
                        throw new Exception(String.Format("ERROR DPMServer doesn't exist in cmdb: {0}", Manager.IpAddress.ToString()));
                    }

                    // Subsystem type provided by DPM Provider is only this type
                    if (TargetManager.Type != Manager.Type || Manager.Type != ManagerType.DpmWinLinux)
                    {
                        DpmProviderLog.Error(className, String.Format("ERROR ManagerType: {0}", Manager.Type.ToString()));
                        throw new ArgumentException(Resources.PVM_DPM_SUBSYSTEM_NOT_UPDATE);
                    }
                }

                DpmProviderLog.Manager(className, Manager);
                DpmProviderLog.Manager(className, TargetManager);
                DpmProviderLog.Trace(className, "IN UpdatePassword:" + updatePassword);

                DpmMgr.WinlinuxDpmApi api = new DpmMgr.WinlinuxDpmApi();

                uint result = 0;
                string errmsgText = "";
                // The stored manager is passed to SetWebServer only when ManagerExist reports it.
                // A failure here aborts before any check on the new settings.
                if (ManagerOperation.ManagerExist(TargetManager))
                {
                    if (!api.SetWebServer(ManagerOperation.ConvertToDpmWebSvCon(TargetManager), false, true, ref result, ref errmsgText))
                    {
                        DpmProviderLog.Error(className, String.Format("ERROR Failed to delete DPMServer from DPMLib: {0} {1}", TargetManager.IpAddress.ToString(), errmsgText));
                        throw new Exception(errmsgText);
                    }
                }

                List<Uri> urllist = ManagerOperation.GetUrlList(Manager);
                Uri url = ManagerOperation.GetConnectUrl(urllist);
                // inputManager is built from the requested Manager and the chosen connect URL; it
                // is the object checked, updated and stored.
                Model.Manager inputManager = ManagerOperation.ConvertToManagaer(url, Manager);

                //CheckPassword
                string epassword = Encoding.Decode(inputManager.Password);
                bool resultpassword = api.CheckPassword(inputManager.IpAddress.ToString(), epassword, ref result, ref errorMessage);
                // A false return value or a result other than 0 both count as failure.
                if (resultpassword == false || result != 0)
                {
                    DpmProviderLog.Error(className, String.Format("ERROR Failed to check pasword: {0} {1}", inputManager.IpAddress.ToString(), errorMessage));
                    // Both SetWebServer calls are made even if the first one fails; each failure
                    // is only logged, so the thrown message is still the password error.
                    if (!api.SetWebServer(ManagerOperation.ConvertToDpmWebSvCon(inputManager), false, false, ref result, ref errmsgText))
                    {
                        DpmProviderLog.Error(className, String.Format("ERROR SetWebServer: {0} {1}", inputManager.IpAddress.ToString(), errmsgText));
                    }
                    // The stored TargetManager is passed with the first flag true, unlike the
                    // false, false call made for inputManager just above.
                    if (!api.SetWebServer(ManagerOperation.ConvertToDpmWebSvCon(TargetManager), true, false, ref result, ref errmsgText))
                    {
                        DpmProviderLog.Error(className, String.Format("ERROR SetWebServer: {0} {1}", TargetManager.IpAddress.ToString(), errmsgText));
                    }
                    throw new Exception(errorMessage);
                }

                //Get Product Name and Version
                DpmMgr.DpmWebSvInfo[] dpmWebSvInfo = null;
                // A failure here is handled the same way as a password failure, with the same two
                // SetWebServer calls before throwing.
                if (!api.GetWebSvInfo(inputManager.IpAddress.ToString(), ref dpmWebSvInfo, ref result, ref errorMessage))
                {
                    DpmProviderLog.Error(className, String.Format("ERROR Failed to GetWebSvInfo: {0} {1}", inputManager.IpAddress.ToString(), errorMessage));
                    if (!api.SetWebServer(ManagerOperation.ConvertToDpmWebSvCon(inputManager), false, false, ref result, ref errmsgText))
                    {
                        DpmProviderLog.Error(className, String.Format("ERROR SetWebServer: {0} {1}", inputManager.IpAddress.ToString(), errmsgText));
                    }
                    if (!api.SetWebServer(ManagerOperation.ConvertToDpmWebSvCon(TargetManager), true, false, ref result, ref errmsgText))
                    {
                        DpmProviderLog.Error(className, String.Format("ERROR SetWebServer: {0} {1}", TargetManager.IpAddress.ToString(), errmsgText));
                    }
                    throw new Exception(errorMessage);
                }

                DpmProviderLog.DpmWebSvInfos(className, dpmWebSvInfo);
                // A null or empty product name from the server leaves inputManager's value
                // unchanged; a non-empty name replaces it only when it differs.
                if (!String.IsNullOrEmpty(dpmWebSvInfo[0].ProductName) &&
                        inputManager.ProductName != dpmWebSvInfo[0].ProductName)
                {
                    inputManager.ProductName = dpmWebSvInfo[0].ProductName;
                }
                // The version follows the same rule: it is replaced only by a non-empty value that
                // differs from the current one.
                if (!String.IsNullOrEmpty(dpmWebSvInfo[0].ProductVersion) &&
                        inputManager.Version != dpmWebSvInfo[0].ProductVersion)
                {
                    inputManager.Version = dpmWebSvInfo[0].ProductVersion;
                }

                try
                {
                    // UpdatePassword is passed through so that Utility.UpdateManager decides
                    // whether the password field is written.
                    Utility.UpdateManager(inputManager, UpdatePassword);
                }
                catch (Exception ex)
                {
                    DpmProviderLog.Error(className, String.Format("ERROR Failed to update DPMServer in cmdb: {0} {1}", inputManager.IpAddress.ToString(), ex.Message));
                    // The same two SetWebServer calls as on the earlier failure paths, with their
                    // results ignored; throw; then hands the original exception to the outer
                    // catch.
                    api.SetWebServer(ManagerOperation.ConvertToDpmWebSvCon(inputManager), false, false, ref result, ref errmsgText);
                    api.SetWebServer(ManagerOperation.ConvertToDpmWebSvCon(TargetManager), true, false, ref result, ref errmsgText);
                    throw;
                }

                //Sence Name Update
                string oldManagerName = Utility.GetManagerName(TargetManager);
                string newManagerName = Utility.GetManagerName(inputManager);
                // The names are compared with an ordinal, case-sensitive string comparison, so any
                // difference at all, including in case, triggers the scenario rename.
                if (oldManagerName != newManagerName)// If the NetworkAddress or ProdoctName changes.
                {
                    Utility.UpdateScenarioName(inputManager);
                }

                // Logged only when every step succeeded.
                DpmProviderLog.End(className);
            }
            catch (Exception ex)
            {
                DpmProviderLog.Exception(className, ex);

                // The name is taken from the caller's Manager and not from TargetManager; a null
                // name is formatted as an empty string.
                string name = ManagerOperation.GetManagerName(Manager);

                throw new OperationException(
                    string.Format(Resources.PVM_DPM_MANAGAER_MODIFY_ERR, (name ?? ""), ex.Message));
            }
        }
    }
}
