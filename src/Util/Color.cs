/*
 * Holds a colour as four byte channels: alpha, red, green and blue. Factory methods build one from
 * bytes, from ints reduced modulo 256, or from another colour with a new alpha.
 */
namespace Renbedor.DevTools.Classes.Util
{
    public class Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public Color(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color(a, r, g, b);
        }

        public static Color FromArgb(int a, int r, int g, int b)
        {
            // Each channel is reduced modulo 256 before the cast, so 300 becomes 44.
            return new Color((byte)(a % 256), (byte)(r % 256), (byte)(g % 256), (byte)(b % 256));
        }

        public static Color FromArgb(byte a, Color baseColor)
        {
            return new Color(a, baseColor.R, baseColor.G, baseColor.B);
        }
    }
}
