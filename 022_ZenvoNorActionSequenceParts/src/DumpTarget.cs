using ZenvoNor.ActionSequence;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Define a class used to dump machine.
    /// </summary>
    public class DumpTarget : PowerControlTargetBase
    {
        /// <summary>
        /// Initialize the DumpTarget.
        /// </summary>
        public DumpTarget()
        {
            // Power handling comes from the base class; this part only provides the dump unit and
            // its label.
            this.PartsDescription = Resource.DumpTarget_PartsDescription;
        }

        /// <summary>
        /// Each machine gets a dump unit that reports back through this part.
        /// </summary>
        protected sealed override IPowerOperationUnit CreatePowerOperationUnit(Machine machine)
        {
            return new DumpUnit(machine, this);
        }

        protected sealed override string PowerControlType
        {
            get { return Resource.PowerControlType_Dump; }
        }
    }
}
