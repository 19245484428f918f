/*
 * Exceptions for bad startup arguments, each keeping the parameter name, its value and the bare
 * reason, while the base message is built from a resource format filled with those three. The
 * subclasses each supply a resource text for one kind of fault, with limits formatted in where
 * they take them. When one of these wraps another exception, GetMessage picks a short reason from
 * that exception so the outer message stays readable.
 */
using System;
using System.Text.RegularExpressions;
using ZenvoNor.Gui.Properties;

namespace ZenvoNor.Gui.Models
{
    public class ConsoleArgumentException : ArgumentException
    {
        public string ParamName { get; set; }
        public object ParamValue { get; set; }
        public string OriginalMessage { get; set; }

        public ConsoleArgumentException(string message)
            : base(message)
        {
            OriginalMessage = message;
        }

        public ConsoleArgumentException(string paramName, object paramValue, string message)
            : this(paramName, paramValue, message, null)
        {}

        public ConsoleArgumentException(string paramName, object paramValue, Exception innerException)
            : this(paramName, paramValue, GetMessage(innerException), innerException)
        {}

        /// <summary>
        /// Message holds the fully formatted text while OriginalMessage keeps only the reason, so a
        /// later wrapper can reuse the reason without nesting one formatted message inside another.
        /// </summary>
        public ConsoleArgumentException(string paramName, object paramValue, string message, Exception innerException)
            : base(string.Format(Properties.Resources.Msg_Error_ArgumentError, paramName, paramValue, message), innerException)
        {
            ParamName = paramName;
            ParamValue = paramValue;
            OriginalMessage = message;
        }

        private static string GetMessage(Exception innerException)
        {
            // Reflection wraps an exception thrown by an invoked member in
            // TargetInvocationException, so one level is unwrapped to reach the real cause.
            var e = innerException is System.Reflection.TargetInvocationException ? innerException.InnerException : innerException;

            // Only an ArgumentException with both a message and a ParamName takes this path; the
            // regex removes the last line break and what follows it, and TrimEnd with an empty
            // array trims whitespace, so "Bad value\r\nParameter name: x" becomes "Bad value".
            if (e is ArgumentException && !string.IsNullOrEmpty(e.Message) &&
                !string.IsNullOrEmpty(((ArgumentException)e).ParamName))
            {
                // Formatted message manner of ArgumentException looks like the following:
                //   <Message>\r\nParameter name: <ParamName>\r\n
                // In this case, hase a plan which cut '\r\nParameter name: <ParamName>\r\n' from the Message.
                return Regex.Replace(e.Message, "\\n[^\\r\\n]*\\z", "").TrimEnd(new char[] {});
            }
            else if (e is ConsoleArgumentException)
            {
                // Taking the bare reason keeps an already formatted message from being wrapped a
                // second time.
                return ((ConsoleArgumentException)e).OriginalMessage;
            }
            else
            {
                // Any other exception, or an ArgumentException lacking a message or a ParamName,
                // contributes its Message unchanged.
                return e.Message;
            }
        }
    }

    public class ConsoleArgumentNullException : ConsoleArgumentException
    {
        /// <summary>
        /// The value shown in the message is the literal text "(null)".
        /// </summary>
        public ConsoleArgumentNullException(string paramName)
            : base(paramName, "(null)", Properties.Resources.Msg_Error_ArgumentNull)
        {}
    }

    public class ConsoleArgumentInvalidFormatException : ConsoleArgumentException
    {
        public ConsoleArgumentInvalidFormatException(string paramName, string paramValue)
            : base(paramName, paramValue, Properties.Resources.Msg_Error_ArgumentInvalidFormat)
        {}
    }

    public class ConsoleArgumentOutOfRangeException : ConsoleArgumentException
    {
        /// <summary>
        /// min and max go into the reason text first, which then fills the reason slot of the outer
        /// argument-error format.
        /// </summary>
        public ConsoleArgumentOutOfRangeException(string paramName, object paramValue, object min, object max)
            : base(paramName, paramValue, string.Format(Properties.Resources.Msg_Error_ArgumentOutOfRange, min, max))
        {}
    }

    public class ConsoleArgumentInvalidPortNoException : ConsoleArgumentException
    {
        public ConsoleArgumentInvalidPortNoException(string paramName, int portNo, int minPortNo, int maxPortNo)
            : base(paramName, portNo, string.Format(Properties.Resources.Msg_Error_ArgumentInvalidPortNo, minPortNo, maxPortNo))
        {}
    }

    public class ConsoleArgumentInvalidSizeFormatException : ConsoleArgumentException
    {
        public ConsoleArgumentInvalidSizeFormatException(string paramName, string paramValue)
            : base(paramName, paramValue, Properties.Resources.Msg_Error_ArgumentInvalidSizeFormat)
        {}
    }

    public class ConsoleArgumentUnsupportedSizeUnitException : ConsoleArgumentException
    {
        public ConsoleArgumentUnsupportedSizeUnitException(string paramName, string paramValue)
            : base(paramName, paramValue, Properties.Resources.Msg_Error_ArgumentUnsupportedSizeUnit)
        {}
    }
}
