// The console screenshot client that GetConsoleThumbnailImage names (ZenvoNor.Net.Vnc), not in the
// tree: an RFB (VNC) 3.3-3.8 client that logs in (no security or VNC authentication), asks the
// server for one full frame in raw true-colour pixels and saves it scaled, in the format asked for.
// A XenServer console is reached through an HTTP CONNECT to its console location (TLS for https),
// with the manager's user and password as Basic credentials.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using ZenvoNor.Net.Rfb;

namespace ZenvoNor.Net.Vnc
{
    /// <summary>The VNC server could not be reached or broke the protocol.</summary>
    public class VncConnectionException : Exception
    {
        public VncConnectionException(string message) : base(message) { }
        public VncConnectionException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>The VNC server refused the login.</summary>
    public class VncCertificationException : Exception
    {
        public VncCertificationException(string message) : base(message) { }
    }

    /// <summary>Where and how to open a VNC channel.</summary>
    public class VncChannelFactory
    {
        public string Host { get; private set; }
        public int Port { get; private set; }
        public string Password { get; private set; }
        /// <summary>The XenServer console location to CONNECT to, or null for a plain VNC port.</summary>
        public Uri ConsoleLocation { get; private set; }
        public string UserName { get; private set; }
        public string UserPassword { get; private set; }

        public static VncChannelFactory CreateVncChannelFactory(string host, int port, string password)
        {
            return new VncChannelFactory { Host = host, Port = port, Password = password };
        }

        public static VncChannelFactory CreateXenVirtualConsoleChannelFactory(Uri location, string userName, string password)
        {
            return new VncChannelFactory { Host = location.Host, Port = location.Port, ConsoleLocation = location, UserName = userName, UserPassword = password };
        }
    }

    /// <summary>Takes one screenshot of a VNC console.</summary>
    public class VncScreenCaptor : IDisposable
    {
        private readonly VncChannelFactory factory;
        private readonly RfbPixelFormat pixelFormat;
        private TcpClient client;
        private Stream stream;

        /// <summary>Milliseconds to wait for the connection.</summary>
        public int ConnectTimeout { get; set; }

        /// <summary>Milliseconds to wait for each read of the server's answers.</summary>
        public int Timeout { get; set; }

        public VncScreenCaptor(VncChannelFactory factory)
            : this(factory, RfbPixelFormats.Bit24Rgb888)
        {
        }

        public VncScreenCaptor(VncChannelFactory factory, RfbPixelFormat pixelFormat)
        {
            this.factory = factory;
            this.pixelFormat = pixelFormat;
            ConnectTimeout = 20000;
            Timeout = 22000;
        }

        public void SaveScreenshot(Stream output, int width, int height, ImageFormat format)
        {
            try
            {
                Connect();
                int fbWidth, fbHeight;
                Handshake(out fbWidth, out fbHeight);
                using (Bitmap frame = ReadFrame(fbWidth, fbHeight))
                using (Bitmap scaled = new Bitmap(frame, width > 0 ? width : fbWidth, height > 0 ? height : fbHeight))
                {
                    scaled.Save(output, format);
                }
            }
            catch (IOException e) { throw new VncConnectionException(e.Message, e); }
            catch (SocketException e) { throw new VncConnectionException(e.Message, e); }
        }

        private void Connect()
        {
            client = new TcpClient();
            IAsyncResult ar = client.BeginConnect(factory.Host, factory.Port, null, null);
            if (!ar.AsyncWaitHandle.WaitOne(ConnectTimeout))
            {
                client.Close();
                throw new VncConnectionException(string.Format("Timed out connecting to {0}:{1}.", factory.Host, factory.Port));
            }
            client.EndConnect(ar);
            client.ReceiveTimeout = Timeout;
            client.SendTimeout = Timeout;
            stream = client.GetStream();
            if (factory.ConsoleLocation != null)
            {
                OpenConsoleTunnel();
            }
        }

