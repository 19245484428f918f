/*
 * Checks a host's new connection settings and stores them through CmdbUtility.UpdateManager only
 * if they work. WorkerImpl builds the URL from the target manager, checks that the endpoint
 * answers, and then signs in with the decoded account. A failure at either step ends the operation
 * before anything is written.
 */
using System;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider.VM.VMware;


namespace ZenvoNor.Provider.VM.VMware
{
    public class ModifyVMServer : ManagerOperation, IModifyVMServer
    {
        /// <summary>
        /// Passed straight to the base constructor, without the VMwareOperation.GetTimeout lookup
        /// that the other operations here use.
        /// </summary>
        private const int TIMEOUT = 60;
        // Fields
        private Manager targetManager;
        private Machine targetMachine;

        // Properties
        public Manager VMServerManager
        {
            get { return targetManager; }
        }

        public Machine VMServerMachine
        {
            get { return targetMachine; }
        }

        public ModifyVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
            : base(manager, TIMEOUT)
        {
            targetManager = vmServerManager;
            targetMachine = vmServerMachine;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + VMServerManager.HostName);

            Manager ope = GetManager(targetManager.Identifier);

            Machine ms = DbUtil.FindById<Machine, ConfigurationManagement.Dao.Machine>(targetMachine.Identifier);

            string targetUrl = VMwareOperation.BuildUrl(targetManager).ToString();
            string targetID = targetManager.UserId;
            string targetPassword = Encoding.Decode(targetManager.Password);

            // An unreachable URL is reported as an invalid manager URL before any sign-in is
            // tried.
            bool alive = HostSystem.IsAlive(targetUrl);
            if (!alive)
            {
                VMwareOperation.Trace.Log("Connectivity check for the new url is failure.");
                throw new OperationException(Resource.InvalidManagerUrl);
            }

            try
            {
                Connection.CheckConnectivity(new Uri(targetUrl), targetID, targetPassword);
            }
            catch (Exception e)
            {
                VMwareOperation.Trace.Log("Connectivity check for the new account is failure.");
                VMwareOperation.Trace.Log("Reason : " + e.Message);
                // The outer message and, when present, the inner message are both traced; throw;
                // then rethrows the original exception with its stack trace.
                if (e.InnerException != null)
                {
                    VMwareOperation.Trace.Log("Reason : " + e.InnerException.Message);
                }
                throw;
            }

            // Progress reaches 50 only after both connectivity checks have passed.
            ProgressPercentage = 50;
			// change the manager
			CmdbUtility.UpdateManager(targetManager,true);

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + targetManager.HostName);
        }
    }
}
