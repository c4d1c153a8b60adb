using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32
{
    /// <summary>
    /// Base class for a PlatformObject that has a native .NET type.
    /// </summary>
    internal class W32PlatformObject : IPlatformObject
    {
        /// <summary>
        /// Gets the platform-specific instance of this object.
        /// </summary>
        protected object _NativeObject;

        /// <summary>
        /// Gets the platform-specific instance of this object. Since the .NET implementation has a proper reference type, it can return it directly.
        /// </summary>
        [ComVisible(true)]
        public virtual object NativeObject
        {
            // Returned as stored, with no copy or wrapping. It stays null unless a subclass
            // assigns _NativeObject.
            get { return _NativeObject; }
        }

        public W32PlatformObject()
        {
        }
    }
}
