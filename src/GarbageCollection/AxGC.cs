/*
 * Passes an object to GC.SuppressFinalize so the runtime skips its finalizer.
 */
using System;

namespace Quaratia.GarbageCollection
{
    public static class AxGC
    {
        public static void SuppressFinalize(object obj)
        {
            GC.SuppressFinalize(obj);
        }
    }
}
