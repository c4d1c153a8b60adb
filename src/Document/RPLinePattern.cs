/*
 * Maps a connector's line style onto the platform drawing line pattern, one case per style.
 */
using Quaratia.Platform.Drawing;

namespace Quaratia.Document
    {
    internal static class RPLinePatternFunctions
        {
        public static RPLinePattern GetLinePattern(ConnectorLineStyle ls)
            {
            switch (ls)
                {
                case ConnectorLineStyle.Solid:
                    return RPLinePattern.Solid;
                case ConnectorLineStyle.LongDashes:
                    return RPLinePattern.LongDash;
                case ConnectorLineStyle.MediumDashes:
                    return RPLinePattern.MediumDash;
                case ConnectorLineStyle.ShortDashes:
                    return RPLinePattern.ShortDash;
                case ConnectorLineStyle.DashDot:
                    return RPLinePattern.DashDot;
                case ConnectorLineStyle.DashDotDot:
                    return RPLinePattern.DashDotDot;
                case ConnectorLineStyle.LongDashShortDash:
                    return RPLinePattern.LongDashShortDash;
                case ConnectorLineStyle.Dots:
                    return RPLinePattern.Dot;
                // Any style without a case of its own, including an integer cast to the enum that
                // names no member, yields RPLinePattern.None rather than throwing.
                default:
                    return RPLinePattern.None;
                }
            }
        }
    }
