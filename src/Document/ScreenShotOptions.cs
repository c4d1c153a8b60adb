/*
 * Declares a public class for screenshot options that has no members.
 */
using Quaratia.Platform.Drawing;

namespace Quaratia.Document
{
    public class ScreenShotOptions
    {
        
    }
}
