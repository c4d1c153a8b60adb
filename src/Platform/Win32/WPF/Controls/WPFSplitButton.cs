/*
 * A horizontal StackPanel set as Content holds two flat buttons and a Popup. The main button
 * forwards its click, with this control as sender. The arrow button raises its own event and then
 * opens the popup. StaysOpen is false, so the popup closes on a click outside it, and HidePopup
 * closes it from code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Quaratia.Platform.Win32.WPF.Controls
{
    /// <summary>
    /// A toolbar button in two parts: the main part shows Icon and raises ButtonClick; the arrow
    /// beside it raises ArrowDownClick and drops down PopupChild, when there is one.
    /// </summary>
    internal class WPFSplitButton : ContentControl
    {
        readonly Button _MainButton;
        readonly Button _ArrowButton;
        readonly Popup _Popup;

        public WPFSplitButton()
        {
            _MainButton = new Button { Padding = new Thickness(2), Background = Brushes.Transparent, BorderThickness = new Thickness(0) };
            // The inner button's RoutedEventArgs are passed on unchanged, while the sender is this
            // control and not the inner button.
            _MainButton.Click += (s, e) => { if (ButtonClick != null) ButtonClick(this, e); };

            _ArrowButton = new Button
            {
                Padding = new Thickness(2, 0, 2, 0),
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Content = new Path { Data = Geometry.Parse("M 0 0 L 6 0 L 3 3 Z"), Fill = Brushes.Black, VerticalAlignment = VerticalAlignment.Center }
            };
            _ArrowButton.Click += ArrowButton_Click;

            // The popup is placed against the whole control, so it drops below both parts, not
            // just the arrow.
            _Popup = new Popup { PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false };

            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(_MainButton);
            panel.Children.Add(_ArrowButton);
            panel.Children.Add(_Popup);
            Content = panel;
        }

        public event RoutedEventHandler ButtonClick;
        public event EventHandler ArrowDownClick;

        public object Icon
        {
            get { return _MainButton.Content; }
            set { _MainButton.Content = value; }
        }

        public UIElement PopupChild
        {
            get { return _Popup.Child; }
            set { _Popup.Child = value; }
        }

        public void HidePopup()
        {
            _Popup.IsOpen = false;
        }

        void ArrowButton_Click(object sender, RoutedEventArgs e)
        {
            // The event is raised before the null check, so a handler can set PopupChild and have
            // it open at once. With no child, the popup stays closed.
            if (ArrowDownClick != null)
                ArrowDownClick(this, EventArgs.Empty);
            if (_Popup.Child != null)
                _Popup.IsOpen = true;
        }
    }
}