        private void OpenConsoleTunnel()
        {
            Uri location = factory.ConsoleLocation;
            if (location.Scheme == Uri.UriSchemeHttps)
            {
                var ssl = new SslStream(stream);
                try
                {
                    ssl.AuthenticateAsClient(location.Host);
                }
                catch (System.Security.Authentication.AuthenticationException e)
                {
                    throw new VncCertificationException(e.Message);
                }
                stream = ssl;
            }
            string credentials = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(factory.UserName + ":" + factory.UserPassword));
            Write(System.Text.Encoding.ASCII.GetBytes(string.Format(
                "CONNECT {0} HTTP/1.0\r\nHost: {1}\r\nAuthorization: Basic {2}\r\n\r\n", location.PathAndQuery, location.Host, credentials)));
            string status = null;
            string line;
            while ((line = ReadLine()).Length > 0)
            {
                if (status == null) status = line;
            }
            string[] parts = (status ?? string.Empty).Split(' ');
            if (parts.Length < 2 || !parts[0].StartsWith("HTTP/"))
            {
                throw new VncConnectionException("Not an HTTP answer: " + status);
            }
            if (parts[1] == "401" || parts[1] == "403")
            {
                throw new VncCertificationException(status);
            }
            if (parts[1] != "200")
            {
                throw new VncConnectionException(status);
            }
        }

        private string ReadLine()
        {
            var line = new StringBuilder();
            while (true)
            {
                char c = (char)ReadBytes(1)[0];
                if (c == '\n') return line.ToString();
                if (c != '\r') line.Append(c);
            }
        }

        private void Handshake(out int fbWidth, out int fbHeight)
        {
            string version = System.Text.Encoding.ASCII.GetString(ReadBytes(12));
            if (!version.StartsWith("RFB "))
            {
                throw new VncConnectionException("Not an RFB server: " + version.Trim());
            }
            int minor = int.Parse(version.Substring(8, 3));
            if (minor > 8) minor = 8;
            if (minor != 3 && minor != 7 && minor != 8) minor = 3;
            Write(System.Text.Encoding.ASCII.GetBytes(string.Format("RFB 003.{0:000}\n", minor)));

            bool withPassword = !string.IsNullOrEmpty(factory.Password);
            int security;
            if (minor == 3)
            {
                security = ReadInt32();
                if (security == 0) throw new VncConnectionException(ReadReason());
            }
            else
            {
                byte[] types = ReadBytes(ReadBytes(1)[0]);
                if (types.Length == 0) throw new VncConnectionException(ReadReason());
                security = Array.IndexOf(types, (byte)(withPassword ? 2 : 1)) >= 0 ? (withPassword ? 2 : 1)
                    : Array.IndexOf(types, (byte)1) >= 0 ? 1 : Array.IndexOf(types, (byte)2) >= 0 ? 2 : 0;
                if (security == 0) throw new VncCertificationException("No supported security type.");
                Write(new byte[] { (byte)security });
            }
            if (security == 2)
            {
                Write(EncryptChallenge(ReadBytes(16), factory.Password ?? string.Empty));
            }
            if (security == 2 || minor == 8)
            {
                if (ReadInt32() != 0)
                {
                    throw new VncCertificationException(minor == 8 ? ReadReason() : "Authentication failed.");
                }
            }

            Write(new byte[] { 1 });   // ClientInit: shared
            fbWidth = ReadUInt16();
            fbHeight = ReadUInt16();
            ReadBytes(16);             // the server's pixel format
            ReadBytes(ReadInt32());    // the desktop name

            // SetPixelFormat: the format asked for (true colour).
            Write(new byte[] { 0, 0, 0, 0 });
            Write(pixelFormat.ToBytes());
            // SetEncodings: raw only.
            Write(new byte[] { 2, 0, 0, 1, 0, 0, 0, 0 });
            // FramebufferUpdateRequest: the whole screen, not incremental.
            Write(new byte[] { 3, 0, 0, 0, 0, 0, (byte)(fbWidth >> 8), (byte)fbWidth, (byte)(fbHeight >> 8), (byte)fbHeight });
        }

