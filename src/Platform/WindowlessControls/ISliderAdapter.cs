/*
 * Wrapper around a native slider, with integer Value, Minimum, Maximum and TickFrequency, tick
 * placement, an enabled flag and a Scroll event.
 */
using System;
using System.Windows;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface ISliderAdapter : INativeControlAdapter, IDisposable
    {
        event EventHandler Scroll;

        AxTickStyle TickStyle { get; set; }
        int Value { get; set; }
        int Maximum { get; set; }
        int Minimum { get; set; }
        int TickFrequency { get; set; }
        bool Enabled { get; set; }
    }
}
