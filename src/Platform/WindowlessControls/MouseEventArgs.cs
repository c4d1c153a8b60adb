/*
 * Carries one mouse event for windowless controls: the button, the click count, a float position
 * and scroll amounts rounded to whole steps. The second constructor copies an event and gives it a
 * new location. Handlers can set Handled and CancelMouseEvents.
 */
using System;
using System.Windows.Input;
using System.Windows.Forms;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls {
    internal class MouseEventArgs : System.EventArgs {
        public MouseEventArgs(AxMouseButtons button, int clicks, float x, float y, float scrollVertical, float scrollHorizontal) {
            Button = button;
            Clicks = clicks;
            X = x;
            Y = y;
            // Rounds away from zero so that any nonzero scroll counts as at least one step: 0.3
            // gives 1, -0.3 gives -1, 0 stays 0.
            ScrollVerticalValue = scrollVertical > 0 ? (int)Math.Ceiling(scrollVertical) : (int)Math.Floor(scrollVertical);
            ScrollHorizontalValue = scrollHorizontal > 0 ? (int)Math.Ceiling(scrollHorizontal) : (int)Math.Floor(scrollHorizontal);
        }
        /// <summary>
        /// The copied scroll values are already whole numbers, so rounding them again leaves them
        /// unchanged.
        /// </summary>
        public MouseEventArgs(MouseEventArgs e, AxPointF location) : this(e.Button, e.Clicks, location.X, location.Y, e.ScrollVerticalValue, e.ScrollHorizontalValue) { }
        public AxMouseButtons Button { get; private set; }
        public int Clicks { get; private set; }
        public int ScrollVerticalValue { get; private set; }
        public int ScrollHorizontalValue { get; private set; }
        /// <summary>
        /// Builds a new point from X and Y on each read.
        /// </summary>
        public AxPointF Location { get { return new AxPointF(X, Y); } }
        public float X { get; private set; }
        public float Y { get; private set; }
        public bool Handled { get; set; }
        public bool CancelMouseEvents { get; set; }
    }
}
