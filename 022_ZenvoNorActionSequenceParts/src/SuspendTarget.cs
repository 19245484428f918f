/*
 * Defines the suspend power-control part. It gives its PowerControlWithEventPolicyStatus base a
 * SuspendUnit, the suspend type label and the Leaving event-policy status, and adds no option key
 * of its own.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// SuspendTarget
    /// </summary>
    public class SuspendTarget : PowerControlWithEventPolicyStatus
    {
        /// <summary>
        /// SuspendTarget
        /// </summary>
        public SuspendTarget()
            : base()
        {
            // Unlike the other power parts here, no extra parameter key is added; only the
            // description is set.
            PartsDescription = ZenvoNor.ActionSequence.Resource.SuspendTarget_PartsDescription;
        }

        /// <summary>
        /// CreatePowerOperationUnit
        /// </summary>
        /// <param name="machine"><see cref="Machine"/></param>
        /// <returns><see cref="SuspendUnit"/></returns>
        protected sealed override IPowerOperationUnit CreatePowerOperationUnit(Machine machine)
        {
            // Each call builds a new SuspendUnit. It passes only the inherited IsPermissive()
            // result and this part itself.
            return new SuspendUnit(machine, IsPermissive(), this);
        }

        /// <summary>
        /// PowerControlType
        /// </summary>
        protected sealed override string PowerControlType
        {
            get { return ZenvoNor.ActionSequence.Resource.PowerControlType_Suspend; }
        }

        /// <summary>
        /// TargetEventPolicyStatus
        /// </summary>
        protected sealed override EventPolicyStatus TargetEventPolicyStatus
        {
            // Suspend returns Leaving, as shutdown does.
            get { return EventPolicyStatus.Leaving; }
        }
    }
}
