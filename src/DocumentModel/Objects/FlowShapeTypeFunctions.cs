/*
 * Maps a FlowShapeType value to its localized display name.
 */
using System.Text;
using Quaratia.International;

namespace Quaratia.DocumentModel.Objects
{
    class FlowShapeTypeFunctions
    {
        /// <summary>
        /// The constructor is private, so the class is used only through its static method.
        /// </summary>
        private FlowShapeTypeFunctions() {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static string GetFlowShapeTypeString(FlowShapeType fst)
        {
            // Each of the fourteen listed members uses its own member name as the lookup key for
            // Local.GetString, so Diamond is looked up as "Diamond".
            switch (fst)
            {
                case FlowShapeType.Rectangle:
                    return Local.GetString("Rectangle");
                case FlowShapeType.Rounded:
                    return Local.GetString("Rounded");
                case FlowShapeType.BeveledRectangle:
                    return Local.GetString("BeveledRectangle");
                case FlowShapeType.Diamond:
                    return Local.GetString("Diamond");
                case FlowShapeType.File:
                    return Local.GetString("File");
                case FlowShapeType.Bracket:
                    return Local.GetString("Bracket");
                case FlowShapeType.Semicircle:
                    return Local.GetString("Semicircle");
                case FlowShapeType.Triangle:
                    return Local.GetString("Triangle");
                case FlowShapeType.Trapezoid:
                    return Local.GetString("Trapezoid");
                case FlowShapeType.Ellipse:
                    return Local.GetString("Ellipse");
                case FlowShapeType.Hexagon:
                    return Local.GetString("Hexagon");
                case FlowShapeType.Parallelogram:
                    return Local.GetString("Parallelogram");
                case FlowShapeType.Actor:
                    return Local.GetString("Actor");
                case FlowShapeType.Database:
                    return Local.GetString("Database");
                // Any value not listed, such as an integer cast to the enum, yields an empty
                // string instead of an exception.
                default:
                    return "";
            }
        }
    }
}
