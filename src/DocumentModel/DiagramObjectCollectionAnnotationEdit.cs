/*
 * Records an undoable change that gives every object in a diagram object collection the same
 * annotation. The constructor saves each object's current annotation. Commit then gives each
 * object its own copy of the new annotation, or clears it when that is null. RollBack puts the
 * saved annotations back, and both then call the base class.
 */
using System.Collections.Generic;
using Quaratia.DocumentModel.Edit;

namespace Quaratia.DocumentModel
{
    class DiagramObjectCollectionAnnotationEdit : DocumentEdit
    {
        DiagramObjectCollection _EditedObjects;
        Dictionary<DiagramObject, Annotation> _DiagramObjectToOldAnnotation;
        Annotation _NewAnnotation;

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DiagramObjectCollection EditedObjects
        {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _EditedObjects; }
        }

        public DiagramObjectCollectionAnnotationEdit(DiagramObjectCollection doc, Annotation newAnn)
        {
            _EditedObjects = doc;
            _NewAnnotation = newAnn;
            _DiagramObjectToOldAnnotation = new Dictionary<DiagramObject, Annotation>();

            foreach (DiagramObject diagramObject in doc)
            {
                _DiagramObjectToOldAnnotation[diagramObject] = diagramObject.Annotation;
            }
        }

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void Commit()
        {
            foreach (DiagramObject diagramObject in _EditedObjects)
            {
                Annotation oNA = null;
                // Each object gets a separate copy made for its own owner, so no two objects share
                // one annotation instance.
                if (_NewAnnotation != null) oNA = (Annotation)(_NewAnnotation.Copy(diagramObject.Owner));

                diagramObject.Annotation = oNA;
            }

            base.Commit();
        }

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void RollBack()
        {
            foreach (DiagramObject diagramObject in _EditedObjects)
            {
                // Lookup expects the collection to hold the objects it held at construction; an
                // object with no saved entry makes the dictionary throw KeyNotFoundException.
                diagramObject.Annotation = _DiagramObjectToOldAnnotation[diagramObject];
            }

            base.RollBack();
        }
    }
}
