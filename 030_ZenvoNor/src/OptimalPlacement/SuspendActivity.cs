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
    /// Suspends machines through the suspend part and tells each machine's start and end.
    /// </summary>
    public class SuspendActivity : MachineActivity<SuspendTarget>
    {
        public SuspendActivity(params Machine[] machines) : this(false, machines) { }

        public SuspendActivity(bool isPermissive, params Machine[] machines)
            : base(SuspendTarget.keyTargetMachines)
        {
            this[SuspendTarget.keyTargetMachines] = machines;
            this[SuspendTarget.keyIsPermissive] = isPermissive;
            Label = string.Format("suspend:{0}", string.Join(",", machines.Select(m => m.Name)));
        }
    }
}
