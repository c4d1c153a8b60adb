/*
 * Converts binary data and System.Drawing images to and from Base64 text. Data is streamed through
 * a CryptoStream using the ToBase64Transform and FromBase64Transform classes, in 4096-byte chunks.
 * The image helpers save the image to a temporary file and encode its bytes. The text is stored in
 * a CDATA section inside an "Image" XML element, and decoding reads that section back. Both stream
 * conversions share one static buffer.
 */
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1
{
	internal class ImageEncoding
	{
		/// <summary>
		/// Declaring the buffer before the constant is legal because a const is resolved at compile
		/// time.
		/// </summary>
		private static byte[] _Buffer = new byte[BUFFER_SIZE];
		private const int BUFFER_SIZE = 4096;

		private ImageEncoding()
		{
		}

		// <summary>
		// Encode a binary stream to BASE64 string
		// </summary>
		// <param name="data">stream to encode</param>
		// <returns>BASE64 string</returns>
        [ComVisible(true)]
        public static string EncodeBinaryToBase64(System.IO.Stream data)
		{
			System.IO.MemoryStream stream = new System.IO.MemoryStream();

			// The input is rewound so the whole stream is encoded whatever its current position.
			// This requires a seekable stream.
			data.Seek(0, System.IO.SeekOrigin.Begin);
			CryptoStream crypto = new CryptoStream(data, new ToBase64Transform(), CryptoStreamMode.Read);

			int totalRead = 0;
			// Read returns 0 only at the end of the input. The final zero-length Write adds
			// nothing.
			do {
				totalRead = crypto.Read(_Buffer, 0, BUFFER_SIZE);
				stream.Write(_Buffer, 0, totalRead);

			} while (totalRead > 0);

			stream.Flush();

			stream.Seek(0, System.IO.SeekOrigin.Begin);
			
			// Base64 output is plain ASCII, so the reader's default UTF-8 decoding gives the text
			// unchanged.
			System.IO.StreamReader reader = new System.IO.StreamReader(stream);

			string ret = reader.ReadToEnd();

			return ret;
		}

		// <summary>
		// Decode BASE64 string into a binary stream
		// </summary>
		// <param name="data">string to decode</param>
		// <returns>binary stream</returns>
        [ComVisible(true)]
        public static System.IO.Stream DecodeBase64ToBinary(string data)
		{
			System.IO.Stream source = new System.IO.MemoryStream();
			System.IO.Stream target = new System.IO.MemoryStream();

			System.IO.StreamWriter writer = new System.IO.StreamWriter(source);

			writer.Write(data);
			writer.Flush();

			source.Seek(0, System.IO.SeekOrigin.Begin);
			CryptoStream crypto = new CryptoStream(source, new FromBase64Transform(), CryptoStreamMode.Read);

			int totalRead = 0;
			do {
				totalRead = crypto.Read(_Buffer, 0, BUFFER_SIZE);
                target.Write(_Buffer, 0, totalRead);
			} while (totalRead > 0);

			target.Flush();
			// The result is rewound so the caller can read it from the first byte.
			target.Seek(0, System.IO.SeekOrigin.Begin);

			return target;
		}

        [ComVisible(true)]
        public static System.Xml.XmlNode EncodeImageToNode(System.Drawing.Image image, System.Xml.XmlDocument doc)
		{
			System.Xml.XmlNode imageNode = doc.CreateElement("Image");

			System.IO.Stream stream = new System.IO.MemoryStream();
			System.IO.Stream saveStream = new System.IO.MemoryStream();

			// The image is written to a temporary file and reopened so its saved bytes can be
			// encoded. The file is deleted once the text has been produced.
			string tempFile = System.IO.Path.GetTempFileName();
			image.Save(tempFile);

			stream = System.IO.File.Open(tempFile, System.IO.FileMode.Open);

			string data = EncodeBinaryToBase64(stream);

			stream.Close();

			System.IO.File.Delete(tempFile);

			System.Xml.XmlCDataSection cdataBlock = doc.CreateCDataSection(data);

			imageNode.AppendChild(cdataBlock);

			return imageNode;
		}

        [ComVisible(true)]
        public static System.Drawing.Image DecodeImageFromNode(System.Xml.XmlNode node)
		{
			// The first child must be a CDATA section; any other node type makes this cast throw
			// InvalidCastException.
			System.Xml.XmlCDataSection cdataNode = (System.Xml.XmlCDataSection)node.FirstChild;
			System.IO.Stream stream = DecodeBase64ToBinary(cdataNode.Value);
			System.Drawing.Image image = System.Drawing.Image.FromStream(stream, false);

			return image;
		}
	}
}
