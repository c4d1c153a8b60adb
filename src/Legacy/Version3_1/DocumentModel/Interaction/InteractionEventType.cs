namespace Quaratia.Legacy.Version3_1.DocumentModel.Interaction
{
	/// <summary>
	/// The browser event an interaction answers (InteractionEventTypeFunctions gives the script names).
	/// </summary>
	internal enum InteractionEventType
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnSelect
	}
}
