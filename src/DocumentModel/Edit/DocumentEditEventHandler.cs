using System.Collections.Generic;

namespace Quaratia.DocumentModel.Edit
{
    /// <summary>
    /// Event handler type for document edit events.
    /// </summary>
    /// <param name="sender">Event sender, type <c>IEnumerable&lt;PersistableObject&gt;</c>.</param>
    /// <param name="e">Event arguments.</param>
    internal delegate void DocumentEditEventHandler(object sender, DocumentEditEventArgs e);
}
