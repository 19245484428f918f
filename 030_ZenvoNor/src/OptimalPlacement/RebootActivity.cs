using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;

    /// <summary>
    /// Reboots machines through the reboot part, after an optional delay, and tells each machine's start and end.
    /// </summary>
    public class RebootActivity : MachineActivity<RebootTarget>
    {
        public RebootActivity(params Machine[] machines) : this(0, false, machines) { }

        public RebootActivity(bool isQuick, params Machine[] machines) : this(0, isQuick, machines) { }

        /// <param name="delayTime">milliseconds to wait before rebooting (batches on one host go one after the other)</param>
        public RebootActivity(int delayTime, bool isQuick, params Machine[] machines)
            : base(RebootTarget.keyTargetMachines, delayTime)
        {
            this[RebootTarget.keyTargetMachines] = machines;
            this[RebootTarget.keyIsQuick] = isQuick;
            Label = string.Format("reboot:{0}", string.Join(",", machines.Select(m => m.Name)));
        }
    }
}
