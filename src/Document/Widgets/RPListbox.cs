/*
 * Read-only list box view giving the multi-select flag, the option texts and the indices of the
 * selected options. Options and SelectedIndicies walk lb.Options in the same order, so each index
 * points at the matching entry in Options.
 */
using System.Collections.Generic;
using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public class RPListbox : RPWidget
    {
        internal RPListbox(ListBox lb)
            : base(lb)
        {
        }

        public bool IsMultiSelect
        {
            get
            {
                var lb = GetObjectTypedAs<ListBox>();
                return lb.Multiple;
            }
        }

        public List<string> Options
        {
            get
            {
                var lb = GetObjectTypedAs<ListBox>();
                // A new list is built on every read, so changes to it never reach the list box.
                List<string> rslt = new List<string>();
                foreach (var o in lb.Options)
                {
                    rslt.Add(o.TextValue);
                }
                return rslt;
            }
        }

        public IEnumerable<int> SelectedIndicies
        {
            get
            {
                var lb = GetObjectTypedAs<ListBox>();
                // The counter advances for every option, selected or not, so it is the zero-based
                // position; with options A, B, C where B and C are selected, the sequence yields 1
                // then 2.
                int i = 0;
                var opts = lb.Options;
                foreach (var o in opts)
                {
                    if (o.Selected)
                        yield return i;
                    i++;
                }
            }
        }
    }
}
