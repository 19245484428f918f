/*
 * Holds the settings for one console session, built from an argument array or a startup URI
 * through the base constructors, and also serves as the RDP endpoint and the connection settings.
 * Beyond the required values, it derives the domain and the user from Account, fixes the hotkeys
 * and their virtual key codes, and builds the connection bar title. ResolveTargetAddressAsync
 * turns HostName into TargetAddress, and switches to a local loopback address when the host is
 * this machine. UpdateConsoleInfo clears that result when the host name changes, so TargetAddress
 * stays null until resolution runs again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows.Input;

using ZenvoNor.Gui.Helper;
using ZenvoNor.Gui.Logger;
using ZenvoNor.Gui.Models;
using ZenvoNor.Gui.MsTscAxControl;
using ZenvoNor.Gui.Natives;

namespace ZenvoNor.Gui.HyperVConsole.Models
{
    using ZenvoNor.Gui.HyperVConsole.Properties;

    public class HyperVConsoleArguments : ConsoleArguments,
        IRdpEndPoint, IConnectionConfig
    {
        static readonly ILogger logger = LogManager.Default.GetLogger(typeof(HyperVConsoleArguments));

        /// <summary>
        /// These are the bounds, in seconds, that ValidateImpl enforces on ConnectTimeout; the
        /// default of 20 lies inside them.
        /// </summary>
        static readonly int MinConnectTimeout = 1;
        static readonly int MaxConnectTimeout = 600;

        [ArgumentAttribute(Required = true)]
        public override string TargetId { get; set; }

        [ArgumentAttribute(Required = true)]
        public override string Account { get; set; }

        [ArgumentAttribute(Required = true)]
        public override string Password { get; set; }


        [ArgumentAttribute(Required = true)]
        public override Uri PvmBaseUri { get; set; }

        [ArgumentAttribute(Default = 20)]
        public int ConnectTimeout { get; set; }

        public TimeSpan ConnectionTimeout
        {
            get { return TimeSpan.FromSeconds(ConnectTimeout); }
        }

        public string Domain
        {
            // Domain and UserName both parse Account again on each read. Either is null when
            // Account is null or empty, and Domain is also null when Account has no @ or
            // backslash.
            get { return ParseAccount(Account)[0]; }
        }

        public string UserName
        {
            get { return ParseAccount(Account)[1]; }
        }


        public bool IsTargetAddressResolved { get; private set; }
        public bool IsLoopbackTargetAddress { get; private set; }
        public IPAddress TargetAddress { get; private set; }

        public Key HotKeyFocusRelease
        {
            get { return Key.F12; }
        }
        public Key HotKeyFullScreen
        {
            get { return Key.F11; }
        }
        public Key HotKeyCtrlAltDel
        {
            get { return Key.Up; }
        }

        public VirtualKey VirtualKeyFocusRelease { get; private set; }
        public VirtualKey VirtualKeyFullScreen { get; private set; }
        public VirtualKey VirtualKeyCtrlAltDel { get; private set; }

        string IRdpEndPoint.ClearPassword
        {
            get { return base.ClearPassword; }
        }

        public string ConnectionBarText
        {
            get
            {
                string hostname = HostName;
                string machinename = MachineName;

                // Without a host name the title is just the machine name, not the formatted
                // resource text.
                if (string.IsNullOrEmpty(hostname))
                {
                    return machinename;
                }

                IPAddress tempIpAddress;
                if (!IPAddress.TryParse(hostname, out tempIpAddress))
                {
                    // 最初の "." 以降を捨てる
                    var index = hostname.IndexOf('.');
                    // Only a dot after the first character cuts the name: "host.example.local"
                    // becomes "host", while an IP address is kept whole.
                    if (0 < index)
                    {
                        hostname = hostname.Substring(0, index);
                    }
                }

                return string.Format(Resources.Text_ConnectionBarTitle, machinename, hostname);
            }
        }


        /* Constructors */
        public HyperVConsoleArguments()
            : base()
        {
            Initialize();
        }

        public HyperVConsoleArguments(Uri startupUri)
            : base(startupUri)
        {
            Initialize();
        }

        public HyperVConsoleArguments(string[] arguments)
            : base(arguments)
        {
            Initialize();
        }

        void Initialize()
        {
            // Called from every constructor, so the virtual key codes always match the fixed F12,
            // F11 and Up hotkeys.
            VirtualKeyFocusRelease = KeyHelper.VirtualKeyFromKey(HotKeyFocusRelease);
            VirtualKeyFullScreen = KeyHelper.VirtualKeyFromKey(HotKeyFullScreen);
            VirtualKeyCtrlAltDel = KeyHelper.VirtualKeyFromKey(HotKeyCtrlAltDel);
        }

        protected override void ValidateImpl()
        {
            ValidateRange("ConnectTimeout", ConnectTimeout, MinConnectTimeout, MaxConnectTimeout);
        }

        string[] ParseAccount(string account)
        {
            if (string.IsNullOrEmpty(account))
            {
                return new string[] { null, null };
            }

            var m = Regex.Match(account, @"\A(.+?)([@\\])(.+?)\z");
            if (!m.Success)
            {
                // An account with no usable separator is taken as a bare user name with a null
                // domain.
                return new string[] { null, account };
            }
            if (m.Groups[2].Value == @"\")
            {
                return new string[] { m.Groups[1].Value, m.Groups[3].Value };
            }
            else
            {
                return new string[] { m.Groups[3].Value, m.Groups[1].Value };
            }
        }

        public override void UpdateConsoleInfo(Dictionary<string, string> consoleInfo)
        {
            string hostname = consoleInfo["HostName"];
            // The comparison uses HostName as it stands before the base call; a changed host drops
            // the old resolution so that a stale address is not reused.
            if (hostname != HostName)
            {
                logger.Info("VM {0} moved to {1} from {2}.", MachineName, hostname, HostName);
                IsTargetAddressResolved = false;
                IsLoopbackTargetAddress = false;
                TargetAddress = null;
            }
            base.UpdateConsoleInfo(consoleInfo);
        }

        public void ResolveTargetAddressAsync(Action callback, Action<Exception> errorback)
        {
            // IP Address の場合、そのまま使用する。
            IPAddress tempIpAddress;
            // A literal address skips DNS, and callback then runs synchronously on the calling
            // thread.
            if (IPAddress.TryParse(HostName, out tempIpAddress))
            {
                SetTargetAddress(new[] { tempIpAddress });
                callback();
                return;
            }

            // hostname解決して応答。
            logger.Info("Resolving {0}", HostName);
            // The callbacks here run on the thread that completes the DNS request, not on the
            // caller's thread.
            Dns.BeginGetHostEntry(HostName, ar =>
            {
                try
                {
                    var e = Dns.EndGetHostEntry(ar);
                    logger.Info("Resolve Succeeded {0}", HostName);
                    SetTargetAddress(e.AddressList);
                    // Because callback sits inside the try, an exception it throws is also passed
                    // to errorback.
                    callback();
                }
                catch (Exception ex)
                {
                    logger.Exception(ex, "Resolve Failed {0}", HostName);
                    try
                    {
                        // Exceptions from errorback are logged and swallowed so that they do not
                        // escape the DNS completion thread.
                        errorback(ex);
                    }
                    catch (Exception errorback_ex)
                    {
                        logger.Exception(errorback_ex, "Failed in error handler.");
                    }
                }
            }, null /* user state */);
        }

        void SetTargetAddress(IEnumerable<IPAddress> targetAddressList)
        {
            // Set even when the list is empty, in which case TargetAddress ends up null.
            IsTargetAddressResolved = true;

            var localAddressList = GetAllIpAddress();

            DebugLog("targetAddressList", targetAddressList);
            DebugLog("localAddressList", localAddressList);

            // Any shared address means the host is this machine, so the first local loopback
            // address is used, IPv4 before IPv6; the result is null if no interface reports one.
            if (HasSameAddress(targetAddressList, localAddressList))
            {
                logger.Info("Console launch on target VM server, use loopback address (Host: {0}).", HostName);
                IsLoopbackTargetAddress = true;
                TargetAddress = SortByAddressFamily(localAddressList)
                    .FirstOrDefault(e => IPAddress.IsLoopback(e));
            }

            else
            {
                IsLoopbackTargetAddress = false;
                TargetAddress = SortByAddressFamily(targetAddressList)
                    .FirstOrDefault();
            }
        }

        bool HasSameAddress(IEnumerable<IPAddress> addr1, IEnumerable<IPAddress> addr2)
        {
            return addr1.Any(e => addr2.Contains(e));
        }

        void DebugLog(string name, IEnumerable<IPAddress> addrList)
        {
            foreach (var e in addrList.Select((addr, index) => new { addr, index }))
            {
                logger.Debug("{0}.{1} = {2}", name, e.index, e.addr);
            }
        }

        IEnumerable<IPAddress> SortByAddressFamily(IEnumerable<IPAddress> addr)
        {
            return addr.OrderBy(e =>
            {
                switch (e.AddressFamily)
                {
                    case AddressFamily.InterNetwork:
                        return 0;
                    case AddressFamily.InterNetworkV6:
                        return 1;
                    default:
                        return 2;
                }
            });
        }

        IEnumerable<IPAddress> GetAllIpAddress()
        {
            // Collects the unicast addresses of all network interfaces the system reports. The
            // query is lazy and runs again on each enumeration.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Select(adapter => adapter.GetIPProperties())
                .SelectMany(props => props.UnicastAddresses)
                .Select(unicastAddr => unicastAddr.Address);
        }
    }
}
