namespace ZenvoNor.Tools.Util
{
    using System;

    /// <summary>
    /// Indicate Component Type.
    /// </summary>
    [Flags]
    internal enum ComponentType
    {
        /// <summary>
        /// None.
        /// </summary>
        none = 0x00,

        /// <summary>
        /// PVM.
        /// </summary>
        pvm = 0x01,

        /// <summary>
        /// DPM.
        /// </summary>
        dpm = 0x02,

        /// <summary>
        /// SystemMonitor.
        /// </summary>
        sysmon = 0x04,

        /// <summary>
        /// all.
        /// </summary>
        all = pvm | dpm | sysmon
    }
}
