/*
 * Holds shared static BigInteger zero and one values plus a writable integer counter, all hidden
 * from debugger variable windows.
 */
namespace Numerics
{
    #region Using Directives

    using System.Diagnostics;
    using System.Numerics;
    #endregion

    internal static class BigConstants
    {
        #region Static Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BigInteger Zero = BigInteger.Zero;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BigInteger One = BigInteger.One;

        /// <summary>
        /// Unlike the values above, this field is not readonly, so any code in the assembly can
        /// change it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Counter;

        #endregion

    }
}
