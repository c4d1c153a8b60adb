/*
 * Declares a renderer with a COM-visible instance Render taking a diagram rendering context and an
 * object, and a static RenderTable taking a Graphics.
 */
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects;
using System.Drawing;
using System.Runtime.InteropServices;
namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects.DrawingRenderers
{
internal class TableDrawingRenderer
{
public TableDrawingRenderer() 
{
}
[ComVisible(true)]
public void Render(DiagramRenderingContext ctx, object obj) 
{
}
[ComVisible(true)]
public static void RenderTable(Graphics gfx) 
{
}
}

}
