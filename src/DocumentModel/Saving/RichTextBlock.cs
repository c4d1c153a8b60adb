using System.Runtime.InteropServices;
using Quaratia.Platform;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// A text block that also keeps the formatted runs; "text" holds the plain text, so it reads
    /// as a TextBlock too.
    /// </summary>
    internal class RichTextBlock : TextBlock
    {
        public RichTextBlock(AxAttributedString attributedString)
        {
            AssociatedDictionary["*type"] = "rich-text-block";
            AssociatedDictionary["text"] = attributedString.PlainText;
            AssociatedDictionary["runs"] = SavingFunctions.GetRunListFromAttributedString(attributedString);
        }

        public RichTextBlock(KeyedDictionary dict)
            : base(dict)
        {
        }

        [ComVisible(true)]
        public AxAttributedString AttributedString
        {
            [ComVisible(true)]
            get { return SavingFunctions.GetAttributedStringFromRunList((OrderedList)AssociatedDictionary["runs"]); }
        }
    }
}
