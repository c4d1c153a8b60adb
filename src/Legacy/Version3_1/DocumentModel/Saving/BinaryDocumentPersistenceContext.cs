using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	/// <summary>
	/// Reads and writes the 3.x binary document format, the content of the gzip stream of a 3.x
	/// file. It is a sequence of little-endian Int32 tags: the package-context begin tag, the
	/// version (four Int32s), a string table that every stored string refers to by id, from 3.2
	/// on the root object's id and package id, then for each object the object tag, its id (16
	/// bytes), its type name and its dictionary, and finally the package-context end tag.
	/// </summary>
	internal class BinaryDocumentPersistenceContext : DocumentPersistenceContext
	{
		private const int KeyedDictionaryTag = 1;
		private const int OrderedListTag = 2;
		private const int ObjectReferenceTag = 3;
		private const int BinaryDataTag = 4;
		private const int ScalarIntegerTag = 5;
		private const int ScalarDoubleTag = 6;
		private const int ScalarSingleTag = 7;
		private const int ScalarStringTag = 8;
		private const int ObjectRootTag = 9;
		private const int StringTableTag = 10;
		private const int StringTableIdTag = 11;
		private const int StringTableStringTag = 12;
		private const int PackageContextBeginTag = 13;
		private const int PackageContextEndTag = 14;
		private const int RootObjectIdTag = 15;
		private const int ScalarGuidTag = 17;
		private const int RootObjectPackageIdTag = 18;
		private const int WeakObjectReferenceTag = 20;

		/// <summary>
		/// The version files are saved as. Before 3.2 a file has no root ids: the document is the
		/// object typed "Quaratia:DesignDocument".
		/// </summary>
		private static readonly Version SaveVersion = new Version(3, 1, 0, 0);

		private Version _DocumentVersion;
		private Stream _Data;
		private Hashtable _Strings;

		/// <summary>
		/// A context that loads the document in data.
		/// </summary>
		public BinaryDocumentPersistenceContext(Stream data, PersistableDocument docTemplate)
			: base(null, docTemplate, DocumentPersistenceMode.Static)
		{
			_Data = data;
		}

		/// <summary>
		/// A context that saves doc into data.
		/// </summary>
		public BinaryDocumentPersistenceContext(PersistableDocument doc, Stream data)
			: base(doc, null, DocumentPersistenceMode.Static)
		{
			_Data = data;
			_DocumentVersion = SaveVersion;
		}

		public override Version DocumentVersion
		{
			get { return _DocumentVersion; }
		}

		/// <summary>
		/// True when data starts with the package-context begin tag. The position is left where
		/// it was.
		/// </summary>
		public static bool IsBinaryDocument(Stream data)
		{
			long position = data.Position;
			byte[] tag = new byte[4];
			int read = data.Read(tag, 0, 4);
			data.Position = position;
			return read == 4 && BitConverter.ToInt32(tag, 0) == PackageContextBeginTag;
		}

		#region Loading

		protected override void LoadObjectContexts()
		{
			BinaryReader reader = new BinaryReader(_Data, Encoding.UTF8);
			Expect(reader, PackageContextBeginTag);
			_DocumentVersion = new Version(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());

			Expect(reader, StringTableTag);
			_Strings = new Hashtable();
			int numStrings = reader.ReadInt32();
			for (int i = 0; i < numStrings; i++)
			{
				Expect(reader, StringTableIdTag);
				int id = reader.ReadInt32();
				Expect(reader, StringTableStringTag);
				int numBytes = reader.ReadInt32();
				_Strings[id] = Encoding.UTF8.GetString(reader.ReadBytes(numBytes));
			}

			if (_DocumentVersion >= new Version(3, 2))
			{
				// The loaded document is found by its type name, so the root ids are only read
				// past.
				Expect(reader, RootObjectIdTag);
				reader.ReadBytes(16);
				Expect(reader, RootObjectPackageIdTag);
				reader.ReadBytes(16);
			}

			int tag = reader.ReadInt32();
			while (tag == ObjectRootTag)
			{
				Guid id = new Guid(reader.ReadBytes(16));
				string typeName = ReadString(reader);
				Expect(reader, KeyedDictionaryTag);
				LoadDictionary(reader, AddObject(id, typeName));
				tag = reader.ReadInt32();
			}
			if (tag != PackageContextEndTag)
				throw new InvalidOperationException("This is not a valid document file.");
		}

		private static void Expect(BinaryReader reader, int tag)
		{
			if (reader.ReadInt32() != tag)
				throw new InvalidOperationException("This is not a valid document file.");
		}

		private string ReadString(BinaryReader reader)
		{
			int id = reader.ReadInt32();
			if (id < 0)
				return null;
			return (string)_Strings[id];
		}

		private void LoadDictionary(BinaryReader reader, KeyedDictionary d)
		{
			int numKeys = reader.ReadInt32();
			for (int i = 0; i < numKeys; i++)
			{
				Keyable key = (Keyable)LoadSaveable(reader);
				d.SaveEntry(key, LoadSaveable(reader));
			}
		}

		private Saveable LoadSaveable(BinaryReader reader)
		{
			int tag = reader.ReadInt32();
			switch (tag)
			{
				case KeyedDictionaryTag:
					KeyedDictionary d = new KeyedDictionary(this);
					LoadDictionary(reader, d);
					return d;
				case OrderedListTag:
					OrderedList l = new OrderedList(this);
					int count = reader.ReadInt32();
					for (int i = 0; i < count; i++)
						l.SaveEntry(LoadSaveable(reader));
					return l;
				case ObjectReferenceTag:
					return new ObjectReference(new Guid(reader.ReadBytes(16)), ObjectReferenceType.Strong, this);
				case WeakObjectReferenceTag:
					return new ObjectReference(new Guid(reader.ReadBytes(16)), ObjectReferenceType.Weak, this);
				case BinaryDataTag:
					int numBytes = reader.ReadInt32();
					return new BinaryData(new MemoryStream(reader.ReadBytes(numBytes)), this);
				case ScalarIntegerTag:
					return new Scalar(reader.ReadInt32(), this);
				case ScalarDoubleTag:
					return new Scalar(reader.ReadDouble(), this);
				case ScalarSingleTag:
					return new Scalar(reader.ReadSingle(), this);
				case ScalarStringTag:
					return new Scalar(ReadString(reader), this);
				case ScalarGuidTag:
					return new Scalar(new Guid(reader.ReadBytes(16)), this);
			}
			throw new InvalidOperationException("Unrecognized Saveable type.");
		}

		#endregion

		#region Saving

		/// <summary>
		/// The objects are written to a buffer first, since the string table they fill comes
		/// before them in the file.
		/// </summary>
		protected override void Save(ObjectPersistenceContext[] contexts)
		{
			_Strings = new Hashtable();
			MemoryStream objects = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(objects);
			foreach (ObjectPersistenceContext ctx in contexts)
			{
				writer.Write(ObjectRootTag);
				writer.Write(ctx.PersistedObject.UniqueIdentifier.ToByteArray());
				WriteString(writer, ctx.PersistedObject.TypeName);
				WriteSaveable(writer, ctx);
			}
			writer.Write(PackageContextEndTag);
			writer.Flush();

			BinaryWriter output = new BinaryWriter(_Data);
			output.Write(PackageContextBeginTag);
			output.Write(SaveVersion.Major);
			output.Write(SaveVersion.Minor);
			output.Write(SaveVersion.Build);
			output.Write(SaveVersion.Revision);
			output.Write(StringTableTag);
			output.Write(_Strings.Count);
			foreach (DictionaryEntry entry in _Strings)
			{
				byte[] bytes = Encoding.UTF8.GetBytes((string)entry.Key);
				output.Write(StringTableIdTag);
				output.Write((int)entry.Value);
				output.Write(StringTableStringTag);
				output.Write(bytes.Length);
				output.Write(bytes);
			}
			output.Write(objects.GetBuffer(), 0, (int)objects.Length);
			output.Flush();
		}

		private void WriteString(BinaryWriter writer, string s)
		{
			if (s == null)
			{
				writer.Write(-1);
				return;
			}
			if (!_Strings.ContainsKey(s))
				_Strings[s] = _Strings.Count;
			writer.Write((int)_Strings[s]);
		}

		private void WriteSaveable(BinaryWriter writer, Saveable s)
		{
			if (s is KeyedDictionary)
			{
				KeyedDictionary d = (KeyedDictionary)s;
				writer.Write(KeyedDictionaryTag);
				writer.Write(d.Count);
				foreach (Keyable key in d.Keys)
				{
					WriteSaveable(writer, key);
					WriteSaveable(writer, d.GetEntry(key));
				}
			}
			else if (s is OrderedList)
			{
				Saveable[] entries = ((OrderedList)s).Entries;
				writer.Write(OrderedListTag);
				writer.Write(entries.Length);
				foreach (Saveable entry in entries)
					WriteSaveable(writer, entry);
			}
			else if (s is ObjectReference)
			{
				ObjectReference or = (ObjectReference)s;
				writer.Write(or.Type == ObjectReferenceType.Weak ? WeakObjectReferenceTag : ObjectReferenceTag);
				writer.Write(or.ReferredObjectId.ToByteArray());
			}
			else if (s is BinaryData)
			{
				Stream data = ((BinaryData)s).Data;
				MemoryStream bytes = new MemoryStream();
				// The whole stream is written, wherever its position was left.
				data.Seek(0, SeekOrigin.Begin);
				data.CopyTo(bytes);
				writer.Write(BinaryDataTag);
				writer.Write((int)bytes.Length);
				writer.Write(bytes.GetBuffer(), 0, (int)bytes.Length);
			}
			else if (s is Scalar)
			{
				Scalar scalar = (Scalar)s;
				switch (scalar.Type)
				{
					case ScalarType.String:
						writer.Write(ScalarStringTag);
						WriteString(writer, (string)scalar.Value);
						break;
					case ScalarType.Integer:
						writer.Write(ScalarIntegerTag);
						writer.Write((int)scalar.Value);
						break;
					case ScalarType.Single:
						writer.Write(ScalarSingleTag);
						writer.Write((float)scalar.Value);
						break;
					case ScalarType.Double:
						writer.Write(ScalarDoubleTag);
						writer.Write((double)scalar.Value);
						break;
					case ScalarType.Guid:
						writer.Write(ScalarGuidTag);
						writer.Write(((Guid)scalar.Value).ToByteArray());
						break;
				}
			}
			else
				throw new InvalidOperationException("Unrecognized Saveable Type.");
		}

		#endregion
	}
}
