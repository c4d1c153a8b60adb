/*
 * Surroundings a themed control is drawn in; Form is the zero default.
 */
namespace Quaratia.Platform.Theme
{
    internal enum ControlContext
    {
        Form,
        Toolbar,
        Panel,
        Editor
    }
}
