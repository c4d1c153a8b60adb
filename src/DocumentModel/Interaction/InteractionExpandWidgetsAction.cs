/*
 * Defines an interaction action that expands tree nodes, targeting diagram objects through paths
 * its base class manages, and supplies only its display and type-name text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Quaratia.DocumentModel.Objects;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
    internal class InteractionExpandWidgetsAction:InteractionDiagramObjectPathsAction
    {
        public InteractionExpandWidgetsAction(PackageObject owner)
            : base(owner)
        {

        }
        public InteractionExpandWidgetsAction(PackageObject owner, Guid id)
            : base(owner, id)
        {

        }

        [ComVisible(true)]
        public override string Description
        {
            // Joins the localized verb with the base class's path text, so the description follows
            // whatever paths are currently set.
            [ComVisible(true)]
            get { return Local.GetString("Expand ") + DiagramObjectPathsText; }
        }

        [ComVisible(true)]
        public override string EditorText
        {
            // The anchor markup marks the placeholder the editor shows where a target is still to
            // be chosen.
            [ComVisible(true)]
            get { return string.Format(Local.GetString("Expand {0}"), "<a>Tree Node</a>"); }
        }

        [ComVisible(true)]
        public override string DefaultDiagramObjectPathsText
        {
            [ComVisible(true)]
            get { return Local.GetString("Tree Node"); }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            // Fixed, unlocalized identifier naming this action type.
            [ComVisible(true)]
            get { return "Quaratia:InteractionExpandWidgetsAction"; }
        }
    }
}
