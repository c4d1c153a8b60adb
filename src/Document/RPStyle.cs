/*
 * A document-bound style object that adds nothing beyond its RPObject base.
 */
using Quaratia.DocumentModel;
using Quaratia.Platform.Drawing;

namespace Quaratia.Document
    {
    internal class RPStyle : RPObject
        {
        public RPStyle(DesignDocument doc)
            : base(doc)
            {
            }
        }
    }
