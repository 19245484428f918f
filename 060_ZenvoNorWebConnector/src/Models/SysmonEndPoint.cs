using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace ZenvoNor.WebConnector.Models
{
    public class SysmonEndPoint
    {
        private const string SysmonPerfManagerNameKey = "SysmonPerfManagerName";
        private const string SysmonPerfPortNoKey = "SysmonPerfPortNo";
        private const string SysmonPerfAccountNameKey = "SysmonPerfAccountName";
        private const string SysmonPerfAccountPasswordKey = "SysmonPerfAccountPassword";
        private const string SysmonPerfUpdatePasswordKey = "SysmonPerfUpdatePassword";
        private const string SysmonDefaultManagerName = "127.0.0.1";
        private const int SysmonDefaultPort = 26200;

        public static SysmonEndPoint Parse(string endPoint)
        {
            if (endPoint.IsBlank())
                return NewDefaultEndPoint();

            // The port is required by this pattern. The lazy first group still lets IPv6 text
            // through, for example "::1:26200" splits into "::1" and "26200".
            var m = Regex.Match(endPoint, @"\A([a-zA-Z0-9%.:-]+?):(\d+)\z");
            if (!m.Success)
                throw new ArgumentException(string.Format("Invalid endpoint format: {0}", endPoint));

            string managerScope = m.Groups[1].Value;
            string managerPort = m.Groups.Count == 3 ? m.Groups[2].Value : null;
            
            IPAddress addr;
            // Host names are rejected; only IP literals pass. The stored name is the address's
            // canonical ToString form, not the raw input.
            if (!IPAddress.TryParse(managerScope, out addr))
                throw new ArgumentException(string.Format("Invalid IP address format: {0}", managerScope));

            int port = managerPort == null ? 0 : Int32.Parse(managerPort);

            if (port < 0 || port > 65535)
                throw new ArgumentException(string.Format("Invalid port range: {0}", managerPort));

            return new SysmonEndPoint(addr.ToString(), port);
        }

        /// <summary>
        /// ManagerName is null but PortNo becomes 26200, and GetEndPointAddress returns null for
        /// this endpoint.
        /// </summary>
        public static SysmonEndPoint NewNullEndPoint()
        {
            return new SysmonEndPoint(null, 0);
        }

        public static SysmonEndPoint NewDefaultEndPoint()
        {
            return new SysmonEndPoint(SysmonDefaultManagerName, SysmonDefaultPort);
        }

        public string ManagerName { get; set; }
        public int PortNo { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// When the profile has no dictionary, every property stays null or 0. The stored password
        /// text is passed through Encoding.Decode before it is kept.
        /// </summary>
        public SysmonEndPoint(MonitoringProfile monitoringProfile)
        {
            var dict = monitoringProfile.ExtendedParameters;
            if (dict != null)
            {
                ManagerName = dict.SafeGetValue(SysmonPerfManagerNameKey);
                PortNo = dict.SafeGetValue(SysmonPerfPortNoKey).ToInt32(10);
                Account = dict.SafeGetValue(SysmonPerfAccountNameKey);
                Password = Encoding.Decode(dict.SafeGetValue(SysmonPerfAccountPasswordKey));
            }
        }

        public SysmonEndPoint(string managerName, int port)
        {
            ManagerName = managerName;
            PortNo = port == 0 ? SysmonDefaultPort : port;
        }

        public void UpdateExtendedParameters(MonitoringProfile monitoringProfile)
        {
            // ExtendedParameters creates its dictionary on first read.
            var dict = monitoringProfile.ExtendedParameters;
            // A blank ManagerName writes null values for both the name and port keys instead of
            // removing them.
            if (ManagerName.IsNotBlank())
            {
                dict[SysmonPerfManagerNameKey] = ManagerName;
                dict[SysmonPerfPortNoKey] = PortNo.ToString();
            }
            else
            {
                dict[SysmonPerfManagerNameKey] = null;
                dict[SysmonPerfPortNoKey] = null;
            }

            // A null Account or Password is stored as an empty string, never as null.
            dict[SysmonPerfAccountNameKey] = Account ?? "";
            string pw = Password ?? "";
            // This comparison has to run before the password key is overwritten below. Otherwise
            // the update flag could never be set, and it is never cleared here.
            if (pw != dict.SafeGetValue(SysmonPerfAccountPasswordKey))
                dict[SysmonPerfUpdatePasswordKey] = "true";
            dict[SysmonPerfAccountPasswordKey] = pw;
        }

        public string GetEndPointAddress()
        {
            if (ManagerName.IsBlank())
                return null;
            if (PortNo == 0)
                return ManagerName;

            return string.Format("{0}:{1}", ManagerName, PortNo);
        }
    }
}
