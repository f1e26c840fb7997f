using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Globalization;
using ResourceStrings = App2.ResourceStrings;


namespace Utilities
{
   /// <summary>
   /// Static helpers for turning dates, times and spans into display text and for reading loose
   /// date text back into DateTime values. All state is static and shared across callers.
   /// </summary>
   public class DateTimeFormatter
   {
      #region Methods



#region Variables

      /// <summary>
      /// Built on first use by PhraseIndex and then reused, so every caller gets the same
      /// dictionary instance. Changes a caller makes to it are seen by all later callers.
      /// </summary>
      private static Dictionary <string, string[]> phraseIndexCache;

      /// <summary>
      /// Each row holds three strings, and the first one becomes the lookup key in PhraseIndex. The
      /// first column must therefore stay unique across rows, or building the index throws. The
      /// second and third columns may repeat between rows.
      /// </summary>
      private static string[][] phraseTable = new string[][]
      {
         new[] {ResourceStrings.ajww(), ResourceStrings.ajwx(), ResourceStrings.ajwy()},
         new[] {ResourceStrings.ajwz(), ResourceStrings.ajxa(), ResourceStrings.ajxb()},
         new[] {ResourceStrings.ajxc(), ResourceStrings.ajxd(), ResourceStrings.ajxe()},
         new[] {ResourceStrings.ajxf(), ResourceStrings.ajxg(), ResourceStrings.ajxh()},
         new[] {ResourceStrings.ajxi(), ResourceStrings.ajxj(), ResourceStrings.ajxk()},
         new[] {ResourceStrings.ajxl(), ResourceStrings.ajxm(), ResourceStrings.afav()},
         new[] {ResourceStrings.ajxn(), ResourceStrings.ajxo(), ResourceStrings.afav()},
         new[] {ResourceStrings.ajxp(), ResourceStrings.ajxq(), ResourceStrings.ajxr()},
         new[] {ResourceStrings.ajxs(), ResourceStrings.ajxt(), ResourceStrings.ajxu()},
         new[] {ResourceStrings.ajxv(), ResourceStrings.ajxw(), ResourceStrings.ajxx()},
         new[] {ResourceStrings.ajxy(), ResourceStrings.ajxz(), ResourceStrings.ajya()},
         new[] {ResourceStrings.ajyb(), ResourceStrings.ajyc(), ResourceStrings.ajyd()},
         new[] {ResourceStrings.ajye(), ResourceStrings.ajyf(), ResourceStrings.ajyg()},
         new[] {ResourceStrings.ajyh(), ResourceStrings.ajyi(), ResourceStrings.ajyj()},
         new[] {ResourceStrings.ajyk(), ResourceStrings.ajxd(), ResourceStrings.ajyl()},
         new[] {ResourceStrings.ajym(), ResourceStrings.ajyc(), ResourceStrings.ajyn()},
         new[] {ResourceStrings.ajyo(), ResourceStrings.ajxd(), ResourceStrings.ajyp()},
         new[] {ResourceStrings.ajyq(), ResourceStrings.ajwx(), ResourceStrings.ajyr()},
         new[] {ResourceStrings.ajys(), ResourceStrings.ajxa(), ResourceStrings.ajyt()},
         new[] {ResourceStrings.ajyu(), ResourceStrings.ajxo(), ResourceStrings.ajyv()},
         new[] {ResourceStrings.ajyw(), ResourceStrings.ajxz(), ResourceStrings.ajyx()},
         new[] {ResourceStrings.ajyy(), ResourceStrings.ajyz(), ResourceStrings.ajza()},
         new[] {ResourceStrings.ajzb(), ResourceStrings.ajyf(), ResourceStrings.ajzc()},
         new[] {ResourceStrings.ajzd(), ResourceStrings.ajze(), ResourceStrings.ajzf()},
         new[] {ResourceStrings.ajzg(), ResourceStrings.ajzh(), ResourceStrings.ajzi()},
         new[] {ResourceStrings.ajzj(), ResourceStrings.ajzh(), ResourceStrings.ajzi()},
         new[] {ResourceStrings.ajzk(), ResourceStrings.ajxj(), ResourceStrings.ajzl()},
         new[] {ResourceStrings.ajzm(), ResourceStrings.ajxq(), ResourceStrings.ajzn()},
         new[] {ResourceStrings.ajzo(), ResourceStrings.ajyc(), ResourceStrings.ajzp()},
         new[] {ResourceStrings.ajzq(), ResourceStrings.ajyf(), ResourceStrings.ajzr()},
         new[] {ResourceStrings.ajzs(), ResourceStrings.ajyc(), ResourceStrings.ajzt()},
         new[] {ResourceStrings.ajzu(), ResourceStrings.ajyz(), ResourceStrings.ajzv()},
         new[] {ResourceStrings.ajzw(), ResourceStrings.ajyz(), ResourceStrings.ajzv()},
         new[] {ResourceStrings.ajzx(), ResourceStrings.ajyf(), ResourceStrings.ajzy()},
         new[] {ResourceStrings.ajzz(), ResourceStrings.ajze(), ResourceStrings.akaa()},
         new[] {ResourceStrings.akab(), ResourceStrings.akac(), ResourceStrings.akad()},
         new[] {ResourceStrings.akae(), ResourceStrings.ajxj(), ResourceStrings.akaf()},
         new[] {ResourceStrings.akag(), ResourceStrings.ajxm(), ResourceStrings.akah()},
         new[] {ResourceStrings.akai(), ResourceStrings.ajxo(), ResourceStrings.akaj()},
         new[] {ResourceStrings.akak(), ResourceStrings.akal(), ResourceStrings.akam()},
         new[] {ResourceStrings.akan(), ResourceStrings.akao(), ResourceStrings.akap()},
         new[] {ResourceStrings.akaq(), ResourceStrings.akar(), ResourceStrings.akas()},
         new[] {ResourceStrings.akat(), ResourceStrings.akau(), ResourceStrings.akav()},
         new[] {ResourceStrings.akaw(), ResourceStrings.ajxw(), ResourceStrings.akax()},
         new[] {ResourceStrings.akay(), ResourceStrings.akaz(), ResourceStrings.akba()},
         new[] {ResourceStrings.akbb(), ResourceStrings.ajzh(), ResourceStrings.akbc()},
         new[] {ResourceStrings.akbd(), ResourceStrings.ajyf(), ResourceStrings.akbe()},
         new[] {ResourceStrings.akbf(), ResourceStrings.ajze(), ResourceStrings.akbg()},
         new[] {ResourceStrings.akbh(), ResourceStrings.ajyf(), ResourceStrings.akbi()},
         new[] {ResourceStrings.akbj(), ResourceStrings.ajze(), ResourceStrings.akbk()},
         new[] {ResourceStrings.akbl(), ResourceStrings.akbm(), ResourceStrings.akbn()},
         new[] {ResourceStrings.akbo(), ResourceStrings.akbm(), ResourceStrings.akbn()},
         new[] {ResourceStrings.akbp(), ResourceStrings.ajxz(), ResourceStrings.akbq()},
         new[] {ResourceStrings.akbr(), ResourceStrings.akbs(), ResourceStrings.akbt()},
         new[] {ResourceStrings.akbu(), ResourceStrings.akbv(), ResourceStrings.akbw()},
         new[] {ResourceStrings.akbx(), ResourceStrings.ajyi(), ResourceStrings.akby()},
         new[] {ResourceStrings.akbz(), ResourceStrings.akca(), ResourceStrings.akcb()},
         new[] {ResourceStrings.akcc(), ResourceStrings.ajxg(), ResourceStrings.akcd()},
         new[] {ResourceStrings.akce(), ResourceStrings.akal(), ResourceStrings.akcf()},
         new[] {ResourceStrings.akcg(), ResourceStrings.akch(), ResourceStrings.akci()},
         new[] {ResourceStrings.akcj(), ResourceStrings.akal(), ResourceStrings.akck()},
         new[] {ResourceStrings.akcl(), ResourceStrings.akbm(), ResourceStrings.akcm()},
         new[] {ResourceStrings.akcn(), ResourceStrings.akco(), ResourceStrings.akcp()},
         new[] {ResourceStrings.akcq(), ResourceStrings.akco(), ResourceStrings.akcp()},
         new[] {ResourceStrings.akcr(), ResourceStrings.ajxw(), ResourceStrings.akcs()},
         new[] {ResourceStrings.akct(), ResourceStrings.ajxj(), ResourceStrings.akcu()},
         new[] {ResourceStrings.akcv(), ResourceStrings.ajxw(), ResourceStrings.akcw()},
         new[] {ResourceStrings.ajvw(), ResourceStrings.ajxw(), ResourceStrings.akcw()},
         new[] {ResourceStrings.akcx(), ResourceStrings.ajxj(), ResourceStrings.akcu()},
         new[] {ResourceStrings.akcy(), ResourceStrings.ajyf(), ResourceStrings.akcz()},
         new[] {ResourceStrings.akda(), ResourceStrings.ajze(), ResourceStrings.akdb()},
         new[] {ResourceStrings.akdc(), ResourceStrings.akdd(), ResourceStrings.akde()},
         new[] {ResourceStrings.akdf(), ResourceStrings.akdg(), ResourceStrings.akdh()},
         new[] {ResourceStrings.akdi(), ResourceStrings.akdj(), ResourceStrings.akdk()},
         new[] {ResourceStrings.akdl(), ResourceStrings.akaz(), ResourceStrings.akdm()},
         new[] {ResourceStrings.akdn(), ResourceStrings.akac(), ResourceStrings.akdo()},
         new[] {ResourceStrings.akdp(), ResourceStrings.akac(), ResourceStrings.akdo()},
         new[] {ResourceStrings.akdq(), ResourceStrings.ajxg(), ResourceStrings.akdr()},
         new[] {ResourceStrings.akds(), ResourceStrings.akdt(), ResourceStrings.akdu()},
         new[] {ResourceStrings.akdv(), ResourceStrings.akac(), ResourceStrings.akdw()},
         new[] {ResourceStrings.akdx(), ResourceStrings.ajxz(), ResourceStrings.akdy()},
         new[] {ResourceStrings.akdz(), ResourceStrings.akco(), ResourceStrings.akea()},
         new[] {ResourceStrings.akeb(), ResourceStrings.ajxm(), ResourceStrings.akec()},
         new[] {ResourceStrings.aked(), ResourceStrings.akdd(), ResourceStrings.akde()},
         new[] {ResourceStrings.akee(), ResourceStrings.akdg(), ResourceStrings.akdh()},
         new[] {ResourceStrings.akef(), ResourceStrings.akdj(), ResourceStrings.akdk()}
      };

