/*
 * Defines the shutdown power-control part. It registers the safe option and gives its
 * PowerControlWithEventPolicyStatus base a ShutdownUnit built from the safe and permissive
 * options, the shutdown type label and the Leaving event-policy status.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// ShutdownTarget
    /// </summary>
    public class ShutdownTarget : PowerControlWithEventPolicyStatus
    {
        /// <summary>
        /// ShutdownTarget
        /// </summary>
        public ShutdownTarget()
            : base()
        {
            // Shutdown accepts the keyIsSafe bool, where the reboot and startup parts add
            // keyIsQuick.
            ParamKeyList.Add(new KeyValuePair<String, Type>(keyIsSafe, typeof(bool)));
            PartsDescription = ZenvoNor.ActionSequence.Resource.ShutdownTarget_PartsDescription;
        }

        /// <summary>
        /// CreatePowerOperationUnit
        /// </summary>
        /// <param name="machine"><see cref="Machine"/></param>
        /// <returns><see cref="ShutdownUnit"/></returns>
        protected sealed override IPowerOperationUnit CreatePowerOperationUnit(Machine machine)
        {
            // Each call builds a new ShutdownUnit. It passes the inherited IsSafe() and
            // IsPermissive() results and this part itself; no permissive key is added in this
            // class.
            return new ShutdownUnit(machine, IsSafe(), IsPermissive(), this);
        }

        /// <summary>
        /// PowerControlType
        /// </summary>
        protected sealed override string PowerControlType
        {
            get { return ZenvoNor.ActionSequence.Resource.PowerControlType_Shutdown; }
        }

        /// <summary>
        /// TargetEventPolicyStatus
        /// </summary>
        protected sealed override EventPolicyStatus TargetEventPolicyStatus
        {
            // Leaving is also what SuspendTarget returns. RebootTarget and StartupTarget return
            // Stayed.
            get { return EventPolicyStatus.Leaving; }
        }
    }
}
