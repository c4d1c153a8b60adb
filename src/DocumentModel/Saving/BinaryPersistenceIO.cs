/*
 * Reads and writes a tagged binary format for document data. The data is either a package of
 * objects, each an id, a type name and a keyed dictionary, or a single stand-alone value. Every
 * element starts with an int32 tag from ObjectStreamIds, and values nest recursively through
 * dictionaries and lists. Reader accepts several layouts, chosen from the header: a legacy package
 * start with no file header, files with a keyed string table and inline 16-byte GUIDs, and a newer
 * layout where strings and GUIDs are stored once in lists up front and referenced by index. Writer
 * always produces the newer layout. The string and GUID lists are only complete once the body has
 * been serialized, so Writer buffers the body in memory and emits the header and lists before it.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Quaratia.International;
using System.IO;
using Quaratia.Platform;

namespace Quaratia.DocumentModel.Saving
{
    internal static class BinaryPersistenceIO
    {
        /// <summary>
        /// Each member's numeric value is written to and read from the stream as an int32 tag, so
        /// existing values must stay fixed for saved files to keep loading. The two 5000x members
        /// are layout markers in the header rather than tags for elements.
        /// </summary>
        private enum ObjectStreamIds
        {
            [ComVisible(true)]
            KeyedDictionary = 1,
            [ComVisible(true)]
            OrderedList = 2,
            [ComVisible(true)]
            InternalObjectReference = 3,
            [ComVisible(true)]
            BinaryData = 4,
            [ComVisible(true)]
            ScalarInteger = 5,
            [ComVisible(true)]
            ScalarDouble = 6,
            [ComVisible(true)]
            ScalarSingle = 7,
            [ComVisible(true)]
            ScalarString = 8,

            [ComVisible(true)]
            ObjectRoot = 9,

            [ComVisible(true)]
            StringTable = 10,
            [ComVisible(true)]
            StringTableId = 11,
            [ComVisible(true)]
            StringTableString = 12,

            [ComVisible(true)]
            LegacyPackageContextBegin = 13,
            [ComVisible(true)]
            LegacyPackageContextEnd = 14,

            [ComVisible(true)]
            RootObjectId = 15,

            [ComVisible(true)]
            PackageReference = 16,
            [ComVisible(true)]
            ScalarGuid = 17,

            [ComVisible(true)]
            RootObjectPackageId = 18,

            [ComVisible(true)]
            PackageId = 19,
            [ComVisible(true)]
            WeakObjectReference = 20,
            [ComVisible(true)]
            ExternalObjectReference = 21,
            [ComVisible(true)]
            ObjectId = 22,

            [ComVisible(true)]
            LegacyTextBlock = 23,
            [ComVisible(true)]
            LegacyRichTextBlock = 24,
            [ComVisible(true)]
            ScalarBoolean = 25,

            [ComVisible(true)]
            PackageContext = 26,
            [ComVisible(true)]
            FileStart = 27,
            [ComVisible(true)]
            FileEnd = 28,
            [ComVisible(true)]
            ScalarLong = 29,
            [ComVisible(true)]
            GuidList = 30,
            [ComVisible(true)]
            StringList = 31,

            [ComVisible(true)]
            DataVersionPre6_0_1 = 50000,

            [ComVisible(true)]
            DataVersion6_0_1 = 50001
        }

        /// <summary>
        /// Parses one stream from front to back through a single BinaryReader. Load fills
        /// SavedVersion, DataVersion and the string and GUID tables, and every later ReadString and
        /// ReadGuid consults these, so Load must run before any other read.
        /// </summary>
        private class Reader
        {
            /// <summary>
            /// Byte counts above this are copied into a platform large memory stream; smaller ones
            /// are read into a plain MemoryStream in one call.
            /// </summary>
            const int DATA_SIZE_THRESHOLD = 16000;

            private System.Version SavedVersion { get; set; }
            /// <summary>
            /// Holds DataVersionPre6_0_1 or DataVersion6_0_1. Below DataVersion6_0_1, strings come
            /// from StringTable and GUIDs are inline 16 bytes; otherwise both are indexes into
            /// StringList and GuidList.
            /// </summary>
            private ObjectStreamIds DataVersion { get; set; }
            private readonly BinaryReader _Reader;
            /// <summary>
            /// Legacy table keyed by the id stored in the file, so its ids need not be contiguous.
            /// </summary>
            private Dictionary<int, string> StringTable { get; set; }
            /// <summary>
            /// Index 0 holds null, so the first stored string sits at index 1, which matches the
            /// indexes Writer hands out.
            /// </summary>
            private List<string> StringList { get; set; }
            /// <summary>
            /// Index 0 holds Guid.Empty, so stored GUIDs start at index 1, as in Writer.
            /// </summary>
            private List<Guid> GuidList { get; set; }
            private float _LegacyDPI;
            /// <summary>
            /// Used only when converting legacy rich text. The constructor sets it to 96 and the
            /// static Load then overwrites it with its dpi argument.
            /// </summary>
            [ComVisible(true)]
            public float LegacyDPI {
                [ComVisible(true)]
                get
                {
                    return this._LegacyDPI;
                }
                [ComVisible(true)]
                set
                {
                    this._LegacyDPI = value;
                }
            }

            public Reader(Stream data)
            {
                _Reader = new BinaryReader(data);
                this.LegacyDPI = 96.0f;
            }

            [ComVisible(true)]
            public object Load()
            {
                var firstId = (ObjectStreamIds) _Reader.ReadInt32();
                // Streams that open with LegacyPackageContextBegin have no FileStart tag; the
                // version, the string table and the package follow directly.
                if (firstId == ObjectStreamIds.LegacyPackageContextBegin)
                    // This means that the first part of the file was a packageContext.
                    return LoadLegacyPackageContext();
                if (firstId != ObjectStreamIds.FileStart)
                    LoadError();
                
                // The version always comes right after FileStart, before any layout marker or
                // table.
                SavedVersion = GetVersion();

                // The next tag is either a layout marker, which GetDataVersion consumes before
                // reading the real next tag into secondId, or StringTable/StringList directly, in
                // which case the layout is inferred from SavedVersion.
                var secondId = (ObjectStreamIds) _Reader.ReadInt32();
                DataVersion = GetDataVersion(ref secondId); 
                // The legacy layout needs a StringTable. The newer one needs StringList followed
                // by GuidList, in that order, matching WriteHeader.
                if (DataVersion < ObjectStreamIds.DataVersion6_0_1)
                {
                    if (secondId != ObjectStreamIds.StringTable)
                        LoadError();
                    LoadLegacyStringTable();
                }
                else
                {
                    if (secondId != ObjectStreamIds.StringList)
                        LoadError();
                    LoadStringList();
                    var streamId = (ObjectStreamIds) _Reader.ReadInt32();
                    if (streamId != ObjectStreamIds.GuidList)
                        LoadError();
                    LoadGuidList();
                }
                
                // The body is either a package or one stand-alone value as written by
                // Writer.SaveOther, so the caller gets either a PackagePersistenceContext or a
                // Saveable.
                var id = (ObjectStreamIds) _Reader.ReadInt32();
                return id == ObjectStreamIds.PackageContext ? (object) LoadPackageContext() : LoadSaveable(id);
            }

            private PackagePersistenceContext LoadPackageContext()
            {
                var packageContext = new PackagePersistenceContext(null) {SavedVersion = SavedVersion};

                var rootObjectId = Guid.Empty;
                if(packageContext.SavedVersion >= new Version(3,2,0,0))
                {
                    // load the root object id
                    var rootObjectTag = (ObjectStreamIds)_Reader.ReadInt32();
                    // Each root id is preceded by its own tag, in the order SavePackageHeader
                    // writes them: object id first, then package id.
                    if (rootObjectTag != ObjectStreamIds.RootObjectId)
                        LoadError();

                    rootObjectId = ReadGuid();
                    packageContext.RootObjectUniqueIdentifier = rootObjectId;

                    var rootObjectPackageTag = (ObjectStreamIds)_Reader.ReadInt32();
                    if (rootObjectPackageTag != ObjectStreamIds.RootObjectPackageId)
                        LoadError();
                    packageContext.RootObjectPackageId = ReadGuid();
                }
 
                // now load the objects in the package
                var objectTag = (ObjectStreamIds) _Reader.ReadInt32();
                // Writer emits ObjectRoot before each object and FileEnd after the last one. The
                // sequence ObjectRoot, object, ObjectRoot, object, FileEnd therefore loads two
                // objects. An end tag right after the header yields an empty package. The first
                // tag is not itself checked against ObjectRoot.
                while (objectTag != ObjectStreamIds.LegacyPackageContextEnd && objectTag != ObjectStreamIds.FileEnd)
                {
                    LoadObject(packageContext, rootObjectId);

                    objectTag = (ObjectStreamIds) _Reader.ReadInt32();
                    switch (objectTag)
                    {
                        // Continue re-tests the loop condition, which passes for ObjectRoot, and
                        // loads the next object.
                        case ObjectStreamIds.ObjectRoot:
                            continue;
                        case ObjectStreamIds.LegacyPackageContextEnd:
                        // Break here only leaves the switch; the while condition then sees the end
                        // tag and stops.
                        case ObjectStreamIds.FileEnd:
                            // for backwards binary compatibility, the LegacyPackageContextEnd still needs to be supported as the end of the package
                            break;
                        // Any other tag between objects means the stream is out of step, so
                        // loading aborts.
                        default:
                            LoadError();
                            break;
                    }
                }

                return packageContext;
            }

            /// <summary>
            /// Legacy layout: version, then a tagged legacy string table, then the same package
            /// body as the newer layout. DataVersion is left at its default, which is below
            /// DataVersion6_0_1, so strings and GUIDs are read the legacy way.
            /// </summary>
            private PackagePersistenceContext LoadLegacyPackageContext()
            {
                SavedVersion = GetVersion();
                
                var stringTableTag = (ObjectStreamIds) _Reader.ReadInt32();
                if (stringTableTag != ObjectStreamIds.StringTable)
                    LoadError();

                LoadLegacyStringTable();

                return LoadPackageContext();
            }

            /// <summary>
            /// Accepts two version encodings and tells them apart by the first four bytes.
            /// </summary>
            private Version GetVersion()
            {
                var first = _Reader.ReadBytes(4);
                var nextFirstInt = BitConverter.ToInt32(first,0);
                int major, minor, build, rev;
                // A first int32 between -100 and 100 is taken as a whole major number followed by
                // three more int32s; Writer's form is a major of 6 followed by minor, build and
                // revision, 16 bytes in all. Anything outside that range means the four bytes are
                // major, minor, build and revision: bytes 3,2,0,0 give 515 on a little-endian
                // machine, so the version is 3.2.0.0.
                if (nextFirstInt < -100 || nextFirstInt > 100)
                {
                    major = first[0];
                    minor = first[1];
                    build = first[2];
                    rev = first[3];
                }
                else
                {
                    major = BitConverter.ToInt32(first, 0);
                    minor = _Reader.ReadInt32();
                    build = _Reader.ReadInt32();
                    rev = _Reader.ReadInt32();
                }
                return new Version(major, minor, build, rev);
            }

            /// <summary>
            /// Every format check funnels through here and throws, so code after a LoadError call
            /// never runs on bad data. The return null after the call in LoadSaveable only
            /// satisfies the compiler.
            /// </summary>
            private static void LoadError()
            {
                throw new Exception(Local.GetString("This is an invalid document.\n\nPlease contact support@vendor.example"));
            }

            /// <summary>
            /// If the tag is already StringTable or StringList, the file has no marker and the
            /// layout is derived from SavedVersion: 6.0.0 gives the pre-6.0.1 layout. Otherwise the
            /// tag is the marker itself; it is returned, and next is advanced to the following tag
            /// through the ref parameter.
            /// </summary>
            private ObjectStreamIds GetDataVersion(ref ObjectStreamIds next)
            {
                if (next == ObjectStreamIds.StringTable || next == ObjectStreamIds.StringList)
                    return SavedVersion < new System.Version(6, 0, 1)
                               ? ObjectStreamIds.DataVersionPre6_0_1
                               : ObjectStreamIds.DataVersion6_0_1;
                var stream = next;
                next = (ObjectStreamIds) _Reader.ReadInt32();
                return stream;
            }

            /// <summary>
            /// Rejects negative lengths, and on seekable streams any length past the remaining
            /// bytes, before ReadBytes allocates a buffer of that size.
            /// </summary>
            private byte[] ReadByteBlock(int numBytes)
            {
                var stream = _Reader.BaseStream;
                if (numBytes < 0 || (stream.CanSeek && numBytes > stream.Length - stream.Position))
                    LoadError();
                return _Reader.ReadBytes(numBytes);
            }

            /// <summary>
            /// Element counts that drive the table loops must be non-negative; a negative count
            /// fails the load instead of silently reading nothing.
            /// </summary>
            private int ReadCount()
            {
                var count = _Reader.ReadInt32();
                if (count < 0)
                    LoadError();
                return count;
            }

            /// <summary>
            /// Each entry is laid out as a StringTableId tag, an int32 id, a StringTableString tag,
            /// an int32 byte length, and then that many UTF-8 bytes.
            /// </summary>
            private void LoadLegacyStringTable()
            {
                var numStrings = ReadCount();
                StringTable = new Dictionary<int,string>();
                for(var i=0; i<numStrings; i++)
                {
                    var idMarker = (ObjectStreamIds) _Reader.ReadInt32();
                    var id = _Reader.ReadInt32();
                    var stringMarker  = (ObjectStreamIds) _Reader.ReadInt32();
                    var numBytes = _Reader.ReadInt32();
                    if(idMarker != ObjectStreamIds.StringTableId || stringMarker != ObjectStreamIds.StringTableString)
                        LoadError();
                    // The markers are checked before the bytes are read. If an id repeats, the
                    // later string replaces the earlier one.
                    StringTable[id] = Encoding.UTF8.GetString(ReadByteBlock(numBytes), 0, numBytes);
                }
            }
            
            /// <summary>
            /// Each entry is an int32 byte length followed by UTF-8 bytes. The i-th stored string
            /// lands at index i+1, after the null placeholder.
            /// </summary>
            private void LoadStringList()
            {
                var numStrings = ReadCount();
                StringList = new List<string> {null};
                for (var i = 0; i < numStrings; i++)
                {
                    var numBytes = _Reader.ReadInt32();
                    StringList.Add(Encoding.UTF8.GetString(ReadByteBlock(numBytes), 0, numBytes));
                }
            }

            /// <summary>
            /// Reads 16 raw bytes per GUID. The Guid constructor throws if the stream ends early
            /// and fewer than 16 bytes come back.
            /// </summary>
            private void LoadGuidList()
            {
                var numGuids = ReadCount();
                GuidList = new List<Guid> {Guid.Empty};
                for (var i = 0; i < numGuids; i++)
                    GuidList.Add(new Guid(_Reader.ReadBytes(16)));
            }

            /// <summary>
            /// The legacy layout stores the 16 bytes inline. The newer one stores an int32 index
            /// that must fall inside GuidList; index 0 yields Guid.Empty.
            /// </summary>
            private Guid ReadGuid()
            {
                if (DataVersion < ObjectStreamIds.DataVersion6_0_1)
                    return new Guid(_Reader.ReadBytes(16));
                var index = _Reader.ReadInt32();
                if (GuidList == null || index < 0 || index >= GuidList.Count)
                    LoadError();
                return GuidList[index];
            }

            /// <summary>
            /// Resolves a stored string reference. In the legacy layout a negative id means null,
            /// and any other id must exist in StringTable. In the newer layout the index must fall
            /// inside StringList, and index 0 yields null through the placeholder; for example, the
            /// 0 that SavePackageReference writes for a null reference comes back as null.
            /// </summary>
            private string ReadString()
            {
                if (DataVersion < ObjectStreamIds.DataVersion6_0_1)
                {
                    var index = _Reader.ReadInt32();
                    if (index < 0)
                        return null;
                    string value = null;
                    if (StringTable == null || !StringTable.TryGetValue(index, out value))
                        LoadError();
                    return value;
                }
                var listIndex = _Reader.ReadInt32();
                if (StringList == null || listIndex < 0 || listIndex >= StringList.Count)
                    LoadError();
                return StringList[listIndex];
            }

            /// <summary>
            /// Layout of one object: GUID, type name, KeyedDictionary tag, then the dictionary's
            /// count and entries. packageContext.AddObject creates the object's dictionary, and
            /// LoadDictionary fills it in place.
            /// </summary>
            private void LoadObject(PackagePersistenceContext packageContext, Guid rootObjectId)
            {
                var id = ReadGuid();
                var typename = ReadString();

                var objectRootMarker = (ObjectStreamIds) _Reader.ReadInt32();
                if (objectRootMarker != ObjectStreamIds.KeyedDictionary)
                    LoadError();

                var isRootObject = SavedVersion < new Version(3, 2, 0, 0) ? typename.Equals("Quaratia:DesignDocument") : id == rootObjectId;

                // now read the dictionary
                LoadDictionary(packageContext.AddObject(id, typename, isRootObject));
            }

            /// <summary>
            /// Reads an int32 count and then that many key/value pairs, each a full tagged value.
            /// The key must convert to Keyable or the cast throws. A count of zero or less adds
            /// nothing.
            /// </summary>
            private void LoadDictionary(KeyedDictionary d)
            {
                var numKeys = _Reader.ReadInt32();
                for (var i = 0; i < numKeys; i++)
                {
                    var key = (Keyable) LoadSaveable();
                    d[key] = LoadSaveable();
                }
            }

            /// <summary>
            /// Reads the element's tag and dispatches on it. Recursion through dictionaries and
            /// lists goes through this method.
            /// </summary>
            private Saveable LoadSaveable()
            {
                var id = (ObjectStreamIds) _Reader.ReadInt32();
                return LoadSaveable(id);
            }

            /// <summary>
            /// Only value tags are accepted here. Structural tags such as ObjectRoot, StringTable
            /// or FileEnd in a value position end in LoadError.
            /// </summary>
            private Saveable LoadSaveable(ObjectStreamIds streamId)
            {
                switch (streamId)
                {
                    case ObjectStreamIds.KeyedDictionary:
                        return LoadKeyedDictionary();
                    case ObjectStreamIds.OrderedList:
                        return LoadOrderedList();
                    case ObjectStreamIds.InternalObjectReference:
                        return LoadInternalObjectReference();
                    case ObjectStreamIds.BinaryData:
                        return LoadBinaryData();
                    case ObjectStreamIds.ScalarInteger:
                        return LoadScalar(ScalarType.Integer);
                    case ObjectStreamIds.ScalarDouble:
                        return LoadScalar(ScalarType.Double);
                    case ObjectStreamIds.ScalarSingle:
                        return LoadScalar(ScalarType.Single);
                    case ObjectStreamIds.ScalarString:
                        return LoadScalar(ScalarType.String);
                    case ObjectStreamIds.PackageReference:
                        return LoadPackageReference();
                    case ObjectStreamIds.ScalarGuid:
                        return LoadScalar(ScalarType.Guid);
                    case ObjectStreamIds.PackageId:
                        return LoadPackageId();
                    case ObjectStreamIds.WeakObjectReference:
                        return LoadWeakObjectReference();
                    case ObjectStreamIds.ExternalObjectReference:
                        return LoadExternalObjectReference();
                    case ObjectStreamIds.ObjectId:
                        return LoadObjectId();
                    case ObjectStreamIds.LegacyTextBlock:
                        return LoadLegacyTextBlock();
                    case ObjectStreamIds.LegacyRichTextBlock:
                        return LoadLegacyRichTextBlock();
                    case ObjectStreamIds.ScalarBoolean:
                        return LoadScalar(ScalarType.Boolean);
                    case ObjectStreamIds.ScalarLong:
                        return LoadScalar(ScalarType.Long);
                }
                
                LoadError();
                return null;
            }

            /// <summary>
            /// A legacy text block is a string followed by a tagged properties dictionary. Only the
            /// block's associated dictionary is returned, so callers receive a KeyedDictionary,
            /// which Writer later saves as an ordinary dictionary.
            /// </summary>
            private KeyedDictionary LoadLegacyTextBlock()
            {
                var block = new TextBlock(ReadString()) { Properties = (KeyedDictionary)LoadSaveable()};
                return block.AssociatedDictionary;
            }

            /// <summary>
            /// A legacy rich text block is two strings followed by a properties dictionary. The
            /// dictionary's "mac-rtf" entry names the transcoding that ProcessRtfLoad applies to
            /// the second string, together with SavedVersion.
            /// </summary>
            private KeyedDictionary LoadLegacyRichTextBlock()
            {
                var originalRtf = ReadString();
                var encodedOriginalRtf = ReadString();
                var properties = (KeyedDictionary) LoadSaveable();

                var transCode = (string) properties["mac-rtf"];
                var correctEncodedRtf = AxPlatform.PlatformServices.RichTextServices.ProcessRtfLoad(encodedOriginalRtf, transCode, SavedVersion, out var isOriginal);

                // When the first string is empty, conversion is skipped and an empty attributed
                // string is used. Otherwise the processed second string is converted at LegacyDPI.
                var axText = originalRtf.Length > 0 ? 
                    AxPlatform.PlatformServices.RichTextServices.ConvertLegacyQuaratiaRtfToAttributedString(
                        correctEncodedRtf, LegacyDPI)
                    : new AxAttributedString("");

                var richText = new RichTextBlock(axText) { Properties = properties };

                return richText.AssociatedDictionary;
            }

            /// <summary>
            /// Every id and reference type below reads its GUID through ReadGuid, so it is inline
            /// or indexed according to DataVersion.
            /// </summary>
            private ObjectId LoadObjectId()
            {
                return new ObjectId(ReadGuid());
            }

            private ExternalObjectReference LoadExternalObjectReference()
            {
                var objectId = ReadGuid();
                return new ExternalObjectReference(objectId);
            }

            private ObjectReference LoadInternalObjectReference()
            {
                var objectId = ReadGuid();
                return new InternalObjectReference(objectId);
            }

            private ObjectReference LoadWeakObjectReference()
            {
                var id = ReadGuid();
                return new WeakObjectReference(id);
            }

            /// <summary>
            /// The type name precedes the GUID, in the same order SavePackageReference and
            /// SavePackageId write them.
            /// </summary>
            private PackageReference LoadPackageReference()
            {
                var packageType = ReadString();
                var id = ReadGuid();
                return new PackageReference(id, packageType);
            }

            private PackageId LoadPackageId()
            {
                var packageType = ReadString();
                var id = ReadGuid();
                return new PackageId(id, packageType);
            }

            /// <summary>
            /// Returns the raw values as Scalar through conversions from string, int, float,
            /// double, Guid, bool and long. The byte widths read here (4, 4, 8, 1, 8) match what
            /// SaveScalar writes for the same types.
            /// </summary>
            private Scalar LoadScalar(ScalarType type)
            {
                switch (type)
                {
                    case ScalarType.String:
                        return ReadString();
                    case ScalarType.Integer:
                        return _Reader.ReadInt32();
                    case ScalarType.Single:
                        return _Reader.ReadSingle();
                    case ScalarType.Double:
                        return _Reader.ReadDouble();
                    case ScalarType.Guid:
                        return ReadGuid();
                    case ScalarType.Boolean:
                        return _Reader.ReadBoolean();
                    case ScalarType.Long:
                        return _Reader.ReadInt64();
                }
                throw new Exception("Unrecognized Scalar type");
            }

            /// <summary>
            /// An int32 byte count followed by the raw bytes, as SaveBinaryData writes them.
            /// </summary>
            private BinaryData LoadBinaryData()
            {
                var numBytes = _Reader.ReadInt32();

                Stream dataStream;
                // A count of exactly 16000 still takes the in-memory path; 16001 takes the
                // large-stream path.
                if (numBytes > DATA_SIZE_THRESHOLD)
                {
                    dataStream = AxPlatform.PlatformServices.CreateLargeMemoryStream();
                    CopyStream(_Reader.BaseStream, dataStream, numBytes);
                }
                else
                {
                    dataStream = new MemoryStream(_Reader.ReadBytes(numBytes));
                }

                return new BinaryData(dataStream);
            }

            private KeyedDictionary LoadKeyedDictionary()
            {
                var dict = new KeyedDictionary();
                LoadDictionary(dict);
                return dict;
            }

            /// <summary>
            /// An int32 count followed by that many tagged values, appended in stream order so the
            /// list order is preserved.
            /// </summary>
            private OrderedList LoadOrderedList()
            {
                var list = new OrderedList();

                var numSaveables = _Reader.ReadInt32();
                for (var i = 0; i < numSaveables; i++)
                    list.SaveEntry(LoadSaveable());
                return list;
            }
        }

        /// <summary>
        /// Copies in chunks of up to 4096 bytes: 10000 bytes are copied as 4096, 4096 and 1808. If
        /// the source returns 0 bytes first, copying stops and the target ends up shorter, with no
        /// error raised.
        /// </summary>
        private static void CopyStream(Stream src, Stream target, int numBytes)
        {
            var count = numBytes;
            var buff = new byte[4096];
            
            while (count > 0)
            {
                var got = src.Read(buff, 0, Math.Min(buff.Length, count));
                target.Write(buff, 0, got);
                count -= got;
                if (got == 0)
                    return;
            }
        }

        /// <summary>
        /// The object initializer runs after the constructor, so dpi replaces the constructor's 96
        /// before Load reads anything.
        /// </summary>
        [ComVisible(true)]
        public static object Load(Stream data, float dpi = 96.0f)
        {
            return new Reader(data) {LegacyDPI = dpi}.Load();
        }

        /// <summary>
        /// Serializes into a private memory buffer while the string and GUID tables collect their
        /// entries, then writes the header and tables to the target and appends the buffer. Both
        /// public save methods add to the same buffer and tables, so each static Save creates a
        /// fresh Writer.
        /// </summary>
        private class Writer
        {
            private Stream Data { get; set; }
            private System.Version SavedVersion { get; set; }
            /// <summary>
            /// Maps each distinct string to the index written in its place; entry order must match
            /// index order for WriteStringTable.
            /// </summary>
            private Dictionary<string, int> StringTable { get; set; }
            private Dictionary<Guid, int> GuidTable { get; set; }
            /// <summary>
            /// Both counters start at 1 because Reader reserves index 0 for null and Guid.Empty.
            /// </summary>
            private int _CurrentStringIndex = 1;
            private int _CurrentGuidIndex = 1;

            public Writer(Version version)
            {
                Data = AxPlatform.PlatformServices.CreateLargeMemoryStream();
                SavedVersion = version;
                StringTable = new Dictionary<string, int>();
                GuidTable = new Dictionary<Guid, int>();
            }

            /// <summary>
            /// Rewinds the buffer so the whole body is copied, after whatever the target already
            /// holds (the header written just before).
            /// </summary>
            private void WriteBuff(Stream data)
            {
                Data.Seek(0, SeekOrigin.Begin);
                Data.CopyTo(data);
            }

            private void SaveObjectStreamId(ObjectStreamIds id)
            {
                Data.Write(BitConverter.GetBytes((int) id), 0, 4);
            }

            /// <summary>
            /// Writes the string's table index in place of its bytes. Repeats reuse their index:
            /// saving "A", "B" and "A" writes 1, 2 and 1, and the table ends up holding two
            /// strings.
            /// </summary>
            private void SaveString(string str)
            {
                if (!StringTable.ContainsKey(str))
                    StringTable[str] = _CurrentStringIndex++;
                Data.Write(BitConverter.GetBytes(StringTable[str]), 0, 4);
            }
            
            /// <summary>
            /// Same deduplication as SaveString, for GUIDs.
            /// </summary>
            private void SaveGuid(Guid id)
            {
                if (!GuidTable.ContainsKey(id))
                    GuidTable[id] = _CurrentGuidIndex++;
                Data.Write(BitConverter.GetBytes(GuidTable[id]), 0, 4);
            }

            /// <summary>
            /// Writes FileStart, the version as four int32s, the DataVersion6_0_1 marker, the
            /// string list and the GUID list. Writing the marker explicitly means Reader takes its
            /// layout from the marker, not from the saved version. GetVersion reads the version as
            /// four int32s only while Major stays between -100 and 100.
            /// </summary>
            private void WriteHeader(Stream data)
            {

                data.Write(BitConverter.GetBytes((int)ObjectStreamIds.FileStart), 0, 4);
                data.Write(BitConverter.GetBytes(SavedVersion.Major), 0, 4);
                data.Write(BitConverter.GetBytes(SavedVersion.Minor), 0, 4);
                data.Write(BitConverter.GetBytes(SavedVersion.Build), 0, 4);
                data.Write(BitConverter.GetBytes(SavedVersion.Revision), 0, 4);
                data.Write(BitConverter.GetBytes((int) ObjectStreamIds.DataVersion6_0_1), 0, 4);

                WriteStringTable(data);
                WriteGuidList(data);
            }

            /// <summary>
            /// Reader gives the i-th string index i+1, so the keys must enumerate in the order
            /// their indexes were assigned.
            /// </summary>
            private void WriteStringTable(Stream data)
            {
                data.Write(BitConverter.GetBytes((int) ObjectStreamIds.StringList), 0, 4);
                data.Write(BitConverter.GetBytes(StringTable.Count), 0, 4);
                foreach (var str in StringTable.Keys)
                {
                    var bytes = Encoding.UTF8.GetBytes(str);
                    data.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
                    data.Write(bytes, 0, bytes.Length);
                }
            }

            /// <summary>
            /// Each GUID is written as its 16-byte array; Reader rebuilds it with the Guid(byte[])
            /// constructor.
            /// </summary>
            private void WriteGuidList(Stream data)
            {
                data.Write(BitConverter.GetBytes((int) ObjectStreamIds.GuidList), 0, 4);
                data.Write(BitConverter.GetBytes(GuidTable.Count), 0, 4);
                foreach (var id in GuidTable.Keys)
                    data.Write(id.ToByteArray(), 0, 16);
            }

            /// <summary>
            /// The ObjectRoot tag is what LoadPackageContext's loop expects before each object. The
            /// id and type name come next, and the object context itself is then saved as the
            /// object's dictionary.
            /// </summary>
            private void SaveObject(ObjectPersistenceContext context)
            {
                SaveObjectStreamId(ObjectStreamIds.ObjectRoot);
                SaveGuid(context.UniqueIdentifier);
                SaveString(context.TypeName);
                SaveDictionary(context);
            }

            /// <summary>
            /// The tag, the count and then alternating key and value elements; this layout is read
            /// by LoadObject and LoadKeyedDictionary.
            /// </summary>
            private void SaveDictionary(KeyedDictionary dict)
            {
                SaveObjectStreamId(ObjectStreamIds.KeyedDictionary);
                Data.Write(BitConverter.GetBytes(dict.Count), 0, 4);
                foreach (var key in dict.Keys)
                {
                    SaveSaveable(key);
                    SaveSaveable(dict.GetEntry(key));
                }
            }

            /// <summary>
            /// Dispatches on runtime type, and the first matching check wins. No branch writes the
            /// legacy text tags; any other type throws rather than writing something Reader could
            /// not parse.
            /// </summary>
            private void SaveSaveable(Saveable savebale)
            {
                if (savebale is KeyedDictionary)
                {
                    SaveDictionary((KeyedDictionary) savebale);
                    return;
                }
                if (savebale is OrderedList)
                {
                    SaveList((OrderedList) savebale);
                    return;
                }
                if (savebale is Scalar)
                {
                    SaveScalar((Scalar) savebale);
                    return;
                }
                if (savebale is InternalObjectReference)
                {
                    SaveInternalObjectReference((InternalObjectReference) savebale);
                    return;
                }
                if (savebale is WeakObjectReference)
                {
                    SaveWeakObjectReference((WeakObjectReference) savebale);
                    return;
                }
                if (savebale is PackageReference)
                {
                    SavePackageReference((PackageReference) savebale);
                    return;
                }
                if (savebale is ExternalObjectReference)
                {
                    SaveExternalObject((ExternalObjectReference) savebale);
                    return;
                }
                if (savebale is PackageId)
                {
                    SavePackageId((PackageId) savebale);
                    return;
                }
                if (savebale is BinaryData)
                {
                    SaveBinaryData((BinaryData) savebale);
                    return;
                }
                if (savebale is ObjectId)
                {
                    SaveObjectId((ObjectId) savebale);
                    return;
                }
                throw new InvalidOperationException("Unrecognized Saveable Type");
            }

            /// <summary>
            /// String and Guid values go through the tables and return early. The other types break
            /// out to a shared write of their BitConverter bytes: 4 for Integer and Single, 8 for
            /// Double and Long, and 1 for Boolean, which ReadBoolean reads back.
            /// </summary>
            private void SaveScalar(Scalar scalar)
            {
                var type = scalar.Type;
                byte[] bytes;
                switch (type)
                {
                    case ScalarType.String:
                        SaveObjectStreamId(ObjectStreamIds.ScalarString);
                        SaveString((String) scalar);
                        return;
                    case ScalarType.Integer:
                        SaveObjectStreamId(ObjectStreamIds.ScalarInteger);
                        bytes = BitConverter.GetBytes((int) scalar.Value);
                        break;
                    case ScalarType.Single:
                        SaveObjectStreamId(ObjectStreamIds.ScalarSingle);
                        bytes = BitConverter.GetBytes((float) scalar.Value);
                        break;
                    case ScalarType.Double:
                        SaveObjectStreamId(ObjectStreamIds.ScalarDouble);
                        bytes = BitConverter.GetBytes((double) scalar.Value);
                        break;
                    case ScalarType.Guid:
                        SaveObjectStreamId(ObjectStreamIds.ScalarGuid);
                        SaveGuid((Guid) scalar.Value);
                        return;
                    case ScalarType.Boolean:
                        SaveObjectStreamId(ObjectStreamIds.ScalarBoolean);
                        bytes = BitConverter.GetBytes((bool) scalar.Value);
                        break;
                    case ScalarType.Long:
                        SaveObjectStreamId(ObjectStreamIds.ScalarLong);
                        bytes = BitConverter.GetBytes((long) scalar.Value);
                        break;
                    default:
                        throw new Exception("Unrecognized Scalar type.");
                }

                Data.Write(bytes, 0, bytes.Length);
            }

            private void SaveList(OrderedList list)
            {
                SaveObjectStreamId(ObjectStreamIds.OrderedList);

                Data.Write(BitConverter.GetBytes(list.Count), 0, 4);
                foreach (var saveable in list)
                    SaveSaveable(saveable);
            }

            private void SaveInternalObjectReference(ObjectReference objectRef)
            {
                SaveObjectStreamId(ObjectStreamIds.InternalObjectReference);
                SaveGuid(objectRef.ReferredId);
            }

            private void SaveWeakObjectReference(ObjectReference objectRef)
            {
                SaveObjectStreamId(ObjectStreamIds.WeakObjectReference);
                SaveGuid(objectRef.ReferredId);
            }

            private void SaveExternalObject(ExternalObjectReference objectRef)
            {
                SaveObjectStreamId(ObjectStreamIds.ExternalObjectReference);
                SaveGuid(objectRef.ObjectId);
            }

            /// <summary>
            /// A null reference writes string index 0 instead of a name; in the newer layout Reader
            /// maps 0 to null through its placeholder.
            /// </summary>
            private void SavePackageReference(PackageReference packageRef)
            {
                SaveObjectStreamId(ObjectStreamIds.PackageReference);
                if (packageRef.IsNull)
                    Data.Write(BitConverter.GetBytes((int) 0), 0, 4);
                else
                    SaveString(packageRef.ReferredPackageTypeName);
                SaveGuid(packageRef.ReferredPackageId);
            }
            private void SavePackageId(PackageId packageId)
            {
                SaveObjectStreamId(ObjectStreamIds.PackageId);
                SaveString(packageId.PackageTypeName);
                SaveGuid(packageId.Value);
            }

            private void SaveObjectId(ObjectId objectId)
            {
                Data.Write(BitConverter.GetBytes((int)ObjectStreamIds.ObjectId), 0, 4);
                SaveGuid(objectId.Value);
            }

            /// <summary>
            /// Writes the stream's length as an int32 and then copies the stream from position 0 in
            /// 4000-byte chunks until Read returns 0. The rewind is needed because the stream may
            /// sit anywhere, for instance at its end after being filled.
            /// </summary>
            private void SaveBinaryData(BinaryData binaryData)
            {
                var data = new byte[4000];
                SaveObjectStreamId(ObjectStreamIds.BinaryData);
                Data.Write(BitConverter.GetBytes((int)binaryData.Data.Length), 0, 4);
                var stream = binaryData.Data;
                stream.Seek(0, SeekOrigin.Begin);
                var numBytes = stream.Read(data, 0, data.Length);
                while (numBytes > 0)
                {
                    Data.Write(data, 0, numBytes);
                    numBytes = stream.Read(data, 0, data.Length);
                }
            }

            private void SaveEnd()
            {
                SaveObjectStreamId(ObjectStreamIds.FileEnd);
            }

            private void SavePackageHeader(PackagePersistenceContext packageContext)
            {
                SaveObjectStreamId(ObjectStreamIds.PackageContext);

                SaveObjectStreamId(ObjectStreamIds.RootObjectId);
                SaveGuid(packageContext.RootObjectUniqueIdentifier);

                SaveObjectStreamId(ObjectStreamIds.RootObjectPackageId);
                SaveGuid(packageContext.RootObjectPackageId);
            }

            /// <summary>
            /// The order matters. The body goes into the buffer first, so the tables are complete
            /// when WriteHeader runs, and only then are the header and the buffer written to data.
            /// </summary>
            [ComVisible(true)]
            public void SavePackageContext(PackagePersistenceContext packageContext, Stream data)
            {
                SavePackageHeader(packageContext);

                foreach (var objectContext in packageContext.ObjectContexts)
                    SaveObject(objectContext);

                SaveEnd();

                WriteHeader(data);
                WriteBuff(data);
            }

            /// <summary>
            /// Writes one value and FileEnd with the same header. Reader.Load returns that value
            /// from LoadSaveable because its first tag is not PackageContext.
            /// </summary>
            [ComVisible(true)]
            public void SaveOther(Saveable saveable, Stream data)
            {
                SaveSaveable(saveable);
                SaveEnd();

                WriteHeader(data);
                WriteBuff(data);
            }
        }

        /// <summary>
        /// The header version is taken from the package's own SavedVersion.
        /// </summary>
        [ComVisible(true)]
        public static void Save(PackagePersistenceContext packageContext, Stream data)
        {
            var writer = new Writer(packageContext.SavedVersion);
            writer.SavePackageContext(packageContext, data);
        }

        [ComVisible(true)]
        public static void Save(Saveable saveable, Stream data, Version version)
        {
            var writer = new Writer(version);
            writer.SaveOther(saveable, data);
        }
    }
}
