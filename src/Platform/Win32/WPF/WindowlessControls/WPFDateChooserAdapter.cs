using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.WindowlessControls;

namespace Quaratia.Platform.Win32.WPF.WindowlessControls
{
	/// <summary>
	/// Wraps a WPF Calendar. DateChanged follows every change of the selected date; DateSelected
	/// only a date picked with the mouse.
	/// </summary>
	class WPFDateChooserAdapter : WPFNativeControlAdapter, IDateChooserAdapter
	{
		public WPFDateChooserAdapter(Calendar calendar)
			: base(calendar)
		{
			calendar.SelectionMode = CalendarSelectionMode.SingleDate;
			calendar.SelectedDatesChanged += Calendar_SelectedDatesChanged;
			// The day buttons handle the mouse themselves, so the release is caught on its way
			// down.
			calendar.PreviewMouseLeftButtonUp += Calendar_PreviewMouseLeftButtonUp;
		}

		private Calendar _Calendar { get { return (Calendar)NativeControl; } }

		public event EventHandler<AxDateRangeEventArgs> DateSelected;
		public event EventHandler<AxDateRangeEventArgs> DateChanged;

		void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
		{
			if (DateChanged != null)
				DateChanged(this, new AxDateRangeEventArgs(CurrentDate, CurrentDate));
		}

		void Calendar_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (_Calendar.SelectedDate != null && DateSelected != null)
				DateSelected(this, new AxDateRangeEventArgs(CurrentDate, CurrentDate));
		}

		/// <summary>
		/// The selected date, or the date shown when none is selected.
		/// </summary>
		public DateTime CurrentDate
		{
			get { return _Calendar.SelectedDate ?? _Calendar.DisplayDate; }
			set
			{
				_Calendar.SelectedDate = value;
				_Calendar.DisplayDate = value;
			}
		}

		public AxSizeF GetCalendarSize()
		{
			_Calendar.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			return new AxSizeF((float)_Calendar.DesiredSize.Width, (float)_Calendar.DesiredSize.Height);
		}
	}
}
