/*
 * Carries the machines and the status type of a change as event data; the single-machine
 * constructor wraps its machine in a one-element list, so handlers read both cases through
 * Machines.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor
{
    /// <summary>
    /// スケジュールイベント受信時にイベントログの発行を行うイベントを提供します。
    /// </summary>
    public class MachineLogTargetEventArgs : EventArgs
    {
        public MachineLogTargetEventArgs(List<Machine> machines, StatusType type)
        {
            // The list is stored as passed, not copied, so later changes by the caller show
            // through Machines.
            this.Machines = machines;
            this.ChangedStatusType = type;
        }
        public MachineLogTargetEventArgs(Machine machine, StatusType type)
        {
            this.Machines = new List<Machine>() { machine };
            this.ChangedStatusType = type;
        }

        public List<Machine> Machines { get; private set; }

        public StatusType ChangedStatusType { get; private set; }
    }
}
