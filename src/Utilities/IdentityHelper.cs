using System;
using System.Text;
namespace Utilities {
	public class IdentityHelper {
		private static int nextId = 1;
		/// <summary>
		/// Not synchronized; concurrent callers can get the same id. Starts at 1 for each process.
		/// </summary>
		public static int NextId() {
			return nextId++;
		}

		/// <summary>
		/// MD5にハッシュ化した文字列を取得するメソッドです。
		/// </summary>
		public static string HashToBase64(string target) {
			// UTF-8 encoding keeps non-ASCII characters distinct; ASCII-only input yields the same
			// bytes as ASCII encoding.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(target);
			System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
			byte[] hash = md5.ComputeHash(bytes);
			string result = Convert.ToBase64String(hash);

			return result;
		}
	}
}
