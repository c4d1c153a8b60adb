/*
 * Represents an action that opens a target in the current window. It holds one InteractionTarget,
 * re-raises that target's updates as action changes, and saves and restores the target through the
 * associated context under the "target" key. The owner-only constructor creates a fresh target.
 * The Guid constructor leaves it null until LoadObjectData assigns it.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction
{
    public class InteractionLinkAction : InteractionAction
    {
        #region Constructor

        public InteractionLinkAction(PackageObject owner)
        : base(owner)
        {
            Target = new InteractionTarget(owner);
        }

        public InteractionLinkAction(PackageObject owner, Guid id)
        : base(owner, id)
        {
        }

        #endregion

        private InteractionTarget _Target;

        [ComVisible(true)]
        public InteractionTarget Target
        {
            [ComVisible(true)]
            get { return _Target; }

            // Moves the TargetUpdated subscription from the old target to the new one, so a
            // replaced target no longer raises changes; assigning the same instance does nothing.
            private set
            {
                if (Target != value)
                {
                    if (Target != null)
                        Target.TargetUpdated -= Target_TargetUpdated;

                    _Target = value;

                    if (Target != null)
                        Target.TargetUpdated += Target_TargetUpdated;
                }
            }
        }

        [ComVisible(true)]
        public String TargetText
        {
            [ComVisible(true)]
            get
            {
                // An empty HyperlinkDisplay falls back to the localized "Link", so Description
                // reads "Open Link in Current Window" in English.
                if (Target.HyperlinkDisplay.Length > 0)
                    return Target.HyperlinkDisplay;
                else
                    return International.Local.GetString("Link");
            }
        }

        [ComVisible(true)]
        public override string Description
        {
            [ComVisible(true)]
            get
            {
                return International.Local.GetString("Open ") + TargetText + International.Local.GetString(" in Current Window");
            }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:InteractionLinkAction"; }
        }

        [ComVisible(true)]
        public override void Dispose()
        {
            if (Target != null)
            {
                Target.Dispose();
                // Clearing through the setter also unsubscribes the update handler.
                Target = null;
            }

            base.Dispose();
        }

        private void Target_TargetUpdated(object sender, EventArgs e)
        {
            OnActionChanged(EventArgs.Empty);
        }
        
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            // Saves a reference to the target; LoadObjectData reads the same key and assigns
            // through the setter, which attaches the handler again.
            AssociatedContext.SaveEntry("target", new InternalObjectReference(Target));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            Target = (InteractionTarget)((ObjectReference)AssociatedContext.GetEntry("target")).ReferredObject;
        }
    }
}
