/*
 * Holds a single name and value pair, fixed at construction, that is exposed through read-only
 * properties.
 */
namespace Quaratia.DocumentModel.StencilProcessor
{
    class TagParam
    {
        private readonly string _Name;
        private readonly string _Value;

        public TagParam(string name, string val)
        {
            _Name = name;
            _Value = val;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string Name
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Name; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string Value
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Value; }
        }
    }
}
