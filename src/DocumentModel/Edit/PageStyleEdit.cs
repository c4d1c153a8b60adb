/*
 * Changes a page's style as an undoable edit, keeping the style the page had at construction so
 * RollBack can put it back.
 */
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Edit
{
    [ComVisible(true)]
    class PageStyleEdit : DocumentEdit
    {
        private PageFragment EditPage { get; set; }

        private PageStyle NewStyle { get; set; }

        private PageStyle OldStyle { get; set; }

        public PageStyleEdit(PageFragment page, PageStyle style)
        {
            this.EditPage = page;
            this.NewStyle = style;
            this.OldStyle = page.Style;
        }

        [ComVisible(true)]
        public override void Commit()
        {
            // The style is swapped before base.Commit runs, and RollBack likewise restores it
            // before base.RollBack.
            this.EditPage.Style = this.NewStyle;
            base.Commit();
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            this.EditPage.Style = this.OldStyle;
            base.RollBack();
        }
    }
}
