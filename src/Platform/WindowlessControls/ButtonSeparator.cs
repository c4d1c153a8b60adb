/*
 * A windowless control that draws a toolbar button separator through the current theme, using its
 * size, optional color and orientation.
 */
using System.Drawing;
using Quaratia.Platform.Theme;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    class ButtonSeparator : WindowlessControl
    {
        /// <summary>
        /// A null value is passed to the theme unchanged.
        /// </summary>
        public AxColor? Color { get; set; }

        public bool Vertical { get; set; }

        public override void OnPaint( PaintEventArgs e )
        {
            var graphics = e.Graphics;
            // When hidden, it skips drawing but still runs the base paint.
            if( Visible )
            {
                PlatformTheme.Current.DrawToolbarButtonSeparator( graphics, Size, Color, Vertical );
            }
            base.OnPaint( e );
        }
    }
}
