using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.Web;

using ResourceStrings = App2.ResourceStrings;

namespace App.Xml
{
	/// <summary>
	/// provides text helper methods in extension to the standard library
	/// </summary>
	public class TextHelper
	{
		/// <summary>
		/// normalizes the specified string
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static string NormalizeText( string text )
		{
			// null maps to an empty string so callers can chain string calls on the result without
			// a null check.
			if( text == null )
			{
				return string.Empty;
			}

			text = ( text.Replace( ResourceStrings.afqc(), ResourceStrings.afbt() ) );
			text = ( text.Replace( ResourceStrings.agkq(), ResourceStrings.afbs() ) );
			return text;
		}

		/// <summary>
		/// gets the string value of the specified object, normalized to lower case
		/// </summary>
		/// <param name="n"></param>
		/// <returns></returns>
		public static string ToLowerTrimmed( object n )
		{
			if( n == null )
			{
				return string.Empty;
			}

			string value = n.ToString();
			return value.ToLower().Trim();
		}

		/// <summary>
		/// indicates whether the given string is null, empty or consists of whitespace chars 
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static bool IsNullOrBlank( string text )
		{
			if( text == null )
			{
				return true;
			}

			if( text.Trim() == string.Empty )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// replaces multiple whitespace with one space and returns the trimmed string
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string CollapseSpaces( string str )
		{
			return Regex.Replace( str, ResourceStrings.akrn(), ResourceStrings.afen() ).Trim();
		}

		/// <summary>
		/// returns a simplified string containing just letters or digits
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string StripNonAlphanumeric( string str )
		{
			StringBuilder sb = new StringBuilder();

			foreach( char ch in str )
			{
				// digits are tested as '1'..'9' plus '0' separately, giving the same set as
				// '0'..'9'; only ASCII letters and digits pass, so accented letters are dropped.
				bool isValid = ( ch >= 'A' && ch <= 'Z' ) || ( ch >= 'a' && ch <= 'z' ) || ( ch >= '1' && ch <= '9' ) || ch == '0';
				if( isValid )
				{
					sb.Append( ch );
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// returns the portion of the string specified by the start argument
		/// </summary>
		/// <param name="str"></param>
		/// <param name="start"></param>
		/// <returns></returns>
		public static string GetWordAt( string str, int start )
		{
			return GetWordSpan( str, start, -1 );
		}

		/// <summary>
		/// returns the portion of the string specified by the start and length arguments
		/// </summary>
		/// <param name="str"></param>
		/// <param name="start"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public static string GetWordSpan( string str, int start, int length )
		{
			// length -1 means "to the end of the string"; any other value gives an end index that
			// is then widened to the next space.
			int end = ( length == -1 ) ? -1 : ( start + length );

			// walks start back to the nearest space (or index 0), so the result begins at a word
			// boundary and includes that space when one is found; start must be a valid index into
			// str.
			while( start > 0 && str[start] != ' ' )
			{
				start--;// take a step backwards
			}

			if( end != -1 )
			{
				// end is pushed forward to the next space or the end of the string, so a span
				// ending in the final word keeps all of it; end must not exceed
				// str.Length.
				while( end < str.Length && str[end] != ' ' )
				{
					end++; // take a step forwards
				}

				return str.Substring( start, end - start );
			}
			return str.Substring( start );
		}

		/// <summary>
		/// replaces occurences of the specified string with the given replacement, ignoring case
		/// </summary>
		/// <param name="original"></param>
		/// <param name="pattern"></param>
		/// <param name="replacement"></param>
		/// <returns></returns>
		public static string ReplaceIgnoreCase( string original, string pattern, string replacement )
		{
			int count = 0;
			int position0;
			int position1 = 0;
			string upperOriginal = original.ToUpper();
			string upperPattern = pattern.ToUpper();
			// worst-case growth when every pattern-length block is a match, e.g. original 10,
			// pattern 2, replacement 5 gives (10/2)*(5-2)=15 extra chars; negative growth is
			// clamped to 0 below.
			int inc = ( original.Length / pattern.Length ) * ( replacement.Length - pattern.Length );
			char[] chars = new char[original.Length + Math.Max( 0, inc )];
			// matching runs on upper-cased copies while characters are copied from the original,
			// so unmatched text keeps its case; this relies on ToUpper keeping the length
			// unchanged.
			while( ( position0 = upperOriginal.IndexOf( upperPattern, position1 ) ) != -1 )
			{
				for( int i = position1; i < position0; ++i )
				{
					chars[count++] = original[i];
				}
				for( int i = 0; i < replacement.Length; ++i )
				{
					chars[count++] = replacement[i];
				}
				position1 = position0 + pattern.Length;
			}
			string retval;
			// position1 stays 0 only when nothing matched, so the original instance is returned
			// untouched.
			if( position1 == 0 )
			{
				retval = original;
			}
			else
			{
				for( int i = position1; i < original.Length; ++i )
				{
					chars[count++] = original[i];
				}
				retval = new string( chars, 0, count );
			}
			return retval;
		}

		/// <summary>
		/// concatenates the given strings together into one string
		/// </summary>
		/// <param name="strings"></param>
		/// <returns></returns>
		public static string JoinItems( List<string> strings )
		{
			string[] arr = strings.ToArray();
			string retVal = JoinArrayFormatted( arr, true );
			return retVal;
		}

		/// <summary>
		/// concatenates the given strings together into one string
		/// </summary>
		/// <param name="strings"></param>
		/// <param name="delimiter"></param>
		/// <returns></returns>
		public static string JoinItemsWith( List<string> strings, string delimiter )
		{
			string[] arr = strings.ToArray();
			return JoinArrayWith( arr, delimiter );
		}

		/// <summary>
		/// concatenates the given strings together into one string with the standard delimiter followed by a white space
		/// </summary>
		/// <param name="strarr"></param>
		/// <returns></returns>
		public static string JoinArray( string[] strarr )
		{
			string retVal = JoinArrayFormatted( strarr, true );
			return retVal;
		}

		/// <summary>
		/// concatenates the given strings together into one string using the standard delimiter; the boolean flag decides
		/// whether a white space is appended after each delimiter
		/// </summary>
		/// <param name="strarr"> </param>
		/// <param name="whiteSpace"> flag to indicate whether the delimiter should have a whitespace appended </param>
		/// <returns></returns>
		public static string JoinArrayFormatted( string[] strarr, bool whiteSpace )
		{
			StringBuilder buffer = new StringBuilder();

			foreach( string str in strarr )
			{
				// the delimiter goes in only once the buffer holds text, so a leading empty string
				// adds no delimiter and is effectively skipped for separator purposes.
				if( buffer.Length > 0 )
				{
					buffer.Append( ResourceStrings.aftg() );

					if( whiteSpace )
					{
						buffer.Append( ResourceStrings.afen() );
					}
				}
				buffer.Append( str );
			}

			string retVal = ( buffer.ToString() );
			return retVal;
		}

		/// <summary>
		/// concatenates the given strings together into one string
		/// </summary>
		/// <param name="strarr"> </param>
		/// <param name="delimiter"> </param>
		/// <returns></returns>
		public static string JoinArrayWith( string[] strarr, string delimiter )
		{
			StringBuilder buffer = new StringBuilder();

			foreach( string str in strarr )
			{
				if( buffer.Length > 0 )
				{
					buffer.Append( delimiter );
				}
				buffer.Append( str );
			}

			string retVal = ( buffer.ToString() );
			return retVal;
		}

		/// <summary>
		/// concatenates the given longs together into one string
		/// </summary>
		/// <param name="longs"> </param>
		/// <param name="delimiter"> </param>
		/// <returns></returns>
		public static string JoinItemsWith( List<long> longs, string delimiter )
		{
			string retVal = JoinLongArray( longs.ToArray(), delimiter );
			return retVal;
		}

		/// <summary>
		/// concatenates the given longs together into one string
		/// </summary>
		/// <param name="longs"> </param>
		/// <param name="delimiter"> </param>
		/// <returns></returns>
		public static string JoinLongArray( long[] longs, string delimiter )
		{
			StringBuilder buffer = new StringBuilder();

			foreach( long lng in longs )
			{
				// a long always appends at least one digit, so after the first item the buffer is
				// never empty and every later item gets a delimiter.
				if( buffer.Length > 0 )
				{
					buffer.Append( delimiter );
				}
				buffer.Append( lng );
			}

			string retVal = ( buffer.ToString() );
			return retVal;
		}

		/// <summary>
		/// returns a list derived from the specified string containing elements delimited by commas
		/// </summary>
		/// <param name="subject"> </param>
		/// <returns></returns>
		public static List<string> SplitCommaList( string subject )
		{
			// empty entries are removed before trimming, so an entry of only spaces survives as an
			// empty string in the list.
			string[] arr = subject.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
			List<string> list = new List<string>();

			foreach( string s in arr )
			{
				list.Add( s.Trim() );
			}
			return list;
		}

		/// <summary>
		/// turns the specified delimited string into a list and decides whether to remove empty entries 
		/// </summary>
		/// <param name="subject"> </param>
		/// <param name="removeEmpties"> </param>
		/// <returns></returns>
		public static List<string> SplitList( string subject, bool removeEmpties )
		{
			List<string> list = new List<string>();

			if( !removeEmpties )
			{
				string[] arr = subject.Split( new char[] { ',' } );

				foreach( string s in arr )
				{
					list.Add( s.Trim() );
				}
			}
			else
			{
				list = SplitCommaList( subject );
			}
			return list;
		}

		/// <summary>
		/// converts the comma delimited string into a list
		/// </summary>
		/// <param name="subject"></param>
		/// <returns></returns>
		public static List<int> SplitToInts( string subject )
		{
			string[] arr = subject.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
			List<int> list = new List<int>();

			foreach( string s in arr )
			{
				int nVal = 0;
				// entries that fail to parse are kept as 0 rather than skipped, so the list length
				// matches the number of non-empty entries.
				int.TryParse( s.Trim(), out nVal );
				list.Add( nVal );
			}
			return list;
		}

		/// <summary>
		/// converts the comma delimited string into a list
		/// </summary>
		/// <param name="subject"> </param>
		/// <returns></returns>
		public static List<long> SplitToLongs( string subject )
		{
			string[] arr = subject.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
			List<long> list = new List<long>();

			foreach( string s in arr )
			{
				// unlike SplitToInts, a non-numeric or out-of-range entry throws here.
				list.Add( Convert.ToInt64( s.Trim() ) );
			}
			return list;
		}

		/// <summary>
		/// creates a list from the standard regular expression splitter
		/// </summary>
		/// <param name="subject"></param>
		/// <returns></returns>
		public static List<string> SplitByPattern( string subject )
		{
			string[] arr = Regex.Split( subject, ResourceStrings.agkq() );
			List<string> list = new List<string>();

			foreach( string s in arr )
			{
				if( !string.IsNullOrEmpty( s ) )
				{
					list.Add( s.Trim() );
				}
			}

			return list;
		}

		/// <summary>
		/// provides an md5 hash for the specified string
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string ComputeMd5Hex( string str )
		{
			System.Security.Cryptography.MD5 md5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
			// UTF-8 encoding keeps non-ASCII characters distinct; ASCII-only input yields the same
			// bytes as ASCII encoding.
			byte[] bytes = md5Hasher.ComputeHash( Encoding.UTF8.GetBytes( str ) );
			StringBuilder hash = new StringBuilder();
			int i = 0;

			while( i < bytes.Length )
			{
				hash.Append( bytes[i].ToString( ResourceStrings.akuz() ) );
				i++;
			}
			string ret = hash.ToString();
			return ret;
		}

		/// <summary>
		/// returns an SHA512 hash
		/// </summary>
		/// <param name="subject"></param>
		/// <returns></returns>
		public static string ComputeSha512Base64( string subject )
		{
			System.Security.Cryptography.SHA512 shaM = new System.Security.Cryptography.SHA512Managed();
			// hashes the UTF-16 bytes, so the result differs from a UTF-8 hash of the same text.
			byte[] bytes = shaM.ComputeHash( Encoding.Unicode.GetBytes( subject ) );
			string result = Convert.ToBase64String( bytes, Base64FormattingOptions.None );
			shaM.Clear();
			return result;
		}

		/// <summary>
		/// returns true if the specified object's string value is a positive representation,
		/// otherwise returns false
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool ToBool( object value )
		{
			bool ret = ToBoolOrDefault( value, false );
			return ret;
		}

		/// <summary>
		/// returns true if the specified object's string value is a positive representation, false if it is a negative
		/// representation, otherwise the given default
		/// </summary>
		/// <param name="value"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static bool ToBoolOrDefault( object value, bool defaultValue )
		{
			// DBNull is checked so values read straight from a data row map to the default.
			if( value == System.DBNull.Value || value == null )
			{
				return defaultValue;
			}
			// the value is trimmed and lower-cased before matching, so the comparison ignores case
			// and surrounding whitespace.
			string asString = System.Convert.ToString( value );
			asString = asString.Trim();
			asString = asString.ToLower();

			if( asString == ResourceStrings.ahjl() ||
				asString == ResourceStrings.ajqt() ||
				asString == ResourceStrings.ajik() ||
				asString == ResourceStrings.ajqu() ||
				asString == ResourceStrings.ahjj() ||
				asString == ResourceStrings.agdd() ||
				asString == ResourceStrings.akva() )
			{
				return true;
			}

			if( asString == ResourceStrings.afev() ||
				asString == ResourceStrings.ajqv() ||
				asString == ResourceStrings.ajqw() ||
				asString == ResourceStrings.ajqz() ||
				asString == ResourceStrings.ajqx() ||
				asString == ResourceStrings.ajqy() ||
				asString == ResourceStrings.akvb() )
			{
				return false;
			}

			// anything outside both word lists falls back to the caller's default rather than
			// false.
			return defaultValue;
		}

		/// <summary>
		/// returns the input in lower case with the first letter of each word capitalised
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public static string ToTitleCase( string input )
		{
			if( IsNullOrBlank( input ) )
			{
				return string.Empty;
			}

			// the whole input is lowered first, so existing capitals inside words are lost, e.g.
			// "mcDONALD" becomes "Mcdonald".
			StringBuilder sb = new StringBuilder( input.ToLower() );
			bool capNextLetter = true;

			for( int p = 0; p < sb.Length; p++ )
			{
				// only a plain space starts a new word; tabs, hyphens and other separators do not.
				if( sb[p] == ' ' )
				{
					capNextLetter = true;
				}
				else if( capNextLetter )
				{
					sb[p] = sb[p].ToString().ToUpper()[0];
					capNextLetter = false;
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// splits camel case to separate capitalised words with space
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string SplitCamelCase( string value )
		{
			value = value.Trim();
			StringBuilder sb = new StringBuilder();

			for( int i = 0; i < value.Length; i++ )
			{
				char ch = value[i];
				// a space is inserted only at a lower-to-upper transition, so runs of capitals
				// such as "XMLFile" stay together.
				if( char.IsUpper( ch ) && i > 0 && char.IsLower( value[i - 1] ) )
				{
					sb.Append( ' ' );
				}
				sb.Append( ch );
			}
			return sb.ToString();
		}

		/// <summary>
		/// returns the specified input as a pascal case string (without spaces)
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public static string ToPascalCase( string input )
		{
			string[] words = input.Split( new string[] { ResourceStrings.afen() }, StringSplitOptions.RemoveEmptyEntries );
			StringBuilder sb = new StringBuilder();

			foreach( string word in words )
			{
				// only the first letter is raised; the rest of each word keeps its case.
				sb.Append( word[0].ToString().ToUpper() + word.Substring( 1 ) );
			}
			return sb.ToString();
		}

		/// <summary>
		/// strips all HTML tags from the specified input
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public static string StripHtml( string input )
		{
			// tags are removed before scripts and entities are decoded last, so decoded text such
			// as "&lt;b&gt;" survives as literal angle brackets.
			input = TagsRegex.Replace( input, string.Empty );
			input = ScriptsRegex.Replace( input, string.Empty );
			input = HttpUtility.HtmlDecode( input );
			return input;
		}

		/// <summary>
		/// returns the salted SHA256 of the trimmed, lower case value
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string HashNormalized( string value )
		{
			value = ( value.Trim().ToLower() );
			string hashed = ComputeSha256Base64( value, ResourceStrings.akvc() );
			return hashed;
		}

		/// <summary>
		/// returns the SHA256 of the specified value::salt combination
		/// </summary>
		/// <param name="value"></param>
		/// <param name="salt"></param>
		/// <returns></returns>
		public static string ComputeSha256Base64( string value, string salt )
		{
			System.Security.Cryptography.HashAlgorithm algorithm = new System.Security.Cryptography.SHA256Managed();

			// this first hash of the value alone is never used; the returned hash is over value
			// bytes followed by salt bytes.
			byte[] valueBytes = System.Text.Encoding.UTF8.GetBytes( value );
			byte[] bytes = algorithm.ComputeHash( valueBytes );

			byte[] saltBytes = System.Text.Encoding.UTF8.GetBytes( salt );
			// value and salt are concatenated with no separator, so ("ab","c") and ("a","bc") hash
			// the same.
			byte[] valueAndSaltBytes = new byte[valueBytes.Length + saltBytes.Length];

			for( int i = 0; i < valueBytes.Length; i++ )
			{
				valueAndSaltBytes[i] = valueBytes[i];
			}

			for( int i = 0; i < saltBytes.Length; i++ )
			{
				valueAndSaltBytes[valueBytes.Length + i] = saltBytes[i];
			}

			byte[] result = algorithm.ComputeHash( valueAndSaltBytes );
			string hashed = System.Convert.ToBase64String( result );
			return hashed;
		}

		/// <summary>
		/// hashes the specified value and salt and returns the result as a Guid
		/// </summary>
		/// <param name="value"></param>
		/// <param name="salt"></param>
		/// <returns></returns>
		public static string HashToGuid( string value, string salt )
		{
			string stdHash = ComputeSha256Base64( value, salt );
			string asGuid = ToGuidFromMd5( stdHash );
			return asGuid;
		}

		/// <summary>
		/// always returns a valid guid - using md5 of the specified input
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public static string ToGuidFromMd5( string input )
		{
			try
			{
				System.Security.Cryptography.MD5CryptoServiceProvider md5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
				// an MD5 digest is 16 bytes, exactly what the Guid byte constructor needs; the
				// catch returns the all-zero guid when input is null.
				byte[] hashed = md5Hasher.ComputeHash( Encoding.ASCII.GetBytes( input ) );
				Guid guid = new Guid( hashed );

				return guid.ToString();
			}
			catch
			{
				Guid empty = Guid.Empty;
				return empty.ToString();// a valid zeroed guid
			}
		}

		/// <summary>
		/// returns a zero-padded string representation of the integer
		/// </summary>
		/// <param name="value"></param>
		/// <param name="desiredLength"></param>
		/// <returns></returns>
		public static string PadNumber( int value, int desiredLength )
		{
			// counts the decimal digits of value, capped at desiredLength+1, e.g. 42 with length 5
			// gives 2 digits and 3 pad characters.
			int length = 1;
			int div = value;

			while( length <= desiredLength )
			{
				div = div / 10;
				if( div <= 0 )
				{
					break;
				}
				length++;
			}
			// when value already has desiredLength or more digits, padding is zero or negative and
			// the loop adds nothing; negative values count as one digit.
			int padding = desiredLength - length;

			StringBuilder buffer = new StringBuilder();

			for( int i = 0; i < padding; i++ )
			{
				buffer.Append( ResourceStrings.afev() );
			}
			buffer.Append( value );

			string result = buffer.ToString();
			return result;
		}

		/// <summary>
		/// removes the specified prefix (ignoring case) from the start of the input
		/// </summary>
		/// <param name="input"></param>
		/// <param name="prefix"></param>
		/// <returns></returns>
		public static string TrimPrefix( string input, string prefix )
		{
			// a prefix longer than the input cannot match, and this check keeps Substring from
			// going out of range.
			if( prefix.Length > input.Length )
			{
				return input;
			}

			prefix = prefix.ToLower();
			string inputToLower = input.ToLower();
			string result = inputToLower.StartsWith( prefix ) ? input.Substring( prefix.Length ) : input;

			return result;
		}

		/// <summary>
		/// ensures the input starts with the specified prefix (ignoring case)
		/// </summary>
		/// <param name="str"></param>
		/// <param name="prefix"></param>
		/// <returns></returns>
		public static string EnsurePrefix( string str, string prefix )
		{
			string fix = prefix.ToLower();
			string toLower = str.ToLower();
			// the prefix is added in the caller's casing when missing; an existing prefix in any
			// casing is left as is.
			string result = toLower.StartsWith( fix ) ? str : ( prefix ) + str;

			return result;
		}

		/// <summary>
		/// truncates the input at the specified length
		/// <param name="maxLength"></param>
		/// <param name="input"></param>
		/// </summary>
		/// <returns></returns>
		public static string TruncateToLength( int maxLength, string input )
		{
			string str = ResourceStrings.afav();
			char[] sep = new char[] { ' ' };

			if( input != null )
			{
				input = input.Replace( ResourceStrings.agkq(), ResourceStrings.afen() );
			}

			if( IsNullOrBlank( input ) )
			{
				return str;
			}

			if( maxLength <= 0 )
			{
				return str;
			}
			string[] arr;

			try
			{
				arr = input.Split( sep );

				foreach( string s in arr )
				{
					if( !IsNullOrBlank( s ) )
					{
						// words are added until the length reaches maxLength, so the last word can
						// overrun; the overrun is cut back below.
						if( str.Length >= maxLength )
						{
							break;
						}
						str += ( s ) + ( ResourceStrings.afen() );
					}
				}

				str = str.TrimEnd( sep );

				if( str.Length > maxLength )
				{
					int idx = str.LastIndexOf( ResourceStrings.afen() );
					// cuts at the last space to drop the overrunning word; with a single long word
					// (no space) it hard-cuts at maxLength.
					str = ( idx > 0 ) ? str.Substring( 0, idx ) : str.Substring( 0, maxLength );
				}
			}
			catch( Exception ) { }
			return str;
		}

		public static string EscapeSqlLike( string value )
		{
			value = value.Trim();
			StringBuilder sb = new StringBuilder();

			foreach( char ch in value )
			{
				switch( ch )
				{
					// these pattern characters are each wrapped in a bracket pair so they match
					// literally.
					case '*':
					case '%':
					case '[':
					case ']':
						sb.Append( ResourceStrings.aidk() );
						sb.Append( ch );
						sb.Append( ResourceStrings.agqs() );
						break;
					// a single quote is replaced rather than wrapped, since it delimits the SQL
					// string literal itself.
					case '\'':
						sb.Append( ResourceStrings.akuj() );
						break;
					default:
						sb.Append( ch );
						break;
				}
			}
			return sb.ToString();
		}

		public static bool ContainsIgnoreCase( string str, string contains )
		{
			if( IsNullOrBlank( str ) || IsNullOrBlank( contains ) )
			{
				return false;
			}

			// both sides are trimmed, so surrounding whitespace in either argument never affects
			// the match.
			str = str.Trim().ToLower();
			contains = contains.Trim().ToLower();

			return str.Contains( contains );
		}

		// **** FIELDS ****

		// regex expressions
		private static Regex TagsRegex = new Regex( ResourceStrings.akvd(), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline );
		private static Regex ScriptsRegex = new Regex( ResourceStrings.akrm(), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline );
	}
}
