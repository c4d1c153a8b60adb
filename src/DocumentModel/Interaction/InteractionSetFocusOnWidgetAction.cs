/*
 * Action that sets focus on a widget chosen through the diagram object paths inherited from
 * InteractionDiagramObjectPathsAction; it only adds localized text and its type key. Description
 * fills the "Set Focus on {0}" template with the current paths text, and EditorText fills the same
 * template with fixed markup.
 */
using System;
using System.Text;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
    internal class InteractionSetFocusOnWidgetAction : InteractionDiagramObjectPathsAction
    {
        public InteractionSetFocusOnWidgetAction(PackageObject owner)
            : base(owner)
        {
        }

        public InteractionSetFocusOnWidgetAction(PackageObject owner, System.Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string Description
        {
            get
            {
                // The template is localized before formatting, so translations must keep the {0}
                // slot.
                return String.Format(Local.GetString("Set Focus on {0}"), DiagramObjectPathsText);
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string DefaultDiagramObjectPathsText
        {
            get
            {
                // Localized "Widget", supplied as this action's default paths text.
                return Local.GetString("Widget");
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string EditorText
        {
            get
            {
                // Same template as Description, but it takes fixed markup as the argument instead
                // of the chosen paths.
                return String.Format(Local.GetString("Set Focus on {0}"), "<a>SingleWidget</a>");
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            get { return "Quaratia:InteractionSetFocusOnWidgetAction"; }
        }
    }
}
