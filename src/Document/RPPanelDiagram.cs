/*
 * Wraps a PanelDiagram model object and reads its name from the model on every access.
 */
namespace Quaratia.Document
{
    public class RPPanelDiagram: RPDiagram
    {
        internal RPPanelDiagram(Quaratia.DocumentModel.PanelDiagram pd)
            : base(pd)
        { }

        public string DiagramName
        {
            get
            {
                var d = this.GetObjectTypedAs<Quaratia.DocumentModel.PanelDiagram>();
                return d.Name;
            }
        }
    }
}
