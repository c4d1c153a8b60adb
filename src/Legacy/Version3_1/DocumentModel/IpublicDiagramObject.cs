namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// Marks the diagram objects DiagramObject.Ispublic reports as true.
	/// </summary>
	internal interface IpublicDiagramObject
	{
	}
}
