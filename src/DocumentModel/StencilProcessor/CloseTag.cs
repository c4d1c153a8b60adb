/*
 * Tag for a closing command that carries only its command name; its Process produces no text and
 * always returns null.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.StencilProcessor
{
    internal class CloseTag : Tag
    {
        public CloseTag(string commandName)
            : base(commandName)
        {
        }

        [ComVisible(true)]
        public StringBuilder Process(Frame currentFrame, StringBuilder innerText)
        {
            return null;
        }
    }
}
