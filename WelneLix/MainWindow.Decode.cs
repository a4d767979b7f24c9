/*
 * Decodes text with &…- runs: characters outside a run are copied unchanged, and characters inside
 * a run map through a 6-bit table into 16-bit characters. A helper writes leftover bits and the
 * closing '-'.
 */
using System.Linq;

using System.Windows.Forms;


using System.Text;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        public static string Decode(string text)
        {
            StringBuilder builder = new StringBuilder();
            // These variables track whether decoding is inside a run. bits accumulates 6-bit
            // groups, and bitCount counts the bits not yet consumed.
            bool inEncodedRun = false;
            int bitCount = 0;
            int bits = 0;
            int position = 0;
            while (position < text.Length)
            {
                char c = text[position++];
                if (inEncodedRun)
                {
                    if (c == '-')
                    {
                        inEncodedRun = false;
                        // Leftover bits are dropped when a run ends, so the next run starts
                        // aligned.
                        bitCount = bits = 0;
                    }
                    else
                    {
                        if (c > '\u007F')
                            // return text when there's a non-standard character
                            return text;
                        byte value = modifiedBase64DecodeTable[c];
                        if (value == byte.MaxValue)
                            return text; // return text when there's no valid decode char
                        bits = bits << 6 | value;
                        bitCount = bitCount + 6;
                        if (bitCount >= 16)
                        {
                            // This takes the top 16 unconsumed bits. After three characters
                            // bitCount is 18, so the code shifts by 2 and masks, and the 2
                            // leftover bits carry into the next character.
                            char ch = (char)(bits >> (bitCount - 16) & ushort.MaxValue);
                            builder.Append(ch);
                            bitCount = bitCount - 16;
                        }
                    }
                }
                else if (c == '&' && position < text.Length)
                {
                    // "&-" is an escaped literal ampersand. A trailing '&' is appended as an
                    // ordinary character.
                    if (text[position] == '-')
                    {
                        builder.Append('&');
                        ++position;
                    }
                    else
                        inEncodedRun = true;
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }
        private static void AppendEncodedTail(StringBuilder builder, int bits, int bitCount)
        {
            if (bitCount > 0)
            {
                // This left-pads the leftover bits into one 6-bit index. For example, bitCount 4
                // shifts left by 2.
                int index = bits << (6 - bitCount) & 63;
                builder.Append("TXjwu6CrGRQcl8JVLhidHyFWvwH"[index]);
            }
            // The '-' closes the run even when no bits are left over.
            builder.Append('-');
        }
    }
}
