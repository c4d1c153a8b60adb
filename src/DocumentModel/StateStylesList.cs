using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// A widget's styles for MouseOver, MouseDown, Selected and Disabled, in that order; a state
    /// without a style holds null. The list enumerates all four slots in order, nulls included, so
    /// a saved list loads back into the same states.
    /// </summary>
    public class StateStylesList : IEnumerable<WidgetStyle>, ICopyable
    {
        private readonly WidgetStyle[] _Styles = new WidgetStyle[4];

        public StateStylesList()
        {
        }

        public StateStylesList(IEnumerable<WidgetStyle> styles)
        {
            int i = 0;
            foreach (var style in styles.Take(_Styles.Length))
                _Styles[i++] = style;
        }

        /// <summary>
        /// Null for Normal, which has no slot here.
        /// </summary>
        [ComVisible(true)]
        public WidgetStyle this[StyleState state]
        {
            [ComVisible(true)]
            get { return state == StyleState.Normal ? null : _Styles[(int)state - 1]; }
            [ComVisible(true)]
            set { _Styles[(int)state - 1] = value; }
        }

        /// <summary>
        /// True when no state has a style.
        /// </summary>
        [ComVisible(true)]
        public bool IsEmpty()
        {
            return _Styles.All(s => s == null);
        }

        /// <summary>
        /// Each state style is copied for the new owner.
        /// </summary>
        [ComVisible(true)]
        public object Copy(PackageObject owner)
        {
            return new StateStylesList(_Styles.Select(s => s == null ? null : (WidgetStyle)s.Copy(owner)));
        }

        /// <summary>
        /// Equal when each state holds no style on both sides, or styles with equal properties, so
        /// a copy equals its list (a style property compares values through their Equals).
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as StateStylesList;
            return other != null && _Styles.Zip(other._Styles, SameStyle).All(same => same);
        }

        private static bool SameStyle(WidgetStyle a, WidgetStyle b)
        {
            if (a == null || b == null) return a == b;
            return a.Props.Count() == b.Props.Count() && a.Props.All(p => p.Equals(b.GetProp(p.Name)));
        }

        public override int GetHashCode()
        {
            return _Styles.Count(s => s != null);
        }

        public IEnumerator<WidgetStyle> GetEnumerator()
        {
            return ((IEnumerable<WidgetStyle>)_Styles).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
