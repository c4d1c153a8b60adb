/*
 * Event data that carries one PanelDiagram. It is set in the constructor and exposed as read-only.
 */
namespace Quaratia.DocumentModel.Objects
{
    public class PanelDiagramEventArgs
    {
        PanelDiagram _PanelDiagram;

        public PanelDiagramEventArgs(PanelDiagram d)
        {
            _PanelDiagram = d;
        }

        public PanelDiagram PanelDiagram
        {
            get
            {
                return _PanelDiagram;
            }
        }
    }
}
