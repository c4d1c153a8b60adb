/*
 * Dash pattern for a line, from Solid at zero through Custom at five.
 */
namespace Quaratia.Platform.Drawing
{
    public enum AxDashStyle
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
        Custom = 5,
    }
}
