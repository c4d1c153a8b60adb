/*
 * Declares the callback type that receives an AuthenticationEventArgs instance.
 */
namespace Quaratia.Platform.Storage.RevisionTracking
{
    internal delegate void AuthenticationEventHandler(AuthenticationEventArgs e);
}
