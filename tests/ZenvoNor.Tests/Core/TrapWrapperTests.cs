using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;
using ZenvoNor.Core;

namespace ZenvoNor.Tests.Core
{
    // The machine event manager's trap receiver: TrapWrapper registers with WinSNMP (here the
    // stubs/WinSnmp stand-in on a free UDP port of 127.0.0.1) and hands each received trap, decoded
    // into TrapEventArgs, to the SNMP trap handler.
    public class TrapWrapperTests : IClassFixture<TrapWrapperTests.Receiver>
    {
        public class Receiver : IDisposable
        {
            public readonly BlockingCollection<TrapEventArgs> Traps = new BlockingCollection<TrapEventArgs>();
            public readonly int Port;
            private readonly TrapWrapper wrapper;

            public Receiver()
            {
                using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    this.Port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
                }
                SnmpAPI.TrapPort = this.Port;
                this.wrapper = new TrapWrapper();
                this.wrapper.SNMPTrapHandler = new SNMPTrapHandler(args => this.Traps.Add(args));
                this.Started = this.wrapper.Start();
            }

            public bool Started { get; private set; }

            public void Dispose()
            {
                this.wrapper.Stop();
            }
        }

        private readonly Receiver receiver;

        public TrapWrapperTests(Receiver receiver)
        {
            this.receiver = receiver;
            Assert.True(receiver.Started);
        }

        private TrapEventArgs Send(byte[] datagram)
        {
            using (UdpClient client = new UdpClient())
            {
                client.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, this.receiver.Port));
            }
            TrapEventArgs args;
            Assert.True(this.receiver.Traps.TryTake(out args, 5000), "no trap reached the handler");
            return args;
        }

        #region BER
        private static byte[] Tlv(int tag, params byte[][] contents)
        {
            byte[] body = contents.SelectMany(c => c).ToArray();
            byte[] length = body.Length < 128 ? new[] { (byte)body.Length } : new[] { (byte)0x81, (byte)body.Length };
            return new[] { (byte)tag }.Concat(length).Concat(body).ToArray();
        }

        private static byte[] Int(long value, int tag = 0x02)
        {
            byte[] b = BitConverter.GetBytes(value).Reverse().SkipWhile((x, i) => i < 7 && x == 0).ToArray();
            if ((b[0] & 0x80) != 0) b = new byte[] { 0 }.Concat(b).ToArray();
            return Tlv(tag, b);
        }

        private static byte[] Oid(string oid)
        {
            uint[] a = oid.Split('.').Select(uint.Parse).ToArray();
            var body = new System.Collections.Generic.List<byte> { (byte)(40 * a[0] + a[1]) };
            foreach (uint arc in a.Skip(2))
            {
                var enc = new System.Collections.Generic.List<byte> { (byte)(arc & 0x7F) };
                for (uint x = arc >> 7; x != 0; x >>= 7) enc.Insert(0, (byte)((x & 0x7F) | 0x80));
                body.AddRange(enc);
            }
            return Tlv(0x06, body.ToArray());
        }

        private static byte[] VarBind(string oid, byte[] value)
        {
            return Tlv(0x30, Oid(oid), value);
        }

        private static byte[] V2Trap(params byte[][] varBinds)
        {
            return Tlv(0x30, Int(1), Tlv(0x04, System.Text.Encoding.ASCII.GetBytes("public")),
                Tlv(0xA7, Int(7), Int(0), Int(0), Tlv(0x30, varBinds)));
        }
        #endregion

        [Fact]
        public void V1EnterpriseSpecificTrapReachesTheHandler()
        {
            byte[] trap = Tlv(0x30, Int(0), Tlv(0x04, System.Text.Encoding.ASCII.GetBytes("public")),
                Tlv(0xA4, Oid("1.3.6.1.4.1.9.9"), Tlv(0x40, new byte[] { 10, 0, 0, 1 }), Int(6), Int(17), Int(1234, 0x43),
                    Tlv(0x30, VarBind("1.3.6.1.4.1.9.9.1.0", Tlv(0x04, System.Text.Encoding.ASCII.GetBytes("disk 2 failed"))))));

            TrapEventArgs args = this.Send(trap);

            Assert.IsNotType<PetEventArgs>(args);
            Assert.Equal("1.3.6.1.4.1.9.9", args.Enterprise);
            Assert.Equal(6, args.GenericTrap);
            Assert.Equal(17, args.SpecificTrap);
            Assert.Equal("public", args.Community);
            Assert.Equal(1234UL, args.TimeStamp);
            Assert.Equal("127.0.0.1", args.SourceAddress);
            Assert.Equal("disk 2 failed", System.Text.Encoding.ASCII.GetString((byte[])args.SnmpVarBindList["1.3.6.1.4.1.9.9.1.0"][0]));
            Assert.False(args.SnmpVarBindList.ContainsKey(TrapWrapper.SNMPTRAPOID_0));
        }

        [Fact]
        public void V2VendorTrapTakesItsSpecificNumberFromTheLastArcAfterZero()
        {
            TrapEventArgs args = this.Send(V2Trap(
                VarBind(TrapWrapper.SYSUPTIME_0, Int(5, 0x43)),
                VarBind(TrapWrapper.SNMPTRAPOID_0, Oid("1.3.6.1.4.1.9.0.70000"))));

            Assert.Equal(6, args.GenericTrap);
            Assert.Equal(70000, args.SpecificTrap);
            Assert.Equal("1.3.6.1.4.1.9", args.Enterprise);
        }
    }
}
