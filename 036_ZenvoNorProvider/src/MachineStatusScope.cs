using System;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// Flags enum, so scopes can be combined; All is Power | Performance, which is 3.
    /// </summary>
    [Flags]
    public enum MachineStatusScope
    {
        None = 0,
        Power = 1 << 0,
        Performance = 1 << 1,
        All = Power | Performance,
    }
}
