using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Quaratia.Legacy.Version3_1
{
	/// <summary>
	/// Implements encoding and decoding methods for binary objects
	/// </summary>
	/// <remarks>Encoding and decoding are perfomed by using the 
	/// CryptoStream class of .NET</remarks>
	internal class BinaryEncoding
	{
		private const int BUFFER_SIZE = 4096;
		/// <summary>
		/// One buffer shared by both methods across all calls.
		/// </summary>
		private static byte[] _Buffer = new byte[BUFFER_SIZE];

		/// <summary>
		/// Constructs a BinaryEncoding object
		/// </summary>
		private BinaryEncoding()
		{
		}

		/// <summary>
		/// Encodes a block of binary data to a Base64 string representation
		/// </summary>
		/// <param name="data">A stream containing the binary data to be encoded</param>
		/// <returns>A Base64 string</returns>
		public static string EncodeBinaryToBase64(Stream data)
		{
			MemoryStream dest = new MemoryStream();
			// Rewinds first, so the whole stream is encoded whatever its position. The stream must
			// be seekable.
			data.Seek(0, SeekOrigin.Begin);
			CryptoStream cs = new CryptoStream(data, new ToBase64Transform(),
				CryptoStreamMode.Read);

			int bytesRead;
			// Reads until Read returns 0. Every 3 input bytes become 4 Base64 characters.
			do
			{
				bytesRead = cs.Read(_Buffer, 0, BUFFER_SIZE);
				dest.Write(_Buffer, 0, bytesRead);
			} while (bytesRead > 0);
			dest.Flush();
			dest.Seek(0, SeekOrigin.Begin);

			// Base64 output is ASCII only, so the default UTF-8 reader gives back the same
			// characters.
			StreamReader sr = new StreamReader(dest);
			string outString = sr.ReadToEnd();

			return outString;
		}

		/// <summary>
		/// Decodes a Base64 string representation of binary data
		/// </summary>
		/// <param name="data">The Base64 string</param>
		/// <returns>A stream of bytes decoded from the original data</returns>
		public static Stream DecodeBase64ToBinary(string data)
		{
			MemoryStream ms = new MemoryStream();
			MemoryStream dest = new MemoryStream();
			// The default UTF-8 writer stores ASCII characters one byte each, which
			// FromBase64Transform expects.
			StreamWriter sw = new StreamWriter(ms);
			sw.Write(data);
			sw.Flush();
			ms.Seek(0, SeekOrigin.Begin);

			// The default mode skips whitespace. Other invalid characters throw.
			CryptoStream cs = new CryptoStream(ms, new FromBase64Transform(),
				CryptoStreamMode.Read);

			int bytesRead;
			do
			{
				bytesRead = cs.Read(_Buffer, 0, BUFFER_SIZE);
				dest.Write(_Buffer, 0, bytesRead);
			} while (bytesRead > 0);
			dest.Flush();
			// Returned rewound to the start.
			dest.Seek(0, SeekOrigin.Begin);

			return dest;
		}
	}
}
