/*
 * Stores a table cell border's width and derives its visibility from that width, with no separate
 * visibility flag.
 */
namespace Quaratia.DocumentModel.Objects
{
    using Quaratia;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using System.Runtime.InteropServices;

    internal class TableCellBorder
    {
        private float _Width;

        public TableCellBorder(float width)
        {
            this._Width = width;
        }

        [ComVisible(true)]
        public float Width
        {
            [ComVisible(true)]
            get
            {
                return this._Width;
            }
            [ComVisible(true)]
            set
            {
                this._Width = value;
            }
        }

        [ComVisible(true)]
        public bool IsVisible
        {
            [ComVisible(true)]
            get
            {
                // Any width of zero or below counts as hidden; for example, 0.5 is visible, while
                // 0 and -1 are not.
                return (this._Width > 0f);
            }
        }
    }
}
