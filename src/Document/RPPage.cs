/*
 * A page is a diagram package adding nothing to RPDiagramPackage.
 */
using System.Xml.XPath;

using Quaratia.DocumentModel;

namespace Quaratia.Document
{
    public class RPPage : RPDiagramPackage
    {
        internal RPPage(Page p, RPDocument doc) : base (p, doc)
        {
        }
    }
}
