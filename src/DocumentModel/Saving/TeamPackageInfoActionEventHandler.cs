namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// Event handler for team project infomation actions (Add/Remove/Move).
    /// </summary>
    /// <param name="sender">Event sender, type <c>TeamProjectInfo</c>.</param>
    /// <param name="e">Event arguments.</param>
    public delegate void TeamPackageInfoActionEventHandler(object sender, TeamPackageActionEventArgs e);
}
