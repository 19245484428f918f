/*
 * Pairs a switch network device with a port detail so both travel as one value; the two properties
 * only read and write their backing fields.
 */
using System.Web;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;

namespace WebConsole.Web.Util
{
    public class SwitchWithPort
    {
        private ZenvoNor.Model.NetworkDevice switchNetworkDevice;
        private PortDetail port;

        public ZenvoNor.Model.NetworkDevice SwitchNetworkDevice
        {
            get
            {
                return switchNetworkDevice;
            }
            set
            {
                switchNetworkDevice = value;
            }

        }

        public PortDetail Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
            }
        }

    }
}
