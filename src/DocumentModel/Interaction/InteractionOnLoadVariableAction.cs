/*
 * Interaction action that sets an on-load variable to one string value, which is stored under the
 * "string-value" entry. Three getters read that single field in different ways. StringValue turns
 * null into an empty string. StringValueText and Description put the localized placeholder
 * "String" in place of a null or empty value, so the UI always has something to show.
 */
using System;
using Quaratia.International;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal class InteractionOnLoadVariableAction : InteractionAction
    {
        /// <summary>
        /// Starts empty rather than null, but both setters accept null.
        /// </summary>
        private string _StringValue = "";

        public InteractionOnLoadVariableAction(PackageObject owner)
            : base(owner)
        {
        }

        public InteractionOnLoadVariableAction(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string StringValue
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                // Only null is mapped here; an empty string is returned as it is, unlike in
                // StringValueText.
                if (_StringValue == null)
                {
                    return "";
                }
                else
                {
                    return _StringValue;
                }
            }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _StringValue = value; }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string StringValueText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                if (_StringValue == null || _StringValue.Length <= 0)
                {
                    return Local.GetString("String");
                }
                else
                {
                    return _StringValue;
                }
            }
            // This writes the same field as StringValue, so text entered through the display
            // property becomes the stored value, placeholder handling aside.
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _StringValue = value; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string Description
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                string partText = Local.GetString("Set OnLoadVariable = \"");
                string stringText;
                // This is the same null-or-empty test as StringValueText. For an empty value the
                // result is Set OnLoadVariable = "String", and for "abc" it is Set OnLoadVariable
                // = "abc".
                if(_StringValue == null || _StringValue.Length <= 0)
                {
                    stringText = Local.GetString("String");
                }
                else
                {
                    stringText = _StringValue;
                }
                return partText + stringText + "\"";
            }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string EditorText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return string.Format(Local.GetString("Set OnLoadVariable = \"{0}\""),"<a>String</a>"); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:InteractionOnLoadVariableAction"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            // A null value is handed to Scalar as it is; the property getters are not used here.
            AssociatedContext.SaveEntry("string-value", new Scalar(_StringValue));
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            // The scalar is read back through ToString, so the field holds text whatever the
            // stored value's type is.
            _StringValue = ((Scalar)(AssociatedContext.GetEntry("string-value"))).Value.ToString();
        }
    }
}
