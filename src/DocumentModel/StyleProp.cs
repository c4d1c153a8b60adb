/*
 * Each style property holds one typed value plus the Available, Overridden and Indeterminate
 * flags, and raises a change event only when a setter actually alters the stored value.
 * CombineWith merges the properties of several selected items, marking a property indeterminate
 * when they disagree. CompositeWith layers an overriding property on top of this one. GetEdit
 * turns the property into a minimal edit that a target can accept, and the ValueAvailableTo
 * overrides decide what a target will take. Saving goes through GetKeyedDictionary, and each
 * static Load builds an instance with its parameterless constructor before calling
 * LoadFromKeyedDictionary, so the two methods must use the same keys.
 */
using System;
using Quaratia.Constants;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform.Drawing;
using mshtml;
using System.Diagnostics;

namespace Quaratia.DocumentModel
{
    [DebuggerDisplayAttribute("{Name}:{Value}; Overridden:{Overridden}; Available:{Available}; Indeterminate:{Indeterminate}")]
    public class StyleProp<T> : StyleProp, IStyleProp<T>
    {
        #region Members

        /// <summary>
        /// Backing field. ValueDetermined and ValueOverridden write it directly so that the flag
        /// and the value change together under a single change event.
        /// </summary>
        private T _Value;

        #endregion
        #region Constructors
        /// <summary>
        /// Used by Load before any state is read from a dictionary. Available starts true, and
        /// loading overwrites it.
        /// </summary>
        protected StyleProp()
        {
            this.Available = true;
        }

        /// <summary>
        /// A property built this way counts as overridden unless the caller passes false.
        /// </summary>
        public StyleProp(T value, StyleDefinitions name, bool overridden = true) : this()
        {
            this.Value = value;
            this.Overridden = overridden;
            this.Name = name;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Assigning an equal value is a no-op: no event fires and no flag is touched.
        /// </summary>
        public T Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                if (IsValueDifferent(value))
                {
                    _Value = value;
                    OnChanged(new AxStylePropEventArgs(Name));
                }
            }
        }
        /// <summary>
        /// Write-only setter. It also fires when the value is equal but the property was
        /// indeterminate. For example, an indeterminate property holding 5 that is set to 5 clears
        /// the flag and raises one event.
        /// </summary>
        public T ValueDetermined
        {
            set
            {
                if (_Indeterminate || IsValueDifferent(value))
                {
                    _Indeterminate = false;
                    _Value = value;
                    OnChanged(new AxStylePropEventArgs(Name));
                }
            }
        }

        /// <summary>
        /// Write-only setter, the same pattern as ValueDetermined. It fires whenever the property
        /// was not yet overridden, even if the value is unchanged.
        /// </summary>
        public T ValueOverridden
        {
            set
            {
                if (!_Overridden || IsValueDifferent(value))
                {
                    _Overridden = true;
                    _Value = value;
                    OnChanged(new AxStylePropEventArgs(Name));
                }
            }
        }

        #endregion

        #region Methods


        /// <summary>
        /// Name is stored as its integer, and Value goes through SavingFunctions so that
        /// non-primitive values become saveable. These keys must match LoadFromKeyedDictionary.
        /// </summary>
        public override KeyedDictionary GetKeyedDictionary()
        {
            var dict = new KeyedDictionary();
            dict["Name"] = (int)Name;
            dict["Available"] = Available;
            dict["Overridden"] = Overridden;
            dict["Indeterminate"] = Indeterminate;
            dict["Value"] = SavingFunctions.GetSaveableFromObject<T>(Value);
            return dict;
        }

        /// <summary>
        /// Value is restored last and through its setter, so a change event fires whenever the
        /// loaded value differs from the current one.
        /// </summary>
        protected virtual void LoadFromKeyedDictionary(KeyedDictionary dict)
        {
            Name = (StyleDefinitions)((int)dict["Name"]);
            Available = (bool)dict["Available"];
            Overridden = (bool)dict["Overridden"];
            Indeterminate = (bool)dict["Indeterminate"];
            Value = SavingFunctions.GetObjectFromSaveable<T>(dict["Value"]);
        }

        public static StyleProp<T> Load(KeyedDictionary propDict)
        {
            var prop = new StyleProp<T>();
            prop.LoadFromKeyedDictionary(propDict);
            return prop;
        }

        /// <summary>
        /// Null-aware comparison. A null stored value differs only from a non-null argument, so
        /// null against null returns false. Otherwise the stored value's Equals decides.
        /// </summary>
        private bool IsValueDifferent(T value)
        {
            if (_Value != null) return !_Value.Equals(value);
            return value != null;
        }

