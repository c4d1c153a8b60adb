using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    /// <summary>
    /// Read-only view of a Checkbox. IsChecked maps to its Selected flag on every read.
    /// </summary>
    public class RPCheckbox : RPWidget
    {
        internal RPCheckbox(Checkbox cb)
            : base(cb)
        {
        }

        //Returns true if the control is checked, false if it is not
        public bool IsChecked
        {
            get
            {
                var checkbox = this.GetObjectTypedAs<Checkbox>();
                return checkbox.Selected;
            }
        }
    }
}
