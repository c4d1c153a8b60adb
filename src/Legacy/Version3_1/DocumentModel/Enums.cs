/*
 * Converts DocumentDataType and PrototypeLinkStyle values to and from strings that spell each
 * member's name exactly. Each enum has its own static helper class. For every value handled,
 * GetString's output fed back into the matching parser gives the original value back. Both
 * directions throw a plain Exception on unmatched input, because C# string switches compare
 * ordinally and are case-sensitive.
 */
using System;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
    internal class DocumentDataTypeFunctions
    {
        /// <summary>
        /// The private constructor stops other code from creating instances, so callers use the
        /// static methods directly.
        /// </summary>
        private DocumentDataTypeFunctions()
        {
        }
        [ComVisible(true)]
        public static string GetString(DocumentDataType d)
        {
    switch (d)
    {
        case DocumentDataType.Text:
            return "Text";
        case DocumentDataType.Number:
            return "Number";
        case DocumentDataType.Date:
            return "Date";
        case DocumentDataType.SelectList:
            return "SelectList";
        case DocumentDataType.Hyperlink:
            return "Hyperlink";
        case DocumentDataType.Workflow:
            return "Workflow";
        default:
            // Reached by any value none of the cases above match, such as an integer cast like
            // (DocumentDataType)99.
            throw new Exception("Should never get here.");
    }
        }
        [ComVisible(true)]
        public static DocumentDataType GetDocumentDataType(string s)
        {
    // Needs an exact match: "text" or " Text" falls through to default and throws, and a null s
    // also goes to default.
    switch (s)
    {
        case "Text":
            return DocumentDataType.Text;
        case "Number":
            return DocumentDataType.Number;
        case "Date":
            return DocumentDataType.Date;
        case "SelectList":
            return DocumentDataType.SelectList;
        case "Hyperlink":
            return DocumentDataType.Hyperlink;
        case "Workflow":
            return DocumentDataType.Workflow;
        default:
            throw new Exception("Should never get here.");
    }
        }
    }
    internal class PrototypeLinkStyleFunctions
    {
        private PrototypeLinkStyleFunctions()
        {
        }
        [ComVisible(true)]
        public static string GetString(PrototypeLinkStyle p)
        {
    switch (p)
    {
        case PrototypeLinkStyle.AlwaysDisplayTargets:
            return "AlwaysDisplayTargets";
        case PrototypeLinkStyle.DisplayMultipleTargetsOnly:
            return "DisplayMultipleTargetsOnly";
        case PrototypeLinkStyle.NeverDisplayTargets:
            return "NeverDisplayTargets";
        default:
            throw new Exception("Invalid enum value");
    }
        }
        [ComVisible(true)]
        public static PrototypeLinkStyle GetPrototypeLinkStyle(string s)
        {
    // Accepts only the spellings GetString returns, so stored names convert back; any other input
    // throws.
    switch (s)
    {
        case "AlwaysDisplayTargets":
            return PrototypeLinkStyle.AlwaysDisplayTargets;
        case "DisplayMultipleTargetsOnly":
            return PrototypeLinkStyle.DisplayMultipleTargetsOnly;
        case "NeverDisplayTargets":
            return PrototypeLinkStyle.NeverDisplayTargets;
        default:
            throw new Exception("Invalid enum value");
    }
        }
    }
}
