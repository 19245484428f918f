// Stand-in for the NetApp Manage ONTAP SDK (namespace NetApp.Manage): its exception types.
using System;

namespace NetApp.Manage
{
    public class NaException : Exception
    {
        public NaException(string message) : base(message) { }
        public NaException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>The filer could not be reached.</summary>
    public class NaConnectionException : NaException
    {
        public NaConnectionException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>The filer refused the user and password.</summary>
    public class NaAuthException : NaException
    {
        public NaAuthException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>The API call failed on the filer: results status="failed" with its errno and reason.</summary>
    public class NaApiFailedException : NaException
    {
        public NaApiFailedException(string reason, int errorNo) : base(reason)
        {
            Reason = reason;
            ErrorNo = errorNo;
        }

        public string Reason { get; private set; }

        public int ErrorNo { get; private set; }
    }
}
