/*
 * An immutable name-value pair: the constructor sets both strings once, and read-only properties
 * expose them.
 */
namespace Quaratia.DocumentModel.StencilProcessor
{
    class Directive
    {
        readonly string _Name;
        readonly string _Value;

        public Directive(string name, string value)
        {
            _Name = name;
            _Value = value;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string Name
        {
            get { return _Name; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string Value
        {
            get { return _Value; }
        }
    }
}
