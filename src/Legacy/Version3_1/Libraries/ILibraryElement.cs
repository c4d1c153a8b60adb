using System;

namespace Quaratia.Legacy.Version3_1.Libraries
{
	/// <summary>
	/// An entry of a Library, known there by its unique Name; Renamed tells the library to re-key
	/// it.
	/// </summary>
	internal interface ILibraryElement
	{
		string Name { get; set; }
		Library ParentLibrary { get; set; }
		event EventHandler Renamed;
	}
}