      /// <summary>
      /// Patterns tried in turn by TryParseNaturalDate. The order of those attempts, not the
      /// numbering here, decides which one wins when several could match.
      /// </summary>
      private static Regex datePattern1 = new Regex(ResourceStrings.akeg(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex datePattern2 = new Regex(ResourceStrings.akeh(), RegexOptions.Compiled);
      private static Regex datePattern3 = new Regex(ResourceStrings.akei(), RegexOptions.Compiled);
      private static Regex datePattern4 = new Regex(ResourceStrings.akej(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      /// <summary>
      /// This one is built without RegexOptions.Compiled, unlike its neighbours, so it is
      /// interpreted at match time.
      /// </summary>
      private static Regex datePattern5 = new Regex(ResourceStrings.akek(), RegexOptions.IgnoreCase);
      private static Regex datePattern6 = new Regex(ResourceStrings.akel(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex datePattern7 = new Regex(ResourceStrings.akem(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex datePattern8 = new Regex(ResourceStrings.aken(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex datePattern9 = new Regex(ResourceStrings.akeo(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex datePattern10 = new Regex(ResourceStrings.akep(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex datePattern11 = new Regex(ResourceStrings.akeq(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex datePattern12 = new Regex(ResourceStrings.aker(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex datePattern13 = new Regex(ResourceStrings.akes(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex datePattern14 = new Regex(ResourceStrings.aket(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex datePattern15 = new Regex(ResourceStrings.akeu(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      /// <summary>
      /// The relative "ago" patterns below are read by TryParseNaturalDate through named groups. A
      /// pattern and the group name it is read with must stay in step.
      /// </summary>
      private static Regex secondsAgoPattern = new Regex(ResourceStrings.akev(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex minutesAgoPattern = new Regex(ResourceStrings.akew(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex oneMinuteAgoPattern = new Regex(ResourceStrings.akex(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex halfMinuteAgoPattern = new Regex(ResourceStrings.akey(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex hoursAgoPattern = new Regex(ResourceStrings.akez(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex oneHourAgoPattern = new Regex(ResourceStrings.akfa(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex halfHourAgoPattern = new Regex(ResourceStrings.akfb(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex weeksAgoPattern = new Regex(ResourceStrings.akfc(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex lastWeekPattern = new Regex(ResourceStrings.akfd(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex monthsAgoPattern = new Regex(ResourceStrings.akfe(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex lastMonthPattern = new Regex(ResourceStrings.akff(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex yearsAgoPattern = new Regex(ResourceStrings.akfg(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex lastYearPattern = new Regex(ResourceStrings.akfh(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex daysAgoPattern = new Regex(ResourceStrings.akfi(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex yesterdayPattern = new Regex(ResourceStrings.ajrn(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      /// <summary>
      /// Shared by TryParseNaturalDate and TryMatchDate to pick up an optional clock time, with
      /// hour, minute, optional second and optional meridiem groups.
      /// </summary>
      private static Regex timeOfDayPattern = new Regex(ResourceStrings.akfj(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      /// <summary>
      /// Applied to a captured date string before Convert.ToDateTime, to remove text the converter
      /// would reject.
      /// </summary>
      private static Regex dateCleanupPattern = new Regex(ResourceStrings.akfk(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
      private static Regex stripPattern = new Regex(ResourceStrings.akfl(), RegexOptions.IgnoreCase | RegexOptions.Compiled);

#endregion


#region Static Accessors



      /// <summary>
      /// Returns the row table keyed by each row's first entry. The dictionary is built once, on
      /// the first call, and the cached instance is returned after that.
      /// </summary>
      public static Dictionary <string, string[]> PhraseIndex()
      {
         if (phraseIndexCache == null)
         {
            phraseIndexCache = new Dictionary <string, string[]>();
            foreach (string[] lines in phraseTable)
            {
               // Dictionary.Add throws ArgumentException on a repeated key, so a duplicate first
               // column in phraseTable makes the first call fail.
               phraseIndexCache.Add(lines[0], lines);
            }
         }

         return phraseIndexCache;

      }


#endregion



#region Public methods

      /// <summary>
      /// Converts DateTime to DateTime with second precision
      /// </summary>
      /// <param name="value">DateTime to convert</param>
      /// <returns>DateTime with second precision</returns>
      public static DateTime TruncateToSeconds(DateTime value)
      {
         // Rebuilding from the components drops milliseconds and sub-millisecond ticks, and the
         // result has Kind Unspecified whatever the input Kind was. For example, 10:15:30.999
         // becomes 10:15:30.000.
         DateTime output = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
         return output;
      }

      /// <summary>
      /// Checks to make sure a string is a valid date representation
      /// </summary>
      /// <param name="value">String value to check</param>
      /// <returns>True if string has a valid date, otherwise false</returns>
      public static bool IsParsableDate(string value)
      {
         DateTime newDate;
         // Uses the current culture's rules, so the same text can pass on one machine and fail on
         // another.
         bool output = DateTime.TryParse(value, out newDate);
         return output;
      }

      /// <summary>
      /// Converts a string to the upper case initials of its first six words.
      /// Strings shorter than six characters are returned unchanged.
      /// </summary>
      /// <param name="value">String to convert</param>
      /// <returns>Initials of the string</returns>
      public static string ToInitials(string value)
      {
         // Strings shorter than six characters come back as they are, even if they contain several
         // words. A null value throws here.
         if (value.Length < 6) return value;

         var output = String.Empty;

         // Repeated spaces yield no empty words because of RemoveEmptyEntries, so "a  b" gives two
         // initials.
         var words = value.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);

         for (var x = 0; x < words.Length && x < 6; x++)
         {
            // Each word is upper-cased before its first character is taken. At most six initials
            // are produced; "one two three four five six seven" gives "OTTFFS".
            output += words[x].ToUpper()[0];
         }

         return output;


      }

      /// <summary>
      /// Converts a date and time string to a DateTime.
      /// </summary>
      /// <param name="dbDateTime">String in datetime format also supports partial datetime.</param>
      /// <returns>Representative DateTime object from string</returns>
      public static DateTime ParseDateTimeText(string dbDateTime)
      {
         // Defaults used for any part the text leaves out. "3-5" alone gives 5 March 2000 at
         // midnight.
         var year = 2000;
         var month = 1;
         var day = 1;
         var hour = 0;
         var minute = 0;

         var dbDate = String.Empty;
         var dbTime = String.Empty;

         // Obtain Date and Time portions from DateTime String
         var arrData = dbDateTime.Split(' ');
         if (arrData.Length > 0)
            dbDate = arrData[0];

         if (arrData.Length > 1)
            dbTime = arrData[1];

         // Obtain Month/Day/Year
         arrData = dbDate.Split('-');
         // When TryParse fails it sets its out value to 0 rather than leaving the default. A
         // non-numeric part therefore becomes 0, and the DateTime constructor below then rejects
         // it.
         if (arrData.Length > 0)
            Int32.TryParse(arrData[0], out month);

         if (arrData.Length > 1)
            Int32.TryParse(arrData[1], out day);

         if (arrData.Length > 2)
            Int32.TryParse(arrData[2], out year);

         // Two-digit years are read as this century. "3-5-24" gives 2024, and "3-5-99" gives 2099.
         if (year < 1000)
            year += 2000;

         // Obtain Hour/Minute
         arrData = dbTime.Split(':');
         if (arrData.Length > 0)
            Int32.TryParse(arrData[0], out hour);

         if (arrData.Length > 1)
         {
            // The matched suffix is cut off as exactly two characters before the minutes are
            // parsed, so the comparison strings are expected to be two characters long.
            if (arrData[1].EndsWith(ResourceStrings.ajrx(), StringComparison.OrdinalIgnoreCase))
            {
               // The suffix adds 12 to an hour below 12 parsed before it. For example, "3:15pm" gives hour
               // 15.
               if (hour < 12) hour += 12;
               arrData[1] = arrData[1].Substring(0, arrData[1].Length - 2);
            }
            else if (arrData[1].EndsWith(ResourceStrings.ajry(), StringComparison.OrdinalIgnoreCase))
            {
               if (hour == 12) hour = 0;
               arrData[1] = arrData[1].Substring(0, arrData[1].Length - 2);
            }

            Int32.TryParse(arrData[1], out minute);
         }

         // Any component out of range, such as month 13, day 0 or hour 24, makes this constructor
         // throw ArgumentOutOfRangeException. Nothing in this method catches it.
         var newDate = new DateTime(year, month, day, hour, minute, 0);
         return newDate;

      }

      /// <summary>
      /// Converts a date string to a string that includes the local UTC offset
      /// </summary>
      /// <param name="date">Date string to convert</param>
      /// <returns>Returns a formatted string</returns>
      public static string ToOffsetDateString(string date)
      {
         // Parse the date string into its parts first.
         var convertedDate = ParseDateParts(date);
         // Formats using the UTC offset this machine's zone applies on the parsed date.
         var died = FormatWithUtcOffset(convertedDate);
         return died;
      }

      /// <summary>
      /// Reads "year-month-day hour:minute:second". Missing parts fall back to the defaults below.
      /// Unlike ParseDateTimeText, the date part is read year first here.
      /// </summary>
      public static DateTime ParseDateParts(string dbDateTime)
      {
         var year = 2000;
         var month = 1;
         var day = 1;
         var hour = 0;
         var minute = 0;
         var second = 0;

         // Splitting on a space always yields at least one element, so reading element 0 never
         // fails, even for an empty string.
         var arrDateTime = dbDateTime.Split(' ');
         var arrDate = arrDateTime[0].Split('-');

         if (arrDateTime.Length > 0)
            Int32.TryParse(arrDate[0], out year);

         if (arrDate.Length > 1)
            Int32.TryParse(arrDate[1], out month);

         if (arrDate.Length > 2)
            Int32.TryParse(arrDate[2], out day);

         // Same two-digit year rule as ParseDateTimeText: 24 becomes 2024.
         if (year < 1000)
            year += 2000;

         // With no time half, an empty array is used so the checks below leave hour, minute and
         // second at 0.
         var arrTime = arrDateTime.Length > 1 ? arrDateTime[1].Split(':') : new string[0];

         if (arrDateTime.Length > 1)
            Int32.TryParse(arrTime[0], out hour);

         if (arrTime.Length > 1)
            Int32.TryParse(arrTime[1], out minute);

         if (arrTime.Length > 2)
            Int32.TryParse(arrTime[2], out second);


         // Out-of-range components throw ArgumentOutOfRangeException to the caller.
         var newDate = new DateTime(year, month, day, hour, minute, second);
         return newDate;
      }

      /// <summary>
      /// Converts the current date to a compact date string
      /// </summary>
      /// <returns>Formatted string</returns>
      public static string FormatNowCompact()
      {
         var response = FormatDateCompact(DateTime.Now);
         return response;
      }

      /// <summary>
      /// Converts DateTime to a compact date string
      /// </summary>
      /// <param name="date">DateTime to convert</param>
      /// <returns>Formatted string</returns>
      public static string FormatDateCompact(DateTime date)
      {
         // Uses the current culture with a format string held in resources.
         var output = date.ToString(ResourceStrings.ajrz());
         return output;
      }

      /// <summary>
      /// Converts current date time to a time string
      /// </summary>
      /// <returns>Formatted string</returns>
      public static string FormatNowTime()
      {
         var response = FormatTimeStamp(DateTime.Now);
         return response;
      }

      /// <summary>
      /// Converts DateTime to a time string
      /// </summary>
      /// <param name="date">Date to convert</param>
      /// <returns>Formatted string</returns>
      public static string FormatTimeStamp(DateTime date)
      {
         var output = date.ToString(ResourceStrings.ajsa());
         return output;
      }

      /// <summary>
      /// Converts string to a time string.
      /// </summary>
      /// <param name="value">String to format</param>
      /// <returns>Time formatted string, or empty if the value can't be parsed</returns>
      public static string FormatParsedTime(string value)
      {
         DateTime time;
         // Unparseable text yields an empty string rather than an exception.
         var response = DateTime.TryParse(value, out time) ? FormatTimeStamp(time) : string.Empty;
         return response;
      }

      /// <summary>
      /// Normalizes a date string into the long date format.
      /// </summary>
      /// <param name="input">The string to be formatted</param>
      /// <param name="output">Returns the formatted string.</param>
      /// <returns>True if input string is/can be converted to a date representation.</returns>
      public static bool TryNormalizeDate(string input, out string output)
      {
         // On every false return, output still holds the original input unchanged.
         output = input;

         // Calculations
         if (Regex.IsMatch(input, ResourceStrings.ajsb())) return false;

         DateTime convertedTime;
         if (!TryParseNaturalDate(input, out convertedTime)) return false;

         // Invariant culture keeps month and day names independent of the user's locale, unlike
         // FormatLongDate, which uses the current culture.
         output = convertedTime.ToString(ResourceStrings.afbj(), CultureInfo.InvariantCulture);
         return true;
      }

      /// <summary>
      /// Helper method to convert DateTime.Now to the long date format.
      /// </summary>
      /// <returns>String representation of the current date.</returns>
      public static string FormatNowLong()
      {
         var response = FormatLongDate(DateTime.Now);
         return response;
      }

      /// <summary>
      /// Converts a DateTime to a string in the long date format.
      /// </summary>
      /// <param name="value">DateTime object to convert, usually DateTime.Now</param>
      /// <returns>String representation of the input Date</returns>
      public static string FormatLongDate(DateTime value)
      {
         // Uses the current culture, so month and day names follow the user's locale.
         var output = value.ToString(ResourceStrings.afbj());
         return output;
      }

      /// <summary>
      /// Converts a string to the long date format.
      /// </summary>
      /// <param name="value">Value to convert</param>
      /// <returns>Formatted string, or empty if the value can't be parsed</returns>
      public static string FormatParsedLongDate(string value)
      {
         DateTime time;
         var response = DateTime.TryParse(value, out time) ? FormatLongDate(time) : string.Empty;
         return response;

      }

      /// <summary>
      /// Converts a DateTime to a month and day string
      /// </summary>
      /// <param name="date">DateTime value to convert</param>
      /// <returns>Formatted string</returns>
      public static string FormatMonthDay(DateTime date)
      {
         var output = date.ToString(ResourceStrings.ajsc());
         return output;
      }

      /// <summary>
      /// Converts a string to a month and day string.
      /// </summary>
      /// <param name="value">Value to convert</param>
      /// <returns>Formatted string, or empty if the value can't be parsed</returns>
      public static string FormatParsedMonthDay(string value)
      {
         DateTime time;
         var response = DateTime.TryParse(value, out time) ? FormatMonthDay(time) : string.Empty;
         return response;
      }

      /// <summary>
      /// Converts DateTime to a year and month string
      /// </summary>
      /// <param name="date">DateTime to convert</param>
      /// <returns>Formatted string</returns>
      public static string FormatYearMonth(DateTime date)
      {
         var output = date.ToString(ResourceStrings.ajsd());
         return output;
      }

      /// <summary>
      /// Converts DateTime to a date string with the day of the week
      /// </summary>
      /// <param name="date">DateTime to convert</param>
      /// <returns>Formatted string</returns>
      public static string FormatDayOfWeekDate(DateTime date)
      {
         var output = date.ToString(ResourceStrings.airk());
         return output;
      }

      /// <summary>
      /// Converts DateTime to a date string with the weekday
      /// </summary>
      /// <param name="date">DateTime to convert</param>
      /// <returns>Formatted string</returns>
      public static string FormatWeekdayDate(DateTime date)
      {
         var output = date.ToString(ResourceStrings.aggd());
         return output;
      }

      /// <summary>
      /// Converts DateTime to a time of day string
      /// </summary>
      /// <param name="date">DateTime to convert</param>
      /// <returns>Formatted string</returns>
      public static string FormatTimeOfDay(DateTime date)
      {
         var output = date.ToString(ResourceStrings.ajse());
         return output;
      }

      /// <summary>
      /// Converts an object to a description of the time elapsed since it.
      /// </summary>
      /// <param name="date">Date time object to convert</param>
      /// <returns></returns>
      public static string RelativeTimeFromObject(object date)
      {
         // A DateTime is used directly. Anything else is converted with ToString and parsed with
         // current-culture rules. A null argument throws here, because ToString is called on it.
         if (!(date is DateTime o) && !DateTime.TryParse(date.ToString(), out o)) return string.Empty;
         return DescribeElapsed(o);
      }

      /// <summary>
      /// Converts time span to approx time ago value minutes
      /// </summary>
      /// <param name="timespan">TimeSpan to convert</param>
      /// <returns></returns>
      public static string DescribeSpanUnits(TimeSpan timespan)
      {
         // These are the span's components, not its totals, and Math.Abs makes past and future
         // spans read the same. A span of 1 day 5 hours takes the single-day branch, and the 5
         // hours never appear.
         int days = Math.Abs(timespan.Days);
         int hours = Math.Abs(timespan.Hours);
         int minutes = Math.Abs(timespan.Minutes);
         int seconds = Math.Abs(timespan.Seconds);

         string time;
         // Only the largest nonzero unit is reported. A span of 2 hours 40 minutes reports only
         // the 2 hours.
         if (days > 1)
            time = String.Format(ResourceStrings.ajsf(), days);
         else if (days == 1)
            time = ResourceStrings.ajsg();
         else if (hours > 1)
            time = String.Format(ResourceStrings.ajsh(), hours);
         else if (hours == 1)
            time = ResourceStrings.ajsi();
         else if (minutes > 1)
            time = String.Format(ResourceStrings.ajsj(), minutes);
         else if (minutes == 1)
            time = ResourceStrings.ajsk();
         else if (seconds > 1)
            time = String.Format(ResourceStrings.ajsl(), seconds);
         else if (seconds == 1)
            time = ResourceStrings.ajsm();
         else
            time = ResourceStrings.ajsn();

         return time;
      }

      /// <summary>
      /// Converts time span to a duration string of minutes, seconds or milliseconds
      /// </summary>
      /// <param name="timespan">TimeSpan to convert</param>
      /// <returns></returns>
      public static string DescribeClockSpan(TimeSpan timespan)
      {
         // Only the Minutes, Seconds and Milliseconds components are read. A span of 1 hour 5
         // minutes reports 5 minutes, because hours and days are dropped.
         double minutes = Math.Abs(timespan.Minutes);
         double seconds = Math.Abs(timespan.Seconds);
         double milliseconds = Math.Abs(timespan.Milliseconds);

         string time;

         #region Minutes          

         if (minutes >= 1)
         {
            // This converts the leftover seconds to tenths of a minute. For example, 30 seconds
            // gives 0.5 and then 5, so the output shows minutes plus 5 tenths.
            var s = Math.Round((seconds/60), 1)*10;
            // Rounding can reach 1.0, which gives 10 tenths. That is carried into the minute count
            // as a whole minute with 0 tenths.
            if (s > 9)
            {
               s = 0;
               minutes += 1;
            }

            time = String.Format(ResourceStrings.ajso(), minutes, s);
            return time;
         }

         #endregion

         #region Seconds          

         if (seconds >= 1)
         {
            // Same tenths scheme for seconds. For example, 400 ms gives 0.4 and then 4.
            var s = Math.Round((milliseconds/1000), 1)*10;
            if (s > 9)
            {
               s = 0;
               seconds += 1;
            }

            time = String.Format(ResourceStrings.ajsp(), seconds, s);
            return time;
         }

         #endregion

         #region Milliseconds

         // Reached only for spans whose Minutes and Seconds components are both 0. The
         // Milliseconds component is already a whole number.
         time = String.Format(ResourceStrings.ajsq(), Math.Round(milliseconds, 3));

         return time;

         #endregion
      }

      public static string FormatLongDateTime(object date)
      {
         if (!(date is DateTime o) && !DateTime.TryParse(date.ToString(), out o)) return string.Empty;
         // The long date and the short time both follow the current culture, with a resource
         // separator between them.
         var output = o.ToLongDateString() + ResourceStrings.ajsr() + o.ToShortTimeString();
         return output;
      }

      /// <summary>
      /// Converts a date time object to its long date string
      /// </summary>
      /// <param name="date">DateTime to convert</param>
      /// <returns>Formatted string</returns>
      public static string FormatDateObject(object date)
      {
         return FormatDateObjectAs(date, true);
      }

      /// <summary>
      /// Converts date time object to string in the specified format.
      /// </summary>
      /// <param name="date"></param>
      /// <param name="daysOnly"></param>
      /// <returns></returns>
      public static string FormatDateObjectAs(object date, bool daysOnly)
      {
         if (!(date is DateTime o) && !DateTime.TryParse(date.ToString(), out o)) return string.Empty;
         // When daysOnly is true the output follows the culture's long date form. When it is
         // false, a fixed resource format string is used instead.
         return daysOnly ? (o.ToLongDateString() ?? ResourceStrings.afav()) : o.ToString(ResourceStrings.ajss());
      }

      /// <summary>
      /// Converts DateTime to a string with the local UTC offset
      /// </summary>
      /// <param name="datetime">Parsed DateTime value</param>
      /// <returns></returns>
      public static string FormatWithUtcOffset(DateTime datetime)
      {
         // The offset is the one this machine's zone applies on the value being formatted. The
         // hour and minute parts are written separately, so an offset of +05:30 gives 05 and 30.
         var now = TimeZone.CurrentTimeZone.GetUtcOffset(datetime);
         var h = now.Hours;
         // The hour is padded to two digits after the positive-sign prefix. For example, 3 becomes
         // "03".
         var ustring = ResourceStrings.aiix() + h.ToString().PadLeft(2, '0');
         // For negative offsets the sign prefix is swapped and the hour is made positive before
         // padding, so -5 becomes "05" after the minus prefix.
         if (now < TimeSpan.Zero) ustring = ResourceStrings.afem() + (h*-1).ToString().PadLeft(2, '0');
         // The minutes of the offset follow the hour, padded to two digits.
         var output = datetime.ToString(ResourceStrings.ajst() + ustring + Math.Abs(now.Minutes).ToString().PadLeft(2, '0'));
         return output;
      }

      /// <summary>
      /// Formats a DateTime value to an approx "time ago" description.
      /// </summary>
      /// <param name="datetime">DateTime value to format</param>
      /// <returns>An approximate description of the DateTime value.</returns>
      public static string DescribeElapsed(DateTime datetime)
      {
         // The span is measured against local time, so the input is expected to be local time as
         // well.
         var now = DateTime.Now;
         var timespan = now - datetime;

         var sb = new StringBuilder();

         // calculate times from timespan object
         var days = Math.Abs(timespan.Days);
         var hours = Math.Abs(timespan.Hours);
         var minutes = Math.Abs(timespan.Minutes);
         var seconds = Math.Abs(timespan.Seconds);

         // Anything under one minute, in either direction, returns one fixed text. Seconds are
         // never shown.
         if ((days == 0) && (hours == 0) && (minutes == 0))
         {
            return ResourceStrings.ajsu();
         }

         // Days, hours and minutes are joined with a separator. For example, a span of 2 days 0
         // hours 5 minutes lists the days and the minutes and skips the hours.
         if (days > 1)
            sb.AppendFormat(ResourceStrings.ajsf(), days);
         else if (days == 1)
            sb.Append(ResourceStrings.ajsg());

         if (hours > 0)
         {
            // The separator goes in only when an earlier part was written, so the text never
            // starts with it.
            if (sb.Length > 0)
               sb.Append(ResourceStrings.agqr());

            if (hours > 1)
               sb.AppendFormat(ResourceStrings.ajsh(), hours);
            else
               sb.Append(ResourceStrings.ajsi());
         }

         if (minutes > 0)
         {
            if (sb.Length > 0)
               sb.Append(ResourceStrings.agqr());

            if (minutes > 1)
               sb.AppendFormat(ResourceStrings.ajsj(), minutes);
            else
               sb.Append(ResourceStrings.ajsk());
         }

         // A negative span means the date lies ahead of now, and that picks the other suffix.
         if (timespan.Ticks < 0)
            sb.Append(ResourceStrings.ajsv());
         else
            sb.Append(ResourceStrings.ajsw());

         return sb.ToString();
      }

      /// <summary>
      /// Converts an integer day index to its day name.
      /// </summary>
      /// <param name="mode">Integer to convert</param>
      /// <returns>String representation of the day</returns>
      public static string DayNameByIndex(int mode)
      {
         // Indexes 0 to 6 follow DayOfWeek numbering, the same values DayOfWeekIndex returns. Any
         // other value falls back to the entry for 0.
         var output = mode switch
                      {
                         00 => ResourceStrings.ajsx(),
                         01 => ResourceStrings.ajsy(),
                         02 => ResourceStrings.ajsz(),
                         03 => ResourceStrings.ajta(),
                         04 => ResourceStrings.ajtb(),
                         05 => ResourceStrings.ajtc(),
                         06 => ResourceStrings.ajtd(),
                         _ => ResourceStrings.ajsx()
                      };

         return output;
      }

      /// <summary>
      /// Converts a month name to its month number.
      /// </summary>
      /// <param name="month">String to convert</param>
      /// <returns>Month number, or 0 if the name is unknown</returns>
      public static int ParseMonthNumber(string month)
      {
         // The name is trimmed and lower-cased with the current culture before comparing, so the
         // resource strings it is compared with must be lower case.
         month = month.Trim().ToLower();
         if (month == ResourceStrings.ajte() || month == ResourceStrings.ajtq())
            return 1;
         if (month == ResourceStrings.ajtg() || month == ResourceStrings.ajts())
            return 2;
         if (month == ResourceStrings.ajth() || month == ResourceStrings.ajtv())
            return 3;
         if (month == ResourceStrings.ajti() || month == ResourceStrings.ajtw())
            return 4;
         // Month 5 accepts only a single form.
         if (month == ResourceStrings.ajtj())
            return 5;
         if (month == ResourceStrings.ajtf() || month == ResourceStrings.ajtx())
            return 6;
         if (month == ResourceStrings.ajtk() || month == ResourceStrings.ajty())
            return 7;
         if (month == ResourceStrings.ajtl() || month == ResourceStrings.ajtz())
            return 8;
         if (month == ResourceStrings.ajtm() || month == ResourceStrings.ajua())
            return 9;
         if (month == ResourceStrings.ajtn() || month == ResourceStrings.ajtr())
            return 10;
         if (month == ResourceStrings.ajto() || month == ResourceStrings.ajtt())
            return 11;
         if (month == ResourceStrings.ajtp() || month == ResourceStrings.ajtu())
            return 12;
         // An unknown name returns 0. TryMatchDate treats 0 as a failed match.
         return 0;
      }

      /// <summary>
      /// Converts an integer value to its ordinal name.
      /// </summary>
      /// <param name="month">Integer value to convert</param>
      /// <returns>Text representation of the integer</returns>
      public static string OrdinalNameByNumber(int month)
      {
         // Covers 1 to 31. Any other value, including 0 and negatives, returns the text for 1.
         var output = month switch
                      {
                         1 => ResourceStrings.ajub(),
                         2 => ResourceStrings.ajuc(),
                         3 => ResourceStrings.ajud(),
                         4 => ResourceStrings.ajue(),
                         5 => ResourceStrings.ajuf(),
                         6 => ResourceStrings.ajug(),
                         7 => ResourceStrings.ajuh(),
                         8 => ResourceStrings.ajui(),
                         9 => ResourceStrings.ajuj(),
                         10 => ResourceStrings.ajuk(),
                         11 => ResourceStrings.ajul(),
                         12 => ResourceStrings.ajum(),
                         13 => ResourceStrings.ajun(),
                         14 => ResourceStrings.ajuo(),
                         15 => ResourceStrings.ajup(),
                         16 => ResourceStrings.ajuq(),
                         17 => ResourceStrings.ajur(),
                         18 => ResourceStrings.ajus(),
                         19 => ResourceStrings.ajut(),
                         20 => ResourceStrings.ajuu(),
                         21 => ResourceStrings.ajuv(),
                         22 => ResourceStrings.ajuw(),
                         23 => ResourceStrings.ajux(),
                         24 => ResourceStrings.ajuy(),
                         25 => ResourceStrings.ajuz(),
                         26 => ResourceStrings.ajva(),
                         27 => ResourceStrings.ajvb(),
                         28 => ResourceStrings.ajvc(),
                         29 => ResourceStrings.ajvd(),
                         30 => ResourceStrings.ajve(),
                         31 => ResourceStrings.ajvf(),
                         _ => ResourceStrings.ajub()
                      };

         return output;

      }

      /// <summary>
      /// Converts an abbreviated name to the index of the group it belongs to.
      /// </summary>
      /// <param name="month">String abbreviated name.</param>
      /// <returns>Group index, or 0 if the name is unknown.</returns>
      public static int ParseGroupIndex(string month)
      {
         // The name is upper-cased but not trimmed, so surrounding spaces make it unknown. An
         // unknown name returns 0, the same value as the first group.
         month = month.ToUpper();
         var output = (month == ResourceStrings.afev() || month == ResourceStrings.ajvg() || month == ResourceStrings.ajvh())
                        ? 0
                        : (month == ResourceStrings.ahjl() || month == ResourceStrings.ajvi() || month == ResourceStrings.ajvj())
                           ? 1
                           : (month == ResourceStrings.ajvk() || month == ResourceStrings.ajvl() || month == ResourceStrings.ajvm())
                              ? 2
                              : (month == ResourceStrings.ajvn() || month == ResourceStrings.ajvo() || month == ResourceStrings.ajvp())
                                 ? 3
                                 : (month == ResourceStrings.ajvq() || month == ResourceStrings.ajvr() || month == ResourceStrings.ajvs())
                                    ? 4
                                    : (month == ResourceStrings.aiah() || month == ResourceStrings.ajvt() || month == ResourceStrings.ajvu())
                                       ? 5
                                       : (month == ResourceStrings.ajvv() || month == ResourceStrings.ajvw() || month == ResourceStrings.ajvx()) ? 6 : 0;
         return output;
      }

      /// <summary>
      /// Converts Day of Week into an integer.
      /// </summary>
      /// <param name="day">Day of the week.</param>
      /// <returns></returns>
      public static int DayOfWeekIndex(DayOfWeek day)
      {
         // Follows DayOfWeek numbering, where Sunday is 0 and Saturday is 6.
         var response = (int) day;
         return response;
      }

      /// <summary>
      /// Converts a timespan to a string of its minutes and seconds
      /// </summary>
      /// <param name="value">TimeSpan value to convert.</param>
      /// <returns>String representation of date value converted.</returns>
      public static string FormatMinutesSeconds(TimeSpan value)
      {
         // Minutes is a component, not TotalMinutes. A 90-minute span shows 30 minutes because the
         // hour is dropped.
         var output = string.Format(ResourceStrings.ajvy(), value.Minutes, value.Seconds);
         return output;

      }

      public static string FormatDaysToSeconds(TimeSpan value)
      {
         // Each value is a component of the span, so days, hours, minutes and seconds each stay
         // within their own range.
         var output = string.Format(ResourceStrings.ajvz(), value.Days, value.Hours, value.Minutes, value.Seconds);
         return output;
      }

      /// <summary>
      /// Converts a timespan to a string of its minutes, seconds and milliseconds
      /// </summary>
      /// <param name="value">TimeSpan value to convert.</param>
      /// <returns>String representation of date value converted.</returns>
      public static string FormatMinutesToMillis(TimeSpan value)
      {
         // Components only; hours and days are dropped from the output.
         var output = string.Format(ResourceStrings.ajwa(), value.Minutes, value.Seconds, value.Milliseconds);
         return output;

      }

      /// <summary>
      /// Converts an object to an approximate "time ago" description.
      /// </summary>
      /// <param name="obj">Object to convert</param>
      /// <returns>String representation of the passed in object data.</returns>
      public static string DescribeObjectAgo(object obj)
      {
         var response = DescribeObjectWithSuffix(obj, false);
         return response;
      }

      public static string DescribeObjectWithSuffix(object obj, bool daysOnly)
      {
         // ToString on a DateTime follows the current culture, and the result is parsed back with
         // the same culture. A null argument throws here.
         var str = obj.ToString();
         var output = DescribeStringWithSuffix(str, daysOnly);
         return output;

      }

      /// <summary>
      /// Converts a string into an approximate "time ago" description.
      /// </summary>
      /// <param name="date"></param>
      /// <returns>Returns formatted string.</returns>
      public static string DescribeStringAgo(string date)
      {
         var response = DescribeStringWithSuffix(date, false);
         return response;
      }

      /// <summary>
      /// Converts a string into an approximate "time ago" description.
      /// </summary>
      /// <param name="date"></param>
      /// <param name="daysOnly"></param>
      /// <returns>Returns a formatted string, or empty if the string can't be parsed</returns>
      public static string DescribeStringWithSuffix(string date, bool daysOnly)
      {
         // Unparseable text gives an empty string. When daysOnly is true, a suffix is added after
         // the description.
         return !DateTime.TryParse(date, out var temp) ? string.Empty : DescribeDateWithSuffix(temp, daysOnly);
      }

      /// <summary>
      /// Converts a DateTime into an approximate "time ago" description.
      /// </summary>
      /// <param name="date"></param>
      /// <returns>Returns a formatted string.</returns>
      public static string DescribeDateAgo(DateTime date)
      {
         var response = DescribeDateWithSuffix(date, false);
         return response;
      }

      /// <summary>
      /// Converts a DateTime into an approximate "time ago" description.
      /// </summary>
      /// <param name="date"></param>
      /// <param name="daysOnly"></param>
      /// <returns>Returns a formatted string.</returns>
      public static string DescribeDateWithSuffix(DateTime date, bool daysOnly)
      {
         // determine how far away the datetime is from now
         var today = DateTime.Now;
         // A future date gives a negative span, which DescribeSpanRelative places in its first
         // branch.
         var timespan = today - date;

         // obtain time string
         var output = DescribeSpanRelative(timespan);

         // Append the suffix
         if (daysOnly)
            output += ResourceStrings.ajsw();

         return output;
      }

      /// <summary>
      /// Converts a TimeSpan value to an approx time ago value for 
      /// use with comments and date/time representations.
      /// </summary>
      /// <param name="span">TimeSpan value to convert</param>
      /// <returns>Return an approximate description of the span</returns>
      public static string DescribeSpanRelative(TimeSpan span)
      {
         string output;

         // Any span under 2 seconds lands here, including every negative span.
         if (span.TotalSeconds < 2) // Less than 2 seconds
            output = ResourceStrings.ajsm();
         else if (span.TotalSeconds < 60) // Less than a minute
            output = string.Format(ResourceStrings.ajsl(), (int) span.TotalSeconds);
         else if (span.TotalMinutes < 2) // Less than two minutes
            output = ResourceStrings.ajsk();
         else if (span.TotalMinutes < 60) // Less than an hour
            output = string.Format(ResourceStrings.ajsj(), (int) span.TotalMinutes);
         else if (span.TotalHours < 2) // Less than 2 hours
            output = ResourceStrings.ajsi();
         else if (span.TotalHours < 24) // Less than 24 hours
            output = string.Format(ResourceStrings.ajsh(), (int) span.TotalHours);
         else if (span.TotalDays < 2) // Less than 2 days
            output = ResourceStrings.ajsg();
         else if (span.TotalDays < 7) // Less than 7 days
            output = string.Format(ResourceStrings.ajsf(), (int) span.TotalDays);
         else if (span.TotalDays < 14) // Less than 14 days
            output = ResourceStrings.ajwb();
         else if (span.TotalDays < 31) // Less than 31 days
            output = string.Format(ResourceStrings.ajwc(), (int) (span.TotalDays/7d));
         else if (span.TotalDays < 62) // Less than 62 days
            output = ResourceStrings.ajwd();
         else if (span.TotalDays < 365) // Less than 365 days
            output = string.Format(ResourceStrings.ajwe(), (int) (span.TotalDays/31d));
         else if (span.TotalDays < 730) // Less than 730 days
            output = ResourceStrings.ajwf();
         else
            output = string.Format(ResourceStrings.ajwg(), (int) (span.TotalDays/365d));

         return output;
      }

      /// <summary>
      /// Checks the passed in system date value and attempts to convert it to a
      /// DateTime value so it can be used and transformed throughout the system
      /// as a valid DateTime object.
      /// </summary>
      /// <param name="value">Input string that needs to be converted to DateTime</param>
      /// <param name="newDate">Converted date if conversion succeeds</param>
      /// <returns>True if the conversion succeeds, otherwise false.</returns>
      public static bool TryParseNaturalDate(string value, out DateTime newDate)
      {
         // Stays DateTime.MinValue whenever the method returns false.
         newDate = DateTime.MinValue;
         var response = false;

         // The first pattern that yields a date wins, so the order of these attempts decides how
         // ambiguous text is read. Reordering them changes results.
         if (TryMatchDate(value, datePattern1, out newDate))
            return true;
         if (TryMatchDate(value, datePattern2, out newDate))
            return true;
         if (TryMatchDate(value, datePattern3, out newDate))
            return true;
         if (TryMatchDate(value, datePattern4, out newDate))
            return true;
         if (TryMatchDate(value, datePattern8, out newDate))
            return true;
         if (TryMatchDate(value, datePattern9, out newDate))
            return true;
         if (TryMatchDate(value, datePattern6, out newDate))
            return true;
         if (TryMatchDate(value, datePattern10, out newDate))
            return true;
         if (TryMatchDate(value, datePattern11, out newDate))
            return true;
         if (TryMatchDate(value, datePattern7, out newDate))
            return true;
         if (TryMatchDate(value, datePattern5, out newDate))
            return true;
         if (TryMatchDate(value, datePattern12, out newDate))
            return true;
         if (TryMatchDate(value, datePattern13, out newDate))
            return true;
         if (TryMatchDate(value, datePattern14, out newDate))
            return true;
         if (TryMatchDate(value, datePattern15, out newDate))
            return true;

         // Parse the relative amounts which exist in the input string
         var seconds = 0;
         var minutes = 0;
         var hours = 0;
         var days = 0;
         var secondsMatch = secondsAgoPattern.Match(value);
         if (secondsMatch.Success)
            seconds = Convert.ToInt32(secondsMatch.Groups[ResourceStrings.ajwh()].Value);

         var minutesMatch = minutesAgoPattern.Match(value);
         // An explicit minute count takes precedence over the one-minute and half-minute phrases.
         // Only one of the three is used.
         if (minutesMatch.Success)
            minutes = Convert.ToInt32(minutesMatch.Groups[ResourceStrings.ajwi()].Value);
         else if (oneMinuteAgoPattern.Match(value).Success)
            minutes = 1;
         else if (halfMinuteAgoPattern.Match(value).Success)
            seconds = 30;

         var hoursMatch = hoursAgoPattern.Match(value);
         // The same precedence applies for hours. The half-hour phrase sets minutes to 30 and
         // replaces any minute count found above.
         if (hoursMatch.Success)
            hours = Convert.ToInt32(hoursMatch.Groups[ResourceStrings.ajwj()].Value);
         else if (oneHourAgoPattern.Match(value).Success)
            hours = 1;
         else if (halfHourAgoPattern.Match(value).Success)
            minutes = 30;

         var daysMatch = daysAgoPattern.Match(value);

         if (daysMatch.Success)
            days = Convert.ToInt32(daysMatch.Groups[ResourceStrings.ajwk()].Value);

         var weeksMatch = weeksAgoPattern.Match(value);
         if (weeksMatch.Success)
         {
            var weeksInt = Convert.ToInt32(weeksMatch.Groups[ResourceStrings.ajwl()].Value);
            // Weeks are folded into days at 7 each. For example, "3 weeks" adds 21 days.
            days += (weeksInt*7);
         }
         else if (lastWeekPattern.Match(value).Success)
            days += 7;

         var monthsMatch = monthsAgoPattern.Match(value);
         if (monthsMatch.Success)
         {
            var monthsInt = Convert.ToInt32(monthsMatch.Groups[ResourceStrings.ajwm()].Value);
            // Months are approximated as 30 days, so "2 months" moves the result back 60 days, not
            // two calendar months.
            days += (monthsInt*30);
         }
         else if (lastMonthPattern.Match(value).Success)
            days += 30;

         var yearsMatch = yearsAgoPattern.Match(value);
         if (yearsMatch.Success)
         {
            var yearsInt = Convert.ToInt32(yearsMatch.Groups[ResourceStrings.ajwn()].Value);
            // Years are approximated as 365 days, with no leap-day adjustment.
            days += (yearsInt*365);
         }
         else if (lastYearPattern.Match(value).Success)
            days += 365;

         // Relative amounts are subtracted from the current local time, so the result keeps the
         // current time of day minus the parsed units.
         if ((seconds > 0) || (minutes > 0) || (hours > 0) || (days > 0))
         {
            try
            {
               // Amounts too large for a TimeSpan make this constructor throw. The exception is
               // caught, and the method then returns false with newDate left at its earlier value.
               var ts = new TimeSpan(days, hours, minutes, seconds, 0);
               // Subtracting a span that reaches before DateTime.MinValue also throws
               // ArgumentOutOfRangeException, which the same catch handles.
               newDate = DateTime.Now.Subtract(ts);
               response = true;
            }
            catch (ArgumentOutOfRangeException)
            {
            }
         }
         else
         {
            // No relative amount was found, check for yesterday and a time of day
            if (seconds == 0 && minutes == 0 && hours == 0)
            {
               // check for yesterday
               if (yesterdayPattern.Match(value).Success)
                  days = 1;

               var timeMatch = timeOfDayPattern.Match(value);
               if (timeMatch.Success)
               {
                  hours = Convert.ToInt32(timeMatch.Groups[ResourceStrings.ajwj()].Value);
                  minutes = Convert.ToInt32(timeMatch.Groups[ResourceStrings.ajwi()].Value);
                  if (timeMatch.Groups[ResourceStrings.ajwh()].Success)
                     seconds = Convert.ToInt32(timeMatch.Groups[ResourceStrings.ajwh()].Value);

                  if (timeMatch.Groups[ResourceStrings.ajwo()].Success)
                  {
                     // 12 with the first meridiem value means midnight and becomes hour 0. For
                     // example, "12:30 am" gives 00:30.
                     if (hours == 12 && timeMatch.Groups[ResourceStrings.ajwo()].Value.ToLower().Equals(ResourceStrings.ajwp()))
                        hours = 0;
                     // Hours below 12 with the second meridiem value move into the afternoon. For
                     // example, "3:05 pm" gives 15:05, while "12:10 pm" stays 12:10.
                     if (hours < 12 && timeMatch.Groups[ResourceStrings.ajwo()].Value.ToLower().Equals(ResourceStrings.ajwq()))
                        hours += 12;
                  }
               }

               // The result is built from today's midnight, not from the current time.
               if (seconds > 0 || minutes > 0 || hours > 0 || days > 0)
               {
                  newDate = DateTime.Today;
                  // "Yesterday" with no clock time gives yesterday at midnight.
                  if (days == 1)
                     newDate = newDate.Subtract(new TimeSpan(1, 0, 0, 0, 0));

                  var ts = new TimeSpan(0, hours, minutes, seconds, 0);
                  newDate = newDate.Add(ts);
                  response = true;
               }
            }
         }

         return response;
      }

      /// <summary>
      /// Tries to parse a DateTime by a string and regex
      /// </summary>
      /// <param name="strInput"></param>
      /// <param name="rPattern"></param>
      /// <param name="newDate"></param>
      /// <returns></returns>
      private static bool TryMatchDate(string strInput, Regex rPattern, out DateTime newDate)
      {
         newDate = DateTime.MinValue;
         var match = rPattern.Match(strInput);
         if (match.Success)
         {
            try
            {
               // When the pattern captures the whole date as one group, that text is cleaned and
               // handed to Convert.ToDateTime using current-culture rules.
               if (match.Groups[ResourceStrings.ajwr()].Success)
               {
                  var dtString = match.Groups[ResourceStrings.ajwr()].Value;
                  dtString = dateCleanupPattern.Replace(dtString, ResourceStrings.ajws());
                  newDate = Convert.ToDateTime(dtString);
               }
               else
               {
                  // Otherwise a year group is required. Without one, the match counts as a
                  // failure.
                  if (!match.Groups[ResourceStrings.ajwt()].Success)
                     return false;

                  var iYear = Convert.ToInt32(match.Groups[ResourceStrings.ajwt()].Value);
                  // Years below 1000 are moved into this millennium. For example, 24 becomes 2024.
                  if (iYear < 1000)
                     iYear += 2000;
                  // The month may be numeric or a name. Names are resolved by ParseMonthNumber.
                  if (!Int32.TryParse(match.Groups[ResourceStrings.ajwu()].Value, out var iMonth))
                     iMonth = ParseMonthNumber(match.Groups[ResourceStrings.ajwu()].Value);

                  if (iMonth == 0)
                     return false;

                  if (!Int32.TryParse(match.Groups[ResourceStrings.ajwv()].Value, out var iDay))
                     return false;

                  // An impossible day, such as 31 in a 30-day month, throws here and is turned
                  // into a false result by the catch below.
                  newDate = new DateTime(iYear, iMonth, iDay);

               }

               // A clock time is looked for only when the date came out at exactly midnight, so a
               // date whose text already carried a time keeps that time.
               if ((newDate.Hour == 0) && (newDate.Minute == 0) && (newDate.Second == 0))
               {
                  // look for times to add.
                  var hours = 0;
                  var min = 0;
                  var seconds = 0;

                  // The clock pattern is searched for in the whole input, not just in the matched
                  // date text.
                  var timeMatch = timeOfDayPattern.Match(strInput);
                  if (timeMatch.Success)
                  {
                     hours = Convert.ToInt32(timeMatch.Groups[ResourceStrings.ajwj()].Value);
                     min = Convert.ToInt32(timeMatch.Groups[ResourceStrings.ajwi()].Value);

                     if (timeMatch.Groups[ResourceStrings.ajwh()].Success)
                        seconds = Convert.ToInt32(timeMatch.Groups[ResourceStrings.ajwh()].Value);

                     if (timeMatch.Groups[ResourceStrings.ajwo()].Success)
                     {
                        if (hours == 12 && timeMatch.Groups[ResourceStrings.ajwo()].Value.ToLower().Equals(ResourceStrings.ajwp()))
                           hours = 0;
                        if (hours < 12 && timeMatch.Groups[ResourceStrings.ajwo()].Value.ToLower().Equals(ResourceStrings.ajwq()))
                           hours += 12;
                     }
                  }

                  // Nothing is added when the clock reads 00:00:00, which leaves the date at
                  // midnight.
                  if (seconds > 0 || min > 0 || hours > 0)
                  {
                     var ts = new TimeSpan(0, hours, min, seconds, 0);
                     newDate = newDate.Add(ts);
                  }
               }
            }
            catch
            {
               return false;
            }

            return true;
         }

         return false;
      }

      /// <summary>
      /// Removes the parts matched by the strip pattern from a string.
      /// </summary>
      /// <param name="value">String to clean</param>
      /// <param name="output">Cleaned string</param>
      /// <returns>Always true.</returns>
      public bool TryStripMarks(string value, out string output)
      {
         // Every match of the strip pattern is replaced with the resource text.
         output = stripPattern.Replace(value, ResourceStrings.afav());
         var response = value.Equals(value);
         return response;
      }

      #endregion

      #endregion
   }
}
