/*
 * Flattens the lists among the document's top-level blocks. Each list item's blocks move out one
 * by one to just before the list, which keeps their order, and paragraphs get a bullet prefix on
 * the way. Blocks that are not paragraphs move unchanged.
 */
using System.Linq;
using System.Windows.Documents;
using Quaratia.Platform.RichTextServices;
using Paragraph = System.Windows.Documents.Paragraph;
using List = System.Windows.Documents.List;
using Run = System.Windows.Documents.Run;

namespace Quaratia.Platform.Win32.WPF.RichTextServices
{
    partial class WPFRichTextAttributeServices
    {
        /// <summary>
        /// Bullets are kept as "• " text at the front of a paragraph, so every list the RTF
        /// brought in is replaced by its items' paragraphs, each with that prefix.
        /// </summary>
        void ConvertListsToBullets()
        {
            // The lists and blocks are copied with ToList first, because the loops remove and
            // insert blocks in the same collections they walk.
            foreach (List list in _FlowDocument.Blocks.OfType<List>().ToList())
            {
                foreach (ListItem item in list.ListItems.ToList())
                {
                    foreach (Block block in item.Blocks.ToList())
                    {
                        // A block can belong to only one collection at a time, so it leaves the
                        // item before it is inserted into the document.
                        item.Blocks.Remove(block);
                        Paragraph paragraph = block as Paragraph;
                        if (paragraph != null)
                        {
                            // The prefix joins the first run's text. With no run, it becomes a new
                            // run ahead of the first inline, or the paragraph's only run if the
                            // paragraph is empty.
                            Run run = GetFirstRun(paragraph);
                            if (run != null)
                                run.Text = "• " + run.Text;
                            else if (paragraph.Inlines.FirstInline != null)
                                paragraph.Inlines.InsertBefore(paragraph.Inlines.FirstInline, new Run("• "));
                            else
                                paragraph.Inlines.Add(new Run("• "));
                        }
                        _FlowDocument.Blocks.InsertBefore(list, block);
                    }
                }
                _FlowDocument.Blocks.Remove(list);
            }
        }
    }
}
