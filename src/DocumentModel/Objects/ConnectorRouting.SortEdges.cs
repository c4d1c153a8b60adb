using System.Collections.Generic;

namespace Quaratia.DocumentModel.Objects
{
    partial class ConnectorRouting
    {
        /// <summary>
        /// Sorts the horizontal edges by Y and the vertical edges by X, as GetLines expects.
        /// </summary>
        private static void SortEdges(List<HEdge> hEdges, List<VEdge> vEdges)
        {
            hEdges.Sort((first, second) => first.Y.CompareTo(second.Y));
            vEdges.Sort((first, second) => first.X.CompareTo(second.X));
        }
    }
}
