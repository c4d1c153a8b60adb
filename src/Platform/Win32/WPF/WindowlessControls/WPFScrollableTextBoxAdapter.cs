using System.Windows;
using System.Windows.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.WindowlessControls;
using Quaratia.Platform.Win32.WPF.Controls;
using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32.WPF.WindowlessControls
{
    ///<summary>A WPF text area adapter. Encapsulates a WPFRichTextBox.</summary>
    internal class WPFScrollableTextBoxAdapter : WPFRichTextBoxAdapter, IScrollableTextBoxAdapter, ITextAreaAdapter
    {
        ///<summary>Initializes a new instance of the WPFScrollableTextBoxAdapter class. Encapsulates the
        ///specified WPFRichTextBox.</summary>
        public WPFScrollableTextBoxAdapter(WPFRichTextBox textBox) : base(textBox)
        {
        }

        /// <summary>
        /// Every access casts NativeControl back to the WPFRichTextBox that the constructor handed
        /// to the base class.
        /// </summary>
        private WPFRichTextBox _TextBox => (WPFRichTextBox)NativeControl;

        
        ///<summary>Gets the rich text box adapter associated with the rich text box held by this text area adapter.</summary>
        [ComVisible(true)]
        public IRichTextBoxAdapter TextBoxAdapter
        {
            // This adapter is itself the rich text box adapter, so it returns itself rather than a
            // separate wrapped object.
            [ComVisible(true)] get { return this; }
        }

        ///<summary>Gets or sets whether the text box has a horizontal scrollbar.</summary>
        [ComVisible(true)]
        public bool ShowsHorizontalScrollbars
        {
            // Any visibility other than Hidden reads as true, including Visible or Disabled set
            // elsewhere, so a read followed by a write can change the mode to Auto.
            [ComVisible(true)] get { return _TextBox.HorizontalScrollBarVisibility != ScrollBarVisibility.Hidden; }
            // True maps to Auto, so the scrollbar appears only when the content overflows.
            [ComVisible(true)] set { _TextBox.HorizontalScrollBarVisibility = value ? ScrollBarVisibility.Auto : ScrollBarVisibility.Hidden; }
        }

        ///<summary>Gets or sets whether the text box has a vertical scrollbar.</summary>
        [ComVisible(true)]
        public bool ShowsVerticalScrollbars
        {
            [ComVisible(true)] get { return _TextBox.VerticalScrollBarVisibility != ScrollBarVisibility.Hidden; }
            [ComVisible(true)] set { _TextBox.VerticalScrollBarVisibility = value ? ScrollBarVisibility.Auto : ScrollBarVisibility.Hidden; }
        }


        ///<summary>Gets or sets the text foreground color to pass
        ///this thru to the inner rich text box.</summary>
        [ComVisible(true)]
        public AxColor ForeColor
        {
            [ComVisible(true)] get
            {
                // This goes through the rich text adapter interface of this same object, so both
                // colour properties share one value.
                return TextBoxAdapter.AxForeColor;
            }

            [ComVisible(true)] set
            {
                TextBoxAdapter.AxForeColor = value;
            }
        }

        ///<summary>Gets or sets whether the field is enabled.</summary>
        [ComVisible(true)]
        public bool Enabled
        {
            [ComVisible(true)] get
            {
                return _TextBox.IsEnabled;
            }

            [ComVisible(true)] set
            {
                _TextBox.IsEnabled = value;
            }
        }


        ///<summary>Resets the undos.</summary>
        [ComVisible(true)] public void ResetUndos()
        {
        }
    }
}
