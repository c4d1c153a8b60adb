/*
 * Resolves style property values through an ordered list of styles, where the entry at
 * HeadPosistion is the head that receives edits and the others supply inherited values. Reads go
 * through GetTopProp, which returns the first overridden property that is available to the head's
 * property, checking each style and then its base style, and otherwise the last style's property.
 * Writes land on the head. Sync then keeps the head property marked overridden only while it
 * differs from what Tail resolves. Change events are raised per property, or batched into one
 * event between StartConglomerateChange and EndConglomerateChange.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.Constants;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Linq.Collections;
using Quaratia.Platform;

#endregion

namespace Quaratia.DocumentModel
{
    public class StyleChain<T> : List<T> where T : Style, new()
    {
        public StyleChain(params T[] styles)
            : this((IEnumerable<T>) styles)
        {
        }

        /// <summary>
        /// Null styles are dropped, so indexes refer to the filtered list. With no styles left,
        /// Head, and so every read, fails at the list indexer.
        /// </summary>
        public StyleChain(IEnumerable<T> styles)
        {
            AddRange(styles.Where(x => x != null));
        }

        /// <summary>
        /// Not range-checked; it defaults to 0, making the first style the head.
        /// </summary>
        [ComVisible(true)]
        public int HeadPosistion { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public T Head
        {
            [ComVisible(true)]
            get { return this[HeadPosistion]; }
        }

        private StyleChain<T> Tail
        {
            get
            {
                // This is the chain without its head entry, with the head's base style put in
                // front. Its value is what applies if the head stops overriding.
                var newSelf = new StyleChain<T>();
                // The copy's HeadPosistion stays 0, so its head is the base style when there is
                // one. For example, [A, B, C] headed by B gives [B's base, A, C] headed by B's
                // base; with no base it gives [A, C] headed by A.
                newSelf.AddRange(this);
                newSelf.RemoveAt(HeadPosistion);
                if (Head.BaseStyle != null)
                    newSelf.Insert(0, (T) Head.BaseStyle);
                return newSelf;
            }
        }

        public event EventHandler<AxListEventArgs<StyleDefinitions>> PropertyChanged;

        private void InvokePropertyChanged(AxListEventArgs<StyleDefinitions> e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }

        private void StartConglomerateChange()
        {
            _DoingConglomerateChange = true;
            _ConglomerateEditList = new AxSet<StyleDefinitions>();
        }

        private void EndConglomerateChange()
        {
            // Raises one event carrying each distinct name recorded since the start, and none if
            // nothing changed.
            if (!_ConglomerateEditList.IsEmpty()) InvokePropertyChanged(new AxListEventArgs<StyleDefinitions>(_ConglomerateEditList));
            _DoingConglomerateChange = false;
        }

        private void OnPropertyChanged(StyleDefinitions name)
        {
            if (_DoingConglomerateChange)
                _ConglomerateEditList.Add(name);
            else
                InvokePropertyChanged(new AxListEventArgs<StyleDefinitions>(name));
        }

        private bool _DoingConglomerateChange;
        private AxSet<StyleDefinitions> _ConglomerateEditList;

        private object GetPropValue(StyleDefinitions propName)
        {
            return GetTopProp(propName).ValueAsObject;
        }

        [ComVisible(true)]
        public StyleProp GetTopProp(StyleDefinitions propName)
        {
            var head = Head.GetProp(propName);
            // If the head's property is marked unavailable, the last style's property is returned
            // directly and no override is considered.
            if (head != null && !head.Available) return this[Count - 1].GetProp(propName);
            // Styles are searched in list order, not starting from the head. Each style's own
            // property is tried before its base style's.
            foreach (T style in this)
            {
                var prop = style.GetProp(propName);
                if (prop != null && prop.Overridden && prop.ValueAvailableTo(Head.GetProp(propName))) return prop;
                var baseStyle = style.BaseStyle;
                if (baseStyle != null)
                {
                    prop = baseStyle.GetProp(propName);
                    if (prop != null && prop.Overridden && prop.ValueAvailableTo(Head.GetProp(propName))) return prop;
                }
            }
            return this.Last().GetProp(propName);
        }

        private void SetPropValue(StyleDefinitions name, object value)
        {
            var current = GetTopProp(name);
            // An indeterminate current value is always rewritten, even if it compares equal.
            if (!current.Indeterminate && current.EqualsValue(value)) return;
            var head = Head;
            head.GetProp(name).ValueAsObject = value;
            // A forced sync leaves the head unmarked when the new value equals what Tail resolves,
            // so writing the inherited value does not count as an override.
            Sync(name, true);
            OnPropertyChanged(name);
        }

        private void SetHeadProp(StyleProp prop, PackageObject owner = null)
        {
            if (GetTopProp(prop.Name).Equals(prop)) return;
            var head = Head;
            head.GetProp(prop.Name).CopyFrom(prop, false, owner);
            Sync(prop.Name, true);
            OnPropertyChanged(prop.Name);
        }

        private void Sync(StyleDefinitions name, bool alwaysSync = false)
        {
            StyleProp prop = Head.GetProp(name);
            // Without alwaysSync only properties already overridden are rechecked, so SyncAll can
            // turn an override off but never on.
            if (alwaysSync || prop.Overridden)
                prop.Overridden = (prop.Indeterminate || !prop.EqualsValue(Tail.GetPropValue(name)));
        }

        [ComVisible(true)]
        public void SyncAll()
        {
            foreach (StyleDefinitions name in Head.PropNames)
                Sync(name);
        }

        [ComVisible(true)]
        public void SyncAvailability()
        {
            // The last style governs availability. Skip(1) on the reversed list leaves it out and
            // copies its Available flags, by name, onto every other style.
            foreach(var prop in this.Last().Props)
                foreach (var style in this.ReverseEnumerable().Skip(1))
                    style.GetProp(prop.Name).Available = prop.Available;
        }

        private void Clear(StyleDefinitions name)
        {
            var current = Head.GetProp(name);
            if (!current.Overridden) return;
            current.Overridden = false;
            // The event is raised only if the effective value changes, that is, when the head's
            // stored value differs from what Tail resolves.
            if (!current.EqualsValue(Tail.GetPropValue(name))) OnPropertyChanged(name);
        }

        [ComVisible(true)]
        public object this[StyleDefinitions propName]
        {
            [ComVisible(true)]
            get { return GetPropValue(propName); }
            [ComVisible(true)]
            set { SetPropValue(propName, value); }
        }

        [ComVisible(true)]
        public T Flatten()
        {
            var newStyle = new T();
            foreach (StyleDefinitions name in newStyle.PropNames.ToList())
            {
                var newProp = newStyle.GetProp(name);
                // The value comes from the resolved top property, but availability comes from the
                // head.
                newProp.CopyFrom(GetTopProp(name), false);
                newProp.CopyAvailableFrom(Head.GetProp(name));
            }
            return newStyle;
        }

        private void ClearTopStyleInternal(Style style)
        {
            // Only the names overridden in the given style are cleared on the head; that style's
            // values are not used.
            foreach (var prop in style.Props)
            {
                if (prop.Overridden)
                    Clear(prop.Name);
            }
        }

        [ComVisible(true)]
        public void ClearTopStyle(Style style = null)
        {
            StartConglomerateChange();
            ClearTopStyleInternal(style ?? new T());
            EndConglomerateChange();
        }

        [ComVisible(true)]
        public void SetTopStyle(T style, Style clearStyle = null, PackageObject owner = null)
        {
            StartConglomerateChange();
            if (clearStyle != null) ClearTopStyleInternal(clearStyle);
            // Every change made here is collected into the single event raised by
            // EndConglomerateChange.
            foreach (StyleProp prop in style.Props)
                SetHeadProp(prop, owner);
            EndConglomerateChange();
        }
    }
}
