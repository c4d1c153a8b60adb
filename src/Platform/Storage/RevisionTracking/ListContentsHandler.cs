/*
 * Callback type passed to ListContentsAsync; it receives a sequence of AxUri values.
 */
using System.Collections.Generic;

namespace Quaratia.Platform.Storage.RevisionTracking
{
    internal delegate void ListContentsHandler(IEnumerable<AxUri> aUri);
}
