/*
 * A single read-only flag telling whether an object can be edited.
 */
namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

	internal interface IEditableObject
	{
        [ComVisible(true)]
        bool CanEdit { [ComVisible(true)] get;}
	}
}