        /// <summary>
        /// Casts other to StyleProp&lt;T&gt;, so a property of another value type throws
        /// InvalidCastException. Available and Name take no part in the comparison.
        /// </summary>
        public override bool Equals(StyleProp other)
        {
            return other != null && EqualsValue(((StyleProp<T>)other).Value) && Indeterminate == other.Indeterminate && Overridden == other.Overridden;
        }

        /// <summary>
        /// Unboxes to T; a null argument is accepted only when T is a reference type.
        /// </summary>
        public override bool EqualsValue(object value)
        {
            return !IsValueDifferent((T)value);
        }

        /// <summary>
        /// If other is overridden and its value differs, this property takes that value and is
        /// marked not overridden. If other is overridden with an equal value, nothing changes. If
        /// other is null or not overridden, only the Overridden flag is cleared.
        /// </summary>
        public override void CompositeWith(StyleProp other)
        {
            if (other != null && other.Overridden)
            {
                T otherValue = ((StyleProp<T>)other).Value;
                if (IsValueDifferent(otherValue))
                {
                    this.Overridden = false;
                    this.Value = otherValue;
                }
            }
            else
            {
                this.Overridden = false;
            }
        }

        /// <summary>
        /// Multi-selection merge. An unavailable property adopts an available other wholesale,
        /// including its availability. An available property keeps its own value and only turns
        /// indeterminate: for example, 10 combined with 12 becomes indeterminate, while an
        /// unavailable other is ignored.
        /// </summary>
        public override void CombineWith(StyleProp other)
        {
            if (!this.Available)
            {
                if (other.Available)
                {
                    this.CopyFrom(other, true);
                }
            }
            else
            {
                var shouldBeIndeterminate = this.Indeterminate ||
                                            (other.Available &&
                                             (IsValueDifferent(((StyleProp<T>)other).Value) || other.Indeterminate));
                this.Indeterminate = shouldBeIndeterminate;
            }
        }

        /// <summary>
        /// The flags are copied before the value on purpose. CopyValueFrom then checks the newly
        /// copied Indeterminate, so copying from an indeterminate property leaves the value
        /// untouched.
        /// </summary>
        public override void CopyFrom(StyleProp other, bool copyAvailability = false, PackageObject owner = null)
        {
            if (!copyAvailability && !Available) return; //ie widget doesn't support the style
            this.Indeterminate = other.Indeterminate;
            this.Overridden = other.Overridden;
            if (copyAvailability) CopyAvailableFrom(other);
            CopyValueFrom(other, owner);
        }

        /// <summary>
        /// A null other leaves the current availability unchanged.
        /// </summary>
        public override void CopyAvailableFrom(StyleProp other)
        {
            //default is available
            if (other != null) this.Available = other.Available;
        }

