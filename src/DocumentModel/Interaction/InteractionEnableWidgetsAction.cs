/*
 * An enable action over diagram object paths. It uses the inherited path text, but falls back to
 * the localized "Widget" instead of "Panel" when no path has a usable display name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaratia.DocumentModel.Saving;
using WidgetList = System.Collections.Generic.List<Quaratia.DocumentModel.DiagramObject>;
using System.Runtime.InteropServices;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
	internal class InteractionEnableWidgetsAction : InteractionDiagramObjectPathsAction
	{
        public InteractionEnableWidgetsAction(PackageObject owner) : base(owner) { }

        public InteractionEnableWidgetsAction(PackageObject owner, Guid id) : base(owner, id) { }

        [ComVisible(true)]
        public override string Description
        {
            [ComVisible(true)]
            get { return Quaratia.International.Local.GetString("Enable ") + DiagramObjectPathsText; }
        }
        
        [ComVisible(true)]
        public override string EditorText
        {
            // Does not list the actual paths; it fills the localized "Enable {0}" pattern with an
            // anchor around the word "Widget" for the editor.
            [ComVisible(true)]
            get { return string.Format(Quaratia.International.Local.GetString("Enable {0}"), "<a>Widget</a>"); }
        }

        [ComVisible(true)]
        public override string DefaultDiagramObjectPathsText
        {
            [ComVisible(true)]
            get { return Quaratia.International.Local.GetString("Widget"); }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:InteractionEnableWidgetsAction"; }
        }
    }
}
