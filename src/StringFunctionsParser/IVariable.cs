
/*
 * A named variable that can render itself as a QuaratiaScript string.
 */
namespace Quaratia.StringFunctionsParser
{
    public interface IVariable
    {
        string Name { get; set; }
        string GetQuaratiaScript();
    }
}
