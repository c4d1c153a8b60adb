/*
 * Interaction action that sends one or more panels to the back, using the path list that the base
 * action holds. It only supplies a description with the localized "Send {0} to Back" pattern, a
 * clickable "Panel" placeholder for the editor, and a fixed type identifier.
 */
using System;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal class InteractionSendPanelToBackAction : InteractionDiagramObjectPathsAction
    {
        public InteractionSendPanelToBackAction(PackageObject owner)
            : base(owner)
        {
        }

        public InteractionSendPanelToBackAction(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string Description
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return string.Format(Local.GetString("Send {0} to Back"), DiagramObjectPathsText); }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string EditorText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return string.Format(Local.GetString("Send {0} to Back"), "<a>Panel</a>"); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:InteractionSendPanelToBackAction"; }
        }
    }
}
