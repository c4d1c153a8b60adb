/*
 * Holds one shared set of image lists, created once by the static constructor, which runs the
 * designer setup and then builds composite server-icon lists from it; static properties hand out
 * three of the lists.
 */
using System.Windows.Forms;

namespace Quaratia.Platform.Win32.Drawing
{
    partial class W32ImageListContainer : Control
    {
        private static W32ImageListContainer _SingeltonInstance;
        private W32ImageListContainer()
        {
            // Must come before InitializeServerIcons, which composites lists created here with the
            // modifier list.
            InitializeComponent();
            InitializeServerIcons();
        }
        static W32ImageListContainer()
        {
            _SingeltonInstance = new W32ImageListContainer();
        }

        /// <summary>
        /// Returns the shared instance's list itself, not a copy.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public static System.Windows.Forms.ImageList PageTreeImageList
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _SingeltonInstance._PageTreeImageList; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static System.Windows.Forms.ImageList TextEditImageList
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _SingeltonInstance._TextEditImageList; }
        }
        [System.Runtime.InteropServices.ComVisible(true)]
        public static System.Windows.Forms.ImageList ServerIconModifiers
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _SingeltonInstance._ServerIconModifiers; }
        }
    }
}
