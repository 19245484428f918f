/*
 * Defines an internal exception type whose four constructors hand their arguments unchanged to
 * System.Exception, adding no fields or behaviour of its own.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Core
{
    /// <summary> SnmpApiException Class </summary>
    internal class SnmpApiException : System.Exception
    { 
	#region create constructor

	    public SnmpApiException() { }
	    public SnmpApiException(string message) : base(message) { }
	    public SnmpApiException(string message, Exception innerException) : base(message, innerException) { }
	    /// <summary>
	    /// Rebuilds the exception from serialized data through the base class.
	    /// </summary>
	    public SnmpApiException(SerializationInfo info, StreamingContext context) : base(info, context) { }

	#endregion

    }	
}
