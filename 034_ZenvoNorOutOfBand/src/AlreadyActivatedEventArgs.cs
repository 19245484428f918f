using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// Raised when the BMC answers that SOL is already active in another session; a handler sets
    /// ForceActivate to take the payload over.
    /// </summary>
    public class AlreadyActivatedEventArgs : EventArgs
    {
        public bool ForceActivate { get; set; }
    }
}
