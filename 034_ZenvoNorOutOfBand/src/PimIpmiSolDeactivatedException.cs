using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// Ends a SOL session (<see cref="SolHandler"/>): the BMC deactivated the SOL payload (another session took it over).
    /// </summary>
    public class PimIpmiSolDeactivatedException : PimIpmiClientException
    {
        public PimIpmiSolDeactivatedException(string message) : base(message) { }
    }
}
