/*
 * Static helpers cover hashing, symmetric and RSA encryption, window enumeration through user32,
 * network address lookup, mail sending, and converting a parsed node tree to text. Both DES
 * methods derive their Key and IV from one folded key, so text encrypted with a key only
 * round-trips through DecryptDes with the same key string. The RSA methods pass keys as Base64 CSP
 * blobs, which GenerateRsaKeyPair produces. TextFormatter.Format parses the input, then Process
 * walks the children: ReplacementForNode recurses into each element and ApplyRule wraps its text
 * by tag. Join merges the pieces so their edge separators do not stack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Security;

namespace Articles
{
	public static class CryptoHelper
	{
		/// <summary>
		/// Hashes with the algorithm named by agdz and lowercases the result. For size 16 it takes
		/// the 16 characters from index 8 through 23. For size 32 it returns the whole lowercased
		/// string. Any other size returns the agea string and skips hashing.
		/// </summary>
		public static string HashPassword(this string text, int size)
		{
			if (size == 16)
			{
				return FormsAuthentication.HashPasswordForStoringInConfigFile(text, App2.ResourceStrings.agdz()).ToLower().Substring(8, 16);
			}
			else if (size == 32)
			{
				return FormsAuthentication.HashPasswordForStoringInConfigFile(text, App2.ResourceStrings.agdz()).ToLower();
			}
			else
			{
				return App2.ResourceStrings.agea();
			}
		}

		/// <summary>
		/// Moves one element in place and shifts the elements between. Example: from 3 to 1 on
		/// [a,b,c,d,e] saves d, copies two items right to give [a,b,b,c,e], then writes d to give
		/// [a,d,b,c,e]. With from equal to to, nothing changes.
		/// </summary>
		public static void MoveElement(int[] arr, int from, int to)
		{
			int temp = arr[from];
			int spaceToMove = Math.Abs(from - to);
			if (to < from)
			{
				// Moving left: the block from to up to from-1 shifts one step right, overwriting
				// the slot at from, which temp still holds.
				Array.Copy(arr, to, arr, to + 1, spaceToMove);
			}
			else
			{
				// Moving right: the block after from shifts one step left. From 1 to 3 on
				// [a,b,c,d,e] this gives [a,c,d,b,e].
				Array.Copy(arr, from + 1, arr, from, spaceToMove);
			}
			arr[to] = temp;
		}

		public static string EncryptDes(string key, string str)
		{
			// An empty or null text or key returns the afav string instead of throwing.
			if (string.IsNullOrEmpty(str))
				return App2.ResourceStrings.afav();
			if (string.IsNullOrEmpty(key))
				return App2.ResourceStrings.afav();
			byte[] byStr = Encoding.UTF8.GetBytes(str);
			using (var objDESCrypto = new DESCryptoServiceProvider())
			{
				var byKey = Encoding.UTF8.GetBytes(key);
				// Key and IV are both folded from the same key bytes. When the two lengths match,
				// they come out identical.
				objDESCrypto.Key = FoldKey(byKey, objDESCrypto.Key.Length);
				objDESCrypto.IV = FoldKey(byKey, objDESCrypto.IV.Length);
				MemoryStream ms = null;
				ICryptoTransform ict = null;
				try
				{
					ms = new MemoryStream();
					ict = objDESCrypto.CreateEncryptor();
					using (CryptoStream cs = new CryptoStream(ms, ict, CryptoStreamMode.Write))
					{
						// Ownership of ms and ict passes to the CryptoStream here. Nulling them
						// stops the finally block disposing them a second time, while tempMs still
						// lets the bytes be read.
						MemoryStream tempMs = ms;
						ms = null;
						ict = null;
						cs.Write(byStr, 0, byStr.Length);
						// FlushFinalBlock writes the padded last block, so ToArray must follow it
						// to get the complete ciphertext.
						cs.FlushFinalBlock();
						return Convert.ToBase64String(tempMs.ToArray());
					}
				}
				finally
				{
					// These dispose only if the CryptoStream was never built, for example when
					// CreateEncryptor throws.
					if (ms != null) ms.Dispose();
					if (ict != null) ict.Dispose();
				}
			}
		}

		public static string DecryptDes(string key, string str)
		{
			if (string.IsNullOrEmpty(str))
				return App2.ResourceStrings.afav();
			if (string.IsNullOrEmpty(key))
				return App2.ResourceStrings.afav();
			using (var objDESCrypto = new DESCryptoServiceProvider())
			{
				var byKey = Encoding.UTF8.GetBytes(key);
				objDESCrypto.Key = FoldKey(byKey, objDESCrypto.Key.Length);
				objDESCrypto.IV = FoldKey(byKey, objDESCrypto.IV.Length);
				// Invalid Base64 throws here, and that error is not caught by this method.
				byte[] byEnc = Convert.FromBase64String(str);
				MemoryStream ms = null;
				ICryptoTransform ict = null;
				CryptoStream cs = null;
				try
				{
					ms = new MemoryStream(byEnc);
					ict = objDESCrypto.CreateDecryptor();
					cs = new CryptoStream(ms, ict, CryptoStreamMode.Read);
					// As in EncryptDes, the stream and transform now belong to the CryptoStream.
					// Nulling them avoids a double dispose in finally.
					ms = null;
					ict = null;
					using (StreamReader reader = new StreamReader(cs, Encoding.UTF8))
					{
						// The reader now owns the CryptoStream, and disposing the reader closes
						// the whole chain.
						cs = null;
						return reader.ReadToEnd();
					}
				}
				finally
				{
					if (ms != null) ms.Dispose();
					if (ict != null) ict.Dispose();
					if (cs != null) cs.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Fits the key bytes to keySize. A shorter input is copied and the rest stays zero. A
		/// longer input wraps around and XORs the overflow onto earlier bytes. Example: 10 bytes
		/// into 8 XORs bytes 8 and 9 onto result[0] and result[1].
		/// </summary>
		public static byte[] FoldKey(byte[] password, int keySize)
		{
			byte[] result = new byte[keySize];
			if (password.Length <= keySize)
			{
				foreach (int i in Enumerable.Range(0, password.Length))
				{
					result[i] = password[i];
				}
			}
			else
			{
				int index = 0;
				foreach (int i in Enumerable.Range(0, password.Length))
				{
					result[index] = (byte)(result[index] ^ password[i]);
					index++;
					if (index >= result.Length)
					{
						index = 0;
					}
				}
			}
			return result;
		}

		public static string SignData(string text, string PrivateKey)
		{
			// The text is encoded as ASCII, so VerifySignature must use the same encoding to check
			// it.
			ASCIIEncoding ByteConverter = new ASCIIEncoding();
			byte[] DataToEncrypt = ByteConverter.GetBytes(text);
			try
			{
				RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
				RSA.ImportCspBlob(Convert.FromBase64String(PrivateKey));
				// Signs a SHA1 hash of the bytes with the imported private key blob. A
				// CryptographicException returns null, but other exceptions such as bad Base64
				// still propagate.
				byte[] encryptedBytes = RSA.SignData(DataToEncrypt, new SHA1CryptoServiceProvider());
				return Convert.ToBase64String(encryptedBytes);
			}
			catch (CryptographicException e)
			{
				Console.WriteLine(e.Message);
				return null;
			}
		}

		public static bool VerifySignature(string str, string sign, string PublicKey)
		{
			// The signature is decoded outside the try, so a malformed Base64 signature throws
			// rather than returning false.
			byte[] signature = Convert.FromBase64String(sign);

			ASCIIEncoding ByteConverter = new ASCIIEncoding();
			byte[] DataToEncrypt = ByteConverter.GetBytes(str);
			try
			{
				RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
				RSA.ImportCspBlob(Convert.FromBase64String(PublicKey));
				// Returns true only if the signature matches the ASCII bytes under the public key.
				// A CryptographicException gives false.
				return RSA.VerifyData(DataToEncrypt, new SHA1CryptoServiceProvider(),signature);
			}
			catch (CryptographicException e)
			{
				Console.WriteLine(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Encrypts the UTF-16 bytes with a fresh key from the default symmetric algorithm. That
		/// key is wrapped with RSA PKCS#1 key exchange.
		/// </summary>
		public static string RsaHybridEncrypt(string text, string PublicKeyText)
		{
			UnicodeEncoding ByteConverter = new UnicodeEncoding();
			byte[] DataToEncrypt = ByteConverter.GetBytes(text);
			try
			{
				RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
				byte[] publicKeyText64 = Convert.FromBase64String(PublicKeyText);
				RSA.ImportCspBlob(publicKeyText64);

				// The decrypt side must create the same default algorithm, because it takes the IV
				// length from its own instance.
				SymmetricAlgorithm sa = SymmetricAlgorithm.Create();
				byte[] encryptedData = sa.CreateEncryptor().TransformFinalBlock(DataToEncrypt, 0, DataToEncrypt.Length);
				byte[] encKey = new RSAPKCS1KeyExchangeFormatter(RSA).CreateKeyExchange(sa.Key);

				// Output layout: RSA-wrapped key, then IV, then ciphertext. RsaHybridDecrypt
				// splits at the same offsets.
				byte[] encryptKeyAndData = new byte[encKey.Length + sa.IV.Length + encryptedData.Length];
				Buffer.BlockCopy(encKey, 0, encryptKeyAndData, 0, encKey.Length);
				Buffer.BlockCopy(sa.IV, 0, encryptKeyAndData, encKey.Length, sa.IV.Length);
				Buffer.BlockCopy(encryptedData, 0, encryptKeyAndData, encKey.Length + sa.IV.Length, encryptedData.Length);

				return Convert.ToBase64String(encryptKeyAndData);
			}
			catch (CryptographicException e)
			{
				Console.WriteLine(e.Message);
				return null;
			}
		}

		public static string RsaHybridDecrypt(string str, string PrivateKeyText)
		{
			byte[] encryptKeyAndData = Convert.FromBase64String(str);
			try
			{
				RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
				byte[] privateKeyText64 = Convert.FromBase64String(PrivateKeyText);
				RSA.ImportCspBlob(privateKeyText64);

				SymmetricAlgorithm sa = SymmetricAlgorithm.Create();
				// The wrapped key is as long as the RSA modulus in bytes. Example: a 1024-bit key
				// gives 1024 >> 3 = 128 bytes.
				int bytesKeyLength = RSA.KeySize >> 3;
				byte[] encKey = new Byte[bytesKeyLength];
				Buffer.BlockCopy(encryptKeyAndData, 0, encKey, 0, encKey.Length);
				byte[] Key = new RSAPKCS1KeyExchangeDeformatter(RSA).DecryptKeyExchange(encKey);
				byte[] vectorIV = new Byte[sa.IV.Length];
				Buffer.BlockCopy(encryptKeyAndData, encKey.Length, vectorIV, 0, vectorIV.Length);
				// The ciphertext is everything after the wrapped key and the IV.
				byte[] decryptedData = sa.CreateDecryptor(Key, vectorIV).TransformFinalBlock(encryptKeyAndData, encKey.Length + vectorIV.Length, encryptKeyAndData.Length - (encKey.Length + vectorIV.Length));

				return new UnicodeEncoding().GetString(decryptedData);
			}
			catch (CryptographicException e)
			{
				Console.WriteLine(e.ToString());
				return null;
			}
		}

		public static string RsaEncrypt(string text, string PublicKeyText)
		{
			UnicodeEncoding ByteConverter = new UnicodeEncoding();
			byte[] DataToEncrypt = ByteConverter.GetBytes(text);
			try
			{
				RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
				byte[] publicKeyText64 = Convert.FromBase64String(PublicKeyText);
				RSA.ImportCspBlob(publicKeyText64);
				// false selects PKCS#1 v1.5 padding instead of OAEP. UTF-16 doubles the byte
				// count, and input too long for the key raises a CryptographicException, so null
				// is returned.
				var result = RSA.Encrypt(DataToEncrypt, false);
				return Convert.ToBase64String(result);
			}
			catch (CryptographicException e)
			{
				Console.WriteLine(e.Message);
				return null;
			}
		}

		public static string RsaDecrypt(string text, string PrivateKeyText)
		{
			byte[] ba = Convert.FromBase64String(text);
			try
			{
				RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
				byte[] privateKeyText64 = Convert.FromBase64String(PrivateKeyText);
				RSA.ImportCspBlob(privateKeyText64);
				// Decrypts with PKCS#1 v1.5 padding to match RsaEncrypt, then reads the bytes back
				// as UTF-16.
				byte[] plain = RSA.Decrypt(ba, false);
				return new UnicodeEncoding().GetString(plain);
			}
			catch (CryptographicException e)
			{
				Console.WriteLine(e.ToString());
				return null;
			}
		}

		/// <summary>
		/// Both outputs come from one provider. The private blob also holds the public parts, so
		/// either output works with the methods above.
		/// </summary>
		public static void GenerateRsaKeyPair(out string PrivateKeyText, out string PublicKeyText)
		{
			RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
			PrivateKeyText = Convert.ToBase64String(provider.ExportCspBlob(true));
			PublicKeyText = Convert.ToBase64String(provider.ExportCspBlob(false));
		}
	}

	/// <summary>
	/// Walks the window tree through user32 calls and collects windows whose texts match the given
	/// prefixes.
	/// </summary>
	public class WindowEnumerator
	{
		/// <summary>
		/// One matched window: the two strings read from it and its handle as an int.
		/// </summary>
		public class WindowInfo
		{
			public string ClassName;
			public string Title;
			public int Handle;
		}
		private const int GWL_ID = -12;
		private const int GW_HWNDNEXT = 2;
		private const int GW_CHILD = 5;

		[System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetWindow")]
		private static extern int GetWindow(int hwnd, int wCmd);

		[System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetDesktopWindow")]
		private static extern int GetDesktopWindow();

		[System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetWindowLongA")]
		private static extern int GetWindowLong(int hwnd, int nIndex);

		[System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetParent")]
		private static extern int GetParent(int hwnd);

		[System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetClassNameA")]
		private static extern int GetClassName(int hWnd, [System.Runtime.InteropServices.Out] System.Text.StringBuilder lpClassName, int nMaxCount);

		[System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetWindowTextA")]
		private static extern int GetWindowText(int hWnd, [System.Runtime.InteropServices.Out] System.Text.StringBuilder lpText, int nMaxCount);

		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId", SetLastError = true)]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

		/// <summary>
		/// A hWnd of 0 starts the walk at the desktop window.
		/// </summary>
		public static List<WindowInfo> FindWindows(int hWnd, string clsName, string titleName)
		{
			return EnumerateChildWindows(hWnd, clsName, titleName);
		}

		//得到窗口的句柄，会迭代遍历子窗口  
		private static List<WindowInfo> EnumerateChildWindows(int hWnd, string clsName, string titleName)
		{
			List<WindowInfo> result = new List<WindowInfo>();

			if (hWnd == 0)
			{
				//得到桌面窗口  
				hWnd = GetDesktopWindow();
			}
			int hChildWindown = GetWindow(hWnd, GW_CHILD);//取得前hWnd句柄的子窗口  
			while (hChildWindown != 0)//获取子窗口  
			{
				result.AddRange(EnumerateChildWindows(hChildWindown, clsName, titleName));
				System.Text.StringBuilder sbClsName = new System.Text.StringBuilder(255);
				// The text read here goes into strClassName. The GetClassName result, read next,
				// goes into strTitleName.
				GetWindowText(hChildWindown, sbClsName, 255);

				string strClassName = sbClsName.ToString();

				System.Text.StringBuilder sbTitleName = new System.Text.StringBuilder(255);
				GetClassName(hChildWindown, sbTitleName, 255);
				string strTitleName = sbTitleName.ToString();

				if (GetParent(hChildWindown) != 0)
				{
					GetWindowLong(hChildWindown, -12);
				}

				//处理字符串  
				if (strClassName.Length > 0 && strClassName.StartsWith(clsName) && (strTitleName.Length == 0 || strTitleName.StartsWith(titleName)))
				{
					WindowInfo TreeLst = new WindowInfo();
					TreeLst.ClassName = strClassName;
					TreeLst.Title = strTitleName;
					TreeLst.Handle = hChildWindown;
					result.Add(TreeLst);
				}

				// Steps to the next sibling. The loop ends when GetWindow returns 0.
				hChildWindown = GetWindow(hChildWindown, GW_HWNDNEXT);//下一个子窗口句柄，与GetNextWindow(hChildWindow,GW_HWNDNEXT)相同  
			}
			return result;
		}
	}

	public class NetworkHelper
	{
		public static IPAddress GetGatewayAddress()
		{
			return NetworkInterface
				.GetAllNetworkInterfaces()
				.Where(n => n.OperationalStatus == OperationalStatus.Up)
				.Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				.SelectMany(n => n.GetIPProperties().GatewayAddresses)
				.Select(g => g.Address)
				.Where(a => a != null)
				.Where(a => a.AddressFamily == AddressFamily.InterNetwork)
				.Where(a => Array.FindIndex(a.GetAddressBytes(), b => b != 0) >= 0)
				.FirstOrDefault();
		}

		/// <summary>
		/// Applies the same filters to unicast addresses. Order follows the interface enumeration,
		/// so with several adapters the first match wins.
		/// </summary>
		public static IPAddress GetLocalIPAddress()
		{
			return NetworkInterface
				.GetAllNetworkInterfaces()
				.Where(n => n.OperationalStatus == OperationalStatus.Up)
				.Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				.SelectMany(n => n.GetIPProperties().UnicastAddresses)
				.Select(g => g.Address)
				.Where(a => a != null)
				.Where(a => a.AddressFamily == AddressFamily.InterNetwork)
				.Where(a => Array.FindIndex(a.GetAddressBytes(), b => b != 0) >= 0)
				.FirstOrDefault();
		}

		/// <summary>
		/// Any exception or a null address returns the afav string, so callers never see an error
		/// here.
		/// </summary>
		public static string GetLocalIPText()
		{
			try
			{
				IPAddress ip = GetLocalIPAddress();
				if (ip != null)
				{
					return ip.ToString();
				}
			}
			catch
			{
			}
			return App2.ResourceStrings.afav();
		}

		/// <summary>
		/// Sends one message synchronously with the given credentials. The body is always sent as
		/// HTML in Encoding.Default, and SMTP errors propagate to the caller.
		/// </summary>
		public static void SendMail(string smtpServer, bool enableSsl, string fromAddress, string fromPassword, string fromDisplayName, string mailToAddress, string subject, string body)
		{
			//使用Sendmail发送邮件。
			SmtpClient client = new SmtpClient();
			//指定邮件发送方式。
			client.DeliveryMethod = SmtpDeliveryMethod.Network;
			//指定邮件smtp服务器主机地址
			client.Host = smtpServer;
			//指定邮件服务器授权帐号
			client.Credentials = new NetworkCredential(fromAddress, fromPassword);
			client.EnableSsl = enableSsl;
			//邮件发送者地址
			MailAddress from = new MailAddress(fromAddress, fromDisplayName);
			//邮件收件人地址
			MailAddress mailTotail = new MailAddress(mailToAddress);
			MailMessage mail = new MailMessage(from, mailTotail);
			//标题
			mail.Subject = subject;
			//正文
			mail.Body = body;
			//正文编码。
			mail.BodyEncoding = Encoding.Default;
			//正文是否html格式
			mail.IsBodyHtml = true;
			//优先级
			mail.Priority = MailPriority.Normal;
			//发送邮件。
			client.Send(mail);
		}
	}

	/// <summary>
	/// Turns the tree from App.Core.Document into text: recursion builds each node's text, then
	/// per-tag rules and Join merge it.
	/// </summary>
	public class TextFormatter
	{
		/// <summary>
		/// Join and Separator share these two patterns, so changing one affects both the merge and
		/// the separator choice.
		/// </summary>
		private string TrailingNewlinesPattern = App2.ResourceStrings.agfi();
		private string LeadingNewlinesPattern = App2.ResourceStrings.agfh();

		private static string NewLine = App2.ResourceStrings.agfc();
		private static string BlankLine = App2.ResourceStrings.agfj();

		/// <summary>
		/// Used for nodes ShouldKeepText flags: a block element becomes BlankLine, and any other
		/// node becomes the afav string.
		/// </summary>
		private string BlankReplacement(string mdText, App.Core.Container2 elem)
		{
			if (!HtmlNodeExtensions.IsBlockElement(elem))
			{
				return App2.ResourceStrings.afav();
			}

			return BlankLine;
		}

		/// <summary>
		/// Returns the node's zbe text unchanged, wrapped in BlankLine on both sides when it is a
		/// block element.
		/// </summary>
		private string KeepReplacement(string mdText, App.Core.Container2 elem)
		{
			if (!HtmlNodeExtensions.IsBlockElement(elem))
			{
				return elem.zbe();
			}

			return BlankLine + elem.zbe() + BlankLine;
		}

		/// <summary>
		/// Fallback for unlisted tags: block elements get NewLine on each side, and inline elements
		/// pass through unchanged.
		/// </summary>
		private string DefaultReplacement(string mdText, App.Core.Container2 elem)
		{
			if (!HtmlNodeExtensions.IsBlockElement(elem))
			{
				return mdText;
			}

			return NewLine + mdText + NewLine;
		}

		/// <summary>
		/// Builds one node's text from its children in order. Text nodes are entity-decoded,
		/// elements recurse through ReplacementForNode, and other kinds add the afav string.
		/// </summary>
		private string Process(App.Core.Container2 tree)
		{
			string aggregatedText = App2.ResourceStrings.afav();
			foreach (App.Core.Container2 chidElem in tree.zbh())
			{
				string aggregatedTextForChild = App2.ResourceStrings.afav();
				if (chidElem.zbv() == App.Core.NodeKind.Text)
				{
					aggregatedTextForChild = HtmlNodeExtensions.DecodeHtmlEntities(chidElem.InnerText());
				}
				else if (chidElem.zbv() == App.Core.NodeKind.Element)
				{
					aggregatedTextForChild = ReplacementForNode(chidElem);
				}

				// Each piece is joined through Join, so separators at the seams are merged, not
				// repeated.
				aggregatedText = Join(aggregatedText, aggregatedTextForChild);
			}

			return aggregatedText;
		}

		public string Format(string orig)
		{
			App.Core.Document md = new App.Core.Document();
			// The input is handed to yyx, and yyo returns the tree's root container.
			md.yyx(orig);
			App.Core.Container2 tree = md.yyo();

			HtmlNodeExtensions.NormalizeText(tree);

			// After Process, the ageb matches and then the agec matches are replaced, the same
			// steps PostProcess performs.
			string replaceText = HtmlNodeExtensions.ReplacePattern(HtmlNodeExtensions.ReplacePattern(Process(tree), App2.ResourceStrings.ageb(), App2.ResourceStrings.afav()), App2.ResourceStrings.agec(), App2.ResourceStrings.afav());
			return replaceText;
		}

		private string PostProcess(string orig)
		{
			string replaceText = HtmlNodeExtensions.ReplacePattern(HtmlNodeExtensions.ReplacePattern(orig, App2.ResourceStrings.ageb(), App2.ResourceStrings.afav()), App2.ResourceStrings.agec(), App2.ResourceStrings.afav());
			return replaceText;
		}

		private string ReplacementForNode(App.Core.Container2 elem)
		{
			// The element's inner text is built first, so ApplyRule always sees its children's
			// finished output.
			string replaceText = Process(elem);

			string[] paddings = HtmlNodeExtensions.GetPrefixAndSuffix(elem);
			// The text is trimmed only when GetPrefixAndSuffix returns a non-empty prefix or
			// suffix, so spaces don't double up around them.
			if (paddings[0].Length > 0 || paddings[1].Length > 0)
			{
				replaceText = replaceText.Trim();
			}

			return paddings[0] + ApplyRule(replaceText, elem) + paddings[1];
		}

		private string ApplyRule(string mdText, App.Core.Container2 elem)
		{
			// A node flagged by ShouldKeepText skips all tag rules below.
			if (HtmlNodeExtensions.ShouldKeepText(elem))
			{
				return BlankReplacement(mdText, elem);
			}

			// Tags are compared in lower case against resource strings. The first matching branch
			// decides, so order matters.
			string tagName = elem.zbt().ToLowerInvariant();

			if (tagName == App2.ResourceStrings.aged()
				|| tagName == App2.ResourceStrings.agee()
				|| tagName == App2.ResourceStrings.agef()
				|| tagName == App2.ResourceStrings.ageg()
				|| tagName == App2.ResourceStrings.ageh()
				|| tagName == App2.ResourceStrings.agei()
				|| tagName == App2.ResourceStrings.agej())
			{
				return BlankLine + mdText + BlankLine;
			}

			if (tagName == App2.ResourceStrings.agep())
			{
				// agev matches are removed before the block is wrapped in blank lines.
				mdText = HtmlNodeExtensions.ReplacePattern(mdText, App2.ResourceStrings.agev(), App2.ResourceStrings.afav());
				return BlankLine + mdText + BlankLine;
			}

			if (tagName == App2.ResourceStrings.agek())
			{
				return App2.ResourceStrings.afen() + NewLine;
			}

			if (tagName == App2.ResourceStrings.ageq() || tagName == App2.ResourceStrings.ager())
			{
				return App2.ResourceStrings.afav();
			}

			if (tagName == App2.ResourceStrings.aget())
			{
				return App2.ResourceStrings.afav();
			}

			if (tagName == App2.ResourceStrings.agel())
			{
				return BlankLine;
			}

			if (tagName == App2.ResourceStrings.agem() || tagName == App2.ResourceStrings.agen())
			{
				// When the parent's tag equals ageo and this element is the parent's zbq, only a
				// NewLine goes before the text, not blank lines around it.
				App.Core.Container2 parent = elem.zby();
				if (parent.zbt().Equals(App2.ResourceStrings.ageo(), StringComparison.OrdinalIgnoreCase) && parent.zbq() == elem)
				{
					return NewLine + mdText;
				}

				return BlankLine + mdText + BlankLine;
			}

			if (tagName == App2.ResourceStrings.ageo())
			{
				// Three replacements run in order: agew matches are removed, agex matches become
				// NewLine, and agey matches become NewLine followed by agez.
				mdText = HtmlNodeExtensions.ReplacePattern(HtmlNodeExtensions.ReplacePattern(HtmlNodeExtensions.ReplacePattern(mdText, App2.ResourceStrings.agew(), App2.ResourceStrings.afav()), App2.ResourceStrings.agex(), NewLine), App2.ResourceStrings.agey(), NewLine + App2.ResourceStrings.agez());
				// A NewLine is appended only when zbu is non-null and the text does not match
				// agfa.
				string preNewline = elem.zbu() != null && !HtmlNodeExtensions.MatchesPattern(App2.ResourceStrings.agfa(), mdText) ? NewLine : App2.ResourceStrings.afav();
				return mdText + preNewline;
			}

			if (tagName == App2.ResourceStrings.ageu())
			{
				// agfb matches are replaced with the NewLine text agfc before the fence is built.
				mdText = HtmlNodeExtensions.ReplacePattern(mdText, App2.ResourceStrings.agfb(), App2.ResourceStrings.agfc());

				// Padding is added inside the fence only when the text matches agfd.
				string spaceAhead = HtmlNodeExtensions.MatchesPattern(App2.ResourceStrings.agfd(), mdText) ? App2.ResourceStrings.afen() : App2.ResourceStrings.afav();
				string fence = App2.ResourceStrings.agfe();
				string match = Regex.Match(mdText, App2.ResourceStrings.agff()).Value;
				// The fence grows by one agfe at a time until it no longer occurs in the agff
				// match, so the fence can't collide with the content.
				while (match.IndexOf(fence) != -1)
				{
					fence += App2.ResourceStrings.agfe();
				}

				return fence + spaceAhead + mdText + spaceAhead + fence;
			}

			return DefaultReplacement(mdText, elem);
		}

		/// <summary>
		/// Takes the longer of the left text's trailing match and the right text's leading match.
		/// Example: lengths 2 and 1 keep the left match, while a winner of length 4 or more becomes
		/// BlankLine.
		/// </summary>
		private string Separator(string left, string right)
		{
			Match leftNewlines = Regex.Match(left, TrailingNewlinesPattern);
			Match rightNewlines = Regex.Match(right, LeadingNewlinesPattern);
			if (rightNewlines.Value.Length > leftNewlines.Value.Length)
			{
				leftNewlines = rightNewlines;
			}

			if (leftNewlines.Value.Length >= 4)
			{
				return BlankLine;
			}

			return leftNewlines.Value;
		}

		private string TrimLeadingNewlines(string orig)
		{
			return Regex.Replace(orig, App2.ResourceStrings.agfg(), App2.ResourceStrings.afav());
		}

		/// <summary>
		/// Removes trailing '\n' characters, then trailing '\r'. Example: "a\r\n\n" becomes "a",
		/// but "a\n\r" becomes "a\n", since the loop stops at '\r'.
		/// </summary>
		private string TrimTrailingNewlines(string orig)
		{
			int n = orig.Length;
			while (n > 0 && orig[n - 1] == '\n')
			{
				n--;
			}

			return orig.Substring(0, n).TrimEnd('\r');
		}
		/// <summary>
		/// Both edge runs are stripped before the chosen separator goes between them. Example:
		/// "x\n" plus "\n\ny" becomes "x\n\ny".
		/// </summary>
		private string Join(string left, string right)
		{
			string mid = Separator(left, right);

			string leftNoNewlines = HtmlNodeExtensions.ReplacePattern(left, TrailingNewlinesPattern, App2.ResourceStrings.afav());
			string rightNoNewlines = HtmlNodeExtensions.ReplacePattern(right, LeadingNewlinesPattern, App2.ResourceStrings.afav());

			return leftNoNewlines + mid + rightNoNewlines;
		}
	}
}
