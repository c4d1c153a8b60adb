using System;

namespace Quaratia.Platform.Component.Commands
{
    /// <summary>
    /// A list whose entries stand for values: Items holds the texts shown, and the value at the
    /// same position is what Value takes when an entry is picked.
    /// </summary>
    internal class ListValueCommandInfo : ListCommandInfo
    {
        private readonly object[] _Values;

        public ListValueCommandInfo(ListCommandInfoStyle style, string[] items, object[] values, int width)
            : base(style, items, width, false, CommandType.ValueList)
        {
            _Values = values;
        }

        public object GetValueAt(int index)
        {
            return _Values[index];
        }

        /// <summary>
        /// Takes the value of the entry shown as displayValue; a text that is no entry leaves
        /// Value as it is.
        /// </summary>
        public void SetDisplayValue(string displayValue)
        {
            int index = Array.IndexOf(Items, displayValue);
            if (index >= 0)
                Value = _Values[index];
        }
    }
}
