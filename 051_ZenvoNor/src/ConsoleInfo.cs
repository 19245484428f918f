/*
 * Carries one set of console connection settings between callers: the console kind and GUI flag,
 * host and port, proxy scheme, port and path, a target and its id, an account with password, and a
 * version. Every property reads and writes its backing field directly, with no checks or
 * conversion.
 */
using System;

namespace ZenvoNor
{
    public class ConsoleInfo
    {
        /// <summary>
        /// The parameterless constructor sets nothing. Until a value is assigned, the strings are
        /// null, the ports are 0, the flags are false and type holds the enum's zero value.
        /// </summary>
        private ConsoleType type;
        private bool   isGui;
        private string hostName;
        private int    portNo;
        /// <summary>
        /// UseProxy is only stored. Nothing here ties it to the three proxy fields, so those keep
        /// whatever values they were given, whether it is true or false.
        /// </summary>
        private bool   useProxy;
        private string proxyScheme;
        private int    proxyPortNo;
        private string proxyPath;
        private string target;
        private string targetId;
        private string account;
        private string password;
        private string version;

        public ConsoleType Type
        {
            get { return type; }
            set { type = value; }
        }

        public bool IsGui
        {
            get { return isGui; }
            set { isGui = value; }
        }

        public string HostName
        {
            get { return hostName; }
            set { hostName = value; }
        }

        public int PortNo
        {
            get { return portNo; }
            set { portNo = value; }
        }

        public bool UseProxy
        {
            get { return useProxy; }
            set { useProxy = value; }
        }

        public string ProxyScheme
        {
            get { return proxyScheme; }
            set { proxyScheme = value; }
        }

        public int ProxyPortNo
        {
            get { return proxyPortNo; }
            set { proxyPortNo = value; }
        }

        public string ProxyPath
        {
            get { return proxyPath; }
            set { proxyPath = value; }
        }

        public string Target
        {
            get { return target; }
            set { target = value; }
        }

        public string TargetId
        {
            get { return targetId; }
            set { targetId = value; }
        }

        public string Account
        {
            get { return account; }
            set { account = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public ConsoleInfo() { }
    }
}
