/*
 * A tag named "Text" that holds a fixed string, set at construction.
 */
namespace Quaratia.DocumentModel.StencilProcessor
{
    class TextTag : Tag
    {
        readonly string _Text;

        public TextTag(string text)
            : base("Text")
        {
            _Text = text;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string Text
        {
            get { return _Text; }
        }
    }
}
