using System;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Maps each DocumentDataType to and from its stored name, which is identical to the member
    /// name. Matching is exact and case-sensitive; an unknown value or name throws.
    /// </summary>
    internal static class DocumentDataTypeFunctions
    {
        public static string GetString(this DocumentDataType d)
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
                    throw new Exception("Should never get here.");
            }
        }

        public static DocumentDataType GetDocumentDataType(string s)
        {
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
}
