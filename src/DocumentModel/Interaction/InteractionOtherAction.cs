/*
 * Interaction action whose only data is a free-text description. The private field may be null,
 * but ActionDescription always hands back a string, and its setter raises the action-changed
 * notification only when the text changes. ActionDescriptionText falls back to the localized word
 * "Other" for display, while Description returns the raw, possibly empty, text. CommitObjectData
 * and LoadObjectData persist the text under the "action_description" key after the base data is
 * handled.
 */
using System;
using System.Text;
using Quaratia.International;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction
{
    internal class InteractionOtherAction : InteractionAction
    {
        /// <summary>
        /// Null until it is set or loaded; read it through ActionDescription to get "" in that
        /// case.
        /// </summary>
        private string _ActionDescription;

        public InteractionOtherAction(PackageObject owner) : base(owner)
        {
        }

        public InteractionOtherAction(PackageObject owner, System.Guid id) : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string ActionDescription
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get 
            {
                if(_ActionDescription == null)
                {
                    return "";
                }
                return _ActionDescription; 
            }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set
            {
                // Compares against the getter rather than the field, so an unset description
                // counts as "" and writing the same text again triggers no OnActionChanged.
                if(ActionDescription != value)
                {
                    _ActionDescription = value;
                    OnActionChanged(EventArgs.Empty);
                }
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string ActionDescriptionText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                // Null and empty both fall back: after setting "", the display text is the
                // localized "Other" while Description stays "".
                if (_ActionDescription == null || _ActionDescription.Length <= 0)
                {
                    return Local.GetString("Other");
                }
                return _ActionDescription;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string Description
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get 
            {
                return this.ActionDescription;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string EditorText
        {
            // Fixed markup, independent of the stored description.
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "<a>Other</a>"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:InteractionOtherAction"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();

            // Saves through the getter, so an unset description is stored as an empty string.
            AssociatedContext.SaveEntry("action_description", new Scalar(ActionDescription));
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            // Base data loads first, matching the order used in CommitObjectData.
            base.LoadObjectData();

            // Casts the stored entry to Scalar and keeps its value as text; the entry is expected
            // to exist, as written by CommitObjectData.
            _ActionDescription = ((Scalar)AssociatedContext.GetEntry("action_description")).Value.ToString();
        }
    }
}
