using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>Raised once the SOL payload is active.</summary>
    public class SolConnectedEventArgs : EventArgs
    {
    }
}
