/*
 * Three modes a master can take. Normal is 0, the enum's default.
 */
namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    internal enum MasterMode
    {
        [ComVisible(true)]
        Normal = 0,

        [ComVisible(true)]
        Background = 1,

        [ComVisible(true)]
        CustomWidget = 2
    }
}
