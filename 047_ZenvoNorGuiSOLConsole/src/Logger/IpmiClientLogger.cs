/*
 * Joins an IPMI client logging call into one text message and writes it at the same level to a
 * shared logger registered under the PimIpmiClient type. Write puts the method name first, then
 * each message object, and picks the logger method from the level. Any exception while building or
 * writing is swallowed.
 */
using ZenvoNor.Gui.Logger;
using ZenvoNor.OutOfBand;

namespace ZenvoNor.Gui.SOLConsole.Logger
{
    internal class IpmiClientLogger : IIpmiClientLogger
    {
        ILogger Logger { get; set; }

        public IpmiClientLogger()
        {
            Logger = LogManager.Default.GetLogger(typeof(PimIpmiClient));
            // Write already puts the method name at the start of the text, so the logger's own
            // method-name output is turned off.
            Logger.OutputMethodName = false;
        }

        public void Write(string methodName, Loglevel level, params object[] messages)
        {
            if (Logger == null)
            {
                return;
            }

            try
            {
                string msg = methodName + " : ";

                // Null items are skipped with no newline, so ("Send", 5, null, "ok") yields "Send
                // : 5\nok\n".
                foreach (var message in messages)
                {
                    if (message != null)
                    {
                        if (message is byte[])
                        {
                            msg += OutOfBand.Utility.BytesToString((byte[])message);
                        }
                        else
                        {
                            msg += message.ToString();
                        }

                        msg += "\n";
                    }
                }

                // Loglevel values not listed here match no case and write nothing.
                switch (level)
                {
                    case Loglevel.Trace:
                        Logger.Trace(msg);
                        break;
                    case Loglevel.Debug:
                        Logger.Debug(msg);
                        break;
                    case Loglevel.Info:
                        Logger.Info(msg);
                        break;
                    case Loglevel.Warn:
                        Logger.Warn(msg);
                        break;
                    case Loglevel.Error:
                        Logger.Error(msg);
                        break;
                }
            }
            catch { }
        }
    }
}
