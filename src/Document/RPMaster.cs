/*
 * A master is a diagram package with nothing of its own beyond RPDiagramPackage.
 */
using System.Xml.XPath;

using Quaratia.DocumentModel;

namespace Quaratia.Document
{
    public class RPMaster : RPDiagramPackage
    {
        internal RPMaster(Master m, RPDocument doc)
            : base(m, doc)
        {
        }
    }
}
