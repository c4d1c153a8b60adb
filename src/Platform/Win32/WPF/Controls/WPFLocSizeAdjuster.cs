/*
 * The constructor builds the labelled boxes. _Value holds the rectangle, and every set of Value
 * writes it back to the boxes through ShowValue. TakeInput reads all four boxes at once, and each
 * box falls back to its current field. The new rectangle is stored and the event raised only when
 * it differs.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Win32.WPF.Controls
{
    /// <summary>
    /// Four boxes for a rectangle's X, Y, width and height. An edit is taken when the box loses
    /// the keyboard or Enter is pressed in it, and then TextBoxInputDone is raised; a box whose
    /// text is no number gets the current value back.
    /// </summary>
    internal class WPFLocSizeAdjuster : StackPanel
    {
        const double BOX_WIDTH = 44;

        /// <summary>
        /// The constructor shows Empty in the boxes until a caller sets Value.
        /// </summary>
        AxRectangleF _Value = AxRectangleF.Empty;

        public WPFLocSizeAdjuster()
        {
            Orientation = Orientation.Horizontal;
            XBox = AddBox("x");
            YBox = AddBox("y");
            WBox = AddBox("w");
            HBox = AddBox("h");
            // ShowValue writes to all four boxes, so it must run after every AddBox call.
            ShowValue();
        }

        public TextBox XBox { get; private set; }
        public TextBox YBox { get; private set; }
        public TextBox WBox { get; private set; }
        public TextBox HBox { get; private set; }

        public event EventHandler TextBoxInputDone;

        public AxRectangleF Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                ShowValue();
            }
        }

        public void UpdateFieldsEnabledState(bool x, bool y, bool w, bool h)
        {
            XBox.IsEnabled = x;
            YBox.IsEnabled = y;
            WBox.IsEnabled = w;
            HBox.IsEnabled = h;
        }

        TextBox AddBox(string label)
        {
            Children.Add(new Label { Content = label, Padding = new Thickness(4, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center });
            TextBox box = new TextBox { Width = BOX_WIDTH, VerticalAlignment = VerticalAlignment.Center };
            // Enter followed by leaving the box runs TakeInput twice. The second run finds no
            // change and only rewrites the text.
            box.LostKeyboardFocus += (s, e) => TakeInput();
            box.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    TakeInput();
                    // Marking Enter handled keeps other handlers from acting on the key as well.
                    e.Handled = true;
                }
            };
            Children.Add(box);
            return box;
        }

        void ShowValue()
        {
            XBox.Text = Format(_Value.X);
            YBox.Text = Format(_Value.Y);
            WBox.Text = Format(_Value.Width);
            HBox.Text = Format(_Value.Height);
        }

        void TakeInput()
        {
            // Every box is parsed, not just the one edited. A box holding "abc" keeps the current
            // value for its field.
            AxRectangleF value = new AxRectangleF(Parse(XBox, _Value.X), Parse(YBox, _Value.Y), Parse(WBox, _Value.Width), Parse(HBox, _Value.Height));
            // When nothing changed, the text is still refreshed. For example, with X at 10 and
            // "abc" typed, Parse returns 10, the rectangles are equal, and the box shows "10"
            // again.
            if (value.Equals(_Value))
            {
                ShowValue();
                return;
            }
            // Going through the property also reformats the boxes, so a typed "12.6" is stored as
            // 12.6 but shown as "13".
            Value = value;
            if (TextBoxInputDone != null)
                TextBoxInputDone(this, EventArgs.Empty);
        }

        static string Format(float value)
        {
            // Math.Round rounds halves to even by default, so 2.5 shows as "2" and 3.5 as "4".
            return Math.Round(value).ToString(CultureInfo.CurrentCulture);
        }

        static float Parse(TextBox box, float current)
        {
            float value;
            // NumberStyles.Float allows surrounding spaces, a sign, a decimal point and an
            // exponent, but no group separators. So "1,000" fails under en-US and keeps the
            // current value.
            return float.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : current;
        }
    }
}
