using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaratia.Platform.Storage
{
    /// <summary>
    /// Paste data held in memory, one stream per ID. It has no location, so the members that load
    /// from or write to one throw NotSupportedException. Readers get a copy of the stored bytes.
    /// </summary>
    internal class AxPasteStorage : IStorageProvider
    {
        private readonly Dictionary<Guid, KeyValuePair<string, MemoryStream>> _Data = new Dictionary<Guid, KeyValuePair<string, MemoryStream>>();

        public AxUri Location { get { return null; } }

        public string TempDirectory { get { return null; } }

        public Version LoadStorage(AxUri location, out string errorMessage)
        {
            throw new NotSupportedException();
        }

        public Version LoadStorage(AxUri location, AxUri tempLocation, out string errorMessage)
        {
            throw new NotSupportedException();
        }

        public void ChangeStorageLocation(AxUri location, out string errorMessage)
        {
            throw new NotSupportedException();
        }

        public void SaveStorageTo(AxUri location)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Memory is the only place the data lives, so there is nothing to write.
        /// </summary>
        public void Save() { }

        public void Refresh() { }

        public Stream Create(Guid dataId, string category)
        {
            var stream = new MemoryStream();
            _Data[dataId] = new KeyValuePair<string, MemoryStream>(category, stream);
            return stream;
        }

        public Stream Get(Guid dataId)
        {
            KeyValuePair<string, MemoryStream> entry;
            return _Data.TryGetValue(dataId, out entry) ? Copy(entry.Value) : null;
        }

        public IEnumerable<KeyValuePair<Guid, Stream>> Get(string category)
        {
            return from item in _Data
                   where item.Value.Key == category
                   select new KeyValuePair<Guid, Stream>(item.Key, Copy(item.Value.Value));
        }

        public IEnumerable<KeyValuePair<Guid, Stream>> Get(IEnumerable<string> categories)
        {
            return categories.SelectMany(category => Get(category));
        }

        public void Save(Guid dataId, string category, Stream dataStream)
        {
            dataStream.CopyTo(Create(dataId, category));
        }

        public void Delete(Guid dataId)
        {
            _Data.Remove(dataId);
        }

        public IEnumerable<KeyValuePair<Guid, string>> GetStorageInfo()
        {
            return _Data.Select(item => new KeyValuePair<Guid, string>(item.Key, item.Value.Key));
        }

        public void DeleteStorage()
        {
            _Data.Clear();
        }

        public void CleanUp()
        {
            _Data.Clear();
        }

        /// <summary>
        /// ToArray also works once the writer has closed the stream.
        /// </summary>
        private static Stream Copy(MemoryStream stored)
        {
            return new MemoryStream(stored.ToArray(), false);
        }
    }
}
