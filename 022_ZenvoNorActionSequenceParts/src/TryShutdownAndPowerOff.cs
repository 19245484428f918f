/*
 * Brings a machine down by first trying a shutdown and then falling back to a power off, each
 * carried out by a child part that this part creates and runs. Invoke checks and reloads the
 * target machine and reads two flags; when a shutdown is requested and succeeds, power off is not
 * attempted. Each child's status events are forwarded to this part, and Cancel reaches whichever
 * children exist. The outcome of each step is written back as a boolean return value, and event
 * log keys decide whether a failed step aborts the part or is only reported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    using Machine = ZenvoNor.Model.Machine;
    /// <summary>Parts to shutdown or power off machine.</summary>
    public class TryShutdownAndPowerOff : PartBase
    {
        /// <summary>Shutdown Target Machine.</summary>
        private const string MACHINE = "Machine";

        /// <summary>A dictionary key name for using safe shutdown.</summary>
        private const string SAFESHUTDOWN = "SafeShutdown";

        /// <summary>A dictionary key name for using shutdown.</summary>
        private const string ISSHUTDOWN = "isShutdown";

        /// <summary>A dictionary key name for return shutdown success.</summary>
        private const string SHUTDOWN_RESULT = "shutdown_Result";

        /// <summary>A dictionary key name for return power off success.</summary>
        private const string POWEROFF_RESULT = "powerOff_Result";

        /// <summary>Shtudown parts object.</summary>
        private ShutdownTarget shutdown;

        /// <summary>Power off parts object.</summary>
        private PowerOffTarget powerOff;

        /// <summary>
        /// Initializes a new instance of the TryShutdownAndPowerOff class.
        /// </summary>
        public TryShutdownAndPowerOff()
            : base()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.TryShutdownAndPowerOff_PartsDescription;

            // Declares the target machine and the two input flags; the two result keys are
            // declared as well and are filled through SetReturnValue.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(
                TryShutdownAndPowerOff.MACHINE, typeof(Machine)));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(
                SAFESHUTDOWN, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(
                ISSHUTDOWN, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(
                SHUTDOWN_RESULT, typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(
                POWEROFF_RESULT, typeof(bool)));

            // The target machine parameter is registered as a lock target with the MergeAlias
            // action.
            this.LockTarget.AddLockTargetKey(TryShutdownAndPowerOff.MACHINE, ASLockManager.LockAction.MergeAlias, true);
        }

        /// <summary>
        /// Invoke shutdown and power off parts.
        /// </summary>
        public override void Invoke()
        {
            Machine targetMachine = this.PartsParams[TryShutdownAndPowerOff.MACHINE] as Machine;
            if (targetMachine == null)
            {
                this.ThrowArgumentNullException(TryShutdownAndPowerOff.MACHINE);
            }

            // Reload refreshes targetMachine by reference; if the machine can no longer be read,
            // the part fails before any power action.
            if (!this.Reload(ref targetMachine))
            {
                this.ThrowFailOperationException(
                    string.Format(Resource.DataRead_InformationNotFound, TryShutdownAndPowerOff.MACHINE));
            }

            // Both flags are unboxed directly, so each key must hold a bool value.
            bool isSafe = (bool)this.PartsParams[TryShutdownAndPowerOff.SAFESHUTDOWN];
            bool isShutdown = (bool)this.PartsParams[TryShutdownAndPowerOff.ISSHUTDOWN];

            if (isShutdown)
                {
                // Kept in a field so that Cancel can reach the child part while it runs.
                this.shutdown = new ShutdownTarget();

                Dictionary<string, object> shutdownParams = new Dictionary<string, object>();
                // The child gets the single machine, RequestOnly false and the caller's
                // safe-shutdown flag; TargetMachines is present but null.
                shutdownParams.Add("TargetMachines", null);
                shutdownParams.Add("TargetMachine", targetMachine);
                shutdownParams.Add("RequestOnly", false);
                shutdownParams.Add("IsSafe", isSafe);
                this.shutdown.SetPartsParameter(this.JobId, this.stage, shutdownParams);
                // Forwards the child's status messages through this part's own status handlers.
                this.shutdown.StatusDescriptionWithLevelEventHandler += new EventHandler(UpdateDescriptionWithLevel);
                this.shutdown.StatusDescriptionEventHandler += new EventHandler(UpdateDescription);

                try
                {
                    this.shutdown.Invoke();
                    // A successful shutdown records true and returns, so the power off below is
                    // skipped.
                    this.SetReturnValue(TryShutdownAndPowerOff.SHUTDOWN_RESULT, true);
                    return;
                }
                catch (ZenvoNor.Provider.InvalidStateException)
                {
                    // Invalid state and cancellation are never downgraded: the result is recorded
                    // as false and the exception rethrown.
                    this.SetReturnValue(TryShutdownAndPowerOff.SHUTDOWN_RESULT, false);
                    throw;
                }
                catch (ZenvoNor.ActionSequence.CancelException)
                {
                    this.SetReturnValue(TryShutdownAndPowerOff.SHUTDOWN_RESULT, false);
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other shutdown failure is reported as a warning and recorded as false;
                    // it aborts the part only when the interruptShutdownError event log key is
                    // set, and otherwise control falls through to the power off.
                    this.StatusDescriptionWithLevel(this, new MessageEventArgs(
                         string.Format(Resource.PreprocessPowerOff_Shutdown_Failed, ex.Message), EventHistoryLevel.INFWarning_If_No_Operation, this.Progress));
                    this.SetReturnValue(TryShutdownAndPowerOff.SHUTDOWN_RESULT, false);
                    if (PartsLog.GetEventLogKey("interruptShutdownError"))
                    {
                        throw;
                    }
                }
            }

            // Reached when no shutdown was requested, or when the shutdown failed without
            // aborting.
            this.powerOff = new PowerOffTarget();

            Dictionary<string, object> powerOffParams = new Dictionary<string, object>();
            powerOffParams.Add("TargetMachines", null);
            powerOffParams.Add("TargetMachine", targetMachine);
            powerOffParams.Add("RequestOnly", false);
            this.powerOff.SetPartsParameter(this.JobId, this.stage, powerOffParams);
            this.powerOff.StatusDescriptionEventHandler += new EventHandler(UpdateDescription);
            this.powerOff.StatusDescriptionWithLevelEventHandler += new EventHandler(UpdateDescriptionWithLevel);

            try
            {
                this.powerOff.Invoke();
                // POWEROFF_RESULT is set only on the power-off path; SHUTDOWN_RESULT stays unset
                // when no shutdown was requested.
                this.SetReturnValue(TryShutdownAndPowerOff.POWEROFF_RESULT, true);
            }
            catch (ZenvoNor.ActionSequence.CancelException)
            {
                // Cancellation during power off is always rethrown after false is recorded.
                this.SetReturnValue(TryShutdownAndPowerOff.POWEROFF_RESULT, false);
                throw;
            }
            catch (Exception e)
            {
                // Other power-off failures become a warning and abort the part only when the
                // interruptPowerOffError key is set.
                this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.TryPowerOff_Warning, e.Message), EventHistoryLevel.INFWarning_If_No_Operation, this.Progress));
                this.SetReturnValue(TryShutdownAndPowerOff.POWEROFF_RESULT, false);
                if (PartsLog.GetEventLogKey("interruptPowerOffError"))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Cancel Method
        /// </summary>
        public override void Cancel()
        {
            // Children are cancelled before the base cancel; a child is null if its step was never
            // reached.
            if (this.shutdown != null)
            {
                this.shutdown.Cancel();
            }

            if (this.powerOff != null)
            {
                this.powerOff.Cancel();
            }

            base.Cancel();
        }

        /// <summary>
        /// Update Description
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="args">Event args</param>
        private void UpdateDescriptionWithLevel(object sender, EventArgs args)
        {
            // Events are forwarded only when the args carry a message and the sender is a part;
            // anything else is ignored.
            MessageEventArgs mea = args as MessageEventArgs;
            if (mea == null)
            {
                return;
            }

            PartBase part = sender as PartBase;
            if (part == null)
            {
                return;
            }

            this.StatusDescriptionWithLevel(sender, mea);
        }

        /// <summary>
        /// Update Description
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="args">Event args</param>
        private void UpdateDescription(object sender, EventArgs args)
        {
            MessageEventArgs mea = args as MessageEventArgs;
            if (mea == null)
            {
                return;
            }

            PartBase part = sender as PartBase;
            if (part == null)
            {
                return;
            }

            // Unlike the level-aware handler, this one copies only the message text into this
            // part's StatusDescription.
            this.StatusDescription = mea.Message;
        }
    }
}
