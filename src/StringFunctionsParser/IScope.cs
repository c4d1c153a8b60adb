/*
 * Looks up a variable by name within a scope.
 */
namespace Quaratia.StringFunctionsParser
{
    public interface IScope
    {
        IVariable GetVarByName(string name);
    }
}
