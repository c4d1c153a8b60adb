using System.Collections.Generic;
using Quaratia.Linq;

namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// Orders grid rows by the cells of one column.
    /// </summary>
    internal class ColumnComparer : IComparer<StackLayoutPanel>
    {
        private readonly int _Column;
        private readonly AxFunc<object, object, int> _Comparison;

        public ColumnComparer(int column, AxFunc<object, object, int> comparison)
        {
            _Column = column;
            _Comparison = comparison;
        }

        /// <summary>
        /// True sorts ascending, false descending.
        /// </summary>
        public bool Sorted { get; set; }

        public int Compare(StackLayoutPanel x, StackLayoutPanel y)
        {
            int result = _Comparison(x.GetControlAtIndex(_Column), y.GetControlAtIndex(_Column));
            return Sorted ? result : -result;
        }
    }
}
