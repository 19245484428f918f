/*
 * Maps an exception raised during an SOL session to a localized error message plus a boolean flag
 * that is returned to the caller. RMCP client errors are told apart by their error cause, IPMI
 * completion-code errors by the code, and three SOL exception types each get a fixed message. Any
 * other exception, or an error cause not listed, keeps the unknown-error message and returns true.
 */
using ZenvoNor.OutOfBand;
using System;

namespace ZenvoNor.Gui.SOLConsole
{
    public static class SolConsoleUtility
    {
        public static bool ExceptionHandling(Exception e, out string message)
        {
            bool cancelable = true;
            message = Properties.Resources.Msg_Error_UnknownException;

            // The type checks run in order and the first match wins, so an exception deriving from
            // one of these types takes the earliest matching branch.
            if (e is PimRmcpClientException)
            {
                switch ((e as PimRmcpClientException).ErrorCause)
                {
                    case ErrorCause.Connection:
                        cancelable = false;
                        message = Properties.Resources.Msg_Error_NetworkConnectionFailed;
                        break;
                    case ErrorCause.Login:
                        cancelable = true;
                        message = Properties.Resources.Msg_Error_AuthenticationFailed;
                        break;
                    case ErrorCause.SessionFull:
                        cancelable = false;
                        message = Properties.Resources.Msg_Error_SessionFull;
                        break;
                    case ErrorCause.Error:
                        cancelable = true;
                        message = Properties.Resources.Msg_Error_UnknownException;
                        break;
                }
            }
            else if (e is PimIpmiCmpCodeException)
            {
                // Codes 0x80 and 0x82 share one message and return false; 0x81 and 0x83 return
                // true, each with its own message.
                switch ((e as PimIpmiCmpCodeException).CompletionCode)
                {
                    case 0x80:
                    case 0x82:
                        cancelable = false;
                        message = Properties.Resources.Msg_Error_CannotActivate;
                        break;
                    case 0x81:
                        cancelable = true;
                        message = Properties.Resources.Msg_Error_SolDisabled;
                        break;
                    case 0x83:
                        cancelable = true;
                        message = Properties.Resources.Msg_Error_EncryptionNotSupported;
                        break;
                    // Any other completion code returns true with the failed-command message.
                    default:
                        cancelable = true;
                        message = string.Format(Properties.Resources.Msg_Error_FailedIpmiCommand, "{0}", string.Format("0x{0:x2}", (e as PimIpmiCmpCodeException).CompletionCode));
                        break;
                }

            }
            else if (e is PimIpmiSolDeactivatedException)
            {
                // The deactivated, not-responding and auto-disconnect cases all return false.
                cancelable = false;
                message = Properties.Resources.Msg_Error_SolDeactivatedByOthers;
            }
            else if (e is PimIpmiSolNotRespondingException)
            {
                cancelable = false;
                message = Properties.Resources.Msg_Error_BmcNotResponding;
            }
            else if (e is PimIpmiSolAutoDisconnectedException)
            {
                cancelable = false;
                message = Properties.Resources.Msg_Error_AutoDisconnect;
            }

            return cancelable;
        }
    }
}
