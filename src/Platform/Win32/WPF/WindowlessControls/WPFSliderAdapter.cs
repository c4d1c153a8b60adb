/*
 * Wraps a WPF Slider behind ISliderAdapter, forwarding each integer property to the slider's
 * double properties and turning ValueChanged into the Scroll event. Setting Maximum also resets
 * the tick spacing from the current Minimum, so Minimum should be set first.
 */
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Win32.WPF.Drawing;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Quaratia.Platform.Win32.WPF.WindowlessControls
{
	[ComVisible(true)]
	class WPFSliderAdapter : WPFNativeControlAdapter, Quaratia.Platform.WindowlessControls.ISliderAdapter
	{
		public WPFSliderAdapter(Slider slider)
			: base(slider)
		{
			// Every change to the slider's value raises Scroll with empty arguments.
			slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_ValueChanged);
			_Slider.TickPlacement = TickPlacement.BottomRight;
		}
		private Slider _Slider { get { return (Slider)NativeControl; } }
		void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (Scroll != null)
			{
				Scroll(this, EventArgs.Empty);
			}
		}
		public event EventHandler Scroll;
		[ComVisible(true)]
		public Quaratia.Platform.WindowlessControls.AxTickStyle TickStyle
		{
			[ComVisible(true)]
			get;
			[ComVisible(true)]
			set;
		}
		/// <summary>
		/// The getter truncates the double value toward zero, so 3.7 reads as 3.
		/// </summary>
		[ComVisible(true)]
		public int Value { [ComVisible(true)] get { return (int)_Slider.Value; } [ComVisible(true)] set { _Slider.Value = value; } }
		[ComVisible(true)]
		public int Maximum
		{
			[ComVisible(true)]
			get { return (int)_Slider.Maximum; }
			[ComVisible(true)]
			set
			{
				_Slider.Maximum = value;
				// Splits the range into ten tick intervals: Minimum 0 and Maximum 50 give a
				// frequency of 5.
				_Slider.TickFrequency = (Maximum - Minimum) / 10.0F;
			}
		}
		[ComVisible(true)]
		public int Minimum { [ComVisible(true)] get { return (int)_Slider.Minimum; } [ComVisible(true)] set { _Slider.Minimum = value; } }
		[ComVisible(true)]
		public int TickFrequency { [ComVisible(true)] get { return (int)_Slider.TickFrequency; } [ComVisible(true)] set { _Slider.TickFrequency = value; } }
		[ComVisible(true)]
		public bool Enabled
		{
			[ComVisible(true)]
			get
			{
				return _Slider.IsEnabled;
			}
			[ComVisible(true)]
			set
			{
				_Slider.IsEnabled = value;
			}
		}
	}
}
