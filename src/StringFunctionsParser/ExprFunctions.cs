/*
 * Holds the GET_NUM function-name constant for the string functions parser.
 */
namespace Quaratia.StringFunctionsParser
{
    internal static class ExprFunctions
    {

        public const string GET_NUM = "GetNum";


    }
}
