namespace Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor
{
	/// <summary>
	/// What a render pass draws into: Graphics passes a System.Drawing.Graphics as the context,
	/// Html an HtmlRenderingContext.
	/// </summary>
	internal enum DiagramRenderType
	{
		Graphics,
		Html
	}
}
