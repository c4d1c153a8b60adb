/*
 * Holds the option list and multiple-selection flag of a selectable text object, exposes the
 * selected options and deep copies of all options, and writes both values to and reads them from
 * the object's associated saving context. CommitObjectData saves the flag as text under "multiple"
 * and each option as an object reference in an ordered list under "list-options". LoadObjectData
 * reads the same keys and appends the referred options to the list the constructors create.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Platform.Controls;

namespace Quaratia.DocumentModel.Objects
{
    internal abstract class ListObject : PlainTextObject
    {
        /// <summary>
        /// Text editing features reported for lists are font family, size, bold, italic, underline,
        /// font and background fill, and style name; no other flags of the enum are included.
        /// </summary>
        private const TextEditCapabilities CAPABILITIES =
            TextEditCapabilities.FontFamily |
            TextEditCapabilities.FontSize | TextEditCapabilities.Bold | TextEditCapabilities.Italic | TextEditCapabilities.Underline
            | TextEditCapabilities.FontFill | TextEditCapabilities.Fill
            | TextEditCapabilities.StyleName;

        private List<SelectObject> _options;
        private bool _multiple;

        public ListObject(PackageObject owner)
            : base(owner)
        {
            Options = new List<SelectObject>();
        }

        public ListObject(PackageObject owner, Guid id)
            : base(owner, id)
        {
            Options = new List<SelectObject>();
        }

        [ComVisible(true)]
        public override bool CanEdit
        {
            [ComVisible(true)]
            get { return true; }
        }

        [ComVisible(true)]
        public virtual List<SelectObject> Options
        {
            [ComVisible(true)]
            get { return _options; }
            [ComVisible(true)]
            set { _options = value; }
        }

        [ComVisible(true)]
        public virtual bool Multiple
        {
            [ComVisible(true)]
            get { return _multiple; }
            [ComVisible(true)]
            set { _multiple = value; }
        }

        [ComVisible(true)]
        public abstract bool AllowMultiple { [ComVisible(true)]get; }

        [ComVisible(true)]
        public IEnumerable<SelectObject> SelectedObjects
        {
            // Filters Options lazily on each enumeration, so changes to an option's Selected flag
            // show up the next time it is enumerated.
            [ComVisible(true)]
            get { return Options.Where(selectObject => selectObject.Selected); }
        }

        [ComVisible(true)]
        public override TextEditCapabilities TextEditCapabilities
        {
            [ComVisible(true)]get { return CAPABILITIES; }
        }

        [ComVisible(true)]
        public IEnumerable<SelectObject> DeepCopyOptions()
        {
            // Each option is copied with the same Owner, and the result is lazy, so every
            // enumeration produces a fresh set of copies.
            return Options.Select(selectObject => (SelectObject)selectObject.Copy(Owner));
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();

            AssociatedContext.SaveEntry("multiple", new Quaratia.DocumentModel.Saving.Scalar(Multiple.ToString()));

            var list = new Quaratia.DocumentModel.Saving.OrderedList();
            AssociatedContext.SaveEntry("list-options", list);
            foreach (var option in Options)
            {
                list.SaveEntry(new Quaratia.DocumentModel.Saving.InternalObjectReference(option));
            }
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();

            // Any stored text other than exactly "False" yields true; for example, "True" gives
            // true.
            Multiple = !((Saving.Scalar)AssociatedContext.GetEntry("multiple")).Value.Equals("False");

            var list = (Quaratia.DocumentModel.Saving.OrderedList)AssociatedContext.GetEntry("list-options");
            foreach (Quaratia.DocumentModel.Saving.ObjectReference or in list)
            {
                // Options are appended to the list already assigned in the constructor rather than
                // replacing it.
                Options.Add((SelectObject)or.ReferredObject);
            }
        }
    }
}
