using System.Diagnostics;

namespace Quaratia.Diagnostics
{
    /// <summary>
    /// Debug output that runs in debug builds only.
    /// </summary>
    public static class FenvaNor
    {
        [Conditional("DEBUG")]
        public static void Print(string format, params object[] args)
        {
            Debug.Print(format, args);
        }
    }
}
