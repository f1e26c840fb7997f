/*
 * Turns a markup string into a flat sequence of StyledLabel runs appended to an HtmlTextBlock. The
 * constructor cuts the input down with ExtractBody, escapes loose text with Normalize and
 * EscapeText, wraps the result in a single root and loads it into this XmlDocument, recording any
 * failure in the error list instead of throwing. ProcessChildren must be called afterwards: it
 * walks the tree depth-first through ProcessNode, which changes the shared current label for each
 * element and emits labels through ParseText or direct AddNode calls. Each nested node gets a
 * label built from its parent's label through the mappings list, so formatting set by an element
 * reaches its descendants. Colors, font sizes and image sources are resolved by ParseColor,
 * MapFontSize and the owner's RaiseResourceRequest.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using App.Layouts;
using Theme;

namespace App.Printing {
    /// <summary>
    /// Derives from XmlDocument, so the parsed tree is this instance itself and ProcessChildren
    /// reads its DocumentElement directly; every other field below is working state for one walk
    /// over that tree.
    /// </summary>
    internal sealed class HtmlLabelDocument : XmlDocument {
        /// <summary>
        /// Reader over the wrapped and escaped input; the constructor loads the document from it
        /// once and nothing else reads it.
        /// </summary>
        private XmlTextReader reader;
        /// <summary>
        /// Label that formatting currently applies to. ProcessNode replaces and changes it for
        /// every node, ParseText fills it, adds it to the block and then swaps in a new label built
        /// from it, so this one field carries style state across the whole recursive walk.
        /// </summary>
        private StyledLabel current;
        /// <summary>
        /// Target that receives every emitted label; it also creates the labels for top-level nodes
        /// and exposes the HtmlLabel settings read by the superscript, subscript and link branches.
        /// </summary>
        private HtmlTextBlock block;
        /// <summary>
        /// Counter raised once per text-bearing node; every label produced for that node's text is
        /// stamped with the same value through SetIndex, so labels from one node can be grouped.
        /// </summary>
        private int blockIndex;
        /// <summary>
        /// Raised at every superscript or subscript element and passed to SetWrapWidth, never
        /// lowered, so the third such element met in the document gets 3; top-level labels are
        /// given 0 instead.
        /// </summary>
        private int scriptCount;
        /// <summary>
        /// HtmlLabel whose RaiseResourceRequest lets the host supply or rewrite image sources in
        /// the image branch of ProcessNode.
        /// </summary>
        private HtmlLabel owner;
        /// <summary>
        /// Flipped at each ajgr element and copied to the label, so the first such element hides,
        /// the second unhides and so on; it is never reset during the walk.
        /// </summary>
        private bool hiddenState;

        /// <summary>
        /// Returns the live list rather than a copy, so a caller that keeps the reference also sees
        /// messages that ProcessChildren adds later.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public ArrayList Errors() {
            return errors;
        }
        /// <summary>
        /// Messages gathered instead of thrown: load failures, exceptions during processing,
        /// rejected font names and colors that could not be parsed.
        /// </summary>
        private ArrayList errors = new ArrayList();
        /// <summary>
        /// Characters ParseText splits text on. It stays empty unless the full constructor copies
        /// it from the block, and with an empty array IndexOfAny finds nothing, so every text run
        /// becomes a single label.
        /// </summary>
        private char[] wrapDelimiters = new char[0];
        /// <summary>
        /// Pairs each processed XmlNode with the label made for it, so a child can find its
        /// parent's label; it grows by one entry per node and is searched front to back.
        /// </summary>
        private ArrayList mappings = new ArrayList();
        /// <summary>
        /// Leaves the document unloaded with no owner or block; ProcessChildren on such an instance
        /// returns at once because DocumentElement is null.
        /// </summary>
        public HtmlLabelDocument() {
        }
        /// <summary>
        /// Order matters: the body is cut out first, then escaped, then wrapped and loaded, because
        /// each step works on the previous step's output.
        /// </summary>
        internal HtmlLabelDocument(string text, HtmlTextBlock textBlock, HtmlLabel label) {
            try {
                owner = label;
                block = textBlock;
                wrapDelimiters = textBlock.WordWrapDelimiters();
                // A null input comes back from ExtractBody as the afav string, so the steps after
                // it always get a non-null string.
                text = ExtractBody(text);
                text = Normalize(text);
                // Wrapping the text between two fixed strings gives the loaded document one
                // document element, whose direct children ProcessChildren iterates.
                reader = new XmlTextReader(new StringReader(App2.ResourceStrings.aitf() + text + App2.ResourceStrings.aitg()));
                reader.WhitespaceHandling = WhitespaceHandling.All;
                // With a null resolver the reader does not fetch external resources that the input
                // refers to.
                reader.XmlResolver = null;
                Load(reader);
            } catch (Exception ex) {
                // Nothing is rethrown; if loading stopped before a document element existed,
                // ProcessChildren later does nothing and the caller only sees this message in the
                // error list.
                errors.Add(App2.ResourceStrings.aith() + ex.Message);
            }
        }
        /// <summary>
        /// After mapping aiti to aitj and aitk to aitl, splits the text into regions that open with
        /// aitj and close with aitl. Text outside these regions is escaped with EscapeText, while
        /// each region is copied unescaped with its markers replaced by aitm and aitn. Text with no
        /// aitj at all is escaped as a whole.
        /// </summary>
        private static string Normalize(string text) {
            text = text.Replace(App2.ResourceStrings.aiti(), App2.ResourceStrings.aitj());
            text = text.Replace(App2.ResourceStrings.aitk(), App2.ResourceStrings.aitl());
            int start = text.IndexOf(App2.ResourceStrings.aitj());
            if (start < 0) {
                text = EscapeText(text);
            } else {
                int last = 0;
                // Accumulates escaped outside segments and raw regions in order; the text variable
                // itself is edited in place so indexes stay valid for the next search.
                string result = App2.ResourceStrings.afav();
                while (start >= 0) {
                    // The outside segment runs from the end of the previous region (or 0) up to
                    // this opening marker and is escaped before being appended.
                    string segment = text.Substring(last, start - last);
                    result += EscapeText(segment);
                    // Five characters are removed at the opening position, a fixed count that does
                    // not depend on the marker string, and aitm is put in their place.
                    text = text.Remove(start, 5);
                    text = text.Insert(start, App2.ResourceStrings.aitm());
                    // The closing marker is searched only from the opening position onward. If
                    // none follows, end is -1, Remove throws, and the constructor records the
                    // exception as a load error.
                    int end = text.IndexOf(App2.ResourceStrings.aitl(), start);
                    // Six characters are removed at the closing position, again a fixed count, and
                    // aitn is inserted there.
                    text = text.Remove(end, 6);
                    text = text.Insert(end, App2.ResourceStrings.aitn());
                    // Copies from the opening position through three characters past end, for
                    // example start 10 and end 20 copy 13 characters (indexes 10 to 22); last
                    // becomes 23 so the next outside segment begins right after them.
                    result += text.Substring(start, end - start + 3);
                    // Searches again from the start of the edited text; openings already handled
                    // have been rewritten, so the next hit lies past them.
                    start = text.IndexOf(App2.ResourceStrings.aitj());
                    last = end + 3;
                }
                // Any tail after the final region is escaped and appended; when the last region
                // ends exactly at the end of the text, result is used as it stands.
                if (last < text.Length) {
                    string rest = text.Substring(last, text.Length - last);
                    text = result + EscapeText(rest);
                } else {
                    text = result;
                }
            }
            return text;
        }
        /// <summary>
        /// Applies literal replacements in a fixed order, closes two tag kinds with CloseEmptyTags,
        /// runs the grouped entity replacements, then handles bare '&amp;' and unmatched '&lt;'.
        /// Every step sees the output of the steps before it, so reordering them changes what later
        /// replacements match.
        /// </summary>
        private static string EscapeText(string text) {
            text = text.Replace(App2.ResourceStrings.aito(), App2.ResourceStrings.aitp());
            text = text.Replace(App2.ResourceStrings.aitq(), App2.ResourceStrings.aitr());
            // Runs CloseEmptyTags for aget, the same name the image branch of ProcessNode tests
            // for.
            text = CloseEmptyTags(text, App2.ResourceStrings.aget());
            text = text.Replace(App2.ResourceStrings.aimz(), App2.ResourceStrings.aits());
            text = text.Replace(App2.ResourceStrings.agfc(), App2.ResourceStrings.afav());
            // Four different strings in a row are all mapped to the same ahva replacement.
            text = text.Replace(App2.ResourceStrings.agkq(), App2.ResourceStrings.ahva());
            text = text.Replace(App2.ResourceStrings.afqc(), App2.ResourceStrings.ahva());
            text = text.Replace(App2.ResourceStrings.aitt(), App2.ResourceStrings.ahva());
            text = text.Replace(App2.ResourceStrings.aitu(), App2.ResourceStrings.ahva());
            // Second CloseEmptyTags pass, for agek, the name the ProcessNode branch that emits
            // agkq labels tests for.
            text = CloseEmptyTags(text, App2.ResourceStrings.agek());
            text = text.Replace(App2.ResourceStrings.aitv(), App2.ResourceStrings.aitw());
            text = text.Replace(App2.ResourceStrings.aitx(), App2.ResourceStrings.aitw());
            // The grouped replacements run only when the text holds both an '&' and a ';';
            // otherwise they are skipped entirely. Inside, each group is gated by its own probe
            // string, so a group's replacements are attempted only when its probe occurs.
            if (text.IndexOf('&') != -1 && text.IndexOf(';') != -1) {
                if (text.IndexOf(App2.ResourceStrings.aity()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aitz(), App2.ResourceStrings.aiua());
                    text = text.Replace(App2.ResourceStrings.aiub(), App2.ResourceStrings.aiuc());
                    text = text.Replace(App2.ResourceStrings.aiud(), App2.ResourceStrings.aiue());
                    text = text.Replace(App2.ResourceStrings.aiuf(), App2.ResourceStrings.aiug());
                    text = text.Replace(App2.ResourceStrings.aiuh(), App2.ResourceStrings.aiui());
                    text = text.Replace(App2.ResourceStrings.aiuj(), App2.ResourceStrings.aiuk());
                    text = text.Replace(App2.ResourceStrings.aiul(), App2.ResourceStrings.aium());
                    text = text.Replace(App2.ResourceStrings.aiun(), App2.ResourceStrings.aiuo());
                    text = text.Replace(App2.ResourceStrings.aiup(), App2.ResourceStrings.aiuq());
                    text = text.Replace(App2.ResourceStrings.aiur(), App2.ResourceStrings.aius());
                }
                if (text.IndexOf(App2.ResourceStrings.aiut()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aiuu(), App2.ResourceStrings.aiuv());
                    text = text.Replace(App2.ResourceStrings.aiuw(), App2.ResourceStrings.aiux());
                    text = text.Replace(App2.ResourceStrings.aiuy(), App2.ResourceStrings.aiuz());
                    text = text.Replace(App2.ResourceStrings.aiva(), App2.ResourceStrings.aivb());
                    text = text.Replace(App2.ResourceStrings.aivc(), App2.ResourceStrings.aivd());
                    text = text.Replace(App2.ResourceStrings.aive(), App2.ResourceStrings.aivf());
                    text = text.Replace(App2.ResourceStrings.aivg(), App2.ResourceStrings.aivh());
                }
                if (text.IndexOf(App2.ResourceStrings.aivi()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aivj(), App2.ResourceStrings.aivk());
                    text = text.Replace(App2.ResourceStrings.aivl(), App2.ResourceStrings.aivm());
                    text = text.Replace(App2.ResourceStrings.aivn(), App2.ResourceStrings.aivo());
                    text = text.Replace(App2.ResourceStrings.aivp(), App2.ResourceStrings.aivq());
                    text = text.Replace(App2.ResourceStrings.aivr(), App2.ResourceStrings.aivs());
                }
                if (text.IndexOf(App2.ResourceStrings.aivt()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aivu(), App2.ResourceStrings.aivv());
                    text = text.Replace(App2.ResourceStrings.aivw(), App2.ResourceStrings.aivx());
                    text = text.Replace(App2.ResourceStrings.aivy(), App2.ResourceStrings.aivz());
                    text = text.Replace(App2.ResourceStrings.aiwa(), App2.ResourceStrings.aiwb());
                    text = text.Replace(App2.ResourceStrings.aiwc(), App2.ResourceStrings.aiwd());
                }
                if (text.IndexOf(App2.ResourceStrings.aiwe()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aiwf(), App2.ResourceStrings.aiwg());
                    text = text.Replace(App2.ResourceStrings.aiwh(), App2.ResourceStrings.aiwi());
                    text = text.Replace(App2.ResourceStrings.aiwj(), App2.ResourceStrings.aiwk());
                    text = text.Replace(App2.ResourceStrings.aiwl(), App2.ResourceStrings.aiwm());
                    text = text.Replace(App2.ResourceStrings.aiwn(), App2.ResourceStrings.aiwo());
                    text = text.Replace(App2.ResourceStrings.aiwp(), App2.ResourceStrings.aiwq());
                    text = text.Replace(App2.ResourceStrings.aiwr(), App2.ResourceStrings.aiws());
                    text = text.Replace(App2.ResourceStrings.aiwt(), App2.ResourceStrings.aiwu());
                    text = text.Replace(App2.ResourceStrings.aiwv(), App2.ResourceStrings.aiww());
                }
                if (text.IndexOf(App2.ResourceStrings.aiwx()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aiwy(), App2.ResourceStrings.aiwz());
                    text = text.Replace(App2.ResourceStrings.aixa(), App2.ResourceStrings.aixb());
                    text = text.Replace(App2.ResourceStrings.aixc(), App2.ResourceStrings.aixd());
                    text = text.Replace(App2.ResourceStrings.aixe(), App2.ResourceStrings.aixf());
                }
                if (text.IndexOf(App2.ResourceStrings.aixg()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aixh(), App2.ResourceStrings.aixi());
                    text = text.Replace(App2.ResourceStrings.aixj(), App2.ResourceStrings.aixk());
                    text = text.Replace(App2.ResourceStrings.aixl(), App2.ResourceStrings.aixm());
                    text = text.Replace(App2.ResourceStrings.aixn(), App2.ResourceStrings.aixo());
                    text = text.Replace(App2.ResourceStrings.aixp(), App2.ResourceStrings.aixq());
                    text = text.Replace(App2.ResourceStrings.aixr(), App2.ResourceStrings.aixs());
                    text = text.Replace(App2.ResourceStrings.aixt(), App2.ResourceStrings.aixu());
                    text = text.Replace(App2.ResourceStrings.aixv(), App2.ResourceStrings.aixw());
                    text = text.Replace(App2.ResourceStrings.aixx(), App2.ResourceStrings.aixy());
                    text = text.Replace(App2.ResourceStrings.aixz(), App2.ResourceStrings.aiya());
                }
                if (text.IndexOf(App2.ResourceStrings.aiyb()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aiyc(), App2.ResourceStrings.aiyd());
                    text = text.Replace(App2.ResourceStrings.aiye(), App2.ResourceStrings.aiyf());
                    text = text.Replace(App2.ResourceStrings.aiyg(), App2.ResourceStrings.aiyh());
                    text = text.Replace(App2.ResourceStrings.aiyi(), App2.ResourceStrings.aiyj());
                    text = text.Replace(App2.ResourceStrings.aiyk(), App2.ResourceStrings.aiyl());
                    text = text.Replace(App2.ResourceStrings.aiym(), App2.ResourceStrings.aiyn());
                    text = text.Replace(App2.ResourceStrings.aiyo(), App2.ResourceStrings.aiyp());
                    text = text.Replace(App2.ResourceStrings.aiyq(), App2.ResourceStrings.aiyr());
                }
                if (text.IndexOf(App2.ResourceStrings.aiys()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aiyt(), App2.ResourceStrings.aiyu());
                    text = text.Replace(App2.ResourceStrings.aiyv(), App2.ResourceStrings.aiyw());
                    text = text.Replace(App2.ResourceStrings.aiyx(), App2.ResourceStrings.aiyy());
                    text = text.Replace(App2.ResourceStrings.aiyz(), App2.ResourceStrings.aiza());
                    text = text.Replace(App2.ResourceStrings.aizb(), App2.ResourceStrings.aizc());
                    text = text.Replace(App2.ResourceStrings.aizd(), App2.ResourceStrings.aize());
                    text = text.Replace(App2.ResourceStrings.aizf(), App2.ResourceStrings.aizg());
                }
                if (text.IndexOf(App2.ResourceStrings.aizh()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aizi(), App2.ResourceStrings.aizj());
                }
                if (text.IndexOf(App2.ResourceStrings.aizk()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aizl(), App2.ResourceStrings.aizm());
                    text = text.Replace(App2.ResourceStrings.aizn(), App2.ResourceStrings.aizo());
                    text = text.Replace(App2.ResourceStrings.aizp(), App2.ResourceStrings.aizq());
                    text = text.Replace(App2.ResourceStrings.aizr(), App2.ResourceStrings.aizs());
                    text = text.Replace(App2.ResourceStrings.aizt(), App2.ResourceStrings.aizu());
                }
                if (text.IndexOf(App2.ResourceStrings.aizv()) != -1) {
                    text = text.Replace(App2.ResourceStrings.aizw(), App2.ResourceStrings.aizx());
                    text = text.Replace(App2.ResourceStrings.aizy(), App2.ResourceStrings.aizz());
                    text = text.Replace(App2.ResourceStrings.ajaa(), App2.ResourceStrings.ajab());
                    text = text.Replace(App2.ResourceStrings.ajac(), App2.ResourceStrings.ajad());
                }
                if (text.IndexOf(App2.ResourceStrings.ajae()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajaf(), App2.ResourceStrings.ajag());
                    text = text.Replace(App2.ResourceStrings.ajah(), App2.ResourceStrings.ajai());
                    text = text.Replace(App2.ResourceStrings.ajaj(), App2.ResourceStrings.ajak());
                    text = text.Replace(App2.ResourceStrings.ajal(), App2.ResourceStrings.ajam());
                    text = text.Replace(App2.ResourceStrings.ajan(), App2.ResourceStrings.ajao());
                    text = text.Replace(App2.ResourceStrings.ajap(), App2.ResourceStrings.ajaq());
                    text = text.Replace(App2.ResourceStrings.ajar(), App2.ResourceStrings.ajas());
                    text = text.Replace(App2.ResourceStrings.ajat(), App2.ResourceStrings.ajau());
                    text = text.Replace(App2.ResourceStrings.ajav(), App2.ResourceStrings.ajaw());
                }
                if (text.IndexOf(App2.ResourceStrings.ajax()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajay(), App2.ResourceStrings.ajaz());
                }
                if (text.IndexOf(App2.ResourceStrings.ajba()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajbb(), App2.ResourceStrings.ajbc());
                    text = text.Replace(App2.ResourceStrings.ajbd(), App2.ResourceStrings.ajbe());
                }
                if (text.IndexOf(App2.ResourceStrings.ajbf()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajbg(), App2.ResourceStrings.ajbh());
                    text = text.Replace(App2.ResourceStrings.ajbi(), App2.ResourceStrings.ajbj());
                }
                if (text.IndexOf(App2.ResourceStrings.ajbk()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajbl(), App2.ResourceStrings.ajbm());
                }
                if (text.IndexOf(App2.ResourceStrings.ajbn()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajbo(), App2.ResourceStrings.ajbp());
                    text = text.Replace(App2.ResourceStrings.ajbq(), App2.ResourceStrings.ajbr());
                    text = text.Replace(App2.ResourceStrings.ajbs(), App2.ResourceStrings.ajbt());
                    text = text.Replace(App2.ResourceStrings.ajbu(), App2.ResourceStrings.ajbv());
                }
                if (text.IndexOf(App2.ResourceStrings.ajbw()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajbx(), App2.ResourceStrings.ajby());
                    text = text.Replace(App2.ResourceStrings.ajbz(), App2.ResourceStrings.ajca());
                    text = text.Replace(App2.ResourceStrings.ajcb(), App2.ResourceStrings.ajcc());
                    text = text.Replace(App2.ResourceStrings.ajcd(), App2.ResourceStrings.ajce());
                    text = text.Replace(App2.ResourceStrings.ajcf(), App2.ResourceStrings.ajcg());
                    text = text.Replace(App2.ResourceStrings.ajch(), App2.ResourceStrings.ajci());
                    text = text.Replace(App2.ResourceStrings.ajcj(), App2.ResourceStrings.ajck());
                }
                if (text.IndexOf(App2.ResourceStrings.ajcl()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajcm(), App2.ResourceStrings.ajcn());
                }
                if (text.IndexOf(App2.ResourceStrings.ajco()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajcp(), App2.ResourceStrings.ajcq());
                    text = text.Replace(App2.ResourceStrings.ajcr(), App2.ResourceStrings.ajcs());
                    text = text.Replace(App2.ResourceStrings.ajct(), App2.ResourceStrings.ajcu());
                    text = text.Replace(App2.ResourceStrings.ajcv(), App2.ResourceStrings.ajcw());
                }
                if (text.IndexOf(App2.ResourceStrings.ajcx()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajcy(), App2.ResourceStrings.ajcz());
                }
                if (text.IndexOf(App2.ResourceStrings.ajda()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajdb(), App2.ResourceStrings.ajdc());
                    text = text.Replace(App2.ResourceStrings.ajdd(), App2.ResourceStrings.ajde());
                }
                if (text.IndexOf(App2.ResourceStrings.ajdf()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajdg(), App2.ResourceStrings.ajdh());
                    text = text.Replace(App2.ResourceStrings.ajdi(), App2.ResourceStrings.ajdj());
                    text = text.Replace(App2.ResourceStrings.ajdk(), App2.ResourceStrings.ajdl());
                }
                if (text.IndexOf(App2.ResourceStrings.ajdm()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajdn(), App2.ResourceStrings.ajdo());
                    text = text.Replace(App2.ResourceStrings.ajdp(), App2.ResourceStrings.ajdq());
                    text = text.Replace(App2.ResourceStrings.ajdr(), App2.ResourceStrings.ajds());
                    text = text.Replace(App2.ResourceStrings.ajdt(), App2.ResourceStrings.ajdu());
                    text = text.Replace(App2.ResourceStrings.ajdv(), App2.ResourceStrings.ajdw());
                    text = text.Replace(App2.ResourceStrings.ajdx(), App2.ResourceStrings.ajdy());
                    text = text.Replace(App2.ResourceStrings.ajdz(), App2.ResourceStrings.ajea());
                }
                if (text.IndexOf(App2.ResourceStrings.ajeb()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajec(), App2.ResourceStrings.ajed());
                    text = text.Replace(App2.ResourceStrings.ajee(), App2.ResourceStrings.ajef());
                    text = text.Replace(App2.ResourceStrings.ajeg(), App2.ResourceStrings.ajeh());
                    text = text.Replace(App2.ResourceStrings.ajei(), App2.ResourceStrings.ajej());
                }
                if (text.IndexOf(App2.ResourceStrings.ajek()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajel(), App2.ResourceStrings.ajem());
                }
                if (text.IndexOf(App2.ResourceStrings.ajen()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajeo(), App2.ResourceStrings.ajep());
                    text = text.Replace(App2.ResourceStrings.ajeq(), App2.ResourceStrings.ajer());
                    text = text.Replace(App2.ResourceStrings.ajes(), App2.ResourceStrings.ajet());
                    text = text.Replace(App2.ResourceStrings.ajeu(), App2.ResourceStrings.ajev());
                    text = text.Replace(App2.ResourceStrings.ajew(), App2.ResourceStrings.ajex());
                    text = text.Replace(App2.ResourceStrings.ajey(), App2.ResourceStrings.ajez());
                    text = text.Replace(App2.ResourceStrings.ajfa(), App2.ResourceStrings.ajfb());
                }
                if (text.IndexOf(App2.ResourceStrings.ajfc()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajfd(), App2.ResourceStrings.ajfe());
                    text = text.Replace(App2.ResourceStrings.ajff(), App2.ResourceStrings.ajfg());
                    text = text.Replace(App2.ResourceStrings.ajfh(), App2.ResourceStrings.ajfi());
                    text = text.Replace(App2.ResourceStrings.ajfj(), App2.ResourceStrings.ajfk());
                    text = text.Replace(App2.ResourceStrings.ajfl(), App2.ResourceStrings.ajfm());
                }
                if (text.IndexOf(App2.ResourceStrings.ajfn()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajfo(), App2.ResourceStrings.ajfp());
                    text = text.Replace(App2.ResourceStrings.ajfq(), App2.ResourceStrings.ajfr());
                }
                // ajbf is probed a second time here with a different set of replacements, so both
                // groups for it run when it occurs, this one after all groups in between.
                if (text.IndexOf(App2.ResourceStrings.ajbf()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajfs(), App2.ResourceStrings.ajft());
                    text = text.Replace(App2.ResourceStrings.ajfu(), App2.ResourceStrings.ajfv());
                    text = text.Replace(App2.ResourceStrings.ajfw(), App2.ResourceStrings.ajfx());
                }
                // ajek is also probed twice; this later group runs after the earlier ajek group
                // and sees its output.
                if (text.IndexOf(App2.ResourceStrings.ajek()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajfy(), App2.ResourceStrings.ajfz());
                    text = text.Replace(App2.ResourceStrings.ajga(), App2.ResourceStrings.ajgb());
                }
                if (text.IndexOf(App2.ResourceStrings.ajgc()) != -1) {
                    text = text.Replace(App2.ResourceStrings.ajgd(), App2.ResourceStrings.ajge());
                }
            }
            // Each '&' that is the last character or is not followed by '#' gets ajgf inserted
            // right after it; the scan then resumes one character past the '&', at the start of
            // the inserted text.
            int index = text.IndexOf('&');
            while (index > -1) {
                if (text.Length == index + 1 || text[index + 1] != '#') {
                    text = text.Insert(index + 1, App2.ResourceStrings.ajgf());
                }
                index = text.IndexOf('&', index + 1);
            }
            // A '<' is kept only when the next '<' or '>' after it is a '>'. With "a<b<c>", the
            // first '<' is followed by another '<' and is replaced by ajag, while the second is
            // closed by '>' and kept.
            index = text.IndexOf('<');
            char[] brackets = new char[] { '<', '>' };
            while (index > -1) {
                int next = text.IndexOfAny(brackets, index + 1);
                // No further bracket at all, or another '<' first, means this '<' opens nothing,
                // so it is removed and ajag is inserted at the same position.
                if (next == -1 || text[next] == '<') {
                    text = text.Remove(index, 1);
                    text = text.Insert(index, App2.ResourceStrings.ajag());
                }
                index = text.IndexOf('<', index + 1);
            }
            return text;
        }
        /// <summary>
        /// For each occurrence of agfu followed by tag, inserts agvh just before the next agfv when
        /// no ajgh appears before that agfv and the next agfu occurrence is not the matching ajgg
        /// plus tag. Occurrences with no agfv after them are left unchanged.
        /// </summary>
        private static string CloseEmptyTags(string text, string tag) {
            string openTag = App2.ResourceStrings.agfu() + tag;
            string closeTag = App2.ResourceStrings.ajgg() + tag;
            int index = text.IndexOf(openTag);
            while (index != -1) {
                // Stepping one character past the start of the open marker makes the searches
                // below skip that marker's first character.
                index++;
                int tagEnd = text.IndexOf(App2.ResourceStrings.agfv(), index);
                // A hit at or beyond tagEnd belongs to a later tag, so the condition below only
                // treats ajgh as present when it comes before tagEnd.
                int selfClose = text.IndexOf(App2.ResourceStrings.ajgh(), index);
                int closing = text.IndexOf(closeTag, index);
                // Compared with closing: when the first closing marker is also the next agfu
                // occurrence, the tag is immediately followed by its close and is left alone.
                int nextOpen = text.IndexOf(App2.ResourceStrings.agfu(), index);
                if ((selfClose == -1 || selfClose >= tagEnd) && (closing == -1 || closing != nextOpen) && tagEnd != -1) {
                    text = text.Insert(tagEnd, App2.ResourceStrings.agvh());
                }
                // After an insertion the text has grown, but the search resumes just past the
                // current marker, which lies before the insertion point.
                index = text.IndexOf(openTag, index + 1);
            }
            return text;
        }
        /// <summary>
        /// Cuts the text down to the part starting at ajgi when that marker is present, compared
        /// case-insensitively with the invariant culture. A null input gives the afav string; text
        /// without the marker is returned unchanged.
        /// </summary>
        private static string ExtractBody(string text) {
            if (text == null) {
                return App2.ResourceStrings.afav();
            }
            int start = CultureInfo.InvariantCulture.CompareInfo.IndexOf(text, App2.ResourceStrings.ajgi(), CompareOptions.IgnoreCase);
            if (start >= 0) {
                // The end marker is searched from six characters after start, a fixed skip; not
                // finding it keeps the full text.
                int end = CultureInfo.InvariantCulture.CompareInfo.IndexOf(text, App2.ResourceStrings.ajgj(), start + 6, CompareOptions.IgnoreCase);
                if (end > 0) {
                    // Keeps indexes start through end inclusive, e.g. start 3 and end 40 keep 38
                    // characters, so only the first character of the end marker is retained.
                    text = text.Substring(start, end - start + 1);
                }
            }
            return text;
        }
        /// <summary>
        /// Walks only the direct children of the document element here; descendants are reached
        /// through the recursion in ProcessNode.
        /// </summary>
        internal void ProcessChildren() {
            if (DocumentElement == null) {
                return;
            }
            try {
                foreach (XmlNode child in DocumentElement.ChildNodes) {
                    ProcessNode(child);
                }
            } catch (Exception ex) {
                errors.Add(App2.ResourceStrings.ajgk() + ex.Message);
            }
        }
        /// <summary>
        /// Sets up the label for this node, applies the element's own formatting to the shared
        /// current label, recurses into its children and finally adds any closing line breaks.
        /// Which labels get emitted depends on what the block already holds, so nodes must be
        /// processed in document order.
        /// </summary>
        private void ProcessNode(XmlNode node) {
            if (node == null) {
                return;
            }
            // Nodes whose parent is named ajgl get a fresh label from the block with wrap width 0;
            // deeper nodes take their parent's label from the mappings.
            if (node.ParentNode.Name == App2.ResourceStrings.ajgl()) {
                current = block.CreateNode(node);
                current.SetWrapWidth(0);
                mappings.Add(new NodeMapping(node, current));
            } else if (node.ParentNode != null) {
                // XmlNode.Equals is reference equality, so this finds the exact parent instance.
                // If no mapping exists for the parent, current is left as whatever the previous
                // node set.
                foreach (NodeMapping mapping in mappings) {
                    if (mapping.Node.Equals(node.ParentNode)) {
                        current = new StyledLabel(mapping.Label);
                        current.SetXmlNode(node);
                        current.SetParent(mapping.Label);
                        mappings.Add(new NodeMapping(node, current));
                        break;
                    }
                }
            }
            // Names are compared in invariant lowercase, so element matching ignores the case used
            // in the input.
            string name = node.Name.ToLower(CultureInfo.InvariantCulture);
            // Text branch: the node's InnerText is cut at each afqc after agfc has been turned
            // into afqc, each run goes through ParseText, and a separate afqc label goes between
            // runs.
            if (name == App2.ResourceStrings.ajgm()) {
                blockIndex++;
                current.SetIndex(blockIndex);
                int start = 0;
                string content = node.InnerText.Replace(App2.ResourceStrings.agfc(), App2.ResourceStrings.afqc());
                int found;
                do {
                    found = content.IndexOf(App2.ResourceStrings.afqc(), start);
                    if (found > -1) {
                        // A run is empty when the separator sits at start, so two separators in a
                        // row produce no empty ParseText call.
                        if (found != start) {
                            ParseText(content.Substring(start, found - start), block);
                        }
                        // A separator label is emitted only after a non-empty run and when more
                        // characters follow. For "ab" + separator + "cd", "ab" is parsed, one
                        // separator label is added, then "cd" is parsed with a fresh label.
                        if (found < content.Length - 1 && found != start) {
                            // ParseText leaves its last label already added to the block, so a new
                            // label must be built before the separator text is set.
                            current = new StyledLabel(current);
                            current.SetIndex(blockIndex);
                            current.SetText(App2.ResourceStrings.afqc());
                            block.AddNode(current);
                            if (found < content.Length - 1) {
                                current = new StyledLabel(current);
                                current.SetIndex(blockIndex);
                            }
                        }
                        // Moves one character past the found position before searching again.
                        start = found + 1;
                    }
                } while (found > -1);
                // Text after the last separator is parsed as a final run; content ending exactly
                // at a separator adds nothing more.
                if (start != content.Length) {
                    ParseText(content.Substring(start), block);
                }
                // Returning here skips the shared attribute loop, child recursion and closing
                // breaks, none of which apply to this node kind.
                return;
            }
            // These two node kinds bump the index and pass their whole InnerText to ParseText
            // without separator handling.
            if (name == App2.ResourceStrings.ajgn() || name == App2.ResourceStrings.ajgo()) {
                blockIndex++;
                current.SetIndex(blockIndex);
                ParseText(node.InnerText, block);
                return;
            }
            // parentLabel is set only by the list-container branch and is used after the children
            // to restore the outer list state; processChildren false skips both the shared
            // attribute loop and the recursion.
            StyledLabel parentLabel = null;
            bool processChildren = true;
            // Image branch: reads layout attributes into an ImageBlock, lets the owner adjust or
            // supply the image, otherwise loads it from an assembly resource or a file, then emits
            // it as its own label.
            if (name == App2.ResourceStrings.aget()) {
                string source = App2.ResourceStrings.afav();
                float width = 0f;
                float height = 0f;
                int border = 0;
                processChildren = false;
                ImageBlock image = new ImageBlock();
                // Names and values are lowercased for matching; the source is taken from the
                // unlowered value further down so path case survives.
                foreach (XmlAttribute attribute in node.Attributes) {
                    string attributeName = attribute.Name.ToLower(CultureInfo.InvariantCulture);
                    string value = attribute.Value.ToLower(CultureInfo.InvariantCulture);
                    // ajgs maps five values to ShapeKind; any other value leaves the ImageBlock's
                    // alignment as it was.
                    if (attributeName == App2.ResourceStrings.ajgs()) {
                        if (value == App2.ResourceStrings.agfo()) {
                            image.SetAlignment(ShapeKind.Center);
                        } else if (value == App2.ResourceStrings.agfn()) {
                            image.SetAlignment(ShapeKind.Left);
                        } else if (value == App2.ResourceStrings.ajhe()) {
                            image.SetAlignment(ShapeKind.Right);
                        } else if (value == App2.ResourceStrings.ajhf()) {
                            image.SetAlignment(ShapeKind.Top);
                        } else if (value == App2.ResourceStrings.ajhg()) {
                            image.SetAlignment(ShapeKind.Bottom);
                        }
                    } else if (attributeName == App2.ResourceStrings.ajgt()) {
                        // Numeric attributes that do not parse are ignored and leave the defaults,
                        // 0 for the width, height and border locals.
                        try {
                            width = float.Parse(value);
                            image.SetWidth(width);
                        } catch {
                        }
                    } else if (attributeName == App2.ResourceStrings.ajgu()) {
                        try {
                            height = float.Parse(value);
                            image.SetHeight(height);
                        } catch {
                        }
                    } else if (attributeName == App2.ResourceStrings.ajgw()) {
                        try {
                            border = int.Parse(value);
                            image.SetBorder(border);
                        } catch {
                        }
                    } else if (attributeName == App2.ResourceStrings.ajgv()) {
                        try {
                            int space = int.Parse(value);
                            image.hspace(space);
                        } catch {
                        }
                    } else if (attributeName == App2.ResourceStrings.ajgy()) {
                        try {
                            int space = int.Parse(value);
                            image.vspace(space);
                        } catch {
                        }
                    } else if (attributeName == App2.ResourceStrings.ajgz()) {
                        try {
                            int space = int.Parse(value);
                            image.lspace(space);
                        } catch {
                        }
                    } else if (attributeName == App2.ResourceStrings.ajha()) {
                        try {
                            int space = int.Parse(value);
                            image.rspace(space);
                        } catch {
                        }
                    } else if (attributeName == App2.ResourceStrings.ajhb()) {
                        try {
                            int space = int.Parse(value);
                            image.tspace(space);
                        } catch {
                        }
                    } else if (attributeName == App2.ResourceStrings.ajgx()) {
                        try {
                            int space = int.Parse(value);
                            image.bspace(space);
                        } catch {
                        }
                    } else if (attributeName == App2.ResourceStrings.ajhc()) {
                        source = attribute.Value;
                    } else if (attributeName == App2.ResourceStrings.ajhd() || attributeName == App2.ResourceStrings.afhx()) {
                        current.SetToolTip(attribute.Value);
                    }
                }
                // With no source the handler is not raised and the image label is emitted without
                // a bitmap.
                if (source.Length > 0) {
                    // The event args carry image data in renamed slots: Title holds the source,
                    // Template the alignment, PaperSize the width and height, Copies the border
                    // and Margins the spacing.
                    PageLayoutEventArgs args = new PageLayoutEventArgs();
                    args.SetTitle(source);
                    args.SetTemplate(image.Alignment());
                    args.SetPaperSize(new SizeF(width, height));
                    args.SetCopies(border);
                    args.SetMargins(image.Space());
                    // Passed by ref, so a handler may change fields or swap the whole args
                    // instance; every value is read back afterwards.
                    owner.RaiseResourceRequest(ref args);
                    source = args.Title();
                    image.SetAlignment(args.Template());
                    // A zero width or height coming back keeps the value already on the image,
                    // while alignment, border and margins are always overwritten with what the
                    // handler returned.
                    if (args.PaperSize().Width != 0f) {
                        image.SetWidth(args.PaperSize().Width);
                    }
                    if (args.PaperSize().Height != 0f) {
                        image.SetHeight(args.PaperSize().Height);
                    }
                    image.SetBorder(args.Copies());
                    image.SetMargins(args.Margins());
                    // A bitmap from the handler is used as is, with IsVisible passed to
                    // SetOwnsImage; the resource and file fallbacks then do nothing.
                    if (args.BackgroundImage() != null) {
                        image.SetImage(args.BackgroundImage());
                        image.SetOwnsImage(args.IsVisible());
                    }
                    string path = source;
                    if (image.GetImage() == null) {
                        string lowerPath = path.ToLower(CultureInfo.InvariantCulture);
                        // When ajhh occurs, the nine characters from its position are skipped, and
                        // then the text up to four characters past the first ajhi (or else ajhj)
                        // names an assembly file.
                        int index = lowerPath.IndexOf(App2.ResourceStrings.ajhh());
                        if (index >= 0) {
                            try {
                                index += 9;
                                int extension = lowerPath.IndexOf(App2.ResourceStrings.ajhi(), index);
                                if (extension < 0) {
                                    extension = lowerPath.IndexOf(App2.ResourceStrings.ajhj(), index);
                                }
                                if (extension >= 0) {
                                    // e.g. index 9 and extension 20 give Substring(9, 15), indexes
                                    // 9 to 23; the resource name is everything from extension + 5
                                    // onward.
                                    string assemblyFile = path.Substring(index, extension + 4 - index);
                                    string assemblyName = Path.GetFileNameWithoutExtension(assemblyFile).ToLower();
                                    // The first loaded assembly whose simple name matches the file
                                    // name without extension, ignoring case, supplies the resource
                                    // stream.
                                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                                        if (assemblyName == assembly.GetName().Name.ToLower()) {
                                            string resourceName = path.Substring(extension + 5, path.Length - (extension + 5));
                                            image.SetImage(new Bitmap(assembly.GetManifestResourceStream(resourceName)));
                                            break;
                                        }
                                    }
                                }
                            } catch {
                            }
                        } else if (path.Length > 0) {
                            // A leading separator is dropped so Path.Combine does not treat the
                            // path as rooted and discard the current directory.
                            if (path[0] == Path.DirectorySeparatorChar) {
                                path = path.Substring(1, path.Length - 1);
                            }
                            // The path is resolved against the process's current directory; a
                            // missing file or a bitmap that fails to load leaves no image, without
                            // an error.
                            string fullPath = Path.Combine(Directory.GetCurrentDirectory(), path);
                            if (File.Exists(fullPath)) {
                                try {
                                    image.SetImage(new Bitmap(fullPath));
                                } catch {
                                }
                            }
                        }
                    }
                }
                // The image label is added, then later content goes into a new label built from
                // it, so following text does not overwrite the image label.
                current.SetImagePaint(image);
                block.AddNode(current);
                current = new StyledLabel(current);
                current.SetIndex(blockIndex);
            } else if (name == App2.ResourceStrings.aged()) {
                if (block.Nodes().Count > 0) {
                    StyledLabel last = (StyledLabel)block.Nodes()[block.Nodes().Count - 1];
                    if (last.GetText() != App2.ResourceStrings.afqc()) {
                        StyledLabel lineBreak = new StyledLabel(current);
                        lineBreak.SetText(App2.ResourceStrings.afqc());
                        block.AddNode(lineBreak);
                        if (last.GetText() != App2.ResourceStrings.agkq()) {
                            lineBreak = new StyledLabel(current);
                            lineBreak.SetText(App2.ResourceStrings.afqc());
                            block.AddNode(lineBreak);
                        }
                    }
                }
                // Only ajgs is read here; agfo, aggc and ajhk map to Center, Right and Block, and
                // any other value falls back to Left.
                foreach (XmlAttribute attribute in node.Attributes) {
                    if (attribute.Name.ToLower(CultureInfo.InvariantCulture) == App2.ResourceStrings.ajgs()) {
                        string value = attribute.Value.ToLower(CultureInfo.InvariantCulture);
                        if (value == App2.ResourceStrings.agfo()) {
                            current.SetTextJustification(LabelSizing.Center);
                        } else if (value == App2.ResourceStrings.aggc()) {
                            current.SetTextJustification(LabelSizing.Right);
                        } else if (value == App2.ResourceStrings.ajhk()) {
                            current.SetTextJustification(LabelSizing.Block);
                        } else {
                            current.SetTextJustification(LabelSizing.Left);
                        }
                    }
                }
            } else if (name == App2.ResourceStrings.aggf()) {
                // aggf adds at most one leading break, skipped when the last label is already a
                // break or agkq.
                if (block.Nodes().Count > 0) {
                    StyledLabel last = (StyledLabel)block.Nodes()[block.Nodes().Count - 1];
                    if (last.GetText() != App2.ResourceStrings.afqc() && last.GetText() != App2.ResourceStrings.agkq()) {
                        StyledLabel lineBreak = new StyledLabel(current);
                        lineBreak.SetText(App2.ResourceStrings.afqc());
                        block.AddNode(lineBreak);
                    }
                }
                // Same alignment mapping as for aged, applied to the current label.
                foreach (XmlAttribute attribute in node.Attributes) {
                    if (attribute.Name.ToLower(CultureInfo.InvariantCulture) == App2.ResourceStrings.ajgs()) {
                        string value = attribute.Value.ToLower(CultureInfo.InvariantCulture);
                        if (value == App2.ResourceStrings.agfo()) {
                            current.SetTextJustification(LabelSizing.Center);
                        } else if (value == App2.ResourceStrings.aggc()) {
                            current.SetTextJustification(LabelSizing.Right);
                        } else if (value == App2.ResourceStrings.ajhk()) {
                            current.SetTextJustification(LabelSizing.Block);
                        } else {
                            current.SetTextJustification(LabelSizing.Left);
                        }
                    }
                }
            } else if (name == App2.ResourceStrings.ajgp()) {
                // Marks the most recently emitted label as measured; with an empty block it does
                // nothing.
                if (block.Nodes().Count > 0) {
                    (block.Nodes()[block.Nodes().Count - 1] as StyledLabel).SetMeasured(true);
                }
            } else if (name == App2.ResourceStrings.ageo()) {
                // A list item whose label carries no list direction is treated as a disc item
                // indented by 2.5 times its font size, e.g. 12 pt gives 30.
                if (current.GetVerticalAlign() == StyledLabel.LabelVerticalAlign.None) {
                    current.SetOpacity(current.getFont().SizeInPoints * 2.5f);
                    current.SetZOrder(current.GetZOrder() + 1);
                    current.SetTextJustification(LabelSizing.Left);
                    current.SetVerticalAlign(StyledLabel.LabelVerticalAlign.RightToLeft);
                    current.SetDecoration(StyledLabel.LabelDecoration.Disc);
                }
                // The parent's ZOrder works as the item counter: with a list label at 0, the first
                // item sets it to 1 and takes 1, and the next item, built from the same parent,
                // takes 2.
                if (current.GetParent() != null) {
                    StyledLabel parent = current.GetParent();
                    int level = parent.GetZOrder() + 1;
                    parent.SetZOrder(level);
                    current.SetZOrder(level);
                }
                StyledLabel marker;
                // A trailing break is removed so the item's own marker break replaces it rather
                // than leaving a blank line; both paths then add the same marker label.
                if (block.Nodes().Count > 0) {
                    if ((block.Nodes()[block.Nodes().Count - 1] as StyledLabel).GetText() == App2.ResourceStrings.afqc()) {
                        StyledLabel last = block.Nodes()[block.Nodes().Count - 1] as StyledLabel;
                        block.Nodes().Remove(last);
                    }
                    marker = new StyledLabel(current);
                    marker.SetText(App2.ResourceStrings.afqc());
                    marker.SetPosition(StyledLabel.LabelPosition.MLFontSizeFixingParagraphs);
                    block.AddNode(marker);
                } else {
                    marker = new StyledLabel(current);
                    marker.SetText(App2.ResourceStrings.afqc());
                    marker.SetPosition(StyledLabel.LabelPosition.MLFontSizeFixingParagraphs);
                    block.AddNode(marker);
                }
                // The marker of the item numbered 1 is selected.
                if (current.GetZOrder() == 1) {
                    marker.SetSelected(true);
                }
                // ajhl overrides only this item's number and is applied after the selection above;
                // the next item still counts from the parent list's label.
                foreach (XmlAttribute attribute in node.Attributes) {
                    string attributeName = attribute.Name.ToLower(CultureInfo.InvariantCulture);
                    int itemValue;
                    if (attributeName == App2.ResourceStrings.ajhl() && int.TryParse(attribute.Value, out itemValue)) {
                        current.SetZOrder(itemValue);
                    }
                }
            } else if (name == App2.ResourceStrings.ajgr()) {
                // Each ajgr element enables the label and takes the next hidden state from the
                // toggle.
                current.SetEnabled(true);
                hiddenState = !hiddenState;
                current.SetHidden(hiddenState);
            } else if (name == App2.ResourceStrings.ajgq()) {
                // This label is added before the children are processed, so it is emitted even
                // when the element has no content.
                current.SetVisible(true);
                block.AddNode(current);
            } else if (name == App2.ResourceStrings.agga()) {
                foreach (XmlAttribute attribute in node.Attributes) {
                    if (attribute.Name.ToLower(CultureInfo.InvariantCulture) == App2.ResourceStrings.ajhm()) {
                        current.SetForeColor(ParseColor(attribute.Value));
                    }
                }
            } else if (name == App2.ResourceStrings.agek()) {
                current.SetText(App2.ResourceStrings.agkq());
                current.SetPosition(StyledLabel.LabelPosition.MLBullets);
                foreach (XmlAttribute attribute in node.Attributes) {
                    if (attribute.Name.ToLower(CultureInfo.InvariantCulture) == App2.ResourceStrings.ajhn()) {
                        string value = attribute.Value.ToLower(CultureInfo.InvariantCulture);
                        if (value == App2.ResourceStrings.ahqi()) {
                            current.SetPosition(StyledLabel.LabelPosition.MLBullets);
                        } else if (value == App2.ResourceStrings.agfo()) {
                            current.SetPosition(StyledLabel.LabelPosition.MLNumberedRoman);
                        } else if (value == App2.ResourceStrings.agfn()) {
                            current.SetPosition(StyledLabel.LabelPosition.MLNumbered);
                        } else if (value == App2.ResourceStrings.ajho()) {
                            current.SetPosition(StyledLabel.LabelPosition.MLFontSizeFixingParagraphs);
                        }
                    }
                }
                block.AddNode(current);
            } else if (name == App2.ResourceStrings.agen() || name == App2.ResourceStrings.agem()) {
                current.SetTextJustification(LabelSizing.Left);
                parentLabel = current.GetParent();
                if (current.GetParent() != null && current.GetParent().GetOpacity() > 0f) {
                    current.SetOpacity(current.GetParent().GetOpacity() + current.getFont().SizeInPoints * 2.5f);
                } else {
                    current.SetOpacity(current.getFont().SizeInPoints * 2.5f);
                }
                current.SetZOrder(0);
                if (name == App2.ResourceStrings.agen()) {
                    current.SetVerticalAlign(StyledLabel.LabelVerticalAlign.LeftToRight);
                    current.SetDecoration(StyledLabel.LabelDecoration.Decimal);
                } else {
                    current.SetVerticalAlign(StyledLabel.LabelVerticalAlign.RightToLeft);
                    current.SetDecoration(StyledLabel.LabelDecoration.Disc);
                    if (current.GetParent() != null && current.GetParent().GetVerticalAlign() == StyledLabel.LabelVerticalAlign.RightToLeft) {
                        if (current.GetParent().GetDecoration() == StyledLabel.LabelDecoration.Disc) {
                            current.SetDecoration(StyledLabel.LabelDecoration.Circle);
                        } else {
                            current.SetDecoration(StyledLabel.LabelDecoration.Square);
                        }
                    }
                }
                foreach (XmlAttribute attribute in node.Attributes) {
                    string attributeName = attribute.Name.ToLower(CultureInfo.InvariantCulture);
                    // A start value of 5 sets the counter to 4, so the first item's increment
                    // numbers it 5; values that do not parse are ignored.
                    if (attributeName == App2.ResourceStrings.ajir()) {
                        int startValue;
                        if (int.TryParse(attribute.Value, out startValue)) {
                            current.SetZOrder(startValue - 1);
                        }
                    } else if (attributeName == App2.ResourceStrings.ajis()) {
                        // The type value is compared as written, not lowercased, so "i" and "I"
                        // choose different styles; an unrecognised value keeps the default set
                        // above.
                        string listType = attribute.Value;
                        if (listType == "1") {
                            current.SetDecoration(StyledLabel.LabelDecoration.Decimal);
                        } else if (listType == "i" || listType == "r") {
                            current.SetDecoration(StyledLabel.LabelDecoration.LowerRoman);
                        } else if (listType == "I" || listType == "R") {
                            current.SetDecoration(StyledLabel.LabelDecoration.UpperRoman);
                        } else if (listType == "a") {
                            current.SetDecoration(StyledLabel.LabelDecoration.LowerAlpha);
                        } else if (listType == "A") {
                            current.SetDecoration(StyledLabel.LabelDecoration.UpperAlpha);
                        } else if (listType == App2.ResourceStrings.ajit() || listType == App2.ResourceStrings.ajiu()) {
                            current.SetDecoration(StyledLabel.LabelDecoration.Disc);
                        } else if (listType == App2.ResourceStrings.ajiv() || listType == App2.ResourceStrings.ajiw()) {
                            current.SetDecoration(StyledLabel.LabelDecoration.Square);
                        } else if (listType == App2.ResourceStrings.ajix() || listType == App2.ResourceStrings.ajiy()) {
                            current.SetDecoration(StyledLabel.LabelDecoration.Circle);
                        }
                    }
                }
            } else if (name.Length == 2 && name[0] == 'h') {
                try {
                    int level = int.Parse(name.Substring(1, 1));
                    if (level >= 1 && level <= 6) {
                        StyledLabel lineBreak = new StyledLabel(current);
                        lineBreak.SetText(App2.ResourceStrings.afqc());
                        block.AddNode(lineBreak);
                        current.SetFontStyle(current.GetFontStyle() | FontStyle.Bold);
                        // The scale is (6 - level) / 3 + 1 in float arithmetic: level 1 gives
                        // about 2.667 times (12 pt becomes 32), level 3 gives 2 and level 6 gives
                        // 1.
                        current.SetSize(((6 - level) / 3f + 1f) * current.getSize());
                    }
                } catch {
                }
            } else if (name == "u") {
                current.setUnderline(true);
            } else if (name == App2.ResourceStrings.ajhp()) {
                scriptCount++;
                current.SetWrapWidth(scriptCount);
                current.SetKind(StyledLabel.LabelKind.Superscript);
                if (!block.GetHtmlLabel().UseSuperSubScript) {
                    current.SetSize(block.GetHtmlLabel().SuperSubScriptScale * current.getSize());
                    current.SetShadowX(0.625f);
                } else {
                    // The probe uses a 100-pixel font on a 2 by 2 bitmap at 96 DPI, so its metrics
                    // read as percentages: a LineSpacing of 115 makes the label 1.15 times its
                    // current size.
                    StyledLabel probe = new StyledLabel(current);
                    probe.SetUnit(GraphicsUnit.Pixel);
                    probe.SetSize(100f);
                    probe.UpdateFont();
                    Bitmap bitmap = new Bitmap(2, 2, PixelFormat.Format24bppRgb);
                    bitmap.SetResolution(96f, 96f);
                    Graphics graphics = Graphics.FromImage(bitmap);
                    try {
                        probe.CacheFontMetrics(graphics, block.GetHtmlLabel().UseGdiPlus);
                    } finally {
                        graphics.Dispose();
                        bitmap.Dispose();
                    }
                    current.SetSize(probe.GetFontMetrics().LineSpacing / 100f * current.getSize());
                    // The offset is the descent as a fraction of the em height.
                    current.SetShadowX(probe.GetFontMetrics().Descent / probe.GetFontMetrics().EmHeight);
                }
            } else if (name == App2.ResourceStrings.ajhq()) {
                scriptCount++;
                current.SetWrapWidth(scriptCount);
                current.SetKind(StyledLabel.LabelKind.Subscript);
                if (!block.GetHtmlLabel().UseSuperSubScript) {
                    current.SetSize(block.GetHtmlLabel().SuperSubScriptScale * current.getSize());
                    current.SetShadowY(0.16666667f);
                } else {
                    StyledLabel probe = new StyledLabel(current);
                    probe.SetUnit(GraphicsUnit.Pixel);
                    probe.SetSize(100f);
                    probe.UpdateFont();
                    Bitmap bitmap = new Bitmap(2, 2, PixelFormat.Format24bppRgb);
                    bitmap.SetResolution(96f, 96f);
                    Graphics graphics = Graphics.FromImage(bitmap);
                    try {
                        probe.CacheFontMetrics(graphics, block.GetHtmlLabel().UseGdiPlus);
                    } finally {
                        graphics.Dispose();
                        bitmap.Dispose();
                    }
                    current.SetSize(probe.GetFontMetrics().Ascent / 100f * current.getSize());
                    current.SetShadowY(probe.GetFontMetrics().ExternalLeading / probe.GetFontMetrics().EmHeight);
                }
            } else if (name == App2.ResourceStrings.ajhr()) {
                // Scales by 1.333, so 12 becomes 15.996.
                current.SetSize(1.333f * current.getSize());
            } else if (name == App2.ResourceStrings.ajhu()) {
                // Scales by 0.666, so 12 becomes 7.992.
                current.SetSize(0.666f * current.getSize());
            } else if (name == "a") {
                // Link styling comes from the HtmlLabel settings. Only an ajig attribute attaches
                // a PageInfo carrying its value; without one the text is styled as a link but has
                // no target.
                current.setUnderline(block.GetHtmlLabel().UnderlineHyperlinks);
                current.SetForeColor(block.GetHtmlLabel().HyperlinkColor);
                PageInfo link = new PageInfo();
                foreach (XmlAttribute attribute in node.Attributes) {
                    if (attribute.Name.ToLower(CultureInfo.InvariantCulture) == App2.ResourceStrings.ajig()) {
                        link.SetName(attribute.Value);
                        current.SetImage(link);
                    }
                }
            } else if (name == App2.ResourceStrings.ajhv()) {
                // Glow effect: defaults are yellow with blur radius 3 and no offset, and
                // attributes may override the color, radius and offsets.
                TextImageRenderer glow = new TextImageRenderer();
                glow.Enabled = true;
                glow.ForeColor = Color.Yellow;
                glow.BlurRadius = 3;
                int offsetX = 0;
                int offsetY = 0;
                foreach (XmlAttribute attribute in node.Attributes) {
                    string attributeName = attribute.Name.ToLower(CultureInfo.InvariantCulture);
                    if (attributeName == App2.ResourceStrings.ajih()) {
                        glow.ForeColor = ParseColor(attribute.Value);
                    }
                    if (attributeName == App2.ResourceStrings.agjy() || attributeName == App2.ResourceStrings.ajii()) {
                        int radius = 3;
                        // A value that does not parse makes TryParse write 0 into radius, giving
                        // blur 0 rather than 3; a negative value such as -4 becomes 4 through
                        // Math.Abs.
                        int.TryParse(attribute.Value, out radius);
                        glow.BlurRadius = Math.Abs(radius);
                    }
                    if (attributeName == App2.ResourceStrings.ahxa() || attributeName == App2.ResourceStrings.ajij()) {
                        int.TryParse(attribute.Value, out offsetX);
                    }
                    if (attributeName == App2.ResourceStrings.ajik() || attributeName == App2.ResourceStrings.ajil()) {
                        int.TryParse(attribute.Value, out offsetY);
                    }
                }
                // The offset is assigned only when at least one component is non-zero; a failed
                // TryParse also yields 0 for that component.
                if (offsetX != 0 || offsetY != 0) {
                    glow.Offset = new Point(offsetX, offsetY);
                }
                current.SetBlurNode(glow);
            } else if (name == App2.ResourceStrings.ajia()) {
                // Size with an ajin suffix is taken as points and one with an ajio suffix as
                // pixels; a bare number goes through MapFontSize, so 3 becomes 12. int.Parse means
                // a fractional value throws, and ProcessChildren then records the error and stops.
                foreach (XmlAttribute attribute in node.Attributes) {
                    if (attribute.Name.ToLower(CultureInfo.InvariantCulture) == App2.ResourceStrings.ajim()) {
                        string sizeText = attribute.Value.ToLower(CultureInfo.InvariantCulture);
                        int unitIndex = attribute.Value.IndexOf(App2.ResourceStrings.ajin());
                        if (unitIndex > 0) {
                            sizeText = sizeText.Substring(0, unitIndex);
                            current.SetSize(int.Parse(sizeText, CultureInfo.InvariantCulture));
                            current.SetUnit(GraphicsUnit.Point);
                        } else {
                            unitIndex = attribute.Value.IndexOf(App2.ResourceStrings.ajio());
                            if (unitIndex > 0) {
                                sizeText = sizeText.Substring(0, unitIndex);
                                current.SetSize(int.Parse(sizeText, CultureInfo.InvariantCulture));
                                current.SetUnit(GraphicsUnit.Pixel);
                            } else {
                                current.SetSize(MapFontSize((float)int.Parse(attribute.Value, CultureInfo.InvariantCulture)));
                            }
                        }
                    }
                }
            } else if (name == App2.ResourceStrings.ajhw()) {
                foreach (XmlAttribute attribute in node.Attributes) {
                    string attributeName = attribute.Name.ToLower(CultureInfo.InvariantCulture);
                    if (attributeName == App2.ResourceStrings.ajip()) {
                        int comma = attribute.Value.IndexOf(',');
                        // Only the first face before a comma is used; a comma at position 0 makes
                        // the whole value the face name. A rejected face is recorded and
                        // processing goes on.
                        string face = comma <= 0 ? attribute.Value : attribute.Value.Substring(0, comma);
                        try {
                            current.SetFontName(face);
                        } catch (Exception ex) {
                            errors.Add(ex.Message);
                        }
                    } else if (attributeName == App2.ResourceStrings.ajim()) {
                        // Values starting with aiix or afem are relative: a parsed value of 2
                        // scales by 1.4 (10 pt becomes 14) and -1 scales by 0.8.
                        if (attribute.Value.StartsWith(App2.ResourceStrings.aiix()) || attribute.Value.StartsWith(App2.ResourceStrings.afem())) {
                            current.SetSize((1f + float.Parse(attribute.Value, CultureInfo.InvariantCulture) * 0.2f) * current.getSize());
                        } else {
                            // Absolute sizes here use float.Parse, unlike the ajia branch, so
                            // fractional values are accepted; the unit rules are the same.
                            string sizeText = attribute.Value.ToLower(CultureInfo.InvariantCulture);
                            int unitIndex = attribute.Value.IndexOf(App2.ResourceStrings.ajin());
                            if (unitIndex > 0) {
                                sizeText = sizeText.Substring(0, unitIndex);
                                current.SetSize(float.Parse(sizeText, CultureInfo.InvariantCulture));
                                current.SetUnit(GraphicsUnit.Point);
                            } else {
                                unitIndex = attribute.Value.IndexOf(App2.ResourceStrings.ajio());
                                if (unitIndex > 0) {
                                    sizeText = sizeText.Substring(0, unitIndex);
                                    current.SetSize(float.Parse(sizeText, CultureInfo.InvariantCulture));
                                    current.SetUnit(GraphicsUnit.Pixel);
                                } else {
                                    current.SetSize(MapFontSize(float.Parse(attribute.Value, CultureInfo.InvariantCulture)));
                                }
                            }
                        }
                    } else if (attributeName == App2.ResourceStrings.ajih()) {
                        current.SetForeColor(ParseColor(attribute.Value));
                    }
                }
            } else if (name == App2.ResourceStrings.ajhx() || name == App2.ResourceStrings.ajib()) {
                // These elements are skipped whole: neither their attributes nor their children
                // are processed, so their text is never emitted.
                processChildren = false;
            } else if (name == App2.ResourceStrings.ageu() || name == App2.ResourceStrings.ajhy() || name == App2.ResourceStrings.ajic()) {
                // These three names switch the label to the ajiq font.
                current.SetFontName(App2.ResourceStrings.ajiq());
            } else if (name == "s" || name == App2.ResourceStrings.ajie()) {
                current.setStrickout(true);
            } else if (name == "i" || name == App2.ResourceStrings.ajhs() || name == App2.ResourceStrings.ajht() || name == App2.ResourceStrings.ajhz() || name == App2.ResourceStrings.ajid()) {
                current.SetFontStyle(current.GetFontStyle() | FontStyle.Italic);
            } else if (name == "b" || name == App2.ResourceStrings.ajif()) {
                current.SetFontStyle(current.GetFontStyle() | FontStyle.Bold);
            }
            // Attributes shared by all elements are applied after the element's own branch and
            // before its children, so the children inherit both.
            if (processChildren) {
                foreach (XmlAttribute attribute in node.Attributes) {
                    string attributeName = attribute.Name.ToLower(CultureInfo.InvariantCulture);
                    if (attributeName == App2.ResourceStrings.afhx() || attributeName == App2.ResourceStrings.ajhd()) {
                        current.SetToolTip(attribute.Value);
                    }
                    if (attributeName == App2.ResourceStrings.ajiz()) {
                        // ajiz sets the shadow color on most elements but the outline color on
                        // aged and aggf elements.
                        if (name != App2.ResourceStrings.aged() && name != App2.ResourceStrings.aggf()) {
                            current.SetShadowColor(ParseColor(attribute.Value));
                        } else {
                            current.SetOutlineColor(ParseColor(attribute.Value));
                        }
                    } else if (attributeName == App2.ResourceStrings.ager()) {
                        // Style declarations are split on ';' and then ':'. parts[1] is read only
                        // when the property matches a handled name, and such a property with no
                        // ':' throws, which ProcessChildren records.
                        string[] declarations = attribute.Value.Split(new char[] { ';' });
                        for (int i = 0; i < declarations.Length; i++) {
                            string[] parts = declarations[i].Split(new char[] { ':' });
                            string property = parts[0].ToLower(CultureInfo.InvariantCulture).Trim();
                            if (property == App2.ResourceStrings.ajjb()) {
                                // The value must be a plain integer and goes through MapFontSize,
                                // so "3" gives 12 and "14" stays 14; a unit suffix makes it throw.
                                current.SetSize(MapFontSize((float)int.Parse(parts[1].Trim(), CultureInfo.InvariantCulture)));
                            } else if (property == App2.ResourceStrings.ajjc()) {
                                // Only ajjd resets the style to Regular; other values for this
                                // property are ignored.
                                if (parts[1].ToLower(CultureInfo.InvariantCulture).Trim() == App2.ResourceStrings.ajjd()) {
                                    current.SetFontStyle(FontStyle.Regular);
                                }
                            } else if (property == App2.ResourceStrings.ajji()) {
                                string decoration = parts[1].ToLower(CultureInfo.InvariantCulture).Trim();
                                // ahqi resets the whole style to Regular, clearing bold and italic
                                // as well; ajjj underlines and ajjk adds strikeout.
                                if (decoration == App2.ResourceStrings.ahqi()) {
                                    current.SetFontStyle(FontStyle.Regular);
                                } else if (decoration == App2.ResourceStrings.ajjj()) {
                                    current.setUnderline(true);
                                } else if (decoration == App2.ResourceStrings.ajjk()) {
                                    current.SetFontStyle(current.GetFontStyle() | FontStyle.Strikeout);
                                }
                            } else if (property == App2.ResourceStrings.ajih()) {
                                current.SetForeColor(ParseColor(parts[1].ToLower(CultureInfo.InvariantCulture).Trim()));
                            }
                        }
                    }
                }
                // Children are processed after this element's formatting is in place; each child
                // builds its own label from this node's mapped label.
                foreach (XmlNode child in node.ChildNodes) {
                    ProcessNode(child);
                }
            }
            // Closing breaks: every two-character 'h' name gets one, including those the level
            // parse rejected; aged gets two and aggf gets one.
            if (name.Length == 2 && name[0] == 'h') {
                StyledLabel lineBreak = new StyledLabel(current);
                lineBreak.SetText(App2.ResourceStrings.afqc());
                block.AddNode(lineBreak);
            } else if (name == App2.ResourceStrings.aged()) {
                StyledLabel lineBreak = new StyledLabel(current);
                lineBreak.SetText(App2.ResourceStrings.afqc());
                block.AddNode(lineBreak);
                lineBreak = new StyledLabel(current);
                lineBreak.SetText(App2.ResourceStrings.afqc());
                block.AddNode(lineBreak);
            } else if (name == App2.ResourceStrings.aggf()) {
                StyledLabel lineBreak = new StyledLabel(current);
                lineBreak.SetText(App2.ResourceStrings.afqc());
                block.AddNode(lineBreak);
            } else if (name == App2.ResourceStrings.agen() || name == App2.ResourceStrings.agem()) {
                // When the list did not end on a break, a break carrying the outer list's state is
                // added, or, at top level, a break reset to no indent and no direction. Otherwise
                // the existing final break is restyled the same way, so text after a nested list
                // returns to the outer level.
                if ((block.Nodes()[block.Nodes().Count - 1] as StyledLabel).GetText() != App2.ResourceStrings.afqc()) {
                    if (parentLabel != null) {
                        StyledLabel lineBreak = new StyledLabel(parentLabel);
                        lineBreak.SetText(App2.ResourceStrings.afqc());
                        block.AddNode(lineBreak);
                    } else {
                        StyledLabel lineBreak = new StyledLabel(current);
                        lineBreak.SetText(App2.ResourceStrings.afqc());
                        block.AddNode(lineBreak);
                        lineBreak.SetOpacity(0f);
                        lineBreak.SetVerticalAlign(StyledLabel.LabelVerticalAlign.None);
                    }
                } else {
                    StyledLabel last = block.Nodes()[block.Nodes().Count - 1] as StyledLabel;
                    if (parentLabel != null) {
                        last.SetVerticalAlign(parentLabel.GetVerticalAlign());
                        last.SetDecoration(parentLabel.GetDecoration());
                        last.SetOpacity(parentLabel.GetOpacity());
                    } else {
                        last.SetOpacity(0f);
                        last.SetVerticalAlign(StyledLabel.LabelVerticalAlign.None);
                    }
                }
            }
        }
        /// <summary>
        /// Splits text at every wrap delimiter, emitting each run and each delimiter as separate
        /// labels, so the layout can break between them. With a space among the delimiters, "a  b"
        /// gives "a", " ", " ", "b", with no empty run between the two spaces.
        /// </summary>
        internal void ParseText(string text, HtmlTextBlock target) {
            int start = 0;
            int index;
            do {
                index = text.IndexOfAny(wrapDelimiters, start);
                if (index > -1) {
                    // A run is emitted only when it is non-empty, and a new label is built before
                    // the delimiter so the run's label keeps its text.
                    if (index < text.Length && index != start) {
                        current.SetText(text.Substring(start, index - start));
                        target.AddNode(current);
                        current = new StyledLabel(current);
                        current.SetIndex(blockIndex);
                    }
                    current.SetText(text[index].ToString());
                    target.AddNode(current);
                    // A fresh label follows a delimiter only when more text remains; otherwise
                    // current stays as the delimiter label already added.
                    if (index < text.Length - 1) {
                        current = new StyledLabel(current);
                        current.SetIndex(blockIndex);
                    }
                    start = index + 1;
                }
            } while (index > -1);
            // The tail after the last delimiter is emitted in the current label; empty text emits
            // nothing, and the last label stays in current after being added.
            if (start != text.Length) {
                current.SetText(text.Substring(start));
                target.AddNode(current);
            }
        }
        /// <summary>
        /// Sizes above 7 pass through unchanged; smaller values are treated as the seven legacy
        /// size steps.
        /// </summary>
        private static float MapFontSize(float size) {
            if (size > 7f) {
                return size;
            }
            // Convert.ToInt32 rounds half to even, so 2.5 maps to step 2 (10) and 3.5 to step 4
            // (14); 0 and negative values fall to the default of 12.
            switch (Convert.ToInt32(size)) {
                case 1:
                    return 8f;
                case 2:
                    return 10f;
                case 3:
                    return 12f;
                case 4:
                    return 14f;
                case 5:
                    return 18f;
                case 6:
                    return 24f;
                case 7:
                    return 36f;
                default:
                    return 12f;
            }
        }
        /// <summary>
        /// Accepts three forms, a hex value after an aflp prefix, an ajjm component list, or a
        /// color name, and any form that fails records an error and yields opaque black.
        /// </summary>
        private Color ParseColor(string value) {
            Color color;
            if (value.StartsWith(App2.ResourceStrings.aflp())) {
                try {
                    // The text after the first character is read as hex and only its low 24 bits
                    // are used: 0x336699 gives red 0x33 (51), green 0x66 (102) and blue 0x99
                    // (153), always fully opaque.
                    int rgb = int.Parse(value.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    byte red = (byte)((rgb & 16711680) / 65536);
                    byte green = (byte)((rgb & 65280) / 256);
                    byte blue = (byte)(rgb & 255);
                    color = Color.FromArgb(red, green, blue);
                } catch {
                    errors.Add(App2.ResourceStrings.ajjl());
                    color = Color.FromArgb(0, 0, 0);
                }
            } else if (value.StartsWith(App2.ResourceStrings.ajjm())) {
                try {
                    byte red = 0;
                    byte green = 0;
                    byte blue = 0;
                    // Splitting on ',', '(' and ')' leaves the text before '(' in parts[0], so
                    // components start at index 1; missing components stay 0.
                    string[] parts = value.Split(new char[] { ',', '(', ')' });
                    int index = 1;
                    if (index < parts.Length) {
                        if (parts[index].IndexOf('%') > -1) {
                            string percent = parts[index].Trim();
                            percent = percent.Substring(0, percent.Length - 1);
                            // Percentages scale by about 2.55 and truncate, so 50% gives 127.
                            red = (byte)(double.Parse(percent, CultureInfo.InvariantCulture) * 2.549999952316284);
                        } else {
                            red = (byte)double.Parse(parts[index].Trim(), CultureInfo.InvariantCulture);
                        }
                    }
                    index++;
                    if (index < parts.Length) {
                        if (parts[index].IndexOf('%') > -1) {
                            string percent = parts[index].Trim();
                            percent = percent.Substring(0, percent.Length - 1);
                            green = (byte)(double.Parse(percent, CultureInfo.InvariantCulture) * 2.549999952316284);
                        } else {
                            green = (byte)double.Parse(parts[index].Trim(), CultureInfo.InvariantCulture);
                        }
                    }
                    index++;
                    if (index < parts.Length) {
                        if (parts[index].IndexOf('%') > -1) {
                            string percent = parts[index].Trim();
                            percent = percent.Substring(0, percent.Length - 1);
                            blue = (byte)(double.Parse(percent, CultureInfo.InvariantCulture) * 2.549999952316284);
                        } else {
                            blue = (byte)double.Parse(parts[index].Trim(), CultureInfo.InvariantCulture);
                        }
                    }
                    color = Color.FromArgb(red, green, blue);
                } catch {
                    errors.Add(App2.ResourceStrings.ajjl());
                    color = Color.FromArgb(0, 0, 0);
                }
            } else {
                // Color.FromName returns a color with all four components 0 for a name it does not
                // know, which sends the value to the fallback table below.
                Color named = Color.FromName(value);
                if (named.A <= 0 && named.B <= 0 && named.G <= 0 && named.R <= 0) {
                    // The table is matched on the lowercased value; ajke gives Transparent and
                    // anything not listed records ajkf and yields black.
                    string lower = value.ToLower();
                    if (lower == App2.ResourceStrings.ajjn()) {
                        color = Color.FromArgb(0, 0, 0);
                    } else if (lower == App2.ResourceStrings.ajjr()) {
                        color = Color.FromArgb(192, 192, 192);
                    } else if (lower == App2.ResourceStrings.ajjw()) {
                        color = Color.FromArgb(128, 128, 128);
                    } else if (lower == App2.ResourceStrings.ajjo()) {
                        color = Color.FromArgb(255, 255, 255);
                    } else if (lower == App2.ResourceStrings.ajjs()) {
                        color = Color.FromArgb(128, 0, 0);
                    } else if (lower == App2.ResourceStrings.ajkc()) {
                        color = Color.FromArgb(255, 0, 0);
                    } else if (lower == App2.ResourceStrings.ajjt()) {
                        color = Color.FromArgb(128, 0, 128);
                    } else if (lower == App2.ResourceStrings.ajkd()) {
                        color = Color.FromArgb(255, 0, 255);
                    } else if (lower == App2.ResourceStrings.ajjp()) {
                        color = Color.FromArgb(0, 128, 0);
                    } else if (lower == App2.ResourceStrings.ajjx()) {
                        color = Color.FromArgb(0, 255, 0);
                    } else if (lower == App2.ResourceStrings.ajjq()) {
                        color = Color.FromArgb(128, 128, 0);
                    } else if (lower == App2.ResourceStrings.ajju()) {
                        color = Color.FromArgb(255, 255, 0);
                    } else if (lower == App2.ResourceStrings.ajjy()) {
                        color = Color.FromArgb(0, 0, 128);
                    } else if (lower == App2.ResourceStrings.ajjz()) {
                        color = Color.FromArgb(0, 0, 255);
                    } else if (lower == App2.ResourceStrings.ajka()) {
                        color = Color.FromArgb(0, 128, 128);
                    } else if (lower == App2.ResourceStrings.ajkb()) {
                        color = Color.FromArgb(0, 255, 255);
                    } else if (lower == App2.ResourceStrings.ajjv()) {
                        color = Color.FromArgb(255, 165, 0);
                    } else if (lower == App2.ResourceStrings.ajke()) {
                        color = Color.Transparent;
                    } else {
                        errors.Add(App2.ResourceStrings.ajkf());
                        color = Color.FromArgb(0, 0, 0);
                    }
                } else {
                    color = named;
                }
            }
            return color;
        }
        /// <summary>
        /// Links a node to the label made for it; lookups compare nodes by reference, so the entry
        /// must hold the same XmlNode instance the tree returns as ParentNode.
        /// </summary>
        private class NodeMapping {
            public XmlNode Node;
            public StyledLabel Label;

            public NodeMapping(XmlNode node, StyledLabel label) {
                Node = node;
                Label = label;
            }
        }
    }
}
