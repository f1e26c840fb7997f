/*
 * Builds, on first access, one shared table of Regex objects. Each object is keyed by the same
 * resource text that serves as its pattern, so callers look a regex up with the accessor that also
 * yields its pattern, as TextSanitizer does. Regexes and xph both return that same dictionary.
 * IsValidPattern checks a candidate pattern separately, by letting the Regex parser try it and
 * reporting whether it threw.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using App2;

namespace App.Xml
{
    /// <summary>
    /// 正则表达式缓存
    /// </summary>
    public class RegexCache
    {
        /// <summary>
        /// Null until the first read of Regexes, then the one dictionary that every caller shares.
        /// Regex instances can be used for matching from several threads.
        /// </summary>
        private static Dictionary<string, Regex> regexes;
        public static Dictionary<string, Regex> Regexes
        {
            get
            {
                // Every key must differ from the others and every pattern must parse.
                // Dictionary.Add throws ArgumentException on a duplicate key, and the Regex
                // constructor throws ArgumentException on a bad pattern; either exception surfaces
                // from this getter.
                if (regexes == null)
                {
                    // A capacity of 100 covers the 90 entries added below, so the table never
                    // resizes while it is being filled.
                    regexes = new Dictionary<string, Regex>(100);


                    // Each key is the pattern text itself. Adding an entry means passing the same
                    // accessor twice and choosing any options in the constructor.
                    regexes.Add(ResourceStrings.akrg(), new Regex(ResourceStrings.akrg()));
                    regexes.Add(ResourceStrings.akrh(), new Regex(ResourceStrings.akrh()));
                    // IgnoreCase makes letters match regardless of case, so for these entries
                    // upper-case and lower-case input are treated alike.
                    regexes.Add(ResourceStrings.akri(), new Regex(ResourceStrings.akri(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akrj(), new Regex(ResourceStrings.akrj(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akrk(), new Regex(ResourceStrings.akrk(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akrl(), new Regex(ResourceStrings.akrl()));

                    regexes.Add(ResourceStrings.afel(), new Regex(ResourceStrings.afel()));
                    regexes.Add(ResourceStrings.akrm(), new Regex(ResourceStrings.akrm()));

                    regexes.Add(ResourceStrings.agkq(), new Regex(ResourceStrings.agkq()));
                    regexes.Add(ResourceStrings.akrn(), new Regex(ResourceStrings.akrn()));
                    // Singleline lets the dot also match newline characters, so matches for this
                    // entry can run across lines.
                    regexes.Add(ResourceStrings.akro(), new Regex(ResourceStrings.akro(), RegexOptions.Singleline));
                    regexes.Add(ResourceStrings.akrp(), new Regex(ResourceStrings.akrp()));
                    regexes.Add(ResourceStrings.akrq(), new Regex(ResourceStrings.akrq()));
                    regexes.Add(ResourceStrings.akrr(), new Regex(ResourceStrings.akrr()));
                    regexes.Add(ResourceStrings.akrs(), new Regex(ResourceStrings.akrs(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akrt(), new Regex(ResourceStrings.akrt()));
                    regexes.Add(ResourceStrings.afkc(), new Regex(ResourceStrings.afkc()));
                    regexes.Add(ResourceStrings.akru(), new Regex(ResourceStrings.akru()));
                    regexes.Add(ResourceStrings.afpy(), new Regex(ResourceStrings.afpy()));

                    regexes.Add(ResourceStrings.akrv(), new Regex(ResourceStrings.akrv(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akrw(), new Regex(ResourceStrings.akrw(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akrx(), new Regex(ResourceStrings.akrx()));
                    regexes.Add(ResourceStrings.akry(), new Regex(ResourceStrings.akry(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akrz(), new Regex(ResourceStrings.akrz()));
                    regexes.Add(ResourceStrings.aksa(), new Regex(ResourceStrings.aksa()));
                    regexes.Add(ResourceStrings.aksb(), new Regex(ResourceStrings.aksb()));
                    regexes.Add(ResourceStrings.aksc(), new Regex(ResourceStrings.aksc()));
                    regexes.Add(ResourceStrings.aksd(), new Regex(ResourceStrings.aksd()));
                    regexes.Add(ResourceStrings.akse(), new Regex(ResourceStrings.akse()));
                    regexes.Add(ResourceStrings.aksf(), new Regex(ResourceStrings.aksf()));
                    regexes.Add(ResourceStrings.aksg(), new Regex(ResourceStrings.aksg()));
                    regexes.Add(ResourceStrings.aksh(), new Regex(ResourceStrings.aksh()));
                    regexes.Add(ResourceStrings.aksi(), new Regex(ResourceStrings.aksi()));
                    regexes.Add(ResourceStrings.aksj(), new Regex(ResourceStrings.aksj()));
                    regexes.Add(ResourceStrings.aksk(), new Regex(ResourceStrings.aksk()));
                    regexes.Add(ResourceStrings.aksl(), new Regex(ResourceStrings.aksl()));
                    regexes.Add(ResourceStrings.aksm(), new Regex(ResourceStrings.aksm()));
                    regexes.Add(ResourceStrings.aksn(), new Regex(ResourceStrings.aksn()));
                    regexes.Add(ResourceStrings.akso(), new Regex(ResourceStrings.akso()));
                    regexes.Add(ResourceStrings.aksp(), new Regex(ResourceStrings.aksp()));
                    regexes.Add(ResourceStrings.aksq(), new Regex(ResourceStrings.aksq()));
                    regexes.Add(ResourceStrings.aksr(), new Regex(ResourceStrings.aksr()));
                    regexes.Add(ResourceStrings.akss(), new Regex(ResourceStrings.akss(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akst(), new Regex(ResourceStrings.akst()));
                    // RightToLeft makes the engine scan from the end of the input. Match therefore
                    // returns the last occurrence first, and Replace works from the right.
                    regexes.Add(ResourceStrings.aksu(), new Regex(ResourceStrings.aksu(), RegexOptions.RightToLeft));
                    regexes.Add(ResourceStrings.aksv(), new Regex(ResourceStrings.aksv()));
                    regexes.Add(ResourceStrings.aitz(), new Regex(ResourceStrings.aitz(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.aksw(), new Regex(ResourceStrings.aksw()));
                    regexes.Add(ResourceStrings.aksx(), new Regex(ResourceStrings.aksx(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.aksy(), new Regex(ResourceStrings.aksy(), RegexOptions.IgnoreCase));
                    // Combines case-insensitive matching with a dot that crosses newlines. The
                    // same pair of options recurs on several entries below.
                    regexes.Add(ResourceStrings.akpa(), new Regex(ResourceStrings.akpa(), RegexOptions.IgnoreCase | RegexOptions.Singleline));

                    regexes.Add(ResourceStrings.akov(), new Regex(ResourceStrings.akov()));
                    regexes.Add(ResourceStrings.aksz(), new Regex(ResourceStrings.aksz(), RegexOptions.IgnoreCase | RegexOptions.Singleline));
                    regexes.Add(ResourceStrings.akta(), new Regex(ResourceStrings.akta(), RegexOptions.IgnoreCase | RegexOptions.Singleline));
                    regexes.Add(ResourceStrings.ajgi(), new Regex(ResourceStrings.ajgi(), RegexOptions.IgnoreCase | RegexOptions.Singleline));
                    regexes.Add(ResourceStrings.aktb(), new Regex(ResourceStrings.aktb(), RegexOptions.IgnoreCase | RegexOptions.Singleline));
                    regexes.Add(ResourceStrings.akph(), new Regex(ResourceStrings.akph(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akpq(), new Regex(ResourceStrings.akpq(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.aktc(), new Regex(ResourceStrings.aktc(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.aktd(), new Regex(ResourceStrings.aktd(), RegexOptions.IgnoreCase));
                    // Another right-to-left entry. Changing it to default options would change
                    // which of several matches Match reports.
                    regexes.Add(ResourceStrings.agfu(), new Regex(ResourceStrings.agfu(), RegexOptions.RightToLeft));
                    regexes.Add(ResourceStrings.akte(), new Regex(ResourceStrings.akte(), RegexOptions.Singleline));
                    regexes.Add(ResourceStrings.aktf(), new Regex(ResourceStrings.aktf(), RegexOptions.IgnoreCase));

                    regexes.Add(ResourceStrings.aktg(), new Regex(ResourceStrings.aktg()));
                    regexes.Add(ResourceStrings.akth(), new Regex(ResourceStrings.akth()));
                    regexes.Add(ResourceStrings.akti(), new Regex(ResourceStrings.akti()));
                    regexes.Add(ResourceStrings.aktj(), new Regex(ResourceStrings.aktj()));
                    regexes.Add(ResourceStrings.aktk(), new Regex(ResourceStrings.aktk()));
                    regexes.Add(ResourceStrings.aktl(), new Regex(ResourceStrings.aktl()));
                    regexes.Add(ResourceStrings.aktm(), new Regex(ResourceStrings.aktm()));
                    regexes.Add(ResourceStrings.aktn(), new Regex(ResourceStrings.aktn()));
                    regexes.Add(ResourceStrings.akto(), new Regex(ResourceStrings.akto()));
                    regexes.Add(ResourceStrings.aktp(), new Regex(ResourceStrings.aktp()));
                    regexes.Add(ResourceStrings.aktq(), new Regex(ResourceStrings.aktq(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.aktr(), new Regex(ResourceStrings.aktr()));
                    regexes.Add(ResourceStrings.akts(), new Regex(ResourceStrings.akts()));
                    regexes.Add(ResourceStrings.aktt(), new Regex(ResourceStrings.aktt()));
                    regexes.Add(ResourceStrings.aktu(), new Regex(ResourceStrings.aktu(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.aktv(), new Regex(ResourceStrings.aktv(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.aktw(), new Regex(ResourceStrings.aktw(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.aktx(), new Regex(ResourceStrings.aktx(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akty(), new Regex(ResourceStrings.akty(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.aktz(), new Regex(ResourceStrings.aktz()));
                    regexes.Add(ResourceStrings.akua(), new Regex(ResourceStrings.akua()));
                    regexes.Add(ResourceStrings.akub(), new Regex(ResourceStrings.akub(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akuc(), new Regex(ResourceStrings.akuc()));
                    regexes.Add(ResourceStrings.akud(), new Regex(ResourceStrings.akud(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akue(), new Regex(ResourceStrings.akue(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akuf(), new Regex(ResourceStrings.akuf(), RegexOptions.IgnoreCase));
                    regexes.Add(ResourceStrings.akug(), new Regex(ResourceStrings.akug()));

                }
                // Later reads return the dictionary that is already built. Because the table is
                // static and its reference is public, entries added by callers through that
                // reference are visible to every caller.
                return regexes;
            }
        }

        /// <summary>
        /// Another way to reach the same lazily built dictionary. Calling it triggers the build
        /// just as reading Regexes does.
        /// </summary>
        public static Dictionary<string, Regex> xph() => Regexes;

        /// <summary>
        /// 判断一个正则表达式是否有效
        /// </summary>
        public static bool IsValidPattern(string pattern)
        {
            // The input text does not affect validity; only parsing the pattern can fail. For
            // example, a+ yields true and a lone opening parenthesis yields false.
            try
            {
                Regex.Match(ResourceStrings.akuh(), pattern);
                return true;
            }
            catch
            {
                // The bare catch turns any exception into false, including ArgumentNullException
                // for a null pattern.
                return false;
            }
        }
    }

}
