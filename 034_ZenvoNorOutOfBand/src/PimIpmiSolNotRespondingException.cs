using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// Ends a SOL session (<see cref="SolHandler"/>): the BMC acknowledged no SOL packet within the retries.
    /// </summary>
    public class PimIpmiSolNotRespondingException : PimIpmiClientException
    {
        public PimIpmiSolNotRespondingException(string message) : base(message) { }
    }
}
