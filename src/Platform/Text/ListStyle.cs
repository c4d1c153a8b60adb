/*
 * List kinds for text: numbered, bulleted or custom, with values 0 to 2.
 */
using Quaratia.StringFunctionsParser;

namespace Quaratia.Platform.Text
{
    internal enum ListStyle
    {
        Numbered,
        Bulleted,
        Custom
    }
}
