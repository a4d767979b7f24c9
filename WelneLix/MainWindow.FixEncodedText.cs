/*
 * Rewrites a text value in place by spotting one of several patterns, then running chains of
 * substring removals and substitutions whose texts are all fetched from EncodedStrings by integer
 * key. FixEncodedText picks a branch from where certain keyed texts occur in the value. It may run
 * Decode first, and it hands bulk substitution to ApplyTextReplacements, which walks a flat table
 * of key pairs. Each substitution works on the output of the one before, so both table order and
 * statement order shape the result. Any exception is swallowed, leaving the value as far as it had
 * got.
 */
using System;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Marks a replacement slot whose search text is deleted. It is checked only in odd slots,
        /// so it must never sit in an even slot, or -1 would be passed to EncodedStrings.Get as a
        /// search key.
        /// </summary>
        private const int RemoveText = -1;

        /// <summary>
        /// Flat list of key pairs: each even index holds the key of the text to find, and the next
        /// odd index holds the key of its replacement or RemoveText. The length must stay even, or
        /// the loop reads past the end.
        /// </summary>
        private static readonly int[] CommonTextReplacements =
        {
            40697, 40710, 40713, 40726, 40729, 40742, 40745, 40758, 40761, 40774,
            40777, 40790, 40793, 40806, 40809, 40822, 40825, 40838, 40841, 40854,
            40857, 40870, 40873, 40886, 40889, RemoveText, 40902, 40915, 40918, 40931,
            40934, 40947, 40950, 40963, 40966, 40979, 40982, 40995, 40998, 41011,
            41014, 41027, 41030, 41043, 41046, 41059, 41062, 41075, 41078, 41091,
            41094, 41107, 41110, 41123, 41126, 41139, 41142, 41155, 41158, 41171,
            41174, 41187, 41190, 41203, 41206, 41219, 41222, 41235, 41238, 41251,
            41254, 41267, 41270, 41283, 41286, 41299, 41302, 41315, 41318, 41331,
            41334, 41347, 41350, 41363, 41366, 41379, 41382, 41395, 41398, 41411,
            41414, 41427, 41430, 41443, 41446, 41459, 41462, 41475, 41478, 41491,
            41494, 41507, 41510, 41523, 41526, 41539, 41542, 41555, 41558, RemoveText,
            41571, 41584, 41587, 41600, 41603, 41616, 41619, 41632, 41635, 41648,
            41651, 41664, 41667, 41680, 41683, 41696, 41699, 41712, 41715, 41728,
            41731, 41744, 41747, 41760, 41763, 41776, 41779, 41792, 41795, 41808,
            41811, 41824, 41827, 41840, 41843, 41856, 41859, 41872, 41875, 41888,
            41891, 41904, 41907, 41920, 41923, 41936, 41939, 41952, 41955, 41968,
            41971, 41984, 41987, 42000, 42003, 42016, 42019, 42032, 42035, 42048,
            42051, 42064, 42067, 42080, 42083, 42096, 42099, 42112, 42115, 42128,
            42131, 42144, 42147, 42160, 42163, 42176, 42179, 42192, 42195, 42208
        };

        /// <summary>
        /// Same pair layout, used only when the key-36060 text appears after the start of the
        /// value. The pair 43298/43309 appears twice, so it runs again after every pair between its
        /// two copies.
        /// </summary>
        private static readonly int[] EmbeddedMarkerReplacements =
        {
            42287, 42284, 42298, 41475, 42309, 41491, 42320, 41507, 42331, 41523,
            42342, 41539, 42353, 41555, 42364, 41584, 42375, 41600, 42386, 41616,
            42397, 41632, 42408, 41648, 42419, RemoveText, 42430, 41712, 42441, 41728,
            42452, 41744, 42463, 41760, 42474, 41776, 42485, 41792, 42496, RemoveText,
            42507, 41824, 42518, 41840, 42529, 41347, 42540, 41856, 42551, 41872,
            42562, 41888, 42573, 41904, 42584, 41920, 42595, 41936, 42606, 41952,
            42617, 42284, 42628, 41984, 42639, 42000, 42650, 42016, 42661, 42032,
            42672, 42048, 42683, 42064, 42694, RemoveText, 42705, 42096, 42716, 42112,
            42727, 42128, 42738, 42144, 42749, 42160, 42760, 42208, 42771, RemoveText,
            42782, RemoveText, 42793, RemoveText, 42804, RemoveText, 42815, RemoveText, 42826, RemoveText,
            42837, RemoveText, 42848, 40854, 42859, RemoveText, 42870, RemoveText, 42881, 14956,
            42892, RemoveText, 42903, RemoveText, 42914, RemoveText, 42925, RemoveText, 42936, RemoveText,
            42947, RemoveText, 42958, RemoveText, 42969, RemoveText, 42980, RemoveText, 42991, 41107,
            43002, RemoveText, 43013, RemoveText, 43024, RemoveText, 43035, 43046, 43049, 3788,
            43060, 43071, 43074, 43085, 43088, 7127, 43099, 43110, 43115, 43126,
            43129, 31648, 43140, 3830, 43151, 43162, 43165, 43176, 43179, 36060,
            43190, 3025, 43201, 31654, 43212, 36160, 43223, 40681, 43234, 36007,
            43245, 43256, 43259, 43270, 43273, 43284, 43287, RemoveText, 43298, 43309,
            43312, 43323, 43326, 41219, 43337, 43348, 43351, 43362, 43365, 43376,
            43379, 43390, 43393, 43404, 43407, 41411, 42584, 41920, 43418, 43429,
            43432, 43443, 43446, 43457, 43460, 43471, 43474, 43485, 43488, 43499,
            43502, 43513, 43516, 43527, 43530, 43541, 43544, 43555, 43558, 41664,
            43569, 43580, 43298, 43309
        };

        private static void ApplyTextReplacements(ref string value, int[] replacements)
        {
            // Pairs run strictly in order, so a later pair sees text produced by earlier ones. For
            // example, with value "aXb" and a pair deleting "X", the result is "ab".
            for (int i = 0; i < replacements.Length; i += 2)
            {
                // Keys are resolved on every call, and RemoveText becomes an empty replacement,
                // which deletes each match.
                string replacement = replacements[i + 1] == RemoveText ? "" : EncodedStrings.Get(replacements[i + 1]);
                value = value.Replace(EncodedStrings.Get(replacements[i]), replacement);
            }
        }

        private void FixEncodedText(ref string value)
        {
            // If the value is null, the first IndexOf throws, the outer catch swallows it, and the
            // value stays null.
            try
            {
                // This case-insensitive check that the value starts with the key-36060 text takes
                // priority over both other branches.
                if (value.IndexOf(EncodedStrings.Get(36060), 0, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    try
                    {
                        // If Decode throws, the value keeps its undecoded text and processing
                        // carries on.
                        value = Decode(value);
                    }
                    catch
                    {
                    }
                    // IndexOf(string, int) is case- and culture-sensitive; the substitutions below
                    // run only if the key-40681 text is present after decoding.
                    if (!(value.IndexOf(EncodedStrings.Get(40681), 0) < 0))
                    {
                        value = value.Replace(EncodedStrings.Get(40684), "");
                        ApplyTextReplacements(ref value, CommonTextReplacements);
                        // This substitution and the deletion after it run after the table, so they
                        // act on its output.
                        value = value.Replace(EncodedStrings.Get(42211), EncodedStrings.Get(42230));
                        value = value.Replace(EncodedStrings.Get(42233), "");
                    }
                }
                else if (value.IndexOf(EncodedStrings.Get(42252), 0, StringComparison.OrdinalIgnoreCase) >= 0 || !(value.IndexOf(EncodedStrings.Get(42273), 0, StringComparison.OrdinalIgnoreCase) < 0))
                {
                    // Reached when the value does not start with the key-36060 text but contains
                    // the key-42252 or key-42273 text, ignoring case. The same key-40681 guard
                    // applies.
                    if (!(value.IndexOf(EncodedStrings.Get(40681), 0) < 0))
                    {
                        ApplyTextReplacements(ref value, CommonTextReplacements);
                        value = value.Replace(EncodedStrings.Get(42233), "");
                        value = value.Replace(EncodedStrings.Get(42284), "");
                        // This runs after the table and after the two deletions, so it only sees
                        // text they leave behind.
                        value = value.Replace(EncodedStrings.Get(7127), EncodedStrings.Get(3827));
                    }
                }
                else if (value.IndexOf(EncodedStrings.Get(36060), 0) > 0)
                {
                    // Reached only when the key-36060 text occurs past position 0, matched
                    // case-sensitively, and neither earlier test matched. Unlike the other
                    // branches, there is no key-40681 guard.
                    ApplyTextReplacements(ref value, EmbeddedMarkerReplacements);
                }
            }
            catch
            {
            }
        }
    }
}
