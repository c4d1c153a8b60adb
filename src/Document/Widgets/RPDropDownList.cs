/*
 * Exposes a combo box's options as text and the position of its first selected option.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public class RPDropDownList : RPWidget
    {
        internal RPDropDownList(ComboBox cb)
            : base(cb)
        {
        }

        public List<string> Options
        {
            get
            {
                // A new list is built on each read, so changing it does not affect the combo box.
                var cb = GetObjectTypedAs<ComboBox>();
                var options = new List<string>();
                foreach(var so in cb.Options)
                {
                    options.Add(so.TextValue);
                }
                return options;
            }
        }

        /// <summary>
        /// Returns -1 if no value is selected.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                var cb = GetObjectTypedAs<ComboBox>();
                // A null or empty selection yields -1; with several selected objects only the
                // first one's index is returned.
                if(cb.SelectedObjects != null && cb.SelectedObjects.Count() != 0)
                    return cb.Options.IndexOf(cb.SelectedObjects.First());

                return -1;
            }
        }
    }
}
