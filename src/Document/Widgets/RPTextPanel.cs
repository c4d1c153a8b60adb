/*
 * Wraps rich text panels and reads Text from the panel itself. Hyperlinks reuse this wrapper
 * unchanged.
 */
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public class RPTextPanel : RPTextWidget
    {
        internal RPTextPanel(RichTextPanel rtp) : base(rtp)
        {
        }

        public string Rtf
        {
            get
            {
                return null;
            }
        }

        public override string Text
        {
            get
            {
                var rtp = GetObjectTypedAs<RichTextPanel>();
                return rtp.Text;
            }
        }
    }

    public class RPHyperlink : RPTextPanel
    {
        /// <summary>
        /// A Hyperlink is passed where a RichTextPanel is expected, so the inherited Text reads it
        /// as a RichTextPanel.
        /// </summary>
        internal RPHyperlink(Hyperlink hl) : base(hl)
        {
        }
    }
}
