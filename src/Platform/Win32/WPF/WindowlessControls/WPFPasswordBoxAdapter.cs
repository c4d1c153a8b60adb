/*
 * Adapts a WPF PasswordBox to the shared password text box interface, using the base adapter for
 * general control handling and exposing the entered password as read-only text.
 */
using Quaratia.Platform.Win32.WPF.WindowlessControls;
using Quaratia.Platform.WindowlessControls;
using System.Windows.Controls;

namespace Quaratia.Platform.Win32.WPF.WindowlessControls
{
    class WPFPasswordBoxAdapter : WPFNativeControlAdapter, IPasswordTextBoxAdapter
    {
        public WPFPasswordBoxAdapter(PasswordBox element)
            : base(element)
        {

        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string Password
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return ((PasswordBox)NativeControl).Password; }
        }
    }
}
