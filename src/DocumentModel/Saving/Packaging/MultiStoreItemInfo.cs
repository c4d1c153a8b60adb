/*
 * Holds the name, id and first page of one stored item and converts them to and from a
 * KeyedDictionary. The write and read methods use the same three keys, "name", "id" and
 * "first-page", so a dictionary produced by GetObjectDictionary loads back into the same values.
 */
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving.Packaging
{
    public class MultiStoreItemInfo
    {
        private int _FirstPage;
        private string _Name = "";
        /// <summary>
        /// Stays -1 until an id is assigned or loaded.
        /// </summary>
        private int _Id = -1;

        public MultiStoreItemInfo() { }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string Name
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Name; }
            [System.Runtime.InteropServices.ComVisible(true)]
            set { _Name = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public int Id
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Id; }
            [System.Runtime.InteropServices.ComVisible(true)]
            set { _Id = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public int FirstPage
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _FirstPage; }
            [System.Runtime.InteropServices.ComVisible(true)]
            set { _FirstPage = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public KeyedDictionary GetObjectDictionary()
        {
            var dict = new KeyedDictionary();
            dict["name"] = _Name;
            dict["id"] = _Id;
            dict["first-page"] = _FirstPage;
            return dict;
        }

        /// <summary>
        /// Expects all three keys to be present, with a string name and int id and first page. It
        /// replaces every field and keeps no previous values.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public void LoadObjectFromDictionary(KeyedDictionary dict)
        {
            _Name = (string)dict["name"];
            _Id = (int)dict["id"];
            _FirstPage = (int)dict["first-page"];
        }
    }
}
