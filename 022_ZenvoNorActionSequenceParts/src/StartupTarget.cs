/*
 * Defines the startup power-control part. It registers the quick option and gives its
 * PowerControlWithEventPolicyStatus base a StartupUnit, the startup type label and the Stayed
 * event-policy status.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// StartupTarget
    /// </summary>
    public class StartupTarget : PowerControlWithEventPolicyStatus
    {
        /// <summary>
        /// StartupTarget
        /// </summary>
        public StartupTarget()
            : base()
        {
            // Adds keyIsQuick, declared in the base class, as an accepted bool parameter, the same
            // key RebootTarget registers.
            ParamKeyList.Add(new KeyValuePair<String, Type>(keyIsQuick, typeof(bool)));
            PartsDescription = ZenvoNor.ActionSequence.Resource.StartupTarget_PartsDescription;
        }

        /// <summary>
        /// CreatePowerOperationUnit
        /// </summary>
        /// <param name="machine"><see cref="Machine"/></param>
        /// <returns><see cref="StartupUnit"/></returns>
        protected sealed override IPowerOperationUnit CreatePowerOperationUnit(Machine machine)
        {
            // Each call builds a new StartupUnit for the machine. It passes the inherited
            // IsQuick() result and this part itself.
            return new StartupUnit(machine, IsQuick(), this);
        }

        /// <summary>
        /// PowerControlType
        /// </summary>
        protected sealed override string PowerControlType
        {
            get { return ZenvoNor.ActionSequence.Resource.PowerControlType_Startup; }
        }

        /// <summary>
        /// TargetEventPolicyStatus
        /// </summary>
        protected sealed override EventPolicyStatus TargetEventPolicyStatus
        {
            // Startup returns Stayed, as reboot does. Shutdown and suspend return Leaving.
            get { return EventPolicyStatus.Stayed; }
        }
    }
}
