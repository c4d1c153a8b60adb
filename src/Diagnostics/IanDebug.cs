using System.Diagnostics;

namespace Quaratia.Diagnostics
{
    /// <summary>
    /// Debug output and checks; like System.Diagnostics.Debug, they run in debug builds only.
    /// </summary>
    public static class IanDebug
    {
        [Conditional("DEBUG")]
        public static void Assert(bool condition, string message)
        {
            Debug.Assert(condition, message);
        }

        [Conditional("DEBUG")]
        public static void Print(string format, params object[] args)
        {
            Debug.Print(format, args);
        }
    }
}
