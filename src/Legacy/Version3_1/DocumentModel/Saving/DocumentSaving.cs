using System;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	/// <summary>
	/// Opens and saves old documents: a 3.x file is a gzip stream of the binary format
	/// (BinaryDocumentPersistenceContext), a 2.0 file an XML document (XmlDocumentLoadingContext).
	/// Documents are always saved in the binary format.
	/// </summary>
	internal class DocumentSaving
	{
		private DocumentSaving()
		{
		}

		/// <summary>
		/// True for a gzip stream holding the 3.x binary format. The stream is rewound to its
		/// start afterwards.
		/// </summary>
		public static bool IsUbiquityVersion3Document(Stream s)
		{
			try
			{
				s.Seek(0, SeekOrigin.Begin);
				using (GZipStream gz = new GZipStream(s, CompressionMode.Decompress, true))
				{
					byte[] tag = new byte[4];
					int read = 0;
					int got;
					while (read < 4 && (got = gz.Read(tag, read, 4 - read)) > 0)
						read += got;
					MemoryStream start = new MemoryStream(tag, 0, read);
					return BinaryDocumentPersistenceContext.IsBinaryDocument(start);
				}
			}
			catch (InvalidDataException)
			{
				return false;
			}
			catch (IOException)
			{
				// What some runtimes throw for data that is not gzip.
				return false;
			}
			finally
			{
				s.Seek(0, SeekOrigin.Begin);
			}
		}

		/// <summary>
		/// True for an XML stream whose root element is DesignDocument. The stream is rewound to
		/// its start afterwards.
		/// </summary>
		public static bool IsUbiquityVersion2Document(Stream s)
		{
			try
			{
				s.Seek(0, SeekOrigin.Begin);
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.XmlResolver = null;
				XmlReader reader = XmlReader.Create(s, settings);
				reader.MoveToContent();
				return reader.NodeType == XmlNodeType.Element && reader.Name == "DesignDocument";
			}
			catch (XmlException)
			{
				return false;
			}
			finally
			{
				s.Seek(0, SeekOrigin.Begin);
			}
		}

		/// <summary>
		/// Loads a 3.x or 2.0 document. The styles of docTemplate, when given, are copied into it
		/// before its objects are built.
		/// </summary>
		public static DesignDocument LoadDesignDocument(string fileName, PersistableDocument docTemplate)
		{
			using (Stream file = File.OpenRead(fileName))
			{
				DocumentPersistenceContext ctx;
				if (IsUbiquityVersion3Document(file))
				{
					MemoryStream data = new MemoryStream();
					using (GZipStream gz = new GZipStream(file, CompressionMode.Decompress, true))
						gz.CopyTo(data);
					data.Seek(0, SeekOrigin.Begin);
					ctx = new BinaryDocumentPersistenceContext(data, docTemplate);
				}
				else if (IsUbiquityVersion2Document(file))
				{
					XmlDocument xml = new XmlDocument();
					xml.XmlResolver = null;
					xml.Load(file);
					ctx = new XmlDocumentLoadingContext(xml, docTemplate);
				}
				else
					throw new InvalidOperationException("This is not a document file.");

				DesignDocument doc = ctx.Load();
				ctx.Close();
				return doc;
			}
		}

		/// <summary>
		/// Saves doc to fileName as a gzip stream of the binary format.
		/// </summary>
		public static void Save(DesignDocument doc, string fileName)
		{
			using (Stream file = File.Create(fileName))
			using (GZipStream gz = new GZipStream(file, CompressionMode.Compress))
			{
				BinaryDocumentPersistenceContext ctx = new BinaryDocumentPersistenceContext(doc, gz);
				ctx.Save();
				ctx.Write();
				ctx.Close();
			}
		}
	}
}
