namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// When a generated prototype lists a link's targets; stored by name (PrototypeLinkStyleFunctions).
	/// </summary>
	internal enum PrototypeLinkStyle
	{
		AlwaysDisplayTargets,
		DisplayMultipleTargetsOnly,
		NeverDisplayTargets
	}
}
