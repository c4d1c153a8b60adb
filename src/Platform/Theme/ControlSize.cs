/*
 * Size classes for themed controls; Regular is the zero default.
 */
namespace Quaratia.Platform.Theme
{
    internal enum ControlSize
    {
        Regular,
        Small,
        Mini
    }
}
