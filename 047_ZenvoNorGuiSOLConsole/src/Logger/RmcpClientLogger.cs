/*
 * Joins an RMCP client logging call into one text message for a shared logger registered under the
 * RmcpClient type, raising each level one step before writing. Write builds the text the same way
 * for every level: the method name, then each non-null message on its own line, with byte arrays
 * rendered through BytesToString. Any exception inside Write is caught and dropped, so logging
 * cannot break the caller.
 */
using ZenvoNor.Gui.Logger;
using ZenvoNor.OutOfBand.Rmcp;
using Utility = ZenvoNor.OutOfBand.Utility;

namespace ZenvoNor.Gui.SOLConsole.Logger
{
    internal class RmcpClientLogger : AbstractLogger
    {
        ILogger Logger { get; set; }

        public RmcpClientLogger()
        {
            Logger = LogManager.Default.GetLogger(typeof(RmcpClient));
            // Turned off because Write already puts the method name at the start of the text.
            Logger.OutputMethodName = false;
        }

        public override void Write(string methodName, Loglevel level, params object[] messages)
        {
            if (Logger == null)
            {
                return;
            }

            try
            {
                string msg = methodName + " : ";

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

                // Trace goes to Debug, Debug to Info, Info to Warn, and Warn and Error to Error.
                switch (level)
                {
                    // Loglevel values not listed in these cases write nothing.
                    case Loglevel.Trace:
                        Logger.Debug(msg);
                        break;
                    case Loglevel.Debug:
                        Logger.Info(msg);
                        break;
                    case Loglevel.Info:
                        Logger.Warn(msg);
                        break;
                    case Loglevel.Warn:
                    case Loglevel.Error:
                        Logger.Error(msg);
                        break;
                }
            }
            catch { }
        }
    }
}
