/*
 * Loads, saves and converts a set of legacy control style properties, each mapped to a value whose
 * stored form depends on the property and on the version that saved the file. LoadObjectData
 * decodes each entry through GetValueForSaveable. Fills from some older files are held as
 * references until OnLoadComplete or GetStyle calls ConvertFills. CommitObjectData writes every
 * value in the newest form, and GetStyle turns the set into a WidgetStyle that overrides only the
 * stored properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.Linq.Collections;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.Drawing;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
	/// <summary>
	/// Contains a value set without a compact format, used for setting control style properties.
	/// </summary>
	internal class LegacyStylePropertyValueSet : PersistableObject
	{
		/// <summary>
		/// Sorted by enum value, so saving writes the properties in a fixed order.
		/// </summary>
		private readonly SortedDictionary<LegacyStyleProperty, Object> _PropertyToValue = new SortedDictionary<LegacyStyleProperty, Object>();
		private readonly TypedHashtable<LegacyStyleProperty, InternalObjectReference> _TempPropToLegacyFill = new TypedHashtable<LegacyStyleProperty, InternalObjectReference>();

		public LegacyStylePropertyValueSet(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		[ComVisibleAttribute(true)]
		public override string TypeName
		{
			[ComVisibleAttribute(true)]
			get { return "Quaratia:StylePropertyValueSet"; }
		}

		private Object GetValueForSaveable(LegacyStyleProperty prop, Saveable val)
		{
			switch (prop)
			{
				case LegacyStyleProperty.Fill:
				case LegacyStyleProperty.BorderFill:
				case LegacyStyleProperty.ForeGroundFill:
				   // Convert color to fill, up to 4.7 stored only colors in styles
					if(AssociatedContext.PackageContext.SavedVersion < new Version(4,8))
					{
						return new SolidFill(AxColor.FromArgb((int)((Scalar)val).Value));
					}
					if(AssociatedContext.PackageContext.SavedVersion <= new Version(5,2,0,0))
					{
						_TempPropToLegacyFill.Add(prop, (InternalObjectReference) val);
						return val;
					}
					return SavingFunctions.LoadFillFromKeyedDictionary((KeyedDictionary) val);
				case LegacyStyleProperty.FontName:
				case LegacyStyleProperty.FontSize:
				case LegacyStyleProperty.Bold:
				case LegacyStyleProperty.Italic:
				case LegacyStyleProperty.Underline:
				case LegacyStyleProperty.BorderWidth:
					return ((Scalar)val).Value;
				case LegacyStyleProperty.HorizontalAlignment:
				case LegacyStyleProperty.VerticalAlignment:
					return AlignmentFunctions.GetStringAlignment(((Scalar) val).Value.ToString());
				case LegacyStyleProperty.LinePattern:
					return (ConnectorLineStyle)((Scalar) val).Value;
				case LegacyStyleProperty.LineEnds:
					var p = (OrderedList) val;
					ArrowPair p2 = new ArrowPair{First = (ConnectorArrowStyle)((Scalar) p[0]).Value, Second =(ConnectorArrowStyle)((Scalar) p[1]).Value};
					return p2;
			}
			// Properties not handled above load as null.
			return null;
		}

		/// <summary>
		/// Writes the values back in the form LoadObjectData reads for the current version.
		/// </summary>
		[ComVisibleAttribute(true)]
		public override void CommitObjectData()
		{
			KeyedDictionary td = new KeyedDictionary();
			foreach (var pair in _PropertyToValue)
				td.SaveEntry(new Scalar((int)pair.Key), GetSaveableForValue(pair.Value));
			AssociatedContext.SaveEntry("properties-to-values", td);
		}

		private static Saveable GetSaveableForValue(Object val)
		{
			// Types are tested in order; anything else, such as font names, sizes and booleans, is
			// wrapped in a plain Scalar.
			if (val is Fill)
				return SavingFunctions.GetFillKeyedDictionary((Fill)val);
			if (val is AxStringAlignment)
				return new Scalar(AlignmentFunctions.GetString((AxStringAlignment)val));
			if (val is ConnectorLineStyle)
				return new Scalar((int)(ConnectorLineStyle)val);
			if (val is ArrowPair)
			{
				var pair = (ArrowPair)val;
				var list = new OrderedList();
				list.Add(new Scalar((int)pair.First));
				list.Add(new Scalar((int)pair.Second));
				return list;
			}
			return new Scalar(val);
		}

		[ComVisibleAttribute(true)]
		public override void LoadObjectData()
		{
			KeyedDictionary td = (KeyedDictionary)AssociatedContext.GetEntry("properties-to-values");
			foreach (Scalar key in td.Keys)
			{
				LegacyStyleProperty t = (LegacyStyleProperty)(int)key.Value;
				_PropertyToValue[t] = GetValueForSaveable(t, td.GetEntry(key));
			}
		}

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);
			// Resolves the pending fill references once loading has finished.
			ConvertFills();
		}

		private void ConvertFills()
		{
			foreach(var p in _TempPropToLegacyFill)
			{
				_PropertyToValue[p.Key] = SavingFunctions.LoadFillFromLegacyFill((LegacyFill)p.Value.ReferredObject);
			}
			// Clearing the table means a later call, such as the one in GetStyle, has nothing left
			// to convert.
			_TempPropToLegacyFill.Clear();
		}



		[ComVisibleAttribute(true)]
		public static WidgetStyle GetStyle(LegacyStylePropertyValueSet set, float dpi)
		{
			if (set == null)
			{
				return null;
			}
			// Converts any fills still pending, so no raw reference reaches the style.
			set.ConvertFills();
			WidgetStyle ws = WidgetStyle.GetNonOverriddenStyle(set.Owner, string.Empty);
			foreach (LegacyStyleProperty sp in set._PropertyToValue.Keys)
			{
				// Finds the matching style property by name; for example, FontSize maps to
				// FontSizeProp. A property with no such counterpart makes GetProperty return null.
				StyleProp s2 = (StyleProp) typeof(WidgetStyle).GetProperty(sp + "Prop").GetValue(ws,null);
				s2.Overridden = true;
				s2.ValueAsObject = set._PropertyToValue[sp];
			}
			if (ws.FontSizeProp.Overridden){
				// Stored font sizes are rescaled for the given dpi, and sizes that are not
				// overridden are left alone.
				ws.FontSizeProp.Value = AxFont.ConvertToNewDpiSystem(ws.FontSizeProp.Value, dpi);
			}
			// Leaves only the properties set from this value set.
			ws.RemoveNonOverriddenProps();
			return ws;
		}
	}
}
