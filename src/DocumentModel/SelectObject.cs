/*
 * Pairs an arbitrary value, either a string or a PropertyName, with a selected flag, and saves and
 * loads both through AssociatedContext under the "object" and "selected" entries. A PropertyName
 * is saved as an InternalObjectReference and any other value as a Scalar of its ToString text. On
 * load the value therefore comes back either as the referred object or as a string.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    public class SelectObject : PersistableObject
    {
        private object _SelObject;
        private bool _Selected;

        public SelectObject(PackageObject owner, object obj, bool select)
            : base(owner)
        {
            _SelObject = obj;
            _Selected = select;
        }

        /// <summary>
        /// Leaves Object null and Selected false; LoadObjectData is expected to fill them from the
        /// saved entries.
        /// </summary>
        public SelectObject(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [ComVisibleAttribute(true)]
        public object Object
        {
            [ComVisibleAttribute(true)]
            get { return _SelObject; }
            [ComVisibleAttribute(true)]
            set { _SelObject = value; }
        }

        [ComVisibleAttribute(true)]
        public string TextValue
        {
            [ComVisibleAttribute(true)]
            get
            {
                // A string is returned as it is; otherwise the value must be a PropertyName,
                // because any other type makes the cast throw.
                string sVal = Object as string;
                if (sVal == null)
                    sVal = ((PropertyName)Object).Name;

                return sVal;
            }
            [ComVisibleAttribute(true)]
            set { Object = value; }
        }

        [ComVisibleAttribute(true)]
        public bool Selected
        {
            [ComVisibleAttribute(true)]
            get { return _Selected; }
            [ComVisibleAttribute(true)]
            set { _Selected = value; }
        }

        [ComVisibleAttribute(true)]
        public override string TypeName
        {
            [ComVisibleAttribute(true)]
            get { return "Quaratia:SelectObject"; }
        }

        [ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            // Object must not be null here, since the non-PropertyName branch calls ToString on
            // it.
            if (_SelObject is PropertyName)
            {
                AssociatedContext.SaveEntry("object", new InternalObjectReference((PropertyName)Object));
            }
            else
            {
                // The type is lost, so for example an integer 5 is saved as "5" and reloads as the
                // string "5".
                AssociatedContext.SaveEntry("object", new Scalar(_SelObject.ToString()));
            }

            AssociatedContext.SaveEntry("selected", new Scalar(_Selected.ToString()));
        }

        [ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            // bool.ToString writes "True" or "False", and only the exact text "False" gives false;
            // any other stored text, including "false", gives true.
            _Selected = ((Scalar)AssociatedContext.GetEntry("selected")).Value.Equals("False") ? false : true;
            if (AssociatedContext.GetEntry("object") is InternalObjectReference)
            {
                // A saved PropertyName comes back through its reference rather than as text,
                // keeping the branch in CommitObjectData and this one in step.
                _SelObject = ((ObjectReference)AssociatedContext.GetEntry("object")).ReferredObject;
            }
            else
            {
                _SelObject = ((Scalar)AssociatedContext.GetEntry("object")).Value;
            }
        }
    }
}
