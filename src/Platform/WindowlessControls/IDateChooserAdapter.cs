/*
 * Wrapper around a native date chooser. It exposes a current date, selection and change events
 * that carry date ranges, and the measured size of the calendar.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface IDateChooserAdapter : INativeControlAdapter, IDisposable
    {
        event EventHandler<AxDateRangeEventArgs> DateSelected;
        event EventHandler<AxDateRangeEventArgs> DateChanged;
        DateTime CurrentDate { get; set; }
        AxSizeF GetCalendarSize();
    }
}
