using System;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Called by TrapWrapper for each received PET (a trap from the PET enterprise).
    /// </summary>
    public delegate void PETHandler(PetEventArgs args);

    /// <summary>
    /// Called by TrapWrapper for each received SNMP trap that is no PET.
    /// </summary>
    public delegate void SNMPTrapHandler(TrapEventArgs args);

    /// <summary>
    /// Called by TrapWrapper when trap reception fails.
    /// </summary>
    public delegate void TrapErrorHandler(TrapWrapperErrorType errorType, Object errorInfo);

    /// <summary>
    /// What failed in TrapWrapper.
    /// </summary>
    public enum TrapWrapperErrorType
    {
        /// <summary>The SNMP trap service stopped.</summary>
        SNMPTrapServiceStop,
    }
}
