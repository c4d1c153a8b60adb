/*
 * Platform-dependent abilities: CHM help support, the list separator, and remapping of shortcut
 * keys.
 */
using Quaratia.Constants;

namespace Quaratia.Platform
{
    internal interface IPlatformFeatures
    {
        bool SupportsChm { get; }
        string SystemListSeparator { get; }

        void RemapShortcut(AxKeys modifiers, AxKeys key, out AxKeys newModifier, out AxKeys newKey);
    }
}
