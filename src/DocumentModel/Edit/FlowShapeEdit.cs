/*
 * Records and applies one bulk change to the flow shapes in a diagram object collection, either
 * their shape type or their reference page, so that the change can be undone. The constructor
 * snapshots the current values of each FlowShape in the collection for the chosen edit type. The
 * caller then sets the matching write-only property, and Commit writes that value to every shape
 * before calling the base Commit. RollBack writes the snapshot back, and for reference pages it
 * may also restore the shape's text. Objects in the collection that are not a FlowShape are
 * ignored throughout.
 */
using System;
using System.Collections;
using System.Linq;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Quaratia.Linq.Collections;
using Quaratia.Platform;

namespace Quaratia.DocumentModel.Edit
{
    internal class FlowShapeEdit : DocumentEdit
    {
        /// <summary>
        /// The collection given at construction. Commit and RollBack enumerate it again, so
        /// RollBack finds a stored value only for shapes that were in it when the constructor ran.
        /// </summary>
        private DiagramObjectCollection _FlowShapeCollection;

        /// <summary>
        /// Snapshot maps keyed by shape. Only the maps for the chosen edit type are created, and
        /// the others stay null. The shape-type map holds boxed FlowShapeType values and the
        /// reference-page map holds boxed Guid values, which RollBack unboxes.
        /// </summary>
        private Hashtable _FlowShapeToOldShapeType = null;
        private Hashtable _FlowShapeToOldReferencePage = null;
        private TypedHashtable<FlowShape, AxAttributedString> _FlowShapeToOldRichText = null;

        private FlowShapeType _NewShapeType;
        private Guid _NewReferencePagePackageId;

        /// <summary>
        /// Selects which snapshot the constructor takes and which branch Commit and RollBack run.
        /// Any other value makes both methods do nothing but call the base method.
        /// </summary>
        private FlowShapeEditType _EditType;

        public FlowShapeEdit(DiagramObjectCollection doc, FlowShapeEditType editType)
        {
            _EditType = editType;
            _FlowShapeCollection = doc;

            if (_EditType == FlowShapeEditType.SetShape)
            {
                _FlowShapeToOldShapeType = new Hashtable();
                foreach (DiagramObject diagramObj in doc)
                {
                    FlowShape flowShape = diagramObj as FlowShape;
                    if (flowShape != null)
                    {
                        _FlowShapeToOldShapeType[flowShape] = flowShape.FlowShapeType;
                    }
                }
            }

            if (_EditType == FlowShapeEditType.SetReferencePage)
            {
                _FlowShapeToOldReferencePage = new Hashtable();
                _FlowShapeToOldRichText = new TypedHashtable<FlowShape, AxAttributedString>();

                foreach (DiagramObject diagramObj in doc)
                {
                    FlowShape flowShape = diagramObj as FlowShape;
                    if (flowShape != null)
                    {
                        _FlowShapeToOldReferencePage[flowShape] = flowShape.ReferencePagePackageId;
                        // The cast expects the shape's first child to be a RichTextPanel. The text
                        // is kept so that RollBack can put it back if the old reference page no
                        // longer exists.
                        _FlowShapeToOldRichText[flowShape] = ((RichTextPanel)flowShape.DiagramObjects[0]).AttributedString.Clone();
                    }
                }
            }
        }

        /// <summary>
        /// These are write-only inputs for Commit. The one that matches the edit type must be set
        /// before Commit, otherwise the field's default value is applied to every shape.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public FlowShapeType NewShapeType
        {
            set { _NewShapeType = value; }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public Guid NewReferencePagePackageId
        {
            set { _NewReferencePagePackageId = value; }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DiagramObjectCollection FlowShapeCollection
        {
            get { return _FlowShapeCollection; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void Commit()
        {
            switch (_EditType)
            {
                case FlowShapeEditType.SetShape:
                    // OfType skips members that are not a FlowShape, using the same filter the
                    // constructor applied when it took the snapshot.
                    foreach (FlowShape flowShape in _FlowShapeCollection.OfType<FlowShape>())
                    {
                        flowShape.FlowShapeType = _NewShapeType;
                    }
                    break;

                case FlowShapeEditType.SetReferencePage:
                    foreach (FlowShape flowShape in _FlowShapeCollection.OfType<FlowShape>())
                    {
                        flowShape.SetReferencePagePackageId(this._NewReferencePagePackageId);
                    }
                    break;
            }

            base.Commit();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void RollBack()
        {
            switch (_EditType)
            {
                case FlowShapeEditType.SetShape:
                    foreach (FlowShape flowShape in _FlowShapeCollection.OfType<FlowShape>())
                    {
                        flowShape.FlowShapeType = (FlowShapeType)_FlowShapeToOldShapeType[flowShape];
                    }
                    break;

                case FlowShapeEditType.SetReferencePage:
                    foreach (FlowShape flowShape in _FlowShapeCollection.OfType<FlowShape>())
                    {
                        Guid oldReferencePagePackageId = (Guid)_FlowShapeToOldReferencePage[flowShape];
                        flowShape.SetReferencePagePackageId(oldReferencePagePackageId);

                        // When the old reference page no longer exists, restore the shape's previous text.
                        PackageInfo package = flowShape.ParentDocument.GetPackageInfo(oldReferencePagePackageId);
                        if (package == null)
                            ((RichTextPanel)flowShape.DiagramObjects[0]).AttributedString = _FlowShapeToOldRichText[flowShape].Clone();

                    }

                    break;
            }

            base.RollBack();
        }
    }
}
