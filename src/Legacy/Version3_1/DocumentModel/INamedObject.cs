using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// An object with a name that raises NameChanged when the name changes.
	/// </summary>
	internal interface INamedObject
	{
		string Name { get; set; }
		event EventHandler NameChanged;
	}
}
