using System;

namespace ZenvoNor.ActionSequence
{
    // The exceptions a part throws to end its action (PartBase.ThrowCancelException,
    // ThrowFailStatusException, ThrowFailOperationException, ThrowLicenseException); the message is
    // the text the part logged.

    /// <summary>The part was canceled.</summary>
    [Serializable()]
    public class CancelException : Exception
    {
        public CancelException() : base() { }
        public CancelException(string message) : base(message) { }
    }

    /// <summary>A status the part checked is not the one it needs.</summary>
    [Serializable()]
    public class FailStatusException : Exception
    {
        public FailStatusException() : base() { }
        public FailStatusException(string message) : base(message) { }
    }

    /// <summary>The operation of the part failed.</summary>
    [Serializable()]
    public class FailOperationException : Exception
    {
        public FailOperationException() : base() { }
        public FailOperationException(string message) : base(message) { }
    }

    /// <summary>The licence does not cover the operation of the part.</summary>
    [Serializable()]
    public class FailLicenseException : Exception
    {
        public FailLicenseException() : base() { }
        public FailLicenseException(string message) : base(message) { }
    }

    /// <summary>A diagnosis ended the job on purpose; the sequence runs no exception actions for it.</summary>
    [Serializable()]
    public class DiagException : Exception
    {
        public DiagException() : base() { }
        public DiagException(string message) : base(message) { }
    }
}
