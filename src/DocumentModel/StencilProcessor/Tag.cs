/*
 * Abstract base holding a tag name set once in the constructor and exposed read-only through Name.
 */
using Quaratia.Linq;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.StencilProcessor {
    internal abstract class Tag {
        private readonly string _Name;

        public Tag(string name) {
            this._Name = name;
        }

        [ComVisible(true)]
        public string Name { [ComVisible(true)]get { return this._Name; } }
    }
}
