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
    /// Shuts machines down through the shutdown part and tells each machine's start and end.
    /// </summary>
    public class ShutdownActivity : MachineActivity<ShutdownTarget>
    {
        public ShutdownActivity(params Machine[] machines) : this(false, false, machines) { }

        public ShutdownActivity(bool isSafe, bool isPermissive, params Machine[] machines)
            : base(ShutdownTarget.keyTargetMachines)
        {
            this[ShutdownTarget.keyTargetMachines] = machines;
            this[ShutdownTarget.keyIsSafe] = isSafe;
            this[ShutdownTarget.keyIsPermissive] = isPermissive;
            Label = string.Format("shutdown:{0}", string.Join(",", machines.Select(m => m.Name)));
        }

        /// <summary>Sets the machine's execute status in the CMDB (for a machine whose sequence this shutdown ends).</summary>
        public void ChangeTo(Machine machine, ExecuteStatus status)
        {
            using (var tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                Machine current = dao.Read(machine.Identifier);
                if (current == null) return;
                current.ExecuteStatus = status;
                dao.Update(current);
                tran.Commit();
            }
        }
    }
}
