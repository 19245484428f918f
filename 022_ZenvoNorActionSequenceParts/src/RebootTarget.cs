/*
 * Defines the reboot power-control part. It registers the quick option and gives the shared
 * PowerControlWithEventPolicyStatus base three things through sealed overrides: a RebootUnit for a
 * machine, the reboot type label and the Stayed event-policy status.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// RebootTarget
    /// </summary>
    public class RebootTarget : PowerControlWithEventPolicyStatus
    {
        /// <summary>
        /// RebootTarget
        /// </summary>
        public RebootTarget()
            : base()
        {
            // Adds keyIsQuick, declared in the base class, as an accepted bool parameter next to
            // the keys the base registers.
            ParamKeyList.Add(new KeyValuePair<String, Type>(keyIsQuick, typeof(bool)));
            PartsDescription = ZenvoNor.ActionSequence.Resource.RebootTarget_PartsDescription;
        }

        /// <summary>
        /// CreatePowerOperationUnit
        /// </summary>
        /// <param name="machine"><see cref="Machine"/></param>
        /// <returns><see cref="RebootUnit"/></returns>
        protected sealed override IPowerOperationUnit CreatePowerOperationUnit(Machine machine)
        {
            // Each call builds a new RebootUnit for the given machine. It passes the quick option
            // and this part itself.
            return new RebootUnit(machine, IsQuick(), this);
        }

        /// <summary>
        /// PowerControlType
        /// </summary>
        protected sealed override string PowerControlType
        {
            get { return ZenvoNor.ActionSequence.Resource.PowerControlType_Reboot; }
        }

        /// <summary>
        /// TargetEventPolicyStatus
        /// </summary>
        protected sealed override EventPolicyStatus TargetEventPolicyStatus
        {
            // Reboot returns Stayed, the same value as StartupTarget. ShutdownTarget and
            // SuspendTarget return Leaving.
            get { return EventPolicyStatus.Stayed; }
        }
    }
}