        private Bitmap ReadFrame(int fbWidth, int fbHeight)
        {
            var frame = new Bitmap(Math.Max(fbWidth, 1), Math.Max(fbHeight, 1), PixelFormat.Format32bppRgb);
            while (true)
            {
                byte type = ReadBytes(1)[0];
                switch (type)
                {
                    case 0: // FramebufferUpdate
                        ReadBytes(1);
                        int rects = ReadUInt16();
                        for (int r = 0; r < rects; r++)
                        {
                            int x = ReadUInt16(), y = ReadUInt16(), w = ReadUInt16(), h = ReadUInt16();
                            int encoding = ReadInt32();
                            if (encoding != 0) throw new VncConnectionException("Unexpected encoding " + encoding + ".");
                            int size = pixelFormat.BitsPerPixel / 8;
                            byte[] pixels = ReadBytes(w * h * size);
                            for (int j = 0; j < h; j++)
                                for (int i = 0; i < w; i++)
                                {
                                    int p = (j * w + i) * size, v = 0;
                                    for (int k = 0; k < size; k++)
                                        v |= pixels[p + k] << (8 * (pixelFormat.BigEndian ? size - 1 - k : k));
                                    frame.SetPixel(x + i, y + j, Color.FromArgb(
                                        ((v >> pixelFormat.RedShift) & pixelFormat.RedMax) * 255 / pixelFormat.RedMax,
                                        ((v >> pixelFormat.GreenShift) & pixelFormat.GreenMax) * 255 / pixelFormat.GreenMax,
                                        ((v >> pixelFormat.BlueShift) & pixelFormat.BlueMax) * 255 / pixelFormat.BlueMax));
                                }
                        }
                        return frame;
                    case 1: // SetColourMapEntries
                        ReadBytes(3);
                        ReadBytes(ReadUInt16() * 6);
                        break;
                    case 2: // Bell
                        break;
                    case 3: // ServerCutText
                        ReadBytes(3);
                        ReadBytes(ReadInt32());
                        break;
                    default:
                        throw new VncConnectionException("Unexpected server message " + type + ".");
                }
            }
        }

        /// <summary>VNC authentication: DES over the challenge, keyed by the password's first 8
        /// bytes with the bits of each byte reversed.</summary>
        private static byte[] EncryptChallenge(byte[] challenge, string password)
        {
            byte[] key = new byte[8];
            byte[] pw = System.Text.Encoding.ASCII.GetBytes(password);
            for (int i = 0; i < 8 && i < pw.Length; i++)
            {
                byte b = pw[i], rev = 0;
                for (int bit = 0; bit < 8; bit++) { rev = (byte)((rev << 1) | (b & 1)); b >>= 1; }
                key[i] = rev;
            }
            using (DES des = DES.Create())
            {
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.None;
                using (ICryptoTransform enc = des.CreateEncryptor(key, null))
                {
                    return enc.TransformFinalBlock(challenge, 0, challenge.Length);
                }
            }
        }

        private string ReadReason()
        {
            return System.Text.Encoding.UTF8.GetString(ReadBytes(ReadInt32()));
        }

        private int ReadUInt16()
        {
            byte[] b = ReadBytes(2);
            return (b[0] << 8) | b[1];
        }

        private int ReadInt32()
        {
            byte[] b = ReadBytes(4);
            return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
        }

        private byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) throw new VncConnectionException("The VNC server closed the connection.");
                read += n;
            }
            return buffer;
        }

        private void Write(byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        public void Dispose()
        {
            if (stream != null) stream.Dispose();
            if (client != null) client.Close();
            stream = null;
            client = null;
        }
    }
}
