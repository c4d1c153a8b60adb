namespace Quaratia.DocumentModel.Objects
{
	using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Enum indicating object edits to flow shape.
    /// </summary>
    internal enum FlowShapeEditType
    {
        /// <summary>
        /// Changed shape.
        /// </summary>
        [ComVisible(true)]
        SetShape = 0,

        /// <summary>
        /// Changed reference page.
        /// </summary>
        [ComVisible(true)]
        SetReferencePage = 1
    }
}
