/*
 * Turns loose text and objects into normalized strings or typed values without throwing. Each
 * Normalize method first cleans the text with a Prepare helper and tries to parse it; on success
 * it reformats through DateTimeFormatter or long.ToString, and otherwise returns the cleaned text.
 * The conversion methods and ResolveUri catch any exception and return a fixed fallback instead.
 */
using App2;
using System;

namespace Utilities
{
	public class SafeConvert
	{
		private static string PrepareDateText(string text)
		{
			text = text.Trim();
			// ToLower uses the current culture, and so do DateTime.TryParse and long.TryParse
			// below, so results can differ between machines.
			text = text.ToLower();
			text = text.Replace(ResourceStrings.aftg(), ResourceStrings.afav());
			text = text.Replace(ResourceStrings.ajrm(), DateTimeFormatter.FormatTimeStamp(DateTime.Now));
			text = text.Replace(ResourceStrings.ajrn(), DateTimeFormatter.FormatTimeStamp(DateTime.Now.AddDays(-1.0)));
			return text;
		}

		public static string NormalizeDateTime(string text)
		{
			text = SafeConvert.PrepareDateText(text);
			DateTime datetime;
			bool flag = DateTime.TryParse(text, out datetime);
			if (flag)
			{
				text = DateTimeFormatter.FormatLongDate(datetime);
			}
			return text;
		}

		public static string NormalizeShortDate(string text)
		{
			text = SafeConvert.PrepareDateText(text);
			DateTime datetime;
			bool flag = DateTime.TryParse(text, out datetime);
			if (flag)
			{
				text = DateTimeFormatter.FormatTimeStamp(datetime);
			}
			return text;
		}

		public static string NormalizeLongDate(string text)
		{
			text = SafeConvert.PrepareDateText(text);
			DateTime datetime;
			bool flag = DateTime.TryParse(text, out datetime);
			if (flag)
			{
				text = DateTimeFormatter.FormatDateCompact(datetime);
			}
			return text;
		}

		private static string PrepareNumberText(string text)
		{
			text = text.Trim();
			text = text.Replace(ResourceStrings.aftg(), ResourceStrings.afav());
			text = text.Replace(ResourceStrings.afem(), ResourceStrings.afav());
			text = text.Replace(ResourceStrings.ajro(), ResourceStrings.afav());
			return text;
		}

		public static string NormalizeIntegerText(string text)
		{
			text = SafeConvert.PrepareNumberText(text);
			long num;
			bool flag = long.TryParse(text, out num);
			if (flag)
			{
				text = num.ToString();
			}
			return text;
		}

		public static string NormalizeUrl(string url)
		{
			// The url is passed as its own base, so a relative url fails to build the base Uri and
			// yields an empty string, while an absolute one comes back in Uri's canonical form.
			string result = SafeConvert.ResolveUri(url, url);
			return result;
		}

		public static string ResolveUri(string url, string baseUrl)
		{
			string result;
			try
			{
				Uri uri = new Uri(baseUrl);
				Uri uri2 = new Uri(uri, url);
				result = uri2.ToString();
			}
			catch
			{
				result = string.Empty;
			}
			return result;
		}

		public static double ToDoubleOrZero(object value)
		{
			double result;
			try
			{
				result = Convert.ToDouble(value);
			}
			catch
			{
				result = 0.0;
			}
			return result;
		}

		public static Guid ToGuidSafe(object value)
		{
			Guid result;
			try
			{
				// A null value throws on ToString and ends as Guid.Empty, the same as any text
				// Guid cannot parse.
				result = new Guid(value.ToString());
			}
			catch
			{
				result = Guid.Empty;
			}
			return result;
		}

		public static int ToInt32Safe(object value)
		{
			int result;
			try
			{
				result = Convert.ToInt32(value);
			}
			catch
			{
				result = 0;
			}
			return result;
		}

		public static long ToInt64Safe(object value)
		{
			long result;
			try
			{
				result = Convert.ToInt64(value);
			}
			catch
			{
				result = 0L;
			}
			return result;
		}

		public static DateTime ToDateTimeSafe(object value)
		{
			DateTime result;
			try
			{
				// Null converts to DateTime.MinValue without throwing, so only failed conversions
				// produce MaxValue.
				result = Convert.ToDateTime(value);
			}
			catch
			{
				result = DateTime.MaxValue;
			}
			return result;
		}
	}
}
