/*
 * Event signature of IRevisionTrackingProvider.Message, carrying the sender and a
 * ProviderMessageEventArgs.
 */
namespace Quaratia.Platform.Storage.RevisionTracking
{
    public delegate void ProviderMessageEventHandler(object sender, ProviderMessageEventArgs e);
}
