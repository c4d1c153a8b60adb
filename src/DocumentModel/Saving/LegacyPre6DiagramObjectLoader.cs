/*
 * Reads a pre-6 diagram object's saved position, flags and style overrides, then turns them into a
 * WidgetStyle once the document has loaded. The constructor sets the object's plain fields at once
 * and collects per-property overrides in a dictionary whose encoding depends on the saved version.
 * Fills saved from 4.8 up to 5.2 are kept as legacy fill objects and converted only in
 * DoOnLoadComplete. DoOnLoadComplete applies the base style, the overrides, text formatting and
 * interaction-state styles, then hands the style to the page styles loader for syncing. Tree nodes
 * and their contained button shapes exchange override dictionaries so whichever completes later
 * can see the other's values.
 */
using System;
using System.Collections.Generic;
using Quaratia.Constants;
using Quaratia.DocumentModel.Drawing;
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving
{
	/// <summary>
	/// Persistable loader for pre-6 saved diagram objects
	/// </summary>
	internal class LegacyPre6DiagramObjectLoader
	{
		#region Ctors

		/// <summary>
		/// The basic fields are loaded first because they may set IsContained. That flag later
		/// decides whether a fresh MyStyle is created here and whether the interaction map and
		/// annotation are read.
		/// </summary>
		public LegacyPre6DiagramObjectLoader(ObjectPersistenceContext context, DiagramObject obj, LegacyPagePre6StylesLoader oldStylesLoader)
		{
			LoadLegacyPre6DiagramObjects(context, obj);

			_Pre6PageStyles = oldStylesLoader;

			_StyleOverrides = new Dictionary<StyleDefinitions, object>();

			// Dereferenced without a null check, so every saved object has to carry a
			// "style-overrides" entry.
			KeyedDictionary styleOverrides = (KeyedDictionary)context.GetEntry("style-overrides");

			// Saves from 5.2 on store fills as keyed dictionaries that can be converted straight
			// away.
			if (context.PackageContext.SavedVersion >= new Version(5, 2, 0, 0))
			{
				if (styleOverrides.ContainsKey(BORDER_FILL_KEY))
					_StyleOverrides[StyleDefinitions.BORDER_FILL] = SavingFunctions.LoadFillFromKeyedDictionary((KeyedDictionary) styleOverrides.GetEntry(BORDER_FILL_KEY));

				if (styleOverrides.ContainsKey(FILL_KEY))
					_StyleOverrides[StyleDefinitions.FILL] = SavingFunctions.LoadFillFromKeyedDictionary((KeyedDictionary)styleOverrides.GetEntry(FILL_KEY));

				if (styleOverrides.ContainsKey("fore-color"))
					_StyleOverrides[StyleDefinitions.FORE_GROUND_FILL] = SavingFunctions.LoadFillFromKeyedDictionary((KeyedDictionary)styleOverrides.GetEntry("fore-color"));
			}
			else if (context.PackageContext.SavedVersion >= new Version(4, 8) && context.PackageContext.SavedVersion <= new Version(5, 2, 0, 0))
			{
				// From 4.8 up to 5.2 the fills are references to legacy fill objects; they are
				// held in temp fields and converted in DoOnLoadComplete.
				if (styleOverrides.ContainsKey(BORDER_FILL_KEY))
					_TempBorderFill = (LegacyFill)((InternalObjectReference)styleOverrides.GetEntry(BORDER_FILL_KEY)).ReferredObject;

				if (styleOverrides.ContainsKey(FILL_KEY))
					_TempFill = (LegacyFill)((InternalObjectReference)styleOverrides.GetEntry(FILL_KEY)).ReferredObject;

				if (styleOverrides.ContainsKey("fore-color"))
					_TempFontFill = (LegacySolidFill)((InternalObjectReference)styleOverrides.GetEntry("fore-color")).ReferredObject;
			}
			else
			{
				// Older saves store plain ARGB integers. Any border colour with zero alpha becomes
				// Transparent whatever its RGB; for example, 0x00FF0000 gives Transparent.
				if (styleOverrides.ContainsKey("border-color"))
				{
					AxColor borderColor = AxColor.FromArgb((int)((Scalar)styleOverrides.GetEntry("border-color")).Value);
					if (borderColor.A == 0)
						borderColor = AxColor.Transparent;
					_StyleOverrides[StyleDefinitions.BORDER_FILL] = new SolidFill(borderColor);
				}

				if (styleOverrides.ContainsKey(FILL_KEY))
				{
                    // Unlike the border, the fill is only swapped for Transparent when its ARGB
                    // equals TRANSPARENT_ARGB exactly.
                    AxColor fillColor = AxColor.FromArgb((int)((Scalar)styleOverrides.GetEntry(FILL_KEY)).Value);
                    if (fillColor.ToArgb() == TRANSPARENT_ARGB)
                        fillColor = AxColor.Transparent;
                    _StyleOverrides[StyleDefinitions.FILL] = new SolidFill(fillColor);
                }

				if (styleOverrides.ContainsKey("fore-color"))
					_StyleOverrides[StyleDefinitions.FORE_GROUND_FILL] = new SolidFill(AxColor.FromArgb((int)((Scalar)styleOverrides.GetEntry("fore-color")).Value));
			}

            // DoOnLoadComplete looks this name up first as a legacy custom style name, then as a
            // current name.
            _CustomStyleName = (string)context["custom-style-name"];

			// Each remaining override has the same encoding in every version and adds an entry
			// only when its key is present.
			if (styleOverrides.ContainsKey("font-name"))
                _StyleOverrides[StyleDefinitions.FONT_NAME] = ((Scalar)styleOverrides.GetEntry("font-name")).Value;

            if (styleOverrides.ContainsKey("font-size"))
                _StyleOverrides[StyleDefinitions.FONT_SIZE] = (float)((Scalar)styleOverrides.GetEntry("font-size")).Value;

            // Booleans are parsed from the value's text, which bool.Parse accepts in any case.
            if (styleOverrides.ContainsKey("font-bold"))
                _StyleOverrides[StyleDefinitions.BOLD] = bool.Parse(((Scalar)styleOverrides.GetEntry("font-bold")).Value.ToString());

            if (styleOverrides.ContainsKey("font-italic"))
                _StyleOverrides[StyleDefinitions.ITALIC] = bool.Parse(((Scalar)styleOverrides.GetEntry("font-italic")).Value.ToString());

            if (styleOverrides.ContainsKey("font-underline"))
                _StyleOverrides[StyleDefinitions.UNDERLINE] = bool.Parse(((Scalar)styleOverrides.GetEntry("font-underline")).Value.ToString());

			if (styleOverrides.ContainsKey("border-width"))
				_StyleOverrides[StyleDefinitions.BORDER_WIDTH] = (float)((Scalar)styleOverrides.GetEntry("border-width")).Value;

			if (styleOverrides.ContainsKey("vertical-alignment"))
                _StyleOverrides[StyleDefinitions.VERTICAL_ALIGNMENT] = AlignmentFunctions.GetStringAlignment((string)((Scalar)styleOverrides.GetEntry("vertical-alignment")).Value);

			if (styleOverrides.ContainsKey("horizontal-alignment"))
				_StyleOverrides[StyleDefinitions.HORIZONTAL_ALIGNMENT] = AlignmentFunctions.GetStringAlignment((string)((Scalar)styleOverrides.GetEntry("horizontal-alignment")).Value);

			if (styleOverrides.ContainsKey("line-pattern"))
                _StyleOverrides[StyleDefinitions.LINE_PATTERN] = (ConnectorLineStyle)((Scalar)styleOverrides.GetEntry("line-pattern")).Value;

			// Only the start key is checked, so "end-line-end" has to be present whenever
			// "start-line-end" is.
			if (styleOverrides.ContainsKey("start-line-end"))
			{
				ConnectorArrowStyle start = (ConnectorArrowStyle)((Scalar)styleOverrides.GetEntry("start-line-end")).Value;
				ConnectorArrowStyle end = (ConnectorArrowStyle)((Scalar)styleOverrides.GetEntry("end-line-end")).Value;
				_StyleOverrides[StyleDefinitions.LINE_ENDS] = new ArrowPair(start, end);
			}

			//Mouse over state changes
			var mouseOverReference = (InternalObjectReference)context.GetEntry("mouseover-overrides");
			// Each state reference is optional; a missing one leaves its set null, and that null
			// is later passed on to GetStyle.
			if (mouseOverReference != null)
			{
				_MouseOverSet = (LegacyStylePropertyValueSet)mouseOverReference.ReferredObject;
			}

			//Mouse down state changes
			var mouseDownReference = (InternalObjectReference)context.GetEntry("mousedown-overrides");
			if (mouseDownReference != null)
			{
				_MouseDownSet = (LegacyStylePropertyValueSet)mouseDownReference.ReferredObject;
			}

			//Selected state changes
			var selectedReference = (InternalObjectReference)context.GetEntry("selected-overrides");
			if (selectedReference != null)
			{
				_SelectedSet = (LegacyStylePropertyValueSet)selectedReference.ReferredObject;
			}

			//Disabled state changes
			var disabledReference = (InternalObjectReference)context.GetEntry("disabled-overrides");
			if (disabledReference != null)
			{
				_DisabledSet = (LegacyStylePropertyValueSet)disabledReference.ReferredObject;
			}

			// Free-standing objects get a new non-overridden style now, which DoOnLoadComplete
			// fills in and reassigns.
			if (!obj.IsContained)
			{
				obj.MyStyle = WidgetStyle.GetNonOverriddenStyle(obj.Owner, "");
			}
		}

		#endregion

		#region InteractionMap and Annotation handling

		/// <summary>
		/// Copies location, lock and interaction flags straight onto the object. Missing
		/// can-be-selected, allow-move and visible-in-editor entries default to true.
		/// </summary>
		private static void LoadLegacyPre6DiagramObjects(ObjectPersistenceContext context, DiagramObject obj)
		{
			obj._Location.X = (float)((Scalar)context["location-x"]).Value;
			obj._Location.Y = (float)((Scalar)context["location-y"]).Value;
			// Exact comparison with Boolean.TrueString ("True"), so any other text, including
			// "true", reads as unlocked.
			obj.IsLocked = (Boolean.TrueString == ((Scalar)context["is-locked"]).Value.ToString());

			Scalar canBeSelected = (Scalar)context["can-be-selected"];
			obj.CanBeSelected = canBeSelected != null ? Boolean.Parse(canBeSelected.Value.ToString()) : true;

			//fixing button and textbox mouse selection
			if (!obj.CanBeSelected)
			{
				// Rich text objects and buttons that cannot be selected are treated as contained.
				// That skips their interaction map, their annotation and the setup of their own
				// style.
				if (obj is RichTextObject || obj is ButtonShape)
				{
					obj.IsContained = true;
				}
			}
			Scalar allowMove = (Scalar)context["allow-move"];
			obj.AllowMove = allowMove != null ? Boolean.Parse(allowMove.Value.ToString()) : true;

			Scalar visibleInEditorEntry = (Scalar)context.GetEntry("visible-in-editor");
			obj.VisibleInEditor = visibleInEditorEntry != null ? Boolean.Parse(visibleInEditorEntry.Value.ToString()) : true;

			#region Fix Selected Style Group

			obj.SelectedStyleGroup = "";

			#endregion

			if (!obj.IsContained)
			{
				// Both references are dereferenced without a null check, so free-standing objects
				// have to carry both entries.
				obj.InteractionMap = (InteractionTreeMap)((ObjectReference)context["interactionmap"]).ReferredObject;
				obj.Annotation = (Annotation)((ObjectReference)context["annotation"]).ReferredObject;
			}
		}

		#endregion

		#region DoOnLoadComplete

		/// <summary>
		/// Runs once the referenced objects exist. It converts any held legacy fills into
		/// overrides, then either builds a free-standing object's style or passes a contained
		/// button's state styles and overrides to its parent tree node.
		/// </summary>
		[ComVisible(true)]
		public void DoOnLoadComplete(DiagramObject obj)
		{
			// A converted legacy fill replaces any override with the same key. Each temp fill is
			// disposed and cleared, so a repeated call skips it.
			if (_TempFontFill != null)
			{
                _StyleOverrides[StyleDefinitions.FORE_GROUND_FILL] = SavingFunctions.LoadFillFromLegacyFill(_TempFontFill);
				_TempFontFill.Dispose();
				_TempFontFill = null;
			}

			if (_TempFill != null)
			{
				_StyleOverrides[StyleDefinitions.FILL] = SavingFunctions.LoadFillFromLegacyFill(_TempFill);
				_TempFill.Dispose();
				_TempFill = null;
			}

			if (_TempBorderFill != null)
			{
				_StyleOverrides[StyleDefinitions.BORDER_FILL] = SavingFunctions.LoadFillFromLegacyFill(_TempBorderFill);
				_TempBorderFill.Dispose();
				_TempBorderFill = null;
			}

			if (!obj.IsContained)
			{
				// This is the style created in the constructor; it is edited in place and assigned
				// back at the end.
				WidgetStyle style = obj.MyStyle;
				style.UpdateAvailability(obj);

                WidgetStyle customStyle = obj.ParentDocument.StyleSheet.GetCustomStyleFromLegacyName(_CustomStyleName) ?? obj.ParentDocument.StyleSheet.GetCustomStyleFromName(_CustomStyleName);

				// Falls back to the default style GUID when neither lookup finds a custom style.
				style.GetProp(StyleDefinitions.BASE_STYLE).ValueAsObject = customStyle != null ? customStyle.Id : StyleSheet.DEFAULT_STYLE_GUID;

				//Apply the loaded style overrides.
				foreach (KeyValuePair<StyleDefinitions, object> entry in _StyleOverrides)
					style.GetProp(entry.Key).ValueAsObject = entry.Value;

				// Only a font size this style overrides is rescaled from the legacy base DPI;
				// inherited sizes stay as they are.
				if (style.FontSizeProp.Overridden)
					style.FontSizeProp.Value = AxFont.ConvertToNewDpiSystem(style.FontSizeProp.Value , obj.ParentDocument.LegacyDocumentBaseDPI );

				// Finds the rich text panel that supplies text formatting: the object itself, a
				// text rectangle's panel, or the panel of a non-root tree node's contained button.
				// List objects instead get repaired against their type's default style.
				RichTextPanel rtp = obj as RichTextPanel;
				if (rtp == null)
				{
					TextRectangleBase tr = obj as TextRectangleBase;
					if (tr != null)
					{
						rtp = tr.RichTextPanel;
					}
					else
					{
						// Pull TreeNode formatting from the contained button shape
						TreeNodeObject node = obj as TreeNodeObject;
						// Root tree nodes get no panel and no copied values.
						if (node != null && !node.IsRoot)
						{
							ButtonShape shape = node.ContainedButtonShape;
							rtp = shape.RichTextPanel;

							// The node pulls the button's overrides here if the button's loader
							// exists; in the contained-button branch below, the button pushes them
							// to the node instead.
							if (shape.LegacyPre6Loader != null)
							{
								_ContainedItemStyleOverrides = shape.LegacyPre6Loader._StyleOverrides;
							}

							// With no custom base style, fill, border fill, border width and line
							// pattern come from the node's own override, else the button's
							// override, else the ButtonShape default style.
							if (customStyle == null)
							{
								WidgetStyle widgetStyle = obj.ParentDocument.StyleSheet.GetDefaultStyle("Quaratia:DiagramObject:ButtonShape");
								CopyFromIfNecessary(StyleDefinitions.FILL, style, widgetStyle);
								CopyFromIfNecessary(StyleDefinitions.BORDER_FILL, style, widgetStyle);
								CopyFromIfNecessary(StyleDefinitions.BORDER_WIDTH, style, widgetStyle);
								CopyFromIfNecessary(StyleDefinitions.LINE_PATTERN, style, widgetStyle);
							}
						}
						else
						{
							ListObject mast = obj as ListObject;
							if (mast != null)
							{
								style.Repair(obj.ParentDocument.StyleSheet.GetDefaultStyle(obj.TypeName));
							}
						}
					}
				}
				else
				{
					// A rich text panel gets a transparent fill, replacing any fill override
					// applied above.
					style.Fill = SolidFill.Transparent;
				}

				// Pull text formatting from the rich text panel found above.
				if (rtp != null && !rtp.AttributedString.IsEmpty())
				{
					// Only non-empty text supplies formatting; otherwise the style keeps its
					// current properties.
					style.CopyStylePropertiesFrom(rtp.AttributedString.Style, false);
				}

				//Mouse over state changes
				// TreeNodes save the state overrides on their own.
				if (!(obj is TreeNodeObject))
				{
					// State styles are built from the sets read in the constructor and scaled from
					// the legacy base DPI.
					var baseDpi = obj.ParentDocument.LegacyDocumentBaseDPI;

					StateStylesList stateList = new StateStylesList();
					stateList[StyleState.MouseOver] = LegacyStylePropertyValueSet.GetStyle(_MouseOverSet, baseDpi);
					stateList[StyleState.MouseDown] = LegacyStylePropertyValueSet.GetStyle(_MouseDownSet, baseDpi);
					stateList[StyleState.Selected] = LegacyStylePropertyValueSet.GetStyle(_SelectedSet, baseDpi);
					stateList[StyleState.Disabled] = LegacyStylePropertyValueSet.GetStyle(_DisabledSet, baseDpi);
					style.StateStylesProp.ValueOverridden = stateList;
				}

				// Has to run before the page styles loader's DoOnLoadComplete nulls its style
				// lists.
				_Pre6PageStyles.SyncMyStyle(style, _CustomStyleName, obj.TypeName);

				// Set myStyle last.
				obj.MyStyle = style;
			}
			else if (obj is ButtonShape)
			{
				// A contained button writes its state styles onto its parent's style. The cast
				// below means the parent has to be a TreeNodeObject.
				var baseDpi = obj.ParentDocument.LegacyDocumentBaseDPI;

				StateStylesList stateList = new StateStylesList();
				stateList[StyleState.MouseOver] = LegacyStylePropertyValueSet.GetStyle(_MouseOverSet, baseDpi);
				stateList[StyleState.MouseDown] = LegacyStylePropertyValueSet.GetStyle(_MouseDownSet, baseDpi);
				stateList[StyleState.Selected] = LegacyStylePropertyValueSet.GetStyle(_SelectedSet, baseDpi);
				stateList[StyleState.Disabled] = LegacyStylePropertyValueSet.GetStyle(_DisabledSet, baseDpi);
				((DiagramObject)obj.Parent).MyStyle.StateStylesProp.ValueOverridden = stateList;

				//overridden styles are handled as contained to hold correct parent style
				TreeNodeObject tno = (TreeNodeObject)obj.Parent;
				var loader = tno.LegacyPre6Loader;

				// Without a legacy loader on the parent, the button's overrides are not shared.
				if (loader != null)
				{
					loader._ContainedItemStyleOverrides = _StyleOverrides;
				}
			}
		}

		/// <summary>
		/// Leaves the property alone when this node has its own override. Otherwise a contained
		/// button override wins over the source style. Example: with no node override for
		/// BORDER_WIDTH and a button override of it, the button's value is used; with neither,
		/// from's value is used.
		/// </summary>
		private void CopyFromIfNecessary(StyleDefinitions propDef, Style to, Style from)
		{
            if (!_StyleOverrides.ContainsKey( propDef ))
            {
                StyleProp prop = to.GetProp( propDef );

                object val;
                if (_ContainedItemStyleOverrides == null || !_ContainedItemStyleOverrides.ContainsKey( propDef ))
                {
                    val = from.GetProp(propDef).ValueAsObject;
                }
                else
                {
                    val = _ContainedItemStyleOverrides[propDef];
                }

                prop.ValueAsObject = val;
            }
		}

        #endregion

        #region Fields

        /// <summary>
        /// Legacy fill value that is mapped to Transparent.
        /// </summary>
        private const int TRANSPARENT_ARGB = 0x00FFFFFF;
        private const string FILL_KEY = "fill-color";
        private const string BORDER_FILL_KEY = "border-fill";

        /// <summary>
        /// Values are typed for direct assignment to StyleProp.ValueAsObject: fills, fonts,
        /// numbers, alignments, line styles and arrow pairs.
        /// </summary>
        private readonly Dictionary<StyleDefinitions, object> _StyleOverrides;
        /// <summary>
        /// The contained button's overrides, shared with its parent tree node; null until one side
        /// links them.
        /// </summary>
        private Dictionary<StyleDefinitions, object> _ContainedItemStyleOverrides;

        private readonly string _CustomStyleName;
		
		/// <summary>
		/// Set only for saves from 4.8 up to 5.2, then converted and cleared in DoOnLoadComplete.
		/// </summary>
		private LegacyFill _TempFill;
		private LegacyFill _TempBorderFill;
		private LegacyFill _TempFontFill;

		//Interaction states
		private readonly LegacyStylePropertyValueSet _MouseOverSet;
		private readonly LegacyStylePropertyValueSet _MouseDownSet;
		private readonly LegacyStylePropertyValueSet _SelectedSet;
		private readonly LegacyStylePropertyValueSet _DisabledSet;

		/// <summary>
		/// Page-level loader used for the final SyncMyStyle call.
		/// </summary>
		private readonly LegacyPagePre6StylesLoader _Pre6PageStyles;
        
		#endregion
	}
}
