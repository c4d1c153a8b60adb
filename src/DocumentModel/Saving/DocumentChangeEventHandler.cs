namespace Quaratia.DocumentModel.Saving
{
    using Quaratia.DocumentModel.Saving;
    using Quaratia.DocumentModel.Edit;
    using Quaratia.DocumentModel.Interaction;
    using Quaratia.DocumentModel.Objects;

    /// <summary>
    /// Event handler type for document change events.
    /// </summary>
    /// <param name="sender">Event sender, type <c>Document</c>.</param>
    /// <param name="e">Event args, type <c>DocumentChangeEventArgs</c>.</param>
    public delegate void DocumentChangeEventHandler(object sender, DocumentChangeEventArgs e);
}
