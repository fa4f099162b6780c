using System.Security.Cryptography;
using System.Text;

namespace SelriRex
{
	public static class Crypto
	{
		/// <summary>The MD5 hash of the text's UTF-8 bytes, as 32 lowercase hex digits.</summary>
		public static string Md5Sum(string text)
		{
			using (var md5 = MD5.Create())
			{
				var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
				var sb = new StringBuilder();
				foreach (var b in hash) sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}
	}
}
