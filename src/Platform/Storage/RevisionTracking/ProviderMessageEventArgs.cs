/*
 * Wraps one ProviderMessage so it can be passed as the arguments of an EventHandler.
 */
using System;

namespace Quaratia.Platform.Storage.RevisionTracking
{
    public class ProviderMessageEventArgs : EventArgs
    {
        public ProviderMessageEventArgs(ProviderMessage message)
        {
            Message = message;
        }

        public ProviderMessage Message { get; private set; }
    }
}