        /// <summary>
        /// Value types and nulls are assigned directly. Reference values are cloned through
        /// ICloneable, or otherwise cast to ICopyable and copied with owner, so a reference value
        /// implementing neither interface throws InvalidCastException.
        /// </summary>
        public override void CopyValueFrom(StyleProp other, PackageObject owner = null)
        {
            if (!this.Indeterminate)
            {
                if (typeof(T).IsValueType || ((StyleProp<T>)other).Value == null)
                {
                    this.Value = ((StyleProp<T>)other).Value;
                }
                else
                {
                    if (((StyleProp<T>)other).Value is ICloneable)
                    {
                        this.Value = (T)((ICloneable)((StyleProp<T>)other).Value).Clone();
                    }
                    else
                    {
                        this.Value = (T)((ICopyable)((StyleProp<T>)other).Value).Copy(owner);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is nothing to apply: this property is not overridden, this
        /// property is indeterminate, or checkValue is set and the target already holds the same
        /// determinate value.
        /// </summary>
        public override StyleProp GetEdit(StyleProp objProp, bool checkValue)
        {
            var prop = (StyleProp<T>)objProp;
            if (!Overridden || Indeterminate || 
                (checkValue && !IsValueDifferent(prop.Value) && !prop.Indeterminate))
            {
                return null;
            }
            return GetCopyForEdit(prop);
        }

        /// <summary>
        /// The copy is a fresh, overridden property, or null if the target cannot accept this
        /// value.
        /// </summary>
        protected virtual StyleProp<T> GetCopyForEdit(StyleProp<T> objProp)
        {
            return !ValueAvailableTo(objProp) ? null : new StyleProp<T>(Value, Name);
        }

        /// <summary>
        /// Null stands for indeterminate in both directions. Setting any value marks the property
        /// overridden, and setting null leaves the stored Value as it was.
        /// </summary>
        public override object ValueAsObject
        {
            get
            {
                return Indeterminate ? null : (object)Value;
            }
            set
            {
                Overridden = true;
                if (value == null)
                {
                    Indeterminate = true;
                    return;
                }
                Indeterminate = false;
                Value = (T)value;
            }
        }

        /// <summary>
        /// Base rule: any available target accepts the value.
        /// </summary>
        public override bool ValueAvailableTo(StyleProp other)
        {
            return other.Available;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}; Overridden:{2}; Available:{3}; Indeterminate:{4}", Name, Value, Overridden,
                                 Available, Indeterminate);
        }

        #endregion
    }

    /// <summary>
    /// A fill property whose Allow flags limit which kinds of fill a target accepts. The private
    /// constructor serves Load, which reads the flags from the dictionary.
    /// </summary>
    public class FillStyleProp : StyleProp<Fill>
    {
        private FillStyleProp()
        {
        }

        public FillStyleProp(Fill value, StyleDefinitions name) : base(value, name)
        {
            this.AllowGradient = this.AllowAlpha = this.AllowNoFill = true;
        }

        /// <summary>
        /// The getter is true only when all three flags are set. The setter writes the same value
        /// to all three.
        /// </summary>
        public bool AllowAll
        {
            get
            {
                return this.AllowGradient && this.AllowAlpha && this.AllowNoFill;
            }
            set
            {
                var setGradientAlphaAndNoFill = value;
                AllowGradient = AllowAlpha = AllowNoFill = setGradientAlphaAndNoFill;
            }
        }

        public bool AllowGradient { get; set; }
        public bool AllowAlpha { get; set; }
        public bool AllowNoFill { get; set; }

        /// <summary>
        /// The target must be available, and a LinearGradientFill also needs AllowGradient. Any
        /// other fill is cast to SolidFill. An alpha strictly between 0 and 255, such as 128, needs
        /// AllowAlpha, and an alpha of 0 needs AllowNoFill. A fill of any other type throws
        /// InvalidCastException.
        /// </summary>
        public override bool ValueAvailableTo(StyleProp other)
        {
            var otherAsFillStyleProp = (FillStyleProp)other;
            if (otherAsFillStyleProp.Available)
            {
                if (otherAsFillStyleProp.AllowGradient || !(Value is LinearGradientFill))
                {
                    if (Value is LinearGradientFill) return true;
                    if (otherAsFillStyleProp.AllowAlpha || ((SolidFill)Value).Color.A == 255 ||
                        ((SolidFill)Value).Color.A == 0)
                    {
                        return otherAsFillStyleProp.AllowNoFill || ((SolidFill)Value).Color.A != 0;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Besides availability, this copies the three Allow flags, so other must be a
        /// FillStyleProp.
        /// </summary>
        public override void CopyAvailableFrom(StyleProp other)
        {
            if (other == null) return;
            var fillProp = (FillStyleProp)other;
            this.Available = other.Available;
            this.AllowGradient = fillProp.AllowGradient;
            this.AllowAlpha = fillProp.AllowAlpha;
            this.AllowNoFill = fillProp.AllowNoFill;
        }

        /// <summary>
        /// Keeps the FillStyleProp type in edits; the new copy starts with all Allow flags true.
        /// </summary>
        protected override StyleProp<Fill> GetCopyForEdit(StyleProp<Fill> objProp)
        {
            return !ValueAvailableTo(objProp) ? null : new FillStyleProp(Value, Name);
        }

        /// <summary>
        /// Adds the Allow flags under their own keys next to the base entries.
        /// </summary>
        public override KeyedDictionary GetKeyedDictionary()
        {
            var dict = base.GetKeyedDictionary();
            dict["Gradient"] = AllowGradient;
            dict["Alpha"] = AllowAlpha;
            dict["NoFill"] = AllowNoFill;
            return dict;
        }

        protected override void LoadFromKeyedDictionary(KeyedDictionary dict)
        {
            base.LoadFromKeyedDictionary(dict);
            AllowGradient = (bool)dict["Gradient"];
            AllowAlpha = (bool)dict["Alpha"];
            AllowNoFill = (bool)dict["NoFill"];
        }

        public static FillStyleProp Load(KeyedDictionary propDict)
        {
            var prop = new FillStyleProp();
            prop.LoadFromKeyedDictionary(propDict);
            return prop;
        }
    }

    /// <summary>
    /// Holds a per-state list of widget styles, indexed by StyleState. Capabilities decides which
    /// states a target supports.
    /// </summary>
    internal class StateStylesStyleProp : StyleProp<StateStylesList>
    {
        private StateStylesStyleProp()
        {
        }

        public StateStylesStyleProp(StateStylesList value, StyleDefinitions name, bool overridden = true) : base(value, name, overridden)
        {
        }

        /// <summary>
        /// Flags tested by the four Allow properties. They are saved as a long.
        /// </summary>
        public TextEditCapabilities Capabilities { get; set; }

        public bool AllowMouseOver { get { return TextEditCapabilitiesFunctions.MouseOver(Capabilities); } }
        public bool AllowMouseDown { get { return TextEditCapabilitiesFunctions.MouseDown(Capabilities); } }
        public bool AllowSelected { get { return TextEditCapabilitiesFunctions.Selected(Capabilities); } }
        public bool AllowDisabled { get { return TextEditCapabilitiesFunctions.Disabled(Capabilities); } }

        /// <summary>
        /// checkValues is ignored here; only states allowed by the target's Capabilities can
        /// produce a change.
        /// </summary>
        public override StyleProp GetEdit(StyleProp objProp, bool checkValues)
        {
            if (!objProp.Available || !Overridden || Indeterminate) return null;
            var prop = (StateStylesStyleProp)objProp;
            return HasChange(prop) ? GetCopyForEdit(prop) : null;
        }

        /// <summary>
        /// Checks the four states in order and stops at the first one that changed.
        /// </summary>
        private bool HasChange(StateStylesStyleProp prop)
        {
            return StateHasChange(StyleState.MouseOver, prop) || StateHasChange(StyleState.MouseDown, prop) || StateHasChange(StyleState.Selected, prop) || StateHasChange(StyleState.Disabled, prop);
        }

        /// <summary>
        /// The target's style for the state is copied into a fresh non-overridden WidgetStyle and
        /// limited to the target's capabilities before comparing. If this property has no style for
        /// the state, there is a change only when that normalized style is not empty.
        /// </summary>
        private bool StateHasChange(StyleState state, StateStylesStyleProp prop)
        {
            if (!state.GetAllowed(prop.Capabilities)) return false;
            var thisValue = Value[state];
            var otherStyle = WidgetStyle.GetNonOverriddenStyle(null, "");
            otherStyle.CopyStylePropertiesFrom(prop.Value[state], false);
            otherStyle.UpdateAvailability(prop.Capabilities);
            if (thisValue == null) return !Style.IsNullOrEmpty(otherStyle);
            
            var styleEdit = thisValue.GetEdit<WidgetStyle>(otherStyle, true);
            return styleEdit != null;
        }

        public override void CopyAvailableFrom(StyleProp other)
        {
            if (other == null) return;
            var styleProp = (StateStylesStyleProp)other;
            this.Available = other.Available;
            this.Capabilities = styleProp.Capabilities;
        }

        /// <summary>
        /// Starts from an empty list and fills only the states that yield an edit. The current
        /// Overridden flag is carried over.
        /// </summary>
        protected override StyleProp<StateStylesList> GetCopyForEdit(StyleProp<StateStylesList> objProp)
        {
            var prop = (StateStylesStyleProp)objProp;
            var newProp = new StateStylesStyleProp(new StateStylesList(), Name, Overridden);
            GetStateCopyForEdit(StyleState.MouseOver, prop, newProp);
            GetStateCopyForEdit(StyleState.MouseDown, prop, newProp);
            GetStateCopyForEdit(StyleState.Selected, prop, newProp);
            GetStateCopyForEdit(StyleState.Disabled, prop, newProp);
            return newProp;
        }

        /// <summary>
        /// Skips states that the target disallows and states with no style here. Otherwise it
        /// stores the unchecked edit, owned by this style's owner, or null when the edit is empty.
        /// </summary>
        private void GetStateCopyForEdit(StyleState state, StateStylesStyleProp objProp, StateStylesStyleProp newProp)
        {
            if (!state.GetAllowed(objProp.Capabilities)) return;
            var thisValue = Value[state];
            var otherStyle = WidgetStyle.GetNonOverriddenStyle(null, "");
            otherStyle.CopyStylePropertiesFrom(objProp.Value[state], false);
            otherStyle.UpdateAvailability(objProp.Capabilities);
            if (thisValue == null) return;
            var styleEdit = thisValue.GetEdit<WidgetStyle>(otherStyle, false);
            styleEdit.SetOwner(thisValue.Owner);
            newProp.Value[state] = styleEdit.IsEmpty() ? null : styleEdit;
        }

        /// <summary>
        /// Capabilities is widened to long for saving, and LoadFromKeyedDictionary casts it back.
        /// </summary>
        public override KeyedDictionary GetKeyedDictionary()
        {
            var dict = base.GetKeyedDictionary();
            dict["Capabilities"] = (long)Capabilities;
            return dict;
        }

        protected override void LoadFromKeyedDictionary(KeyedDictionary dict)
        {
            base.LoadFromKeyedDictionary(dict);
            Capabilities = (TextEditCapabilities)(long)dict["Capabilities"];
        }

        /// <summary>
        /// Same two-step load as the base class: construct first, then read from the dictionary.
        /// </summary>
        public static StateStylesStyleProp Load(KeyedDictionary propDict)
        {
            var prop = new StateStylesStyleProp();
            prop.LoadFromKeyedDictionary(propDict);
            return prop;
        }
    }
}
