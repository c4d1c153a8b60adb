/*
 * Availability levels returned by Availability; Offline is the zero default.
 */
namespace Quaratia.Platform.Storage.RevisionTracking
{
    public enum RevisionProviderState
    {
        Offline = 0,
        Online = 1,
        PartiallyOnline = 2
    }
}
