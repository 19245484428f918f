using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;
using ZenvoNor.OutOfBand.Rmcp;

namespace ZenvoNor.Tests.OutOfBand
{
    // A session-less IPMI command goes out as one RMCP/IPMI v1.5 LAN packet and the BMC's reply
    // packet is unwrapped to the completion code and response data. The BMC is a UDP peer here.
    public class RmcpSessionlessTests
    {
        [Fact]
        public void GetDeviceIdRequestIsFramedAndTheReplyDataIsReturned()
        {
            using (var bmc = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int port = ((IPEndPoint)bmc.Client.LocalEndPoint).Port;
                byte[] request = null;
                var peer = Task.Run(() =>
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    request = bmc.Receive(ref from);
                    // IPMI message: rqAddr, netFn App response / LUN, checksum, rsAddr, rqSeq, cmd,
                    // completion code, device ID, revision, checksum.
                    byte[] message = { 0x81, 0x1C, 0x63, 0x20, request[18], 0x01, 0x00, 0x20, 0x81, 0x00 };
                    int sum = 0;
                    for (int i = 3; i < message.Length - 1; i++) sum += message[i];
                    message[message.Length - 1] = (byte)(0x100 - (sum & 0xFF));
                    var reply = new byte[14 + message.Length];
                    new byte[] { 0x06, 0x00, 0xFF, 0x07 }.CopyTo(reply, 0);
                    reply[13] = (byte)message.Length;
                    message.CopyTo(reply, 14);
                    bmc.Send(reply, reply.Length, from);
                });

                byte[] data = RmcpClient.DoSessionLess("127.0.0.1", port, 0, 0, 0x06, 0x01, null, null, null);

                Assert.True(peer.Wait(5000));
                // RMCP header (ASF class 7 = IPMI), no auth, zero session, then a 7-byte message
                // to the BMC (0x20), netFn App (0x06 << 2), header checksum, console 0x81, Get
                // Device ID (0x01) and the trailing checksum.
                Assert.Equal(new byte[] { 0x06, 0x00, 0xFF, 0x07, 0x00, 0, 0, 0, 0, 0, 0, 0, 0, 0x07 },
                    Sub(request, 0, 14));
                Assert.Equal(new byte[] { 0x20, 0x18, 0xC8, 0x81 }, Sub(request, 14, 4));
                Assert.Equal(0x01, request[19]);
                Assert.Equal(0, (0x81 + request[18] + 0x01 + request[20]) & 0xFF);
                Assert.Equal(new byte[] { 0x00, 0x20, 0x81 }, data);
            }
        }

        [Fact]
        public void InvalidLocalPortIsReportedAsParameterErrorOfInitialization()
        {
            var ex = Assert.Throws<IpmiInitializeException>(() =>
                RmcpClient.DoSessionLess("127.0.0.1", 623, 70000, 0, 0x06, 0x01, null, null, null));
            // Initialization stage 10000000 + invalid parameter 1000 + INVALID_PORT 120.
            Assert.Equal(10001120, ex.ErrorCode);
        }

        private static byte[] Sub(byte[] bytes, int start, int length)
        {
            var result = new byte[length];
            Array.Copy(bytes, start, result, 0, length);
            return result;
        }
    }
}
