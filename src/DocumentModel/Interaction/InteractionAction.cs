using System;
using System.Linq;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
	/// <summary>
	/// Base class for all interaction actions.
	/// </summary>
	[System.Diagnostics.DebuggerDisplayAttribute("{GetType().Name} {Description}")]
	public class InteractionAction : PersistableObject
	{
		/// <summary>
		/// Raised when a modification is made to the action that should result in a regeneration of the prototype.
		/// </summary>
        public event EventHandler ActionChanged;

		/// <summary>
		/// Called to raise the ActionChanged event.
		/// </summary>
		/// <param name="e">The event arguments</param>
        protected void OnActionChanged(EventArgs e)
        {
            // The event field is null while nothing is subscribed, so it must be checked before it
            // is invoked.
            if (ActionChanged != null)
                ActionChanged(this, e);
        }

        /// <summary>
        /// Constructs a new InteractionAction.
        /// </summary>
        /// <param name="owner">The <see cref="PackageObject"/> that owns the action</param>
        public InteractionAction(PackageObject owner) : base(owner)
        {
        }

        /// <summary>
        /// Constructs a new InteractionAction.
        /// </summary>     
        /// <param name="owner">The <see cref="PackageObject"/> that owns the action</param>
        /// <param name="id">The unique identifier of the action</param>
        public InteractionAction(PackageObject owner, Guid id) : base(owner, id)
        {
        }

        /// <summary>
        /// Plain storage only. Setting the map does not raise ActionChanged.
        /// </summary>
        private InteractionTreeMap _InteractionMap;        
        /// <summary>
        /// Gets or sets the <see cref="InteractionTreeMap"/> that owns this action
        /// </summary>
        [ComVisible(true)]
        public InteractionTreeMap InteractionMap
        {
            [ComVisible(true)]
            get { return _InteractionMap; }
            [ComVisible(true)]
            set { _InteractionMap = value; }
        }     

        /// <summary>
        /// Gets the description of this action.
        /// </summary>
        /// Description examples: "Move ReceiverPanel 1 of 2 to the right". "Change value of Receiver Text Field to hello"
        [ComVisible(true)]
        public virtual string Description
        {
            // The base action has no text of its own. Subclasses override this to describe
            // themselves.
            [ComVisible(true)]
            get { return ""; }
        }

        /// <summary>
        /// Gets the description formatted for display in the trees and case editor. Allows for HTML formatting.
        /// </summary>
        /// Editor Text examples: 
        /// "Move &lt;i&gt;ReceiverPanel 1 of 2&lt;/i&gt; to the right". 
        /// "Change value of Receiver Text Field to &lt;b&gt;hello&lt;/b&gt;"
        [ComVisible(true)]
        public virtual string EditorText
        {
            // Empty here as well. Overrides may return HTML markup, which Description never
            // contains.
            [ComVisible(true)]
            get { return ""; }
        }

        /// <summary>
        /// Gets the type name of the object.
        /// </summary>
        [ComVisible(true)]
        public override string TypeName
        {
            // Each subclass overrides this with its own type name.
            [ComVisible(true)]
            get { return "Quaratia:InteractionAction"; }
        }

        /// <summary>
        /// Stores object data to the PersistenceContext. This method gets invoked when a document is saved.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
        }

        /// <summary>
        /// Reads object data from the PersistenceContext. This method gets invoked when a document is loaded.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
        }
    }
}
