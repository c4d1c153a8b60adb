using System;
using System.Runtime.InteropServices;
using Quaratia;
using Quaratia.DocumentModel;

namespace Quaratia.DocumentModel.Interaction
{

    /// <summary>
    /// This class represents an action that owns some diagram object paths, 
    /// and disables them in some way, like hiding or showing.
    /// </summary>
    class InteractionDisableWidgetsAction : InteractionDiagramObjectPathsAction
    {

        #region Owned Data

        // base class provides us with everything we need for now

        #endregion

        #region Construction and Initialization

        public InteractionDisableWidgetsAction(PackageObject owner) : base(owner) { }
        
        /// <summary>
        /// This overload takes the id of an object being loaded from a persistence context, rather
        /// than creating a new one.
        /// </summary>
        public InteractionDisableWidgetsAction(PackageObject owner, Guid id) : base(owner, id) { }
        
        #endregion

        #region Script Data Access

        /// <summary>
        /// Description of the action object itself.
        /// </summary>
        [ComVisible(true)]
        public override string Description
        {
            // Unlike EditorText, the action word and the path text are joined by concatenation, so
            // "Disable " is localized with its trailing space.
            [ComVisible(true)]
            get { return International.Local.GetString("Disable ") + DiagramObjectPathsText; }
        }

        /// <summary>
        /// Text that should be shown to the user describing this kind of action.
        /// </summary>
        [ComVisible(true)]
        public override string EditorText
        {
            // The anchor markup around the placeholder word is passed through String.Format
            // untouched, so translations of "Disable {0}" keep it.
            [ComVisible(true)]
            get { return String.Format(International.Local.GetString("Disable {0}"), "<a>Widget</a>"); }
        }

        /// <summary>
        /// Text that should be used for the object ID in the Diagram Object Path
        /// in the initial state.
        /// </summary>
        [ComVisible(true)]
        public override string DefaultDiagramObjectPathsText
        {
            // Shown as the target text before any diagram object path has been chosen.
            [ComVisible(true)]
            get { return International.Local.GetString("Widget"); }
        }

        /// <summary>
        /// Mimimzed type name for identificaiton of the type when serialized.
        /// </summary>
        [ComVisible(true)]
        public override string TypeName
        {
            // This string identifies the type in saved files; changing it stops earlier documents
            // from loading this action.
            [ComVisible(true)]
            get { return "Quaratia:InteractionDisableWidgetsAction"; }
        }

        #endregion

    }
}
