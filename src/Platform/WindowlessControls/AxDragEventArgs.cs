/*
 * Event data for a drag over windowless controls, holding the dragged data, the allowed and
 * current effects, and a position cut to whole numbers. Setting Effect to a different value raises
 * EffectChanged, and Copy builds fresh args from the same values.
 */
using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal class AxDragEventArgs : EventArgs
    {
        private readonly AxDataObject data;
        private readonly int x;
        private readonly int y;

        public bool Handled { get; set; }

        public AxDragEventArgs(AxDataObject data, AxDragDropEffects allowedEffect, AxDragDropEffects effect, float x, float y)
        {
            this.data = data;
            AllowedEffect = allowedEffect;
            // Set before any handler can subscribe, so no EffectChanged is raised here.
            Effect = effect;
            // The cast truncates toward zero, e.g. 12.9 becomes 12 and -0.5 becomes 0.
            this.x = (int)x;
            this.y = (int)y;
        }

        public AxDataObject Data { get { return data; } }
        public AxDragDropEffects AllowedEffect { get; private set; }

        public event EventHandler EffectChanged;
        private AxDragDropEffects _Effect;
        public AxDragDropEffects Effect 
        { 
            get { return _Effect; }
            set
            {
                // Raised only on an actual change; setting the same effect again does nothing.
                if (value != _Effect)
                {
                    _Effect = value;
                    if (EffectChanged != null)
                        EffectChanged(this, EventArgs.Empty);
                }
            }
        }

        public int X { get { return x; } }
        public int Y { get { return y; } }
        public AxPoint Location { get { return new AxPoint(x, y); } }

        /// <summary>
        /// The copy starts with Handled false and has no EffectChanged subscribers.
        /// </summary>
        public AxDragEventArgs Copy()
        {
            return new AxDragEventArgs(data, AllowedEffect, Effect, x, y);
        }
    }
}
