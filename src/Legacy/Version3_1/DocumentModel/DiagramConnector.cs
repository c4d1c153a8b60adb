/*
 * An empty internal class with no state and a parameterless constructor.
 */
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

using AD = Quaratia.Legacy.Version3_1.Drawing;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
    internal class DiagramConnector
    {
        public DiagramConnector() {}
    }
}
