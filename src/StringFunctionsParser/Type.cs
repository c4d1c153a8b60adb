/*
 * Value kinds for parsed expressions; Unknown is the zero default.
 */
namespace Quaratia.StringFunctionsParser
{
    internal enum Type
    {
        Unknown,
        Int,
        Float,
        String,
        Error
    }

}
