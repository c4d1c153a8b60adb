/*
 * Binary operators for expressions: two logical connectives, six comparisons and three text tests
 * with their negations. Values start at 1, so a default value of 0 matches no member.
 */
namespace Quaratia.DocumentModel.Expressions
{
    using System.Runtime.InteropServices;

    internal enum BinaryOp
    {
        [ComVisible(true)]
        LogicalAnd = 1,

        [ComVisible(true)]
        LogicalOr = 2,

        [ComVisible(true)]
        Equals = 3,

        [ComVisible(true)]
        NotEquals = 4,

        [ComVisible(true)]
        GreaterThan = 5,

        [ComVisible(true)]
        LessThan = 6,

        [ComVisible(true)]
        GreaterThanEqualTo = 7,

        [ComVisible(true)]
        LessThanEqualTo = 8,

        /// <summary>
        /// Contains, BeginsWith and EndsWith each take an odd value, and their negations take the
        /// next even value, such as 9 and 10.
        /// </summary>
        [ComVisible(true)]
        Contains = 9,

        [ComVisible(true)]
        DoesNotContain = 10,

        [ComVisible(true)]
        BeginsWith = 11,

        [ComVisible(true)]
        DoesNotBeginWith = 12,

        [ComVisible(true)]
        EndsWith = 13,

        [ComVisible(true)]
        DoesNotEndWith = 14
    }
}
