using System;
using System.Runtime.InteropServices;
using Quaratia;
using Quaratia.DocumentModel;

namespace Quaratia.DocumentModel.Interaction
{

    /// <summary>
    /// This class represents an action that owns some diagram object paths, 
    /// and brings them to the front.
    /// </summary>
    class InteractionBringPanelToFrontAction : InteractionDiagramObjectPathsAction
    {

        #region Owned Data

        // base class provides us with everything we need for now

        #endregion

        #region Construction and Initialization

        public InteractionBringPanelToFrontAction(PackageObject owner) : base(owner) { }
        
        /// <summary>
        /// This overload takes the id of an object being loaded from a persistence context, rather
        /// than creating a new one.
        /// </summary>
        public InteractionBringPanelToFrontAction(PackageObject owner, Guid id) : base(owner, id) { }
        
        #endregion

        #region Script Data Access

        /// <summary>
        /// Description of the action object itself.
        /// </summary>
        [ComVisible(true)]
        public override string Description
        {
            // Shares the "Bring {0} to Front" resource with EditorText, filled here with the
            // chosen paths instead of the placeholder link.
            [ComVisible(true)]
            get { return String.Format(International.Local.GetString("Bring {0} to Front"), DiagramObjectPathsText); }
        }

        /// <summary>
        /// Text that should be shown to the user describing this kind of action.
        /// </summary>
        [ComVisible(true)]
        public override string EditorText
        {
            [ComVisible(true)]
            get { return String.Format(International.Local.GetString("Bring {0} to Front"), "<a>Panel</a>"); }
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
            get { return "Quaratia:InteractionBringPanelToFrontAction"; }
        }

        #endregion

    }
}
