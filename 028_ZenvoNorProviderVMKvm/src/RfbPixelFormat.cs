// The RFB pixel formats that the console captors name (ZenvoNor.Net.Rfb), not in the tree: the
// true-colour pixel format a client asks the server for with SetPixelFormat.
namespace ZenvoNor.Net.Rfb
{
    /// <summary>A true-colour RFB pixel format.</summary>
    public class RfbPixelFormat
    {
        public int BitsPerPixel { get; private set; }
        public int Depth { get; private set; }
        public bool BigEndian { get; private set; }
        public int RedMax { get; private set; }
        public int GreenMax { get; private set; }
        public int BlueMax { get; private set; }
        public int RedShift { get; private set; }
        public int GreenShift { get; private set; }
        public int BlueShift { get; private set; }

        public RfbPixelFormat(int bitsPerPixel, int depth, bool bigEndian, int redMax, int greenMax, int blueMax, int redShift, int greenShift, int blueShift)
        {
            BitsPerPixel = bitsPerPixel;
            Depth = depth;
            BigEndian = bigEndian;
            RedMax = redMax;
            GreenMax = greenMax;
            BlueMax = blueMax;
            RedShift = redShift;
            GreenShift = greenShift;
            BlueShift = blueShift;
        }

        /// <summary>The 16 bytes of the format as SetPixelFormat sends them.</summary>
        public byte[] ToBytes()
        {
            return new byte[] {
                (byte)BitsPerPixel, (byte)Depth, (byte)(BigEndian ? 1 : 0), 1,
                (byte)(RedMax >> 8), (byte)RedMax, (byte)(GreenMax >> 8), (byte)GreenMax, (byte)(BlueMax >> 8), (byte)BlueMax,
                (byte)RedShift, (byte)GreenShift, (byte)BlueShift, 0, 0, 0 };
        }
    }

    /// <summary>The pixel formats the captors ask for.</summary>
    public static class RfbPixelFormats
    {
        /// <summary>24-bit colour, 8 bits each of red, green and blue, in 32-bit little-endian pixels.</summary>
        public static readonly RfbPixelFormat Bit24Rgb888 = new RfbPixelFormat(32, 24, false, 255, 255, 255, 16, 8, 0);
    }
}
