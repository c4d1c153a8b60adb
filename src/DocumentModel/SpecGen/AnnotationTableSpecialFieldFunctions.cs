/*
 * Converts AnnotationTableSpecialField values to and from three kinds of text: compact keys such
 * as "PageMasterId", localized friendly names looked up through
 * Quaratia.International.Local.GetString, and legacy names such as "Page/Master Id". The legacy
 * names are exactly the untranslated lookup keys that the friendly-name methods pass to GetString.
 * Every string-to-enum method returns (AnnotationTableSpecialField)(-1) for text it does not know,
 * and every enum-to-string method returns "" for a value outside its thirteen cases. IdentToLabel
 * chains GetEnum and GetFriendlyName to turn a compact key into display text. Apart from GetString
 * and GetEnum, the methods are extension methods on string or on the enum.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.SpecGen
{
    internal static class AnnotationTableSpecialFieldFunctions
    {
        /// <summary>
        /// For each of the thirteen cases, GetEnum maps the returned key back to the same value, so
        /// the two form a round trip; for example PageMasterName gives "PageMasterName" and back.
        /// </summary>
        [ComVisibleAttribute(true)]
        public static string GetString(AnnotationTableSpecialField field)
        {
            switch (field)
            {
                case AnnotationTableSpecialField.Footnote:
                    return "Footnote";
                case AnnotationTableSpecialField.Label:
                    return "Label";
                case AnnotationTableSpecialField.Interactions:
                    return "Interactions";
                case AnnotationTableSpecialField.WidgetText:
                    return "WidgetText";
                case AnnotationTableSpecialField.WidgetTooltip:
                    return "WidgetTooltip";
                case AnnotationTableSpecialField.PageMasterId:
                    return "PageMasterId";
                case AnnotationTableSpecialField.PageMaster:
                    return "PageMaster";
                case AnnotationTableSpecialField.PageMasterName:
                    return "PageMasterName";
                case AnnotationTableSpecialField.PageMasterNumber:
                    return "PageMasterNumber";
                case AnnotationTableSpecialField.MasterBehavior:
                    return "MasterBehavior";
                case AnnotationTableSpecialField.ObjectId:
                    return "ObjectId";
                case AnnotationTableSpecialField.FootnoteNumber:
                    return "FootnoteNumber";
                case AnnotationTableSpecialField.ListOptions:
                    return "ListOptions";
                // Covers any value with no case here, including the -1 that the parsing methods
                // return, so callers get "" rather than an exception.
                default:
                    return "";
            }
        }

        [ComVisibleAttribute(true)]
        public static AnnotationTableSpecialField GetEnum(string name)
        {
            // Matching is exact and case-sensitive, so "pagemasterid" or "PageMaster Id" fall
            // through to -1; a null name also reaches the default.
            switch (name)
            {
                case "Footnote":
                    return AnnotationTableSpecialField.Footnote;
                case "Label":
                    return AnnotationTableSpecialField.Label;
                case "Interactions":
                    return AnnotationTableSpecialField.Interactions;
                case "WidgetText":
                    return AnnotationTableSpecialField.WidgetText;
                case "WidgetTooltip":
                    return AnnotationTableSpecialField.WidgetTooltip;
                case "PageMasterId":
                    return AnnotationTableSpecialField.PageMasterId;
                case "PageMaster":
                    return AnnotationTableSpecialField.PageMaster;
                case "PageMasterName":
                    return AnnotationTableSpecialField.PageMasterName;
                case "PageMasterNumber":
                    return AnnotationTableSpecialField.PageMasterNumber;
                case "MasterBehavior":
                    return AnnotationTableSpecialField.MasterBehavior;
                case "ObjectId":
                    return AnnotationTableSpecialField.ObjectId;
                case "FootnoteNumber":
                    return AnnotationTableSpecialField.FootnoteNumber;
                case "ListOptions":
                    return AnnotationTableSpecialField.ListOptions;
                default:
                    // -1 is used as a "not found" marker instead of an exception, so callers
                    // compare the cast value against -1, as IdentToLabel does.
                    return (AnnotationTableSpecialField)(-1);
            }
        }

        [ComVisibleAttribute(true)]
        public static AnnotationTableSpecialField GetEnumFromFriendlyName(this string name)
        {
            // The localized strings are fetched and compared one by one in this order on each
            // call, and the first equal one wins; a name matching none of the thirteen falls
            // through to -1 at the end. The result depends on the current localization, so a
            // friendly name saved under one language may not parse under another.
            if (name == Quaratia.International.Local.GetString("Footnote"))
            {
                return AnnotationTableSpecialField.Footnote;
            }
            if (name == Quaratia.International.Local.GetString("Label"))
            {
                return AnnotationTableSpecialField.Label;
            }
            if (name == Quaratia.International.Local.GetString("Interactions"))
            {
                return AnnotationTableSpecialField.Interactions;
            }
            // Friendly-name keys differ from the compact keys for the multi-word fields, for
            // example "Widget Text" here against "WidgetText" in GetEnum, so the two sets of text
            // are not interchangeable.
            if (name == Quaratia.International.Local.GetString("Widget Text"))
            {
                return AnnotationTableSpecialField.WidgetText;
            }
            if (name == Quaratia.International.Local.GetString("Widget ToolTip"))
            {
                return AnnotationTableSpecialField.WidgetTooltip;
            }
            if (name == Quaratia.International.Local.GetString("Page/Master Id"))
            {
                return AnnotationTableSpecialField.PageMasterId;
            }
            if (name == Quaratia.International.Local.GetString("Page/Master"))
            {
                return AnnotationTableSpecialField.PageMaster;
            }
            if (name == Quaratia.International.Local.GetString("Page/Master Name"))
            {
                return AnnotationTableSpecialField.PageMasterName;
            }
            if (name == Quaratia.International.Local.GetString("Page/Master Number"))
            {
                return AnnotationTableSpecialField.PageMasterNumber;
            }
            if (name == Quaratia.International.Local.GetString("Master Behavior"))
            {
                return AnnotationTableSpecialField.MasterBehavior;
            }
            if (name == Quaratia.International.Local.GetString("Object Id"))
            {
                return AnnotationTableSpecialField.ObjectId;
            }
            if (name == Quaratia.International.Local.GetString("Footnote Number"))
            {
                return AnnotationTableSpecialField.FootnoteNumber;
            }
            if (name == Quaratia.International.Local.GetString("List Options"))
            {
                return AnnotationTableSpecialField.ListOptions;
            }
            // Reached only when no localized name matched, the same marker GetEnum and
            // GetEnumFromLegacyName use.
            return (AnnotationTableSpecialField)(-1);
        }

        [ComVisibleAttribute(true)]
        public static string GetFriendlyName(this AnnotationTableSpecialField field)
        {
            // Each case passes the same lookup key that GetEnumFromFriendlyName compares against,
            // so, as long as the localized strings of different keys differ, the friendly name of
            // a field parses back to that field.
            switch (field)
            {
                case AnnotationTableSpecialField.Footnote:
                    return Quaratia.International.Local.GetString("Footnote");
                case AnnotationTableSpecialField.Label:
                    return Quaratia.International.Local.GetString("Label");
                case AnnotationTableSpecialField.Interactions:
                    return Quaratia.International.Local.GetString("Interactions");
                case AnnotationTableSpecialField.WidgetText:
                    return Quaratia.International.Local.GetString("Widget Text");
                case AnnotationTableSpecialField.WidgetTooltip:
                    return Quaratia.International.Local.GetString("Widget ToolTip");
                case AnnotationTableSpecialField.PageMasterId:
                    return Quaratia.International.Local.GetString("Page/Master Id");
                case AnnotationTableSpecialField.PageMaster:
                    return Quaratia.International.Local.GetString("Page/Master");
                case AnnotationTableSpecialField.PageMasterName:
                    return Quaratia.International.Local.GetString("Page/Master Name");
                case AnnotationTableSpecialField.PageMasterNumber:
                    return Quaratia.International.Local.GetString("Page/Master Number");
                case AnnotationTableSpecialField.MasterBehavior:
                    return Quaratia.International.Local.GetString("Master Behavior");
                case AnnotationTableSpecialField.ObjectId:
                    return Quaratia.International.Local.GetString("Object Id");
                case AnnotationTableSpecialField.FootnoteNumber:
                    return Quaratia.International.Local.GetString("Footnote Number");
                case AnnotationTableSpecialField.ListOptions:
                    return Quaratia.International.Local.GetString("List Options");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Turns a special field's key, such as "PageMasterId", into its friendly name. Any other
        /// text, such as a name that is already friendly, is returned as it is.
        /// </summary>
        [ComVisibleAttribute(true)]
        public static string IdentToLabel(this string name)
        {
            AnnotationTableSpecialField field = GetEnum(name);
            // Worked through: "PageMasterId" gives PageMasterId, whose friendly name is the
            // localized "Page/Master Id"; "Caption" gives -1 and comes back as "Caption". A null
            // name also gives -1 and is returned as null.
            return (int)field == -1 ? name : field.GetFriendlyName();
        }

        [ComVisibleAttribute(true)]
        public static AnnotationTableSpecialField GetEnumFromLegacyName(this string name)
        {
            // Unlike GetEnumFromFriendlyName, this compares against fixed untranslated text, so
            // the result does not depend on the current language. For the single-word fields
            // Footnote, Label and Interactions the legacy name equals the compact key, so GetEnum
            // and this method agree on those three and differ on the other ten.
            switch (name)
            {
                case "Footnote":
                    return AnnotationTableSpecialField.Footnote;
                case "Label":
                    return AnnotationTableSpecialField.Label;
                case "Interactions":
                    return AnnotationTableSpecialField.Interactions;
                case "Widget Text":
                    return AnnotationTableSpecialField.WidgetText;
                case "Widget ToolTip":
                    return AnnotationTableSpecialField.WidgetTooltip;
                case "Page/Master Id":
                    return AnnotationTableSpecialField.PageMasterId;
                case "Page/Master":
                    return AnnotationTableSpecialField.PageMaster;
                case "Page/Master Name":
                    return AnnotationTableSpecialField.PageMasterName;
                case "Page/Master Number":
                    return AnnotationTableSpecialField.PageMasterNumber;
                case "Master Behavior":
                    return AnnotationTableSpecialField.MasterBehavior;
                case "Object Id":
                    return AnnotationTableSpecialField.ObjectId;
                case "Footnote Number":
                    return AnnotationTableSpecialField.FootnoteNumber;
                case "List Options":
                    return AnnotationTableSpecialField.ListOptions;
                default:
                    // The same -1 marker as GetEnum, so callers can try both parsers and check
                    // each result against -1.
                    return (AnnotationTableSpecialField)(-1);
            }
        }

        [ComVisibleAttribute(true)]
        public static string GetLegacyName(this AnnotationTableSpecialField field)
        {
            // Returns the untranslated text behind GetFriendlyName; for each of the thirteen
            // cases, GetEnumFromLegacyName maps it back to the same value, for example
            // MasterBehavior to "Master Behavior" and back.
            switch (field)
            {
                case AnnotationTableSpecialField.Footnote:
                    return "Footnote";
                case AnnotationTableSpecialField.Label:
                    return "Label";
                case AnnotationTableSpecialField.Interactions:
                    return "Interactions";
                case AnnotationTableSpecialField.WidgetText:
                    return "Widget Text";
                case AnnotationTableSpecialField.WidgetTooltip:
                    return "Widget ToolTip";
                case AnnotationTableSpecialField.PageMasterId:
                    return "Page/Master Id";
                case AnnotationTableSpecialField.PageMaster:
                    return "Page/Master";
                case AnnotationTableSpecialField.PageMasterName:
                    return "Page/Master Name";
                case AnnotationTableSpecialField.PageMasterNumber:
                    return "Page/Master Number";
                case AnnotationTableSpecialField.MasterBehavior:
                    return "Master Behavior";
                case AnnotationTableSpecialField.ObjectId:
                    return "Object Id";
                case AnnotationTableSpecialField.FootnoteNumber:
                    return "Footnote Number";
                case AnnotationTableSpecialField.ListOptions:
                    return "List Options";
                // Any value outside the thirteen cases, including the -1 marker, gives "" rather
                // than throwing.
                default:
                    return "";
            }
        }
    }
}
