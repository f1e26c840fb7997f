/*
 * Holds a table of named string values and substitutes them into text, loads text files line by
 * line, splits delimited lines into fields, and offers truncation, wrapping and Base64 helpers.
 * SetValue fills values, and SubstituteAll, SubstituteAllEncoded and LoadFile read that table
 * through ReplaceTag. ReplaceTag wraps each key in afpy before a case-insensitive literal replace,
 * so values must be set before LoadFile runs for them to take effect. LoadDelimited picks a
 * delimiter by file extension, reads the first two lines through ReadFirstTwoLines and splits them
 * with SplitByPattern.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

using System.Text.RegularExpressions;

namespace Utilities {
	/// <summary>
	/// その他関連のユーティリティクラスです。
	/// </summary>
	public class TemplateStore {
		#region メンバ
		/// <summary>
		/// Keys are stored exactly as passed to SetValue; values are always stored as the strings
		/// returned by ToString.
		/// </summary>
		private Hashtable values = new Hashtable();
		/// <summary>
		/// Records the path last passed to LoadFile or LoadFileExcluding.
		/// </summary>
		private string filePath = null;
		/// <summary>
		/// Cleared and refilled by each load method; ToString writes it out.
		/// </summary>
		private ArrayList lines = new ArrayList();
		#endregion

		#region 改行コード置換メソッド
		/// <summary>
		/// HTML改行コードの置換を行うメソッドです。
		/// </summary>
		/// <param name="content">置換対象</param>
		public string ReplaceLineBreaks(string content) {
			// Repeats until no ajrl remains, so occurrences that one Replace pass leaves behind
			// are also converted.
			while(content.IndexOf(App2.ResourceStrings.ajrl()) != -1) {
				content = content.Replace(App2.ResourceStrings.ajrl() , App2.ResourceStrings.afen());
			}
			string result = content;
			return result;
		}
		#endregion

		#region ハッシュテーブルにアイテムを追加するメソッド
		/// <summary>
		/// ハッシュテーブルのアイテムをすべて削除するメソッドです。
		/// </summary>
		public void ClearValues() {
			this.values.Clear();
		}
		/// <summary>
		/// ハッシュテーブルにアイテムを追加するメソッドです。
		/// </summary>
		/// <param name="key">キー値</param>
		/// <param name="value">オブジェクトの参照</param>
		public void SetValue(string key , object value) {
			// Blank or null keys and null values are ignored silently. An existing key is
			// overwritten by removing it and then adding the new string.
			if(!App.Xml.TextHelper.IsNullOrBlank(key) && value != null) {
				string svalue = value.ToString();

				if(this.values.ContainsKey(key)) {
					this.values.Remove(key);
				}
				this.values.Add(key , svalue);
			}
		}
		#endregion
	
		#region ハッシュテーブルのキー存在チェック
		/// <summary>
		/// 指定されたキーがハッシュテーブルに存在するか判定するメソッドです。
		/// </summary>
		/// <param name="key">指定されたキー</param>
		public bool HasKey(string key) {
			// Checks the key exactly as stored; ReplaceTag's trimming and afpy wrapping play no
			// part here.
			bool result = this.values.ContainsKey(key);
			return result;
		}
		#endregion
	
		#region 置換タグ処理関連
		/// <summary>
		/// その他系の置換タグ処理を行うメソッドです。
		/// </summary>
		/// <param name="content">内容</param>
		public string SubstituteAll(string content) {
			// Replacements run one key at a time in Hashtable order, which is unspecified. A value
			// that itself contains another key's tag may or may not be substituted in turn.
			IDictionaryEnumerator enumerator = values.GetEnumerator();
			while (enumerator.MoveNext()) {
				content = this.ReplaceTag(content , enumerator.Key.ToString() , enumerator.Value.ToString());
			}

			string result = content;
			return result;
		}

		/// <summary>
		/// その他系の置換タグ処理を行うメソッドです。
		/// </summary>
		/// <param name="content">内容</param>
		public string SubstituteAllEncoded(string content) {

            IDictionaryEnumerator enumerator = values.GetEnumerator();
            while (enumerator.MoveNext()) {
                // Only the inserted values are URL-encoded; the surrounding content is left as it
                // is.
                content = this.ReplaceTag(content , enumerator.Key.ToString() , HttpUtility.UrlEncode(enumerator.Value.ToString()));
            }

            string result = content;
			return result;
		}
		#endregion

		#region 接頭辞付き項目の出力処理
		/// <summary>
		/// 指定された接頭辞を持つ項目を整形して出力するメソッドです。
		/// </summary>
		/// <param name="prefix">キーの接頭辞</param>
		/// <param name="id">ID</param>
		public string RenderPrefixedEntries(string prefix , string id) {
			ArrayList keys = new ArrayList();

			IDictionaryEnumerator keyEnumerator = values.GetEnumerator();
			while (keyEnumerator.MoveNext()) {
				// Keys are split on dots. Only keys with at least two parts whose first part
				// equals prefix exactly are collected.
				string[] parts = keyEnumerator.Key.ToString().Split(new char[]{'.'});
				if (parts.Length >= 2 && parts[0] == prefix) {
					keys.Add(keyEnumerator.Key.ToString());
				}
			}

			// ArrayList.Sort uses the default comparer, so the output follows culture-aware string
			// ordering of the full keys.
			keys.Sort();

			StringBuilder builder = new StringBuilder();
			foreach (string sortedKey in keys) {
				// For each sorted key the whole table is scanned again to find its value, so the
				// cost grows with keys times entries.
				IDictionaryEnumerator valueEnumerator = values.GetEnumerator();
				while (valueEnumerator.MoveNext()) {
					string key = valueEnumerator.Key.ToString();
					if (key == sortedKey) {
						string[] keyParts = key.Split(new char[]{'.'});
						// Only the second dot-separated part is shown: with prefix opt, key
						// opt.color.dark yields color. The name and value are HTML-encoded, and id
						// is inserted as given.
						builder.AppendFormat(App2.ResourceStrings.akok() , WebUtility.HtmlEncode(keyParts[1]) , WebUtility.HtmlEncode(valueEnumerator.Value.ToString()) , id);
					}
				}
			}

			string result = builder.ToString();
			return result;
		}
		#endregion
	
		#region 文字丸め処理
		/// <summary>
		/// 文字丸め処理を行うメソッドです。
		/// </summary>
		/// <param name="text">文字列</param>
		/// <param name="length">丸める数</param>
		public string TruncateWithEllipsis(string text , int length) {
			// length must be at least 3 when truncation happens, since length - 3 characters are
			// kept before afga. With length 10 and a 15-character text, 7 characters plus afga
			// remain.
			if(text.Length > length) {
				text = text.Substring(0 , length - 3) + App2.ResourceStrings.afga();
			}

			string result = text;
			return result;
		}
		/// <summary>
		/// 文字丸め処理を行うメソッドです。
		/// </summary>
		/// <param name="text">文字列</param>
		/// <param name="length">丸める数</param>
		/// <param name="wordCutLength">強制切りする文字列長</param>
		public string WrapText(string text , int length , int wordCutLength) {
			string wrapped = App2.ResourceStrings.afav();

			// Splitting on single spaces yields empty words for runs of spaces. Those words, and
			// any word whose trimmed text equals afav, are kept and followed by afen.
			string[] words = text.Split(new char[]{' '});
			foreach (string word in words) {
				if(word.Trim() == App2.ResourceStrings.afav()) {
					wrapped += word + App2.ResourceStrings.afen();
				}
				else {
					if(word.Length <= wordCutLength) {
						wrapped += word + App2.ResourceStrings.afen();
					}
					else {
						// An overlong word keeps wordCutLength - 3 characters plus afga and gets
						// no afen after it. With wordCutLength 8, a 12-character word keeps 5
						// characters.
						wrapped += word.Substring(0 , wordCutLength - 3) + App2.ResourceStrings.afga();
					}
				}
			}

			// The joined result is then cut to length overall by TruncateWithEllipsis.
			string result = TruncateWithEllipsis(wrapped , length);
			return result;
		}
		#endregion
	
		#region オプション項目処理
		#region 文章読み込み処理
		/// <summary>
		/// 文章読み込み処理を行うメソッドです。
		/// </summary>
		/// <param name="path">パス</param>
		public void LoadFile(string path) {
			this.filePath = path;
			// Previous lines are cleared before reading, so a failed open leaves lines empty.
			this.lines.Clear();

			// Any exception is swallowed, and lines read before a failure stay in lines.
			try {
				StreamReader reader = File.OpenText(path);
				while(reader.Peek() != -1) {
					// Each line is substituted as it is read, using the values set so far.
					this.lines.Add(this.SubstituteAll(reader.ReadLine()));
				}
				reader.Close();
			}
			catch {
			}
		}

		/// <summary>
		/// 文章読み込み処理を行うメソッドです。
		/// </summary>
		/// <param name="path">パス</param>
		/// <param name="excludeString">指定された文字列を除外する</param>
		public void LoadFileExcluding(string path , string excludeString) {
			this.filePath = path;
			this.lines.Clear();

			try {
				StreamReader reader = File.OpenText(path);
				while(reader.Peek() != -1) {
					string createString = reader.ReadLine();
					// Lines are stored without substitution. An empty excludeString is contained
					// in every line, so nothing would be kept.
					if(!createString.Contains(excludeString)) {
						this.lines.Add(createString);
					}
				}
				reader.Close();
			}
			catch {
			}
		}
		#endregion

		#region オプション項目の中身をチェックするメソッド
		/// <summary>
		/// オプション項目の中身をチェックするメソッドです。
		/// </summary>
		/// <param name="path">ファイルパス</param>
		/// <param name="errorString">エラーが発生した時の文字列</param>
		public bool TryReadFirstLine(string path , ref string errorString) {
			// An empty file returns false and puts akol in errorString; otherwise errorString is
			// left unchanged. A missing or unreadable file throws rather than returning false.
			bool result = true;

			StreamReader reader = new StreamReader(path);
			string line = reader.ReadLine();
			if(line == null) {
				result = false;
				errorString = App2.ResourceStrings.akol();
			}
			reader.Close();

			return result;
		}
		#endregion
	
		#region 文字列に変換処理を行うメソッド
		/// <summary>
		/// 文字列に変換処理を行うメソッドです。
		/// </summary>
		public override string ToString() {
			string result = App2.ResourceStrings.afav();
			foreach (string line in this.lines) {
				// Every line, the last one included, is followed by agfc.
				result += line + App2.ResourceStrings.agfc();
			}

			return result;
		}
		#endregion
	
		#region レコード単位で検索を行うメソッド
		/// <summary>
		/// レコード単位で検索を行うメソッドです。
		/// </summary>
		/// <param name="content">対象</param>
		/// <param name="condition">条件</param>
		/// <param name="substitutional">代替文字列</param>
		private string ReplaceTag(string content , string condition , string substitutional) {
			condition = condition.Trim();
			// The tag is the trimmed key wrapped in afpy on each side, adding only the delimiters
			// that are missing, then lower-cased.
			if(!condition.StartsWith(App2.ResourceStrings.afpy())) {
				condition = App2.ResourceStrings.afpy() + condition;
			}
			if(!condition.EndsWith(App2.ResourceStrings.afpy())) {
				condition = condition + App2.ResourceStrings.afpy();
			}
			condition = condition.ToLower();

			// When the value equals akom and content without a newline contains the tag, the whole
			// content becomes empty. Otherwise every case-insensitive occurrence of the escaped
			// tag is replaced. The lambda evaluator inserts the value literally, so $ sequences in
			// it are not read as group references.
			content = (substitutional == App2.ResourceStrings.akom() && Regex.IsMatch(content , Regex.Escape(condition) , RegexOptions.IgnoreCase) && !content.Contains(Environment.NewLine)) ? string.Empty:Regex.Replace(content , Regex.Escape(condition) , m => substitutional , RegexOptions.IgnoreCase);
			string result = content;
			return result;
		}
		#endregion
	
		#region 分割文字列を配列に変換するメソッド
		/// <summary>
		/// 分割文字列を配列に変換するメソッドです。
		/// </summary>
		/// <param name="content">変換元文字列</param>
		/// <param name="delimiter">区切り文字</param>
		public static string[] SplitByPattern(string content , string delimiter) {
			// For the aimz delimiter, a fixed character list is trimmed instead of the default
			// whitespace set. That list leaves out 0x9, so a leading or trailing tab survives the
			// trim.
			content = (delimiter != App2.ResourceStrings.aimz()) ? content.Trim() : content.Trim(new char[]{(char)0xA , (char)0xB , (char)0xC , (char)0xD , (char)0x20 , (char)0xA0 , (char)0x2000 , (char)0x2001 , (char)0x2002 , (char)0x2003 , (char)0x2004 , (char)0x2005 , (char)0x2006 , (char)0x2007 , (char)0x2008 , (char)0x2009 , (char)0x200A , (char)0x200B , (char)0x3000 , (char)0xFEFF});

			// delimiter is used as a regex pattern without escaping, followed by akon.
			Regex regex = new Regex(delimiter + App2.ResourceStrings.akon());

			// There is one field per match, plus one for the text after the last match.
			string[] fields = new string[regex.Matches(content).Count + 1];

			int index = 0;
			int fieldIndex = 0;

			foreach (Match match in regex.Matches(content)) {
				string field = content.Substring(index , match.Index - index);
				// A field that both starts and ends with afbn has its first and last characters
				// removed. Each afth in it then becomes afbn.
				if(field.StartsWith(App2.ResourceStrings.afbn()) && field.EndsWith(App2.ResourceStrings.afbn())) {
					field = field.Substring(1 , field.Length - 2);
				}

				fields[fieldIndex] = field.Replace(App2.ResourceStrings.afth() , App2.ResourceStrings.afbn());

				// The next field starts one character after the match start, so each match is
				// treated as one character wide.
				index = match.Index + 1;
				fieldIndex++;
			}

			string lastField = content.Substring(index , content.Length - index);
			// The last field is unwrapped only when it is longer than one character, and a last
			// field equal to afbn becomes afav.
			if(lastField.StartsWith(App2.ResourceStrings.afbn()) && lastField.EndsWith(App2.ResourceStrings.afbn()) && lastField.Length > 1) {
				lastField = lastField.Substring(1 , lastField.Length - 2);
			}
			if(lastField == App2.ResourceStrings.afbn()) {
				lastField = App2.ResourceStrings.afav();
			}
			fields[fieldIndex] = lastField.Replace(App2.ResourceStrings.afth() , App2.ResourceStrings.afbn());

			string[] result = fields;
			return result;
		}
		#endregion
	
		#region ファイルを読み込み、配列に値を代入する処理
		/// <summary>
		/// ファイルを読み込み、配列に値を代入する処理を行うメソッドです。
		/// </summary>
		/// <param name="input">read/writeするファイル名</param>
		/// <param name="data">行データ</param>
		/// <param name="command">コマンド行</param>
		/// <param name="isNext">次行を使用するかどうか</param>
		public void LoadDelimited(string input , ref string[] data , ref string[] command , bool isNext) {
			// Path.GetExtension includes the leading dot, and the upper-cased value picks the
			// delimiter. An unrecognized extension leaves data and command as the caller passed
			// them.
			string extension = Path.GetExtension(input).ToUpper();

			if(extension == App2.ResourceStrings.akoo()) {
				LoadWithDelimiter(input , App2.ResourceStrings.aftg() , ref data , ref command , isNext);
			}
			else if(extension == App2.ResourceStrings.akop()) {
				LoadWithDelimiter(input , App2.ResourceStrings.aimz() , ref data , ref command , isNext);
			}
			else if(extension == App2.ResourceStrings.akoq()) {
				LoadWithDelimiter(input , App2.ResourceStrings.aimz() , ref data , ref command , isNext);
			}
		}

		/// <summary>
		/// ファイルを読み込み、配列に値を代入する処理を行うメソッドです。
		/// </summary>
		/// <param name="input">read/writeするファイル名</param>
		/// <param name="delimiter">区切り文字</param>
		/// <param name="data">行データ</param>
		/// <param name="command">コマンド行</param>
		/// <param name="isNext">次行を使用するかどうか</param>
		private void LoadWithDelimiter(string input , string delimiter , ref string[] data , ref string[] command , bool isNext) {
			// isNext true reads the first line as data and the second as command. False reads the
			// first line as command and generates column names for data.
			if(isNext) {
				this.LoadDataAndCommand(input , delimiter , ref data , ref command);
			}
			else {
				this.LoadCommandWithColumnNames(input , delimiter , ref data , ref command);
			}
		}

		/// <summary>
		/// ファイルを読み込み、配列に値を代入する処理を行うメソッドです。
		/// </summary>
		/// <param name="input">read/writeするファイル名</param>
		/// <param name="delimiter">区切り文字</param>
		/// <param name="data">行データ</param>
		/// <param name="command">コマンド行</param>
		private void LoadDataAndCommand(string input , string delimiter , ref string[] data , ref string[] command) {
			string dataLine = null;
			string commandLine = null;

			// Both arrays start empty and stay empty when the first line comes back as afav.
			data = new string[0];
			command = new string[0];

			this.ReadFirstTwoLines(input , ref dataLine , ref commandLine);
			if(dataLine != App2.ResourceStrings.afav()) {
				data = SplitByPattern(dataLine , delimiter);
				// If only one line exists, commandLine is afav and is split like any other line.
				command = SplitByPattern(commandLine , delimiter);
			}
		}

		/// <summary>
		/// ファイルを読み込み、配列に値を代入する処理を行うメソッドです。
		/// </summary>
		/// <param name="input">read/writeするファイル名</param>
		/// <param name="delimiter">区切り文字</param>
		/// <param name="data">行データ</param>
		/// <param name="command">コマンド行</param>
		private void LoadCommandWithColumnNames(string input , string delimiter , ref string[] data , ref string[] command) {
			string columnName = App2.ResourceStrings.afav();
			string commandLine = null;
			string secondLine = null;

			data = new string[0];
			command = new string[0];

			this.ReadFirstTwoLines(input , ref commandLine , ref secondLine);
			// A first line of afav means no line was read, and both arrays stay empty.
			if(commandLine == App2.ResourceStrings.afav()) {
				return;
			}
			command = SplitByPattern(commandLine , delimiter);

			data = new string[command.Length];
			int i = 0;
			while (i < command.Length) {
				// Names run A to Z for indexes 0 to 25 and AA to AZ for 26 to 51, each prefixed
				// with akor; for example, index 27 gives AB.
				if(i < 26) {
					columnName = ((char)(i + 65)).ToString();
				}
				else if(i < 52) {
					columnName = 'A'.ToString();
					columnName += ((char)(i - 26 + 65)).ToString();
				}
				data[i] = App2.ResourceStrings.akor() + columnName;
				i++;
			}
		}
		#endregion

		/// <summary>
		/// ファイルを互換モードで読み書きを行い、行データとコマンド行を取得するメソッドです。
		/// </summary>
		/// <param name="input">read/writeするファイル名</param>
		/// <param name="data">行データ</param>
		/// <param name="command">コマンド行</param>
		private void ReadFirstTwoLines(string input , ref string data , ref string command) {
			// The reader is disposed even if reading throws; a missing file throws from the
			// constructor.
			using (StreamReader reader = new StreamReader(input)) {
				data = this.ReadLineOrEmpty(reader);
				command = this.ReadLineOrEmpty(reader);
			}
		}

		/// <summary>
		/// ファイルを１行読み込む処理を行うメソッドです。
		/// </summary>
		/// <param name="input">read/writeするファイル名</param>
		private string ReadLineOrEmpty(StreamReader input) {
			string line = input.ReadLine();
			// End of stream is reported as afav, so callers compare against afav instead of null.
			string result = (line == null) ? App2.ResourceStrings.afav() : line;
			return result;
		}
		#endregion

		#region バイナリデータを文字列に変換します
		/// <summary>
		/// バイナリデータを文字列に変換します。
		/// </summary>
		/// <param name="target">変換対象</param>
		public string EncodeBase64(string target) {
			try {
				byte[] bytes = new byte[target.Length];
				// The UTF-8 bytes of the text are encoded, which DecodeBase64 reverses.
				bytes = System.Text.Encoding.UTF8.GetBytes(target);
				return Convert.ToBase64String(bytes);
			}
			catch(Exception e) {
				// Any failure is rethrown as a plain Exception whose message is akos followed by
				// the original message.
				throw new Exception(App2.ResourceStrings.akos() + e.Message);
			}
		}

		/// <summary>
		/// 文字列をバイナリデータに変換します。
		/// </summary>
		/// <param name="target">変換対象</param>
		public string DecodeBase64(string target) {
			try {
				System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
				System.Text.Decoder decoder = encoding.GetDecoder();
				// Input that is not valid Base64 throws FormatException here, which is rethrown
				// with the akot prefix. Invalid UTF-8 bytes do not throw, because a default
				// UTF8Encoding replaces them with U+FFFD.
				byte[] byteArr = Convert.FromBase64String(target);
				int charCount = decoder.GetCharCount(byteArr , 0 , byteArr.Length);
				char[] charArr = new char[charCount];
				decoder.GetChars(byteArr , 0 , byteArr.Length , charArr , 0);
				return new string(charArr);
			}
			catch(Exception e) {
				throw new Exception(App2.ResourceStrings.akot() + e.Message);
			}
		}
		#endregion
	
		#region テンプレート生成部分
		/// <summary>
		/// 指定されたキー値を取得します。
		/// </summary>
		/// <param name="key">キー</param>
		public string GetValue(string key) {
			// A missing key gives an empty string, so an absent key and a stored empty value look
			// the same.
			if (this.values.ContainsKey(key)) {
				return this.values[key].ToString();
			}
			else {
				return string.Empty;
			}
		}
		#endregion
	}
}
