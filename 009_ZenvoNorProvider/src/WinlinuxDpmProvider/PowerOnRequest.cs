/*
 * Sends a power-on request for one machine through a registered DPM manager. Worker converts the
 * machine into a one-entry DpmTgtSnr array. Inside a GetUpdatePrivilege scope, it clears the error
 * status and calls PowOn with the decoded password. After a failed call, error code 7456 is logged
 * as an information message and treated as a normal return. Errors that IsConnectedError accepts
 * mark the manager CommunicationError, and every other failure throws an OperationException. A
 * successful call sets the connection status to Normal.
 */
using System;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// Perform the power-on demand of the server.
    /// </summary>
    internal class PowerOnRequest : OperationBase, IPowerOnRequest
    {
        /// <summary>
        /// Target server model instance.
        /// </summary>
        private Model.Machine TgtMachine;

        /// <summary>
        /// Constructor of the PowerOnRequest class.
        /// </summary>
        /// <param name="manager">Instruction target subsystem model instance.</param>
        /// <param name="machine">Target server model instance.</param>
        public PowerOnRequest(Model.Manager manager, Model.Machine machine)
            : base(manager, true)
        {
            // Kept so that Worker can read it; it is also exposed through the Machine property.
            this.TgtMachine = machine;
        }

        /// <summary>
        /// Execution core part of the power-on demand instruction.
        /// </summary>
        protected override void Worker()
        {
            string className = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(className);
                DpmProviderLog.Manager(className, Manager);

                //Initialize Api class, instance for access DPM Lib.
                WinlinuxDpmApi api = new WinlinuxDpmApi();

                // A single-element array: PowOn writes ErrCode and ErrMsg into its first entry,
                // which is read after a failure.
                DpmTgtSnr[] dpmTgtSnr = { Utility.ConvertToDpmTgtSnr(TgtMachine) };

                // The privilege object is disposed when the block is left, including by the early
                // return and by any exception.
                using (GetUpdatePrivilege updatePrivilege = new GetUpdatePrivilege(Manager))
                {
                    Utility.ErrorStatusClear(Manager, TgtMachine);

                    if (!api.PowOn(this.Manager.IpAddress.ToString(), Encoding.Decode(this.Manager.Password), dpmTgtSnr))
                    {
                        // This path returns without error and without changing the connection
                        // status, which stays as it was before the call.
                        if (dpmTgtSnr[0].ErrCode == 7456)
                        {
                            DpmProviderLog.Information(className, String.Format("AlreadyPowerOn:{0} {1}", Utility.GetServerName(Machine), Machine.Uuid.ToString()));
                            DpmProviderLog.End(className);
                            return;
                        }

                        DpmProviderLog.Error(className, String.Format("ERROR PowOn:{0} {1} {2}", Utility.GetServerName(Machine), Machine.Uuid.ToString(), dpmTgtSnr[0].ErrMsg));

                        // The connection status is set to CommunicationError only for error codes
                        // that IsConnectedError accepts; the OperationException is thrown either
                        // way.
                        if (Utility.IsConnectedError(dpmTgtSnr[0].ErrCode))
                        {
                            Utility.UpdateConnectionStatus(this.Manager, ConnectionStatus.CommunicationError);
                        }

                        throw new OperationException(String.Format(Resources.PVM_DPM_MACHINE_POWERON_ERR, Utility.GetServerName(TgtMachine.Name), dpmTgtSnr[0].ErrMsg));
                    }

                    // Reached only when PowOn returns true.
                    Utility.UpdateConnectionStatus(this.Manager, ConnectionStatus.Normal);
                }

                DpmProviderLog.End(className);
            }
            catch (Exception ex)
            {
                DpmProviderLog.Exception(className, ex);

                // The exception is rethrown unchanged, so an OperationException from the power-on
                // path reaches the caller as it is.
                throw;
            }
        }

        /// <summary>
        /// Retrieve and return the server models.
        /// </summary>
        public Model.Machine Machine
        {
            get
            {
                return TgtMachine;
            }
        }
    }
}
