using System;

namespace ZenvoNor.ActionSequence
{
    /// <summary>
    /// A part (or activity) that works on several machines and tells when each machine starts,
    /// progresses and completes; PartsFrameWork passes these on as the sequence's machine events.
    /// </summary>
    public interface IMultipleMachinesParts
    {
        event EventHandler<MachineActionEventArgs> MachineStarted;
        event EventHandler<MachineActionEventArgs> MachineProgressChanged;
        event EventHandler<MachineActionEventArgs> MachineCompleted;
    }
}
