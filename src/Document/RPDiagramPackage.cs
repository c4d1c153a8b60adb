/*
 * Base for pages and masters, wrapping a PageFragment. The interaction wrapper is built eagerly in
 * the constructor when the fragment has links, while the diagram and notes annotation wrappers are
 * built lazily and cached. The diagram receives this package as its Package, which is how
 * screenshots reach the interaction.
 */
using Quaratia.DocumentModel;

namespace Quaratia.Document
{
    public abstract class RPDiagramPackage : RPPackage
    {
        private RPDiagram _Diagram;
        private RPInteraction _Interaction;
        private RPAnnotation _NotesAnnotation;

        internal RPDiagramPackage(PageFragment pf, RPDocument doc) : base(pf, doc)
        {
            // Without links _Interaction stays null, so HasInteraction is false and Interaction
            // returns null.
            if(pf.HasLinks())
            {
                var im = pf.InteractionMap;
                _Interaction = new RPInteraction(im);
            }
        }

        public RPDiagram Diagram
        {
	        get
	        {
                if(_Diagram == null)
                {
                    var pf = GetObjectTypedAs<PageFragment>();
                    // Package is set here so RPDiagram can find this package's interaction when
                    // rendering screenshots.
                    _Diagram = new RPDiagram(pf.Diagram) {Package = this};
                }
                return _Diagram;
	        }
        }

        public RPPackageInfo PackageInfo
        {
	        get
	        {
                var pf = GetObjectTypedAs<PageFragment>();
                // Not cached: each read builds a new handle from the fragment's PackageId and asks
                // the document again.
                return Document.GetPackageInfo(new RPPackageHandle(pf.PackageId));
	        }
        }

        public RPAnnotation NotesAnnotation
        {
	        get
	        {
                if(_NotesAnnotation == null)
                {
                    var pf = GetObjectTypedAs<PageFragment>();
                    _NotesAnnotation = new RPAnnotation(pf.Annotation);
                }
                return _NotesAnnotation;
	        }
        }

        public bool HasInteraction
        {
	        get
	        {
                return (_Interaction != null);
	        }
        }

        public RPInteraction Interaction
        {
	        get
	        {
                return _Interaction;
	        }
        }
    }
}
