/*
 * Interaction action that collapses one or more diagram objects, which the base path-list action
 * holds. It only supplies its own wording: a description built from the shared path text, an
 * editor template with a clickable "Tree Node" placeholder, and a fixed type identifier.
 */
using System;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal class InteractionCollapseWidgetsAction : InteractionDiagramObjectPathsAction
    {
        public InteractionCollapseWidgetsAction(PackageObject owner)
            : base(owner)
        {
        }

        public InteractionCollapseWidgetsAction(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string Description
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return Local.GetString("Collapse ") + DiagramObjectPathsText; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string EditorText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return string.Format(Local.GetString("Collapse {0}"), "<a>Tree Node</a>"); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string DefaultDiagramObjectPathsText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return Local.GetString("Tree Node"); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:InteractionCollapseWidgetsAction"; }
        }
    }
}
