/*
 * Keeps the list's string entries beside the value inherited from CommandInfo. Replacing Items
 * raises ItemsChanged, while setting Value still raises ValueChanged through the base setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaratia.Platform.Component.Commands
{
    /// <summary>
    /// A command whose value is picked from a list of strings.
    /// </summary>
    internal class ListCommandInfo : CommandInfo
    {
        private string[] _Items;

        /// <summary>
        /// The items array is stored as given, not copied, so a later change to its elements raises
        /// no ItemsChanged.
        /// </summary>
        public ListCommandInfo(ListCommandInfoStyle style, string[] items, int width, bool autoComplete, CommandType type)
            : base(type)
        {
            Style = style;
            _Items = items;
            Width = width;
            AutoComplete = autoComplete;
        }

        public ListCommandInfoStyle Style { get; private set; }
        public int Width { get; private set; }
        public bool AutoComplete { get; private set; }

        public string[] Items
        {
            get { return _Items; }
            set
            {
                _Items = value;
                OnItemsChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The position of Value among Items, -1 when it is none of them.
        /// </summary>
        public int SelectedIndex
        {
            // A Value that is not a string becomes null here, so the result is -1 unless an entry
            // is itself null; a null Items array makes Array.IndexOf throw.
            get { return Array.IndexOf(_Items, Value as string); }
        }

        public IEnumerable<string> SortedItems
        {
            // Sorts with the default string comparer on every read and returns a new array, so
            // Items keeps its own order.
            get { return _Items.OrderBy(item => item).ToArray(); }
        }

        public event EventHandler ItemsChanged;
        protected void OnItemsChanged(EventArgs e)
        {
            if (ItemsChanged != null) ItemsChanged(this, e);
        }
    }
}
