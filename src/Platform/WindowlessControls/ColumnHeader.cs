namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// Header cell of a GridListPanel column. Clicking a sortable header sorts the grid by its
    /// column, flipping the order on each click.
    /// </summary>
    internal class ColumnHeader : SimpleButton
    {
        public GridListPanel ParentGrid { get; set; }
        public int ColumnIndex { get; set; }
        public bool Sortable { get; set; }

        protected override void OnClicked(ClickEventArgs e)
        {
            base.OnClicked(e);
            if (Sortable && Enabled)
            {
                ParentGrid.Sort(ColumnIndex);
            }
        }
    }
}
