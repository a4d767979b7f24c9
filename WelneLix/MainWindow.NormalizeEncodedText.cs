/*
 * Rewrites a string in place using one of three table-driven passes of ordered substring
 * replacements, each keyed on strings fetched by number from EncodedStrings.Get. The first pass
 * runs when the text begins with entry 36060 in any letter case. It sends the text through Decode
 * and then, if entry 40681 is present, through a long replacement chain. The second pass runs when
 * entry 42252 or 42273 appears anywhere and reuses most of that chain. The third runs when entry
 * 36060 occurs after the start and applies its own chain with no 40681 gate. At most one pass runs
 * per call, and any exception ends the work silently.
 */
using System;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Because text is passed by ref, each assignment below reaches the caller immediately; no
        /// local copy is published at the end, so a partial result survives an exception. A null
        /// argument makes the first IndexOf throw, the outer catch swallows it, and the caller's
        /// null comes back unchanged. Nothing is returned and no field of the form is read or
        /// written here.
        /// </summary>
        private void NormalizeEncodedText(ref string text) 
        {
            // Catches every exception from the lookups, the IndexOf tests and the Replace calls
            // alike, so the caller never sees a failure. A failure part way down a chain stops all
            // later steps but keeps the earlier ones: if step ten throws, steps one to nine stay
            // applied to the caller's text.
            try
            {
                // Comparing with exactly 0 under OrdinalIgnoreCase selects text that starts with
                // entry 36060 in any case; an occurrence further in gives a positive index and
                // falls through to the later tests. Since the else-if chain is exclusive, text
                // starting with this entry never reaches the third branch, even though that branch
                // looks for the same entry.
                if (text.IndexOf(EncodedStrings.Get(36060), 0, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Decode failures are swallowed here, locally, so the replacement chain below
                    // still gets its chance on the undecoded text instead of being skipped by the
                    // outer catch.
                    try
                    {
                        // Decode receives the whole text, including the leading entry that
                        // selected this branch.
                        string decoded = Decode(text);
                        // The assignment happens only if Decode returns normally, so on failure
                        // text keeps its value from before the call.
                        text = decoded;
                    }
                    catch
                    {
                    }
                    // The gate tests the text after the decode attempt, so whether the chain runs
                    // depends on Decode's output, not on the raw input. This IndexOf overload uses
                    // the current culture and is case-sensitive, unlike the ordinal,
                    // case-insensitive test that chose the branch, so a different-case form of
                    // entry 40681 does not open the gate.
                    if (text.IndexOf(EncodedStrings.Get(40681)) >= 0)
                    {
                        // Every step from here is a String.Replace, which matches ordinally and
                        // case-sensitively and replaces every occurrence, not just the first.
                        // Steps run strictly in order, each on the previous one's output, so a
                        // later step can match text an earlier step inserted. Moving, removing or
                        // reordering a step can change the final text even when each pair looks
                        // independent.
                        text = text.Replace(EncodedStrings.Get(40684), "");
                        // In most steps of this chain the search entry and its replacement entry
                        // are thirteen numbers apart (40697 and 40710 here), and the next search
                        // entry follows three after the replacement. When editing the table, keep
                        // each search entry paired with its own replacement so a step does not
                        // pick up a neighbour's partner.
                        text = text.Replace(EncodedStrings.Get(40697), EncodedStrings.Get(40710));
                        text = text.Replace(EncodedStrings.Get(40713), EncodedStrings.Get(40726));
                        text = text.Replace(EncodedStrings.Get(40729), EncodedStrings.Get(40742));
                        text = text.Replace(EncodedStrings.Get(40745), EncodedStrings.Get(40758));
                        text = text.Replace(EncodedStrings.Get(40761), EncodedStrings.Get(40774));
                        text = text.Replace(EncodedStrings.Get(40777), EncodedStrings.Get(40790));
                        text = text.Replace(EncodedStrings.Get(40793), EncodedStrings.Get(40806));
                        text = text.Replace(EncodedStrings.Get(40809), EncodedStrings.Get(40822));
                        text = text.Replace(EncodedStrings.Get(40825), EncodedStrings.Get(40838));
                        text = text.Replace(EncodedStrings.Get(40841), EncodedStrings.Get(40854));
                        text = text.Replace(EncodedStrings.Get(40857), EncodedStrings.Get(40870));
                        text = text.Replace(EncodedStrings.Get(40873), EncodedStrings.Get(40886));
                        // A step with an empty replacement deletes every occurrence of its search
                        // entry, so the text can shrink; every later step sees the shortened
                        // string.
                        text = text.Replace(EncodedStrings.Get(40889), "");
                        text = text.Replace(EncodedStrings.Get(40902), EncodedStrings.Get(40915));
                        text = text.Replace(EncodedStrings.Get(40918), EncodedStrings.Get(40931));
                        text = text.Replace(EncodedStrings.Get(40934), EncodedStrings.Get(40947));
                        text = text.Replace(EncodedStrings.Get(40950), EncodedStrings.Get(40963));
                        text = text.Replace(EncodedStrings.Get(40966), EncodedStrings.Get(40979));
                        text = text.Replace(EncodedStrings.Get(40982), EncodedStrings.Get(40995));
                        text = text.Replace(EncodedStrings.Get(40998), EncodedStrings.Get(41011));
                        text = text.Replace(EncodedStrings.Get(41014), EncodedStrings.Get(41027));
                        text = text.Replace(EncodedStrings.Get(41030), EncodedStrings.Get(41043));
                        text = text.Replace(EncodedStrings.Get(41046), EncodedStrings.Get(41059));
                        text = text.Replace(EncodedStrings.Get(41062), EncodedStrings.Get(41075));
                        text = text.Replace(EncodedStrings.Get(41078), EncodedStrings.Get(41091));
                        text = text.Replace(EncodedStrings.Get(41094), EncodedStrings.Get(41107));
                        text = text.Replace(EncodedStrings.Get(41110), EncodedStrings.Get(41123));
                        text = text.Replace(EncodedStrings.Get(41126), EncodedStrings.Get(41139));
                        text = text.Replace(EncodedStrings.Get(41142), EncodedStrings.Get(41155));
                        text = text.Replace(EncodedStrings.Get(41158), EncodedStrings.Get(41171));
                        text = text.Replace(EncodedStrings.Get(41174), EncodedStrings.Get(41187));
                        text = text.Replace(EncodedStrings.Get(41190), EncodedStrings.Get(41203));
                        text = text.Replace(EncodedStrings.Get(41206), EncodedStrings.Get(41219));
                        text = text.Replace(EncodedStrings.Get(41222), EncodedStrings.Get(41235));
                        text = text.Replace(EncodedStrings.Get(41238), EncodedStrings.Get(41251));
                        text = text.Replace(EncodedStrings.Get(41254), EncodedStrings.Get(41267));
                        text = text.Replace(EncodedStrings.Get(41270), EncodedStrings.Get(41283));
                        text = text.Replace(EncodedStrings.Get(41286), EncodedStrings.Get(41299));
                        text = text.Replace(EncodedStrings.Get(41302), EncodedStrings.Get(41315));
                        text = text.Replace(EncodedStrings.Get(41318), EncodedStrings.Get(41331));
                        text = text.Replace(EncodedStrings.Get(41334), EncodedStrings.Get(41347));
                        text = text.Replace(EncodedStrings.Get(41350), EncodedStrings.Get(41363));
                        text = text.Replace(EncodedStrings.Get(41366), EncodedStrings.Get(41379));
                        text = text.Replace(EncodedStrings.Get(41382), EncodedStrings.Get(41395));
                        text = text.Replace(EncodedStrings.Get(41398), EncodedStrings.Get(41411));
                        text = text.Replace(EncodedStrings.Get(41414), EncodedStrings.Get(41427));
                        text = text.Replace(EncodedStrings.Get(41430), EncodedStrings.Get(41443));
                        text = text.Replace(EncodedStrings.Get(41446), EncodedStrings.Get(41459));
                        text = text.Replace(EncodedStrings.Get(41462), EncodedStrings.Get(41475));
                        text = text.Replace(EncodedStrings.Get(41478), EncodedStrings.Get(41491));
                        text = text.Replace(EncodedStrings.Get(41494), EncodedStrings.Get(41507));
                        text = text.Replace(EncodedStrings.Get(41510), EncodedStrings.Get(41523));
                        text = text.Replace(EncodedStrings.Get(41526), EncodedStrings.Get(41539));
                        text = text.Replace(EncodedStrings.Get(41542), EncodedStrings.Get(41555));
                        // Another deletion in the middle of the chain. Later patterns are matched
                        // against the text with these characters gone, so dropping this step could
                        // change whether those patterns match across the spot where the characters
                        // stood.
                        text = text.Replace(EncodedStrings.Get(41558), "");
                        text = text.Replace(EncodedStrings.Get(41571), EncodedStrings.Get(41584));
                        text = text.Replace(EncodedStrings.Get(41587), EncodedStrings.Get(41600));
                        text = text.Replace(EncodedStrings.Get(41603), EncodedStrings.Get(41616));
                        text = text.Replace(EncodedStrings.Get(41619), EncodedStrings.Get(41632));
                        text = text.Replace(EncodedStrings.Get(41635), EncodedStrings.Get(41648));
                        text = text.Replace(EncodedStrings.Get(41651), EncodedStrings.Get(41664));
                        text = text.Replace(EncodedStrings.Get(41667), EncodedStrings.Get(41680));
                        text = text.Replace(EncodedStrings.Get(41683), EncodedStrings.Get(41696));
                        text = text.Replace(EncodedStrings.Get(41699), EncodedStrings.Get(41712));
                        text = text.Replace(EncodedStrings.Get(41715), EncodedStrings.Get(41728));
                        text = text.Replace(EncodedStrings.Get(41731), EncodedStrings.Get(41744));
                        text = text.Replace(EncodedStrings.Get(41747), EncodedStrings.Get(41760));
                        text = text.Replace(EncodedStrings.Get(41763), EncodedStrings.Get(41776));
                        text = text.Replace(EncodedStrings.Get(41779), EncodedStrings.Get(41792));
                        text = text.Replace(EncodedStrings.Get(41795), EncodedStrings.Get(41808));
                        text = text.Replace(EncodedStrings.Get(41811), EncodedStrings.Get(41824));
                        text = text.Replace(EncodedStrings.Get(41827), EncodedStrings.Get(41840));
                        text = text.Replace(EncodedStrings.Get(41843), EncodedStrings.Get(41856));
                        text = text.Replace(EncodedStrings.Get(41859), EncodedStrings.Get(41872));
                        text = text.Replace(EncodedStrings.Get(41875), EncodedStrings.Get(41888));
                        text = text.Replace(EncodedStrings.Get(41891), EncodedStrings.Get(41904));
                        text = text.Replace(EncodedStrings.Get(41907), EncodedStrings.Get(41920));
                        text = text.Replace(EncodedStrings.Get(41923), EncodedStrings.Get(41936));
                        text = text.Replace(EncodedStrings.Get(41939), EncodedStrings.Get(41952));
                        text = text.Replace(EncodedStrings.Get(41955), EncodedStrings.Get(41968));
                        text = text.Replace(EncodedStrings.Get(41971), EncodedStrings.Get(41984));
                        text = text.Replace(EncodedStrings.Get(41987), EncodedStrings.Get(42000));
                        text = text.Replace(EncodedStrings.Get(42003), EncodedStrings.Get(42016));
                        text = text.Replace(EncodedStrings.Get(42019), EncodedStrings.Get(42032));
                        text = text.Replace(EncodedStrings.Get(42035), EncodedStrings.Get(42048));
                        text = text.Replace(EncodedStrings.Get(42051), EncodedStrings.Get(42064));
                        text = text.Replace(EncodedStrings.Get(42067), EncodedStrings.Get(42080));
                        text = text.Replace(EncodedStrings.Get(42083), EncodedStrings.Get(42096));
                        text = text.Replace(EncodedStrings.Get(42099), EncodedStrings.Get(42112));
                        text = text.Replace(EncodedStrings.Get(42115), EncodedStrings.Get(42128));
                        text = text.Replace(EncodedStrings.Get(42131), EncodedStrings.Get(42144));
                        text = text.Replace(EncodedStrings.Get(42147), EncodedStrings.Get(42160));
                        text = text.Replace(EncodedStrings.Get(42163), EncodedStrings.Get(42176));
                        text = text.Replace(EncodedStrings.Get(42179), EncodedStrings.Get(42192));
                        text = text.Replace(EncodedStrings.Get(42195), EncodedStrings.Get(42208));
                        // This pair breaks the usual thirteen-number spacing (42211 to 42230) and
                        // appears only in this branch; the otherwise matching chain of the second
                        // branch skips it.
                        text = text.Replace(EncodedStrings.Get(42211), EncodedStrings.Get(42230));
                        // The chain ends by deleting entry 42233, which the second branch also
                        // removes. Here it is the last step, so nothing afterward can bring that
                        // entry back.
                        text = text.Replace(EncodedStrings.Get(42233), "");
                    }
                }
                else if (text.IndexOf(EncodedStrings.Get(42252), 0, StringComparison.OrdinalIgnoreCase) >= 0 || text.IndexOf(EncodedStrings.Get(42273), 0, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // Reached only when the text did not start with entry 36060 in any case but
                    // contains entry 42252 or 42273 anywhere, both matched ordinally ignoring
                    // case. There is no Decode call on this path. The same culture-sensitive,
                    // case-sensitive 40681 gate as in the first branch decides whether anything
                    // changes; if it fails, the method returns with text untouched.
                    if (text.IndexOf(EncodedStrings.Get(40681)) >= 0)
                    {
                        // Repeats the first branch's steps from the 40697 pair to the 42195 pair
                        // in the same order. It starts without that branch's removal of entry
                        // 40684 and skips the 42211 pair. Keeping the shared part in the same
                        // order in both branches keeps their results consistent for the steps they
                        // have in common.
                        text = text.Replace(EncodedStrings.Get(40697), EncodedStrings.Get(40710));
                        text = text.Replace(EncodedStrings.Get(40713), EncodedStrings.Get(40726));
                        text = text.Replace(EncodedStrings.Get(40729), EncodedStrings.Get(40742));
                        text = text.Replace(EncodedStrings.Get(40745), EncodedStrings.Get(40758));
                        text = text.Replace(EncodedStrings.Get(40761), EncodedStrings.Get(40774));
                        text = text.Replace(EncodedStrings.Get(40777), EncodedStrings.Get(40790));
                        text = text.Replace(EncodedStrings.Get(40793), EncodedStrings.Get(40806));
                        text = text.Replace(EncodedStrings.Get(40809), EncodedStrings.Get(40822));
                        text = text.Replace(EncodedStrings.Get(40825), EncodedStrings.Get(40838));
                        text = text.Replace(EncodedStrings.Get(40841), EncodedStrings.Get(40854));
                        text = text.Replace(EncodedStrings.Get(40857), EncodedStrings.Get(40870));
                        text = text.Replace(EncodedStrings.Get(40873), EncodedStrings.Get(40886));
                        // The same deletion as in the first branch, at the same position in the
                        // shared sequence.
                        text = text.Replace(EncodedStrings.Get(40889), "");
                        text = text.Replace(EncodedStrings.Get(40902), EncodedStrings.Get(40915));
                        text = text.Replace(EncodedStrings.Get(40918), EncodedStrings.Get(40931));
                        text = text.Replace(EncodedStrings.Get(40934), EncodedStrings.Get(40947));
                        text = text.Replace(EncodedStrings.Get(40950), EncodedStrings.Get(40963));
                        text = text.Replace(EncodedStrings.Get(40966), EncodedStrings.Get(40979));
                        text = text.Replace(EncodedStrings.Get(40982), EncodedStrings.Get(40995));
                        text = text.Replace(EncodedStrings.Get(40998), EncodedStrings.Get(41011));
                        text = text.Replace(EncodedStrings.Get(41014), EncodedStrings.Get(41027));
                        text = text.Replace(EncodedStrings.Get(41030), EncodedStrings.Get(41043));
                        text = text.Replace(EncodedStrings.Get(41046), EncodedStrings.Get(41059));
                        text = text.Replace(EncodedStrings.Get(41062), EncodedStrings.Get(41075));
                        text = text.Replace(EncodedStrings.Get(41078), EncodedStrings.Get(41091));
                        text = text.Replace(EncodedStrings.Get(41094), EncodedStrings.Get(41107));
                        text = text.Replace(EncodedStrings.Get(41110), EncodedStrings.Get(41123));
                        text = text.Replace(EncodedStrings.Get(41126), EncodedStrings.Get(41139));
                        text = text.Replace(EncodedStrings.Get(41142), EncodedStrings.Get(41155));
                        text = text.Replace(EncodedStrings.Get(41158), EncodedStrings.Get(41171));
                        text = text.Replace(EncodedStrings.Get(41174), EncodedStrings.Get(41187));
                        text = text.Replace(EncodedStrings.Get(41190), EncodedStrings.Get(41203));
                        text = text.Replace(EncodedStrings.Get(41206), EncodedStrings.Get(41219));
                        text = text.Replace(EncodedStrings.Get(41222), EncodedStrings.Get(41235));
                        text = text.Replace(EncodedStrings.Get(41238), EncodedStrings.Get(41251));
                        text = text.Replace(EncodedStrings.Get(41254), EncodedStrings.Get(41267));
                        text = text.Replace(EncodedStrings.Get(41270), EncodedStrings.Get(41283));
                        text = text.Replace(EncodedStrings.Get(41286), EncodedStrings.Get(41299));
                        text = text.Replace(EncodedStrings.Get(41302), EncodedStrings.Get(41315));
                        text = text.Replace(EncodedStrings.Get(41318), EncodedStrings.Get(41331));
                        text = text.Replace(EncodedStrings.Get(41334), EncodedStrings.Get(41347));
                        text = text.Replace(EncodedStrings.Get(41350), EncodedStrings.Get(41363));
                        text = text.Replace(EncodedStrings.Get(41366), EncodedStrings.Get(41379));
                        text = text.Replace(EncodedStrings.Get(41382), EncodedStrings.Get(41395));
                        text = text.Replace(EncodedStrings.Get(41398), EncodedStrings.Get(41411));
                        text = text.Replace(EncodedStrings.Get(41414), EncodedStrings.Get(41427));
                        text = text.Replace(EncodedStrings.Get(41430), EncodedStrings.Get(41443));
                        text = text.Replace(EncodedStrings.Get(41446), EncodedStrings.Get(41459));
                        text = text.Replace(EncodedStrings.Get(41462), EncodedStrings.Get(41475));
                        text = text.Replace(EncodedStrings.Get(41478), EncodedStrings.Get(41491));
                        text = text.Replace(EncodedStrings.Get(41494), EncodedStrings.Get(41507));
                        text = text.Replace(EncodedStrings.Get(41510), EncodedStrings.Get(41523));
                        text = text.Replace(EncodedStrings.Get(41526), EncodedStrings.Get(41539));
                        text = text.Replace(EncodedStrings.Get(41542), EncodedStrings.Get(41555));
                        // A deletion shared with the first branch; the steps after it work on the
                        // shortened text.
                        text = text.Replace(EncodedStrings.Get(41558), "");
                        text = text.Replace(EncodedStrings.Get(41571), EncodedStrings.Get(41584));
                        text = text.Replace(EncodedStrings.Get(41587), EncodedStrings.Get(41600));
                        text = text.Replace(EncodedStrings.Get(41603), EncodedStrings.Get(41616));
                        text = text.Replace(EncodedStrings.Get(41619), EncodedStrings.Get(41632));
                        text = text.Replace(EncodedStrings.Get(41635), EncodedStrings.Get(41648));
                        text = text.Replace(EncodedStrings.Get(41651), EncodedStrings.Get(41664));
                        text = text.Replace(EncodedStrings.Get(41667), EncodedStrings.Get(41680));
                        text = text.Replace(EncodedStrings.Get(41683), EncodedStrings.Get(41696));
                        text = text.Replace(EncodedStrings.Get(41699), EncodedStrings.Get(41712));
                        text = text.Replace(EncodedStrings.Get(41715), EncodedStrings.Get(41728));
                        text = text.Replace(EncodedStrings.Get(41731), EncodedStrings.Get(41744));
                        text = text.Replace(EncodedStrings.Get(41747), EncodedStrings.Get(41760));
                        text = text.Replace(EncodedStrings.Get(41763), EncodedStrings.Get(41776));
                        text = text.Replace(EncodedStrings.Get(41779), EncodedStrings.Get(41792));
                        text = text.Replace(EncodedStrings.Get(41795), EncodedStrings.Get(41808));
                        text = text.Replace(EncodedStrings.Get(41811), EncodedStrings.Get(41824));
                        text = text.Replace(EncodedStrings.Get(41827), EncodedStrings.Get(41840));
                        text = text.Replace(EncodedStrings.Get(41843), EncodedStrings.Get(41856));
                        text = text.Replace(EncodedStrings.Get(41859), EncodedStrings.Get(41872));
                        text = text.Replace(EncodedStrings.Get(41875), EncodedStrings.Get(41888));
                        text = text.Replace(EncodedStrings.Get(41891), EncodedStrings.Get(41904));
                        text = text.Replace(EncodedStrings.Get(41907), EncodedStrings.Get(41920));
                        text = text.Replace(EncodedStrings.Get(41923), EncodedStrings.Get(41936));
                        text = text.Replace(EncodedStrings.Get(41939), EncodedStrings.Get(41952));
                        text = text.Replace(EncodedStrings.Get(41955), EncodedStrings.Get(41968));
                        text = text.Replace(EncodedStrings.Get(41971), EncodedStrings.Get(41984));
                        text = text.Replace(EncodedStrings.Get(41987), EncodedStrings.Get(42000));
                        text = text.Replace(EncodedStrings.Get(42003), EncodedStrings.Get(42016));
                        text = text.Replace(EncodedStrings.Get(42019), EncodedStrings.Get(42032));
                        text = text.Replace(EncodedStrings.Get(42035), EncodedStrings.Get(42048));
                        text = text.Replace(EncodedStrings.Get(42051), EncodedStrings.Get(42064));
                        text = text.Replace(EncodedStrings.Get(42067), EncodedStrings.Get(42080));
                        text = text.Replace(EncodedStrings.Get(42083), EncodedStrings.Get(42096));
                        text = text.Replace(EncodedStrings.Get(42099), EncodedStrings.Get(42112));
                        text = text.Replace(EncodedStrings.Get(42115), EncodedStrings.Get(42128));
                        text = text.Replace(EncodedStrings.Get(42131), EncodedStrings.Get(42144));
                        text = text.Replace(EncodedStrings.Get(42147), EncodedStrings.Get(42160));
                        text = text.Replace(EncodedStrings.Get(42163), EncodedStrings.Get(42176));
                        text = text.Replace(EncodedStrings.Get(42179), EncodedStrings.Get(42192));
                        text = text.Replace(EncodedStrings.Get(42195), EncodedStrings.Get(42208));
                        // The tail of this branch differs from the first branch's: after removing
                        // entry 42233 it also removes entry 42284 and then rewrites entry 7127 as
                        // entry 3827.
                        text = text.Replace(EncodedStrings.Get(42233), "");
                        // Entry 42284 is also the replacement value of two steps in the third
                        // branch; on this path it is deleted instead.
                        text = text.Replace(EncodedStrings.Get(42284), "");
                        // As the final step, nothing after it can alter the entry 3827 text it
                        // inserts.
                        text = text.Replace(EncodedStrings.Get(7127), EncodedStrings.Get(3827));
                    }
                }
                else if (text.IndexOf(EncodedStrings.Get(36060)) > 0)
                {
                    // Reached only when neither earlier test matched and a culture-sensitive,
                    // case-sensitive search finds entry 36060 beyond position 0; a result of 0 or
                    // -1 skips this block and leaves text unchanged. This branch has no 40681 gate
                    // and no Decode call, so once selected its chain always runs. Many steps map a
                    // branch-specific search entry to a replacement entry the first branch also
                    // writes. For example, 42298 becomes entry 41475, the same output as the first
                    // branch's 41462 step, so keep such pairs in step if either table changes.
                    text = text.Replace(EncodedStrings.Get(42287), EncodedStrings.Get(42284));
                    text = text.Replace(EncodedStrings.Get(42298), EncodedStrings.Get(41475));
                    text = text.Replace(EncodedStrings.Get(42309), EncodedStrings.Get(41491));
                    text = text.Replace(EncodedStrings.Get(42320), EncodedStrings.Get(41507));
                    text = text.Replace(EncodedStrings.Get(42331), EncodedStrings.Get(41523));
                    text = text.Replace(EncodedStrings.Get(42342), EncodedStrings.Get(41539));
                    text = text.Replace(EncodedStrings.Get(42353), EncodedStrings.Get(41555));
                    text = text.Replace(EncodedStrings.Get(42364), EncodedStrings.Get(41584));
                    text = text.Replace(EncodedStrings.Get(42375), EncodedStrings.Get(41600));
                    text = text.Replace(EncodedStrings.Get(42386), EncodedStrings.Get(41616));
                    text = text.Replace(EncodedStrings.Get(42397), EncodedStrings.Get(41632));
                    text = text.Replace(EncodedStrings.Get(42408), EncodedStrings.Get(41648));
                    // Deletions are interleaved with rewrites here as in the other branches.
                    // Replace acts on the whole current string, so a later pattern that spans
                    // where these characters stood may match only after this removal.
                    text = text.Replace(EncodedStrings.Get(42419), "");
                    text = text.Replace(EncodedStrings.Get(42430), EncodedStrings.Get(41712));
                    text = text.Replace(EncodedStrings.Get(42441), EncodedStrings.Get(41728));
                    text = text.Replace(EncodedStrings.Get(42452), EncodedStrings.Get(41744));
                    text = text.Replace(EncodedStrings.Get(42463), EncodedStrings.Get(41760));
                    text = text.Replace(EncodedStrings.Get(42474), EncodedStrings.Get(41776));
                    text = text.Replace(EncodedStrings.Get(42485), EncodedStrings.Get(41792));
                    text = text.Replace(EncodedStrings.Get(42496), "");
                    text = text.Replace(EncodedStrings.Get(42507), EncodedStrings.Get(41824));
                    text = text.Replace(EncodedStrings.Get(42518), EncodedStrings.Get(41840));
                    text = text.Replace(EncodedStrings.Get(42529), EncodedStrings.Get(41347));
                    text = text.Replace(EncodedStrings.Get(42540), EncodedStrings.Get(41856));
                    text = text.Replace(EncodedStrings.Get(42551), EncodedStrings.Get(41872));
                    text = text.Replace(EncodedStrings.Get(42562), EncodedStrings.Get(41888));
                    text = text.Replace(EncodedStrings.Get(42573), EncodedStrings.Get(41904));
                    text = text.Replace(EncodedStrings.Get(42584), EncodedStrings.Get(41920));
                    text = text.Replace(EncodedStrings.Get(42595), EncodedStrings.Get(41936));
                    text = text.Replace(EncodedStrings.Get(42606), EncodedStrings.Get(41952));
                    // The second step in this branch that writes entry 42284, the value the second
                    // branch deletes.
                    text = text.Replace(EncodedStrings.Get(42617), EncodedStrings.Get(42284));
                    text = text.Replace(EncodedStrings.Get(42628), EncodedStrings.Get(41984));
                    text = text.Replace(EncodedStrings.Get(42639), EncodedStrings.Get(42000));
                    text = text.Replace(EncodedStrings.Get(42650), EncodedStrings.Get(42016));
                    text = text.Replace(EncodedStrings.Get(42661), EncodedStrings.Get(42032));
                    text = text.Replace(EncodedStrings.Get(42672), EncodedStrings.Get(42048));
                    text = text.Replace(EncodedStrings.Get(42683), EncodedStrings.Get(42064));
                    text = text.Replace(EncodedStrings.Get(42694), "");
                    text = text.Replace(EncodedStrings.Get(42705), EncodedStrings.Get(42096));
                    text = text.Replace(EncodedStrings.Get(42716), EncodedStrings.Get(42112));
                    text = text.Replace(EncodedStrings.Get(42727), EncodedStrings.Get(42128));
                    text = text.Replace(EncodedStrings.Get(42738), EncodedStrings.Get(42144));
                    text = text.Replace(EncodedStrings.Get(42749), EncodedStrings.Get(42160));
                    text = text.Replace(EncodedStrings.Get(42760), EncodedStrings.Get(42208));
                    // A run of consecutive deletions. Each acts on the text left by the previous
                    // one, so if one search entry contained another, their order would decide what
                    // gets removed.
                    text = text.Replace(EncodedStrings.Get(42771), "");
                    text = text.Replace(EncodedStrings.Get(42782), "");
                    text = text.Replace(EncodedStrings.Get(42793), "");
                    text = text.Replace(EncodedStrings.Get(42804), "");
                    text = text.Replace(EncodedStrings.Get(42815), "");
                    text = text.Replace(EncodedStrings.Get(42826), "");
                    text = text.Replace(EncodedStrings.Get(42837), "");
                    text = text.Replace(EncodedStrings.Get(42848), EncodedStrings.Get(40854));
                    text = text.Replace(EncodedStrings.Get(42859), "");
                    text = text.Replace(EncodedStrings.Get(42870), "");
                    // Rewrites to entry 14956, an entry used nowhere else in this method.
                    text = text.Replace(EncodedStrings.Get(42881), EncodedStrings.Get(14956));
                    text = text.Replace(EncodedStrings.Get(42892), "");
                    text = text.Replace(EncodedStrings.Get(42903), "");
                    text = text.Replace(EncodedStrings.Get(42914), "");
                    text = text.Replace(EncodedStrings.Get(42925), "");
                    text = text.Replace(EncodedStrings.Get(42936), "");
                    text = text.Replace(EncodedStrings.Get(42947), "");
                    text = text.Replace(EncodedStrings.Get(42958), "");
                    text = text.Replace(EncodedStrings.Get(42969), "");
                    text = text.Replace(EncodedStrings.Get(42980), "");
                    text = text.Replace(EncodedStrings.Get(42991), EncodedStrings.Get(41107));
                    text = text.Replace(EncodedStrings.Get(43002), "");
                    text = text.Replace(EncodedStrings.Get(43013), "");
                    text = text.Replace(EncodedStrings.Get(43024), "");
                    // From here on the replacement side mostly uses entries not written by earlier
                    // steps. Several of them are entries this method also uses as search or test
                    // keys, such as 7127, 36060 and 40681 further down.
                    text = text.Replace(EncodedStrings.Get(43035), EncodedStrings.Get(43046));
                    text = text.Replace(EncodedStrings.Get(43049), EncodedStrings.Get(3788));
                    text = text.Replace(EncodedStrings.Get(43060), EncodedStrings.Get(43071));
                    text = text.Replace(EncodedStrings.Get(43074), EncodedStrings.Get(43085));
                    // Writes entry 7127, the search key of the second branch's last step. The
                    // branch for this call is already chosen, so the inserted text is not
                    // rewritten again here.
                    text = text.Replace(EncodedStrings.Get(43088), EncodedStrings.Get(7127));
                    text = text.Replace(EncodedStrings.Get(43099), EncodedStrings.Get(43110));
                    text = text.Replace(EncodedStrings.Get(43115), EncodedStrings.Get(43126));
                    text = text.Replace(EncodedStrings.Get(43129), EncodedStrings.Get(31648));
                    text = text.Replace(EncodedStrings.Get(43140), EncodedStrings.Get(3830));
                    text = text.Replace(EncodedStrings.Get(43151), EncodedStrings.Get(43162));
                    text = text.Replace(EncodedStrings.Get(43165), EncodedStrings.Get(43176));
                    // Inserts entry 36060, the same entry that selects the first and third
                    // branches. The branch tests are not repeated after the chain, so the inserted
                    // text affects only later uses of the result.
                    text = text.Replace(EncodedStrings.Get(43179), EncodedStrings.Get(36060));
                    text = text.Replace(EncodedStrings.Get(43190), EncodedStrings.Get(3025));
                    text = text.Replace(EncodedStrings.Get(43201), EncodedStrings.Get(31654));
                    text = text.Replace(EncodedStrings.Get(43212), EncodedStrings.Get(36160));
                    // Inserts entry 40681, the gate entry of the first two branches; as with 36060
                    // above, no branch is re-evaluated within this call.
                    text = text.Replace(EncodedStrings.Get(43223), EncodedStrings.Get(40681));
                    text = text.Replace(EncodedStrings.Get(43234), EncodedStrings.Get(36007));
                    text = text.Replace(EncodedStrings.Get(43245), EncodedStrings.Get(43256));
                    text = text.Replace(EncodedStrings.Get(43259), EncodedStrings.Get(43270));
                    text = text.Replace(EncodedStrings.Get(43273), EncodedStrings.Get(43284));
                    // This deletion runs after the insertions above, so it also sees, and can
                    // remove, any occurrence of its search entry those steps created.
                    text = text.Replace(EncodedStrings.Get(43287), "");
                    text = text.Replace(EncodedStrings.Get(43298), EncodedStrings.Get(43309));
                    text = text.Replace(EncodedStrings.Get(43312), EncodedStrings.Get(43323));
                    text = text.Replace(EncodedStrings.Get(43326), EncodedStrings.Get(41219));
                    text = text.Replace(EncodedStrings.Get(43337), EncodedStrings.Get(43348));
                    text = text.Replace(EncodedStrings.Get(43351), EncodedStrings.Get(43362));
                    text = text.Replace(EncodedStrings.Get(43365), EncodedStrings.Get(43376));
                    text = text.Replace(EncodedStrings.Get(43379), EncodedStrings.Get(43390));
                    text = text.Replace(EncodedStrings.Get(43393), EncodedStrings.Get(43404));
                    text = text.Replace(EncodedStrings.Get(43407), EncodedStrings.Get(41411));
                    // Repeats the 42584 step from earlier in this branch. That earlier step
                    // already replaced every occurrence present then, so this one changes the text
                    // only if a step in between produced entry 42584 again.
                    text = text.Replace(EncodedStrings.Get(42584), EncodedStrings.Get(41920));
                    text = text.Replace(EncodedStrings.Get(43418), EncodedStrings.Get(43429));
                    text = text.Replace(EncodedStrings.Get(43432), EncodedStrings.Get(43443));
                    text = text.Replace(EncodedStrings.Get(43446), EncodedStrings.Get(43457));
                    text = text.Replace(EncodedStrings.Get(43460), EncodedStrings.Get(43471));
                    text = text.Replace(EncodedStrings.Get(43474), EncodedStrings.Get(43485));
                    text = text.Replace(EncodedStrings.Get(43488), EncodedStrings.Get(43499));
                    text = text.Replace(EncodedStrings.Get(43502), EncodedStrings.Get(43513));
                    text = text.Replace(EncodedStrings.Get(43516), EncodedStrings.Get(43527));
                    text = text.Replace(EncodedStrings.Get(43530), EncodedStrings.Get(43541));
                    text = text.Replace(EncodedStrings.Get(43544), EncodedStrings.Get(43555));
                    text = text.Replace(EncodedStrings.Get(43558), EncodedStrings.Get(41664));
                    text = text.Replace(EncodedStrings.Get(43569), EncodedStrings.Get(43580));
                    // Repeats the 43298 step from earlier; as with the 42584 repeat, it changes
                    // the text only where a step between the two produced entry 43298 anew. It is
                    // the last step of the branch, so text now holds the final value seen by the
                    // caller.
                    text = text.Replace(EncodedStrings.Get(43298), EncodedStrings.Get(43309));
                }
            }
            catch
            {
            }
        }
    }
}
