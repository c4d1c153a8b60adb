using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Edit;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Objects;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// Event handler type for a file loader's "cancel" event.
    /// </summary>
    /// <param name="sender">Event sender, type <c>FileLoader</c></param>
    /// <param name="e">Event arguments.</param>
    public delegate void FileLoadCancelEventHandler(object sender, FileLoadCancelEventArgs e);
}
