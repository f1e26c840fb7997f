/*
 * Static helpers for the file and text work in the rest of the code. They format dates and byte
 * sizes, replace characters that paths or file names may not hold, and pick a free numbered file
 * name. There are also string comparison, replacement, truncation and splitting helpers. Literal
 * fragments such as unit labels, replacement text and regex patterns come from ResourceStrings, so
 * output depends on those values. SanitizeFullPath uses LastIndexOfFrom to find the separator.
 * GetUniqueBaseName cleans a name and then relies on GetUniquePath to probe the disk for a name
 * not yet taken.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using App2;

namespace Articles
{
	/// <summary>
	/// String extension method集クラス
	/// </summary>
	public static class TextUtilities
	{
		/// <summary>
		/// 日付変換
		/// </summary>
		/// <param name="format">フォーマット</param>
		/// <param name="dateTime">日付</param>
		/// <returns>日付文字列</returns>
		public static string FormatDate(string format, DateTime dateTime)
		{
			// A null or empty format falls back to the resource default, so callers can pass an
			// unset format string.
			if (string.IsNullOrEmpty(format))
			{
				return dateTime.ToString(ResourceStrings.DefaultDateFormat());
			}
			return dateTime.ToString(format);
		}

		/// <summary>
		/// ファイルサイズを単位付きの文字列に変換
		/// </summary>
		/// <param name="num">ファイルサイズ</param>
		/// <returns>変換したファイルサイズ</returns>
		public static string FormatSize(long num)
		{
			string[] array = new string[]
			{
				ResourceStrings.ByteUnit(),
				ResourceStrings.KilobyteUnit(),
				ResourceStrings.MegabyteUnit(),
				ResourceStrings.GigabyteUnit(),
				ResourceStrings.TerabyteUnit(),
				ResourceStrings.PetabyteUnit(),
				ResourceStrings.ExabyteUnit()
			};
			// Zero is handled apart because Math.Log(0) is negative infinity and could not index
			// the unit table.
			if (num == 0L)
			{
				return ResourceStrings.ZeroSizeText() + array[0];
			}
			// num2 is the power of 1024 that fits, which also indexes the unit array; e.g. 1536
			// gives log1024 ≈ 1.06, so num2 = 1.
			int num2 = Convert.ToInt32(Math.Floor(Math.Log((double)num, 1024.0)));
			double value;
			// The value is shifted down by (num2 - 1) * 10 bits and the last step is a floating
			// division, so one decimal part survives; e.g. 1536 >> 0 = 1536, then / 1024 = 1.5
			// with the kilobyte unit. The & 63 keeps the shift count within the 64-bit range.
			if (num2 > 0)
			{
				int num3 = num2 - 1;
				value = num >> (num3 * 10 & 63);
				value /= 1024.0;
			}
			else
			{
				value = (double)num;
			}
			return value.ToString(ResourceStrings.SizeNumberFormat()) + array[num2];
		}

		/// <summary>
		/// 無効なパス文字を置換
		/// </summary>
		/// <param name="path">変換するパス</param>
		/// <returns>変換後のパス</returns>
		public static string SanitizePath(string path)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string text = path;
			foreach (char c in text)
			{
				// Each character is copied unless it is in the platform's invalid path set, in
				// which case the replacement text goes in its place, so one bad character maps to
				// one replacement.
				if (Path.GetInvalidPathChars().Contains(c))
				{
					stringBuilder.Append(ResourceStrings.ReplacementText());
				}
				else
				{
					stringBuilder.Append(c);
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// 文字の出現する場所を示すルーティン
		/// </summary>
		/// <param name="text">探索文字列</param>
		/// <param name="ch">探索文字</param>
		/// <param name="startPosition">探索開始場所</param>
		/// <returns>ヒットした場所の位置</returns>
		public static int LastIndexOfFrom(string text, char ch, int startPosition)
		{
			// Scans forward from startPosition to the end and keeps overwriting the hit, so the
			// result is the last match at or after startPosition; e.g. "a/b/c" with '/' from 0
			// gives 3. No match, or a start at or past the end, gives -1.
			if (startPosition >= text.Length)
			{
				return -1;
			}
			int result = -1;
			for (int i = startPosition; i < text.Length; i++)
			{
				if (text[i] == ch)
				{
					result = i;
				}
			}
			return result;
		}

		/// <summary>
		/// File名に使用できない文字を置換文字へ変換
		/// </summary>
		/// <param name="name">ファイル名</param>
		/// <returns>変換後のファイル名</returns>
		public static string SanitizeFileName(string name)
		{
			// Null or empty input returns the resource empty text rather than null.
			if (string.IsNullOrEmpty(name))
			{
				return ResourceStrings.EmptyText();
			}
			char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
			foreach (char value in invalidFileNameChars)
			{
				name = name.Replace(value.ToString(), ResourceStrings.ReplacementText());
			}
			return name;
		}

		/// <summary>
		/// 文字列をファイル名およびディレクトリ名に使用できるか検証し、
		/// 使用できない文字が見つかった場合は置換文字に置換して返却
		/// 引数にファイルパスを指定した場合はファイル名を尊重したままサニタイズ
		/// </summary>
		/// <param name="fileNameOrPath">ファイル名またはファイルパス</param>
		/// <returns>サニタイズ済み文字列</returns>
		public static string SanitizeFullPath(string fileNameOrPath)
		{
			// '/' is tried first, and '\\' is only looked for when no '/' exists, so a mixed path
			// splits at its last '/'.
			char c = '/';
			int num = LastIndexOfFrom(fileNameOrPath, c, 0);
			if (num < 0)
			{
				c = '\\';
				num = LastIndexOfFrom(fileNameOrPath, c, 0);
				if (num < 0)
				{
					// With no separator the whole input is a bare name, and its invalid characters
					// are replaced with the empty text rather than the replacement text.
					char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
					foreach (char value in invalidFileNameChars)
					{
						fileNameOrPath = fileNameOrPath.Replace(value.ToString(), ResourceStrings.EmptyText());
					}
					return fileNameOrPath;
				}
			}
			string text = fileNameOrPath.Substring(0, num);
			char[] invalidPathChars = Path.GetInvalidPathChars();
			foreach (char value2 in invalidPathChars)
			{
				text = text.Replace(value2.ToString(), ResourceStrings.ReplacementText());
			}
			// '*' and '?' are replaced on their own so the directory part loses them whatever
			// GetInvalidPathChars returns.
			char[] array = new char[]
			{
				'*',
				'?'
			};
			foreach (char value3 in array)
			{
				text = text.Replace(value3.ToString(), ResourceStrings.ReplacementText());
			}
			// Trailing dots are trimmed after the pattern replacement, so a directory part cannot
			// end in '.'.
			text = Regex.Replace(text, ResourceStrings.PathSegmentPattern(), ResourceStrings.PathSegmentReplacement()).TrimEnd(new char[]
			{
				'.'
			});
			int num2 = text.IndexOf(':');
			// A ':' at index 1 is treated as a drive letter prefix and kept; any ColonText after
			// it, or anywhere when there is no such prefix, is replaced.
			if (num2 == 1)
			{
				string text2 = text.Substring(0, num2);
				string text3 = text.Substring(num2 + 1);
				text3 = text3.Replace(ResourceStrings.ColonText(), ResourceStrings.ReplacementText());
				text = text2 + ResourceStrings.ColonText() + text3;
			}
			else
			{
				text = text.Replace(ResourceStrings.ColonText(), ResourceStrings.ReplacementText());
			}
			// An input ending in its separator has no file part, so the cleaned directory is
			// returned with the separator kept, e.g. "dir/" gives the cleaned "dir" plus "/".
			if (fileNameOrPath.Length - 1 == num)
			{
				return text + c.ToString();
			}
			string text4 = fileNameOrPath.Substring(num + 1);
			// The file part loses leading and trailing dots before its invalid characters are
			// replaced, then is rejoined with the same separator that was found.
			text4 = text4.Trim(new char[]
			{
				'.'
			});
			char[] invalidFileNameChars2 = Path.GetInvalidFileNameChars();
			foreach (char value4 in invalidFileNameChars2)
			{
				text4 = text4.Replace(value4.ToString(), ResourceStrings.ReplacementText());
			}
			return text + c.ToString() + text4;
		}

		/// <summary>
		/// File名を作成する。同名のFileが存在する場合は、末尾に数値を付与する
		/// </summary>
		/// <param name="filePath">変換対象のファイルパス</param>
		/// <param name="fileName">編集対象のファイル名</param>
		/// <param name="extension">拡張子</param>
		/// <returns>変換後のファイル名</returns>
		public static string GetUniqueBaseName(string filePath, string fileName, string extension)
		{
			// Invalid characters are removed from the name before it is combined, so the disk
			// probe uses a valid file name; only the base name is returned, without directory or
			// extension.
			char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
			foreach (char value in invalidFileNameChars)
			{
				fileName = fileName.Replace(value.ToString(), ResourceStrings.EmptyText());
			}
			return Path.GetFileNameWithoutExtension(GetUniquePath(Path.Combine(filePath, fileName + extension)));
		}

		/// <summary>
		/// 指定した名前のファイルが存在した場合、連番のファイル名を付加する
		/// </summary>
		/// <param name="path">パスとファイル名</param>
		/// <returns>変換後のパス</returns>
		public static string GetUniquePath(string path)
		{
			int num = 1;
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);
			string text = fileNameWithoutExtension;
			string extension = Path.GetExtension(path);
			string directoryName = Path.GetDirectoryName(path);
			// Each pass strips the number suffix pattern from the original base name and appends
			// the replacement text and the next counter, starting at 1. So if "a.txt" exists it
			// tries "a" + separator + "1" + ".txt", then 2, and so on until no file exists.
			while (File.Exists(Path.Combine(directoryName, text + extension)))
			{
				string input = Regex.Replace(fileNameWithoutExtension, ResourceStrings.NumberSuffixPattern(), ResourceStrings.EmptyText());
				string separator = ResourceStrings.ReplacementText();
				int num2 = num++;
				text = input + separator + num2.ToString();
			}
			return Path.Combine(directoryName, text + extension);
		}

		/// <summary>
		/// 文字列を比較する
		/// </summary>
		/// <param name="s">文字列</param>
		/// <param name="values">値</param>
		/// <returns>結果</returns>
		public static bool ContainsAnyIgnoreCase(this string s, params string[] values)
		{
			// This is whole-string equality, ignoring case, against each value, not a substring
			// search.
			return s.EqualsAny(values, StringComparison.OrdinalIgnoreCase, false);
		}

		/// <summary>
		/// 文字列を比較する
		/// </summary>
		/// <param name="s">文字列</param>
		/// <param name="values">値</param>
		/// <param name="comparison">比較の種類</param>
		/// <param name="notEqualEmpty">文字列が未入力かを確認する</param>
		/// <returns>検索結果</returns>
		public static bool EqualsAny(this string s, string[] values, StringComparison comparison, bool notEqualEmpty = false)
		{
			// Returns true when any entry equals s under the given comparison; with notEqualEmpty
			// set, a null or empty entry never counts as a match.
			return values.ToList<string>().Exists((string obj) => string.Equals(obj, s, comparison) && (!notEqualEmpty || !string.IsNullOrEmpty(obj)));
		}

		/// <summary>
		/// 特定の文字列を指定した文字列に置換する
		/// ※置換元が空文字列の場合は置換を行わない
		/// </summary>
		/// <param name="s">置換する文字列</param>
		/// <param name="oldValue">置換元の文字列</param>
		/// <param name="newValue">置換後の文字列</param>
		/// <param name="comparison">比較の種類</param>
		/// <returns>置換した文字列</returns>
		public static string ReplaceWith(this string s, string oldValue, string newValue, StringComparison comparison)
		{
			// Null or empty s, or an empty oldValue, returns s as it is; an empty oldValue would
			// otherwise match at every position.
			if (string.IsNullOrEmpty(s) || string.IsNullOrEmpty(oldValue))
			{
				return s;
			}
			int num = -1;
			int num2 = 0;
			StringBuilder stringBuilder = new StringBuilder();
			// Each search restarts at the end of the previous hit.
			while ((num = s.IndexOf(oldValue, num + 1, comparison)) >= 0)
			{
				// num2 marks the start of the text not yet copied; the gap before each hit is
				// copied, then newValue. Setting num to num2 - 1 makes the next search begin right
				// after the hit, so matches never overlap; e.g. "aXbxc", "x" → "-" ignoring case
				// gives "a-b-c".
				stringBuilder.Append(s, num2, num - num2);
				stringBuilder.Append(newValue);
				num2 = num + oldValue.Length;
				num = num2 - 1;
			}
			stringBuilder.Append(s, num2, s.Length - num2);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// パターンに一致する部分を置換する
		/// </summary>
		/// <param name="path">対象の文字列</param>
		/// <returns>置換後の文字列</returns>
		public static string CollapseSpaces(string path)
		{
			// When nothing matches, the input instance is returned without running the
			// replacement.
			if (!Regex.IsMatch(path, ResourceStrings.MultipleSpacesPattern()))
			{
				return path;
			}
			return Regex.Replace(path, ResourceStrings.MultipleSpacesPattern(), ResourceStrings.SingleSpace());
		}

		/// <summary>
		/// 指定した文字数で文字列を切り捨てる
		/// </summary>
		/// <param name="text">文字列</param>
		/// <param name="length">文字数</param>
		/// <returns>切り捨てた文字列（終端に省略記号を付加）</returns>
		public static string Truncate(string text, int length)
		{
			// Null becomes empty and the text is trimmed before measuring. A longer text keeps
			// length - 3 characters plus the ellipsis, e.g. 10 characters with length 8 keeps 5.
			text = (text ?? string.Empty).Trim();
			if (text.Length > length)
			{
				text = text.Substring(0, length - 3) + ResourceStrings.Ellipsis();
			}
			return text;
		}

		/// <summary>
		/// 指定の値で文字列を分割する
		/// </summary>
		/// <param name="inputValue">文字列</param>
		/// <param name="value">分割文字1</param>
		/// <param name="value2">分割文字2</param>
		/// <param name="ignoreCase">正規表現の大文字小文字を無視するかどうかを定義する</param>
		/// <returns>分割後の文字列配列</returns>
		public static string[] SplitByDelimiters(string inputValue, string value, string value2, bool ignoreCase)
		{
			// Both delimiters are regex-escaped, so they match literally inside the resource
			// pattern; matching is culture-invariant, and case is ignored only on request.
			return new Regex(string.Format(ResourceStrings.DelimiterSplitPatternFormat(), Regex.Escape(value), Regex.Escape(value2)), RegexOptions.CultureInvariant | ((!ignoreCase) ? RegexOptions.None : RegexOptions.IgnoreCase)).Split(inputValue);
		}

		/// <summary>
		/// 指定した文字で文字列を分割する
		/// </summary>
		/// <param name="trgStr">文字列</param>
		/// <param name="beforeStr">指定文字より前の文字列</param>
		/// <param name="afterStr">指定文字より後の文字列</param>
		/// <param name="c">指定文字</param>
		/// <returns>分割に成功した場合はtrue</returns>
		public static bool TrySplitOnce(string trgStr, out string beforeStr, out string afterStr, char c)
		{
			// Splits at the first occurrence only; e.g. "a=b=c" gives "a" and "b=c".
			int num = trgStr.IndexOf(c);
			bool flag = num >= 0;
			if (!flag)
			{
				beforeStr = trgStr;
				afterStr = string.Empty;
			}
			else
			{
				beforeStr = trgStr.Remove(num);
				afterStr = trgStr.Substring(num + 1, trgStr.Length - num - 1);
			}
			// Both outputs are always set, but true needs the character to be found with non-empty
			// text on both sides; "=value" sets afterStr to "value" yet returns false.
			return flag && !string.IsNullOrEmpty(beforeStr) && !string.IsNullOrEmpty(afterStr);
		}
	}
}
