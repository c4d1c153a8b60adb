using System.Text;
using Quaratia.Platform.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.StencilProcessor
{
	/// <summary>
	/// Represents an opening tag.
	/// </summary>
    internal class OpenTag : Tag
	{
		readonly TagParamCollection _Parameters;

		/// <summary>
		/// Constructs a new OpenTag object with specified command name and parameters.
		/// </summary>
		public OpenTag(string commandName, TagParamCollection parameters)
			: base(commandName)
		{
			_Parameters = parameters;
		}

        /// <summary>
        /// Returns the collection passed to the constructor, possibly null; the field is readonly,
        /// so the reference never changes afterwards.
        /// </summary>
        [ComVisible(true)]
		public TagParamCollection Parameters
		{
            [ComVisible(true)]
            get { return _Parameters; }
		}

        [ComVisible(true)]
		public StringBuilder Process(Frame currentFrame)
		{
			return null;
		}
	}
}
