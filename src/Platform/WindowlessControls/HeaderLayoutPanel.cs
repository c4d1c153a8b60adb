/*
 * Stacks a header control above a body control. It reserves top padding equal to the header's
 * height plus its vertical margins plus a theme gap, and it indents the body by the left padding.
 * The header joins the child list only once another control is present: the Header setter defers
 * when the panel is empty, and the Body setter adds the header right after the body. The desired
 * size is recomputed from the padding and the body's desired size whenever the body or header
 * changes. Event handlers are attached on assignment and detached when a control is replaced.
 */
using System;
using System.Collections.Generic;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;

namespace Quaratia.Platform.WindowlessControls
{
    internal class HeaderLayoutPanel: AlignPadLayoutPanel
    {
        /// <summary>
        /// Read once from the theme when the type initialises, and used as the gap below the
        /// header.
        /// </summary>
        public static readonly float EXTRA_PADDING = PlatformTheme.Current.HeaderControlExtraPadding;


        private WindowlessControl _Header;
        private WindowlessControl _Body;

        public HeaderLayoutPanel()
        {
            Indent = PlatformTheme.Current.HeaderControlDefaultIndent;

        }

        public WindowlessControl Body
        {
            get { return _Body; }
            set
            {
                if (_Body != value)
                {
                    if (_Body != null)
                    {
                        RemoveControl(_Body);
                        _Body.DesiredSizeChanged -= Body_DesiredSizeChanged;
                    }

                    _Body = value;

                    if (_Body != null)
                    {
                        // The body fills the width left after the indent and its own horizontal
                        // margins, e.g. width 200, indent 20 and margins 10 give 170.
                        _Body.Width = Width - Indent - _Body.Margins.Width;
                        AddControl(_Body);

                        // A count of 1 means the body is the only child, so a header assigned
                        // earlier has not been added yet.
                        if (GetControlCount() == 1 && _Header != null)
                        {
                            AddHeader();
                        }
                        _Body.DesiredSizeChanged += Body_DesiredSizeChanged;
                    }
                }
            }
        }

        public WindowlessControl Header
        {
            get { return _Header; }
            set
            {
                if (_Header != value)
                {
                    if (_Header != null)
                    {
                        _Header.Resize -= Header_Resize;
                        _Header.DesiredSizeChanged -= Header_DesiredSizeChanged;
                        RemoveControl(_Header);
                    }

                    _Header = value;

                    if (_Header != null)
                    {
                        _Header.Location = new AxPointF(_Header.Margins.Left, _Header.Margins.Top);
                        // E.g. header height 20, vertical margins 4 and extra padding 6 put the
                        // body 30 units down.
                        _Padding.Top = _Header.Height + Header.Margins.Height + EXTRA_PADDING;

                        _Header.Resize += Header_Resize;
                        _Header.DesiredSizeChanged += Header_DesiredSizeChanged;

                        // With no children yet, adding the header waits until the Body setter
                        // runs.
                        if (GetControlCount() != 0)
                        {
                            AddHeader();
                        }
                    }
                }
            }
        }

        public string StringHeader
        {
            get { return _Header is AxLabel ? ((AxLabel)_Header).Text : ""; }
        }

        private void AddHeader()
        {
            AddControl(_Header);
            // A desired height of zero or less keeps the header's current height.
            if (_Header.DesiredHeight > 0)
            {
                _Header.Height = _Header.DesiredHeight;
            }
            SetDesiredSize();
        }

        private void Body_DesiredSizeChanged(object sender, EventArgs e)
        {
            SetDesiredSize();
        }

        private void SetDesiredSize()
        {
            // Each axis sums the padding, the body's desired extent and the body's margins, so the
            // padding height already includes the header reservation.
            DesiredSize = new AxSizeF(_Padding.Width + _Body.DesiredSize.Width + _Body.Margins.Width, _Padding.Height + _Body.DesiredHeight + _Body.Margins.Height);
        }

        private void Header_Resize(object sender, EventArgs e)
        {
            // Keeps the reserved top space in step with the header's new height.
            _Padding.Top = _Header.Height + Header.Margins.Height + EXTRA_PADDING;
            if (_Body != null)
            {
                SetDesiredSize();
            }
        }

        private void Header_DesiredSizeChanged(object sender, EventArgs e)
        {
            if (_Header.DesiredHeight > 0)
            {
                _Header.Height = _Header.DesiredHeight;
            }
        }

        public bool GridLinesVisible { get; set; }

        public float Indent
        {
            // The indent is the left padding, so it shifts the body and adds to the desired width.
            get { return _Padding.Left; }
            set { _Padding.Left = value; }
        }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (GridLinesVisible)
            {
                // Each paint may pick a different debug color for the outlines.
                AxColor color = ColorFunctions.GetNextDebugColor();
                AxPen pen = new AxPen(color, 2);
                e.Graphics.DrawRectangle(pen, _Header.Rectangle);
                e.Graphics.DrawRectangle(pen, _Body.Rectangle);

            }
        }

        public override IEnumerable<WindowlessControl> ControlsInTabOrder
        {
            get
            {
                // The header comes before the body; either one is yielded even when it is unset.
                yield return Header;
                yield return Body;
            }
        }
    }
}
