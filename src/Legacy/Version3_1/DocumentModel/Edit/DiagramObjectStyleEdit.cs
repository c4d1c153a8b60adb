/*
 * An undoable style change to one diagram object, built on key/value tables of style properties.
 * The constructor copies the requested new values and snapshots all twelve current style values
 * from the object. Commit applies the new table and RollBack applies the old table, and each then
 * calls its base. Because the values are applied before the base Commit runs, the "after"
 * rectangle measured there reflects the new style.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Edit
{
    [Serializable]
    internal class DiagramObjectStyleEdit : DiagramObjectEdit
    {
        /// <summary>
        /// This table may hold any subset of the style keys. A property whose key is absent is left
        /// as it is on Commit.
        /// </summary>
        private Hashtable _NewValues;
        /// <summary>
        /// This table is always filled with all twelve keys in the constructor, so RollBack
        /// restores every style property, not just the ones this edit changed.
        /// </summary>
        private Hashtable _OldValues = new Hashtable();


        public DiagramObjectStyleEdit(DiagramObject obj, Hashtable newValues) : base(obj)
        {
            // The caller's table is cloned so that later changes to it do not alter what Commit
            // applies. Hashtable.Clone is shallow, so the values themselves are shared. A null
            // table throws here.
            _NewValues = (Hashtable)newValues.Clone();
            // This runs after the base constructor has set EditedObject, so the snapshot reads the
            // object's current values.
            LoadValuesToTable(_OldValues);
        }

        /// <summary>
        /// Each key is handled on its own, and a setter runs only when the stored value differs
        /// from the current one. Values are unboxed with exact casts, so FontSize and BorderWidth
        /// must be boxed floats: a boxed double throws InvalidCastException. The colours must be
        /// Color values and the alignments must be StringAlignment values.
        /// </summary>
        private void SetValuesFromTable(Hashtable t)
        {
            if (t.Contains("StyleName"))
            {
                string newStyleName = (string)t["StyleName"];
                // Equals is called on the stored value, so a null StyleName in the table is not
                // accepted.
                if (!newStyleName.Equals(EditedObject.StyleName))
                {
                    EditedObject.StyleName = newStyleName;
                }
            }
            if (t.ContainsKey("Bold"))
            {
                bool newBold = (bool)t["Bold"];
                if (newBold != EditedObject.Bold)
                {
                    EditedObject.Bold = newBold;
                }
            }
            if (t.ContainsKey("Italic"))
            {
                bool newItalic = (bool)t["Italic"];
                if (newItalic != EditedObject.Italic)
                {
                    EditedObject.Italic = newItalic;
                }
            }
            if (t.ContainsKey("Underline"))
            {
                bool newUnderline = (bool)t["Underline"];
                if (newUnderline != EditedObject.Underline)
                {
                    EditedObject.Underline = newUnderline;
                }
            }
            if (t.ContainsKey("FontName"))
            {
                string newFontName = (string)t["FontName"];
                if (newFontName != EditedObject.FontName)
                {
                    EditedObject.FontName = newFontName;
                }
            }
            if (t.ContainsKey("FontSize"))
            {
                float newFontSize = (float)t["FontSize"];
                if (newFontSize != EditedObject.FontSize)
                {
                    EditedObject.FontSize = newFontSize;
                }
            }
            if (t.ContainsKey("ForeColor"))
            {
                Color newForeColor = (Color)t["ForeColor"];
                if (newForeColor != EditedObject.ForeColor)
                {
                    EditedObject.ForeColor = newForeColor;
                }
            }
            if (t.ContainsKey("FillColor"))
            {
                Color newFillColor = (Color)t["FillColor"];
                if (newFillColor != EditedObject.FillColor)
                {
                    EditedObject.FillColor = newFillColor;
                }
            }
            if (t.ContainsKey("BorderColor"))
            {
                Color newBorderColor = (Color)t["BorderColor"];
                if (newBorderColor != EditedObject.BorderColor)
                {
                    EditedObject.BorderColor = newBorderColor;
                }
            }
            if (t.ContainsKey("BorderWidth"))
            {
                float newBorderWidth = (float)t["BorderWidth"];
                if (newBorderWidth != EditedObject.BorderWidth)
                {
                    EditedObject.BorderWidth = newBorderWidth;
                }
            }
            if (t.ContainsKey("VerticalAlignment"))
            {
                StringAlignment newAlignment = (StringAlignment)t["VerticalAlignment"];
                if (newAlignment != EditedObject.VerticalAlignment)
                {
                    EditedObject.VerticalAlignment = newAlignment;
                }
            }
            if (t.ContainsKey("HorizontalAlignment"))
            {
                StringAlignment newAlignment = (StringAlignment)t["HorizontalAlignment"];
                if (newAlignment != EditedObject.HorizontalAlignment)
                {
                    EditedObject.HorizontalAlignment = newAlignment;
                }
            }
        }
        /// <summary>
        /// The keys written here are exactly the ones SetValuesFromTable reads, so a snapshot taken
        /// here can be applied back without loss.
        /// </summary>
        private void LoadValuesToTable(Hashtable t)
        {
            t["StyleName"] = EditedObject.StyleName;
            t["Bold"] = EditedObject.Bold;
            t["Italic"] = EditedObject.Italic;
            t["Underline"] = EditedObject.Underline;
            t["FontName"] = EditedObject.FontName;
            t["FontSize"] = EditedObject.FontSize;
            t["ForeColor"] = EditedObject.ForeColor;
            t["FillColor"] = EditedObject.FillColor;
            t["VerticalAlignment"] = EditedObject.VerticalAlignment;
            t["HorizontalAlignment"] = EditedObject.HorizontalAlignment;
            t["BorderColor"] = EditedObject.BorderColor;
            t["BorderWidth"] = EditedObject.BorderWidth;
        }


        [ComVisibleAttribute(true)]
        public override void Commit()
        {
            // The new values go onto the object before base.Commit measures the "after" rectangle
            // and raises Committed.
            SetValuesFromTable(_NewValues);
            base.Commit();
        }
        [ComVisibleAttribute(true)]
        public override void RollBack()
        {
            // The full snapshot is reapplied, and then listeners are notified through RolledBack.
            SetValuesFromTable(_OldValues);
            base.RollBack();
        }
    }
}
