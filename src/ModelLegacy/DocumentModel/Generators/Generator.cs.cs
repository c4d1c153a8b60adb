/*
 * Declares an empty Generator class in this namespace, with no members.
 */
namespace ModelLegacy.DocumentModel.Generators
{
    class Generator
    {
    }
}
