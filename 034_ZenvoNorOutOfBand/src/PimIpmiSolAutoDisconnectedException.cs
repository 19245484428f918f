using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// Ends a SOL session (<see cref="SolHandler"/>): the SOL session was idle longer than its auto-disconnect span.
    /// </summary>
    public class PimIpmiSolAutoDisconnectedException : PimIpmiClientException
    {
        public PimIpmiSolAutoDisconnectedException(string message) : base(message) { }
    }
}
