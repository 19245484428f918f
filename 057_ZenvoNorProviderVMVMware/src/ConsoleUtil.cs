/*
 * Fills a ConsoleInfo for opening a VM console from one of three ticket sources: a
 * VirtualMachineTicket, a clone ticket from the session manager, or a VirtualMachineMksTicket.
 * Every overload puts the ticket in both Account and Password and marks the console as GUI. Each
 * one logs the connection details with the user masked.
 */
using System;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    internal static class ConsoleUtil
    {
        #region Method

        /// <summary>
        /// Host falls back to the manager's host name when the ticket's host is null, empty or
        /// whitespace; the port comes from the ticket. Example: a host of "" yields
        /// manager.HostName.
        /// </summary>
        internal static ConsoleInfo ConvertInfo(string version, Manager manager, VirtualMachine vm, VirtualMachineTicket mks)
        {
            var consoleInfo = new ConsoleInfo();

            // 実際は Gui のみ対応。
            consoleInfo.Type = ConsoleType.Native;
            consoleInfo.IsGui = true;

            // host の IP アドレスを HostName に格納する仕様のため、 samples の実装と異なる

            if (string.IsNullOrWhiteSpace(mks.host))
            {
                // マネージャのIPアドレスフィールドに値がない場合、マネージャのホスト名が入力される。
                consoleInfo.HostName = manager.HostName;
            }
            else
            {
                consoleInfo.HostName = mks.host;
            }

            consoleInfo.PortNo = mks.port;

            consoleInfo.Target = vm.ConfigFile;
            consoleInfo.TargetId = vm.Self.Value;
            consoleInfo.Account = mks.ticket;
            consoleInfo.Password = mks.ticket;
            consoleInfo.Version = version;
            Logger.Out.Trace5(string.Format("Connect : {0}:{1}", consoleInfo.HostName, consoleInfo.PortNo));
            Logger.Out.Trace5(string.Format("Target  : {0}:{1}", consoleInfo.Target, consoleInfo.TargetId));
            // Logs a mask instead of the ticket, which doubles as account and password.
            Logger.Out.Trace5(string.Format("User    : {0}", "****"));
            Logger.Out.Trace5(string.Format("Version : {0}", consoleInfo.Version));

            return consoleInfo;
        }

        internal static ConsoleInfo ConvertInfo(string version, Manager manager, VirtualMachine vm, SessionManager sm)
        {
            var consoleInfo = new ConsoleInfo();
            // A new clone ticket is requested from the session manager on each call.
            var ticket = sm.AcquireCloneTicket();

            // VMRC に対応したので、ConsoleType.VMRC とする。
            consoleInfo.Type = ConsoleType.VMRC;

            consoleInfo.IsGui = true;

            // マネージャの IP アドレスが入力されている場合、VMRC 起動時のコマンドパラメータに、
            // マネージャの IP アドレスが指定されなかった為、IP アドレスを設定していなくても、ActiveDirectory を利用する場合、HostName を設定。
            if (manager.IpAddress != null)
            {
                // A set IpAddress wins over HostName, and the port is fixed at 0 for this form.
                consoleInfo.HostName = manager.IpAddress.ToString();
            }
            else
            {
                consoleInfo.HostName = manager.HostName;
            }

            consoleInfo.PortNo = 0;

            consoleInfo.Target = vm.ConfigFile;
            consoleInfo.TargetId = vm.Self.Value;
            consoleInfo.Account = ticket;
            consoleInfo.Password = ticket;
            consoleInfo.Version = version;
            Logger.Out.Trace5(string.Format("Connect : {0}:{1}", consoleInfo.HostName, consoleInfo.PortNo));
            Logger.Out.Trace5(string.Format("Target  : {0}:{1}", consoleInfo.Target, consoleInfo.TargetId));
            Logger.Out.Trace5(string.Format("User    : {0}", "****"));
            Logger.Out.Trace5(string.Format("Version : {0}", consoleInfo.Version));
            return consoleInfo;
        }

        /// <summary>
        /// Host, port and config file come straight from the ticket with no fallback. TargetId is
        /// never set, so it keeps its default, and the log line shows it that way.
        /// </summary>
        internal static ConsoleInfo ConvertInfo(string version, VirtualMachineMksTicket mks)
        {
            var consoleInfo = new ConsoleInfo();

            // 実際は Gui のみ対応。
            consoleInfo.Type = ConsoleType.VMRC;
            consoleInfo.IsGui = true;
            consoleInfo.HostName = mks.host;
            consoleInfo.PortNo = mks.port;
            consoleInfo.Target = mks.cfgFile;
            consoleInfo.Account = mks.ticket;
            consoleInfo.Password = mks.ticket;
            consoleInfo.Version = version;
            Logger.Out.Trace5(string.Format("Connect : {0}:{1}", consoleInfo.HostName, consoleInfo.PortNo));
            Logger.Out.Trace5(string.Format("Target  : {0}:{1}", consoleInfo.Target, consoleInfo.TargetId));
            Logger.Out.Trace5(string.Format("User    : {0}", "****"));
            Logger.Out.Trace5(string.Format("Version : {0}", consoleInfo.Version));
            return consoleInfo;
        }

        #endregion
    }
}
