/*
 * Three choices for showing link targets: always, only when there are several, or never.
 */
namespace Quaratia.DocumentModel.Generators
{
    using System.Runtime.InteropServices;

    internal enum PrototypeLinkStyle
    {
        [ComVisible(true)]
        AlwaysDisplayTargets = 0,

        [ComVisible(true)]
        DisplayMultipleTargetsOnly = 1,

        [ComVisible(true)]
        NeverDisplayTargets = 2
    }
}
