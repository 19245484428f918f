using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Xunit;
using ZenvoNor.OutOfBand;

namespace ZenvoNor.Tests.Sol
{
    // The SOL console's session (SolHandler, as the console's MainWindow creates and drives it):
    // RMCP+ session open, SOL payload activation and the answers to a payload held elsewhere,
    // characters both ways, and deactivation on close. The BMC side is a recording transport.
    public class SolSessionTests
    {
        private class Bmc : IRmcpClientControl
        {
            public readonly List<string> Calls = new List<string>();
            public readonly Queue<byte[]> Incoming = new Queue<byte[]>();
            public bool HeldElsewhere;
            public bool Opened;
            public IPAddress RemoteHostAddr { get { return IPAddress.Loopback; } }
            public string UserName { get { return "admin"; } }
            public string Password { get { return ""; } }
            public bool IsSessionOpened { get { return Opened; } }
            public int? CommandTimeout { get; set; }
            public void OpenRmcpSession() { lock (Calls) Calls.Add("open"); Opened = true; }
            public void CloseRmcpSession() { lock (Calls) Calls.Add("close"); Opened = false; }
            public byte[] SendCommand(byte netfn, byte cmd, byte[] reqData)
            {
                lock (Calls) Calls.Add(string.Format("{0:X2}/{1:X2}/{2:X2}{3:X2}{4:X2}", netfn, cmd, reqData[0], reqData[1], reqData[2]));
                if (cmd == 0x48 && HeldElsewhere)
                {
                    HeldElsewhere = false;
                    throw new PimIpmiCmpCodeException("active elsewhere", 0x80);
                }
                return null;
            }
            public byte SendSOLMessage(byte[] message, byte seqnum)
            {
                lock (Calls) Calls.Add("sol " + seqnum + " " + System.Text.Encoding.ASCII.GetString(message));
                lock (Incoming) Incoming.Enqueue(new byte[] { 0, seqnum, (byte)message.Length, 0 });
                return seqnum;
            }
            public bool PeekMessage() { lock (Incoming) return Incoming.Count > 0; }
            public byte[] ReceiveSOLMessage() { lock (Incoming) return Incoming.Dequeue(); }
        }

        private static SOLConfigurationValues Config()
        {
            return new SOLConfigurationValues(10000, 500, 5, TimeSpan.FromHours(-1));
        }

        [Fact]
        public void ASessionTakesOverAHeldPayloadPassesCharactersAndDeactivatesOnClose()
        {
            var bmc = new Bmc { HeldElsewhere = true };
            bmc.Incoming.Enqueue(new byte[] { 1, 0, 0, 0, (byte)'o', (byte)'k' });
            var handler = new SolHandler(() => bmc, Config());
            var connected = new ManualResetEventSlim();
            var received = new ManualResetEventSlim();
            string text = null;
            handler.AlreadyActivated += (o, e) => e.ForceActivate = true;
            handler.SolConnected += (o, e) => connected.Set();
            handler.MessageReceived += (o, e) => { text = System.Text.Encoding.ASCII.GetString(e.Message); received.Set(); };

            handler.Start();
            Assert.True(connected.Wait(5000));
            Assert.True(received.Wait(5000));
            handler.InputMessage(System.Text.Encoding.ASCII.GetBytes("ls"));
            SpinWait.SpinUntil(() => { lock (bmc.Calls) return bmc.Calls.Contains("sol 1 ls"); }, 5000);
            handler.Dispose();

            Assert.Equal("ok", text);
            Assert.Equal(new[] { "open", "06/48/0101C0", "06/49/010100", "06/48/0101C0", "sol 1 ls", "06/49/010100", "close" }, bmc.Calls);
        }

        [Fact]
        public void ARefusedTakeOverEndsTheSessionWithTheCompletionCode()
        {
            var bmc = new Bmc { HeldElsewhere = true };
            var handler = new SolHandler(() => bmc, Config());
            var failed = new ManualResetEventSlim();
            Exception error = null;
            handler.AlreadyActivated += (o, e) => e.ForceActivate = false;
            handler.ExceptionOccurred += (o, e) => { error = e.OccuredException; failed.Set(); };

            handler.Start();
            Assert.True(failed.Wait(5000));
            handler.Dispose();

            Assert.Equal(0x80, Assert.IsType<PimIpmiCmpCodeException>(error).CompletionCode);
            Assert.Equal(new[] { "open", "06/48/0101C0", "close" }, bmc.Calls);
        }
    }
}
