/*
 * Reads LAN configuration from the BMC over the transport network function. Its single command
 * fetches the MAC address parameter of a given channel and returns the six address bytes. Failures
 * follow the shared pattern: PimIpmiClientException is rethrown after a thread-abort check, and
 * anything else is wrapped in PimIpmiSystemException.
 */
using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// Transportに関するコマンドを実行するクラス
    /// </summary>
    public class StdTransCmds : CommandBase, ITransCmds
    {
        private const Netfn netfn = Netfn.Transport;
        private const byte GET_LAN_CONFIGURATION_PARAMETERS = 0x02;
        private const byte RESPONSE_MACADDRESS_LENGTH = 6;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="rmcp"></param>
        public StdTransCmds(IRmcpClientControl rmcp)
            : base(rmcp)
        {
        }

        /// <summary>
        /// Parameter selector values for Get LAN Configuration Parameters; only MacAddress is sent
        /// here.
        /// </summary>
        private enum ParameterSelector : byte
        {
            SetInProgress = 0,
            AuthenticationTypeSupport = 1,
            AuthenticationTypeEnables = 2,
            IpAddress = 3,
            IpAddressSource = 4,
            MacAddress = 5,
            SubnetMask = 6,
            IpV4Header = 7,
            PrimaryRmcpPort = 8,
            SecondaryRmcpPort = 9,
            BmcGeneratedArp = 10,
            GratuitousArp = 11,
            DefaultGateway = 12,
            DefaultGatewayMacAddress = 13,
            BackupGateway = 14,
            BackupGatewayMacAddress = 15,
            CommunityString = 16,
            NumberOfDestinations = 17,
            DestinationType = 18,
            DestinationAddress = 19,
            VlanId = 20,
            VlanPriority = 21,
            RmcpEntrySupport = 22,
            RmcpEntries = 23,
            RmcpPrivilegeLevels = 24,
            RmcpVlanTags = 25,
        };

        /// <summary>
        /// GetBmcMacAddressコマンドを実行する
        /// </summary>
        /// <param name="channelNumber"></param>
        /// <returns></returns>
        public byte[] GetBmcMacAddress(byte channelNumber)
        {
            try
            {
                Logging.Start(Utility.GetMethodName(),
                    Loglevel.Occur);

                // The request is four bytes: the channel number, selector 5 (MacAddress), and two
                // zero bytes.
                ByteBuffer bb = ByteBuffer.LittleEndian.Allocate(4)
                    .PackByte(channelNumber)
                    .PackByte((byte)(ParameterSelector.MacAddress))
                    .PackByte(new byte[1])
                    .PackByte(new byte[1]);

                byte[] res = this.SendCommand(Netfn.Transport, GET_LAN_CONFIGURATION_PARAMETERS, bb.Array);

                // The response must be exactly 7 bytes: one leading byte followed by the address.
                // The leading byte is dropped on return, so an address 00-11-22-33-44-55 comes
                // back as those six bytes in order.
                if (res == null || res.Length != 7)
                {
                    throw new PimIpmiAnalyzeException(
                        "Response Data invalid length" + Utility.BytesToString(res));
                }

                Logging.End(Utility.GetMethodName(), Loglevel.Occur);

                return Utility.GetDumpSubsetBySize(res, 1, res.Length - 1);
            }
            catch (PimIpmiClientException e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw;
            }
            catch (Exception e)
            {
                Logging.Error(Utility.GetMethodName(), e);
                Utility.CheckThreadAbortException(e);
                throw new PimIpmiSystemException(Utility.GetMethodName(), e);
            }
        }
    }
}
