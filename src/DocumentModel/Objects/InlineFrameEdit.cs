/*
 * Captures an inline frame's default target, border flag and scrollbar setting, so Commit applies
 * the new values and RollBack restores the captured ones, each before calling the base edit.
 */
using Quaratia.DocumentModel.Edit;
using Quaratia.DocumentModel.Interaction;

namespace Quaratia.DocumentModel.Objects
{
    class InlineFrameEdit : DocumentEdit
    {
        private InlineFrame _EditedObject;
        public InlineFrame EditedObject
        {
            get { return _EditedObject; }
        }

        private InteractionTarget _OldDefaultTarget;
        private bool _OldShowBorder;
        private string _OldScrollbars;

        private InteractionTarget _NewDefaultTarget;
        private bool _NewShowBorder;
        private string _NewScrollbars;
        
        public InlineFrameEdit(InlineFrame iframe, InteractionTarget newTarget, bool showBorder, string scrollbars)
        {
            _EditedObject = iframe;

            // Old values are read here, at construction, so RollBack restores the frame's state as
            // it was when the edit was created; the constructor itself leaves the frame unchanged.
            _OldDefaultTarget = iframe.DefaultTarget;
            _OldShowBorder = iframe.ShowBorder;
            _OldScrollbars = iframe.Scrollbars;

            _NewDefaultTarget = newTarget;
            _NewShowBorder = showBorder;
            _NewScrollbars = scrollbars;
        }

        public override void Commit()
        {
            _EditedObject.DefaultTarget = _NewDefaultTarget;
            _EditedObject.ShowBorder = _NewShowBorder;
            _EditedObject.Scrollbars = _NewScrollbars;
            base.Commit();
        }

        public override void RollBack()
        {
            // Restores all three properties whether or not Commit ran first.
            _EditedObject.DefaultTarget = _OldDefaultTarget;
            _EditedObject.ShowBorder = _OldShowBorder;
            _EditedObject.Scrollbars = _OldScrollbars;
            base.RollBack();
        }
    }
}
