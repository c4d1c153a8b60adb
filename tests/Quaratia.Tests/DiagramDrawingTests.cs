/*
 * Tests diagram output against a mocked platform: a connector's route and drawing, the shapes and
 * connectors a flow generator builds from a sitemap branch, and a page rendered into a bitmap.
 * Register supplies the platform mock, with rich text that always measures 40x12 and can record
 * the plain text of each draw. NewPage and Shape build a page on a blank standard document and
 * place 100x60 flow shapes on it. Each test runs real model code, then checks positions and names,
 * or the calls its graphics mocks received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Moq;
using Moq.Protected;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.RichTextServices;
using Xunit;

namespace Quaratia.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, and every test here
    /// registers the platform before building anything.
    /// </summary>
    [Collection("Platform")]
    public class DiagramDrawingTests
    {
        /// <summary>The platform with its rich text measured as 40x12, as WPF would give; the texts drawn go to drawn.</summary>
        private static Mock<IPlatformServices> Register(List<string> drawn = null)
        {
            var platform = ModelPlatform.Register();
            // The factory makes a new RichTextGraphics mock for each attributed string, so each
            // mock's callback reports its own string's text.
            platform.Setup(p => p.GetRichTextGraphics(It.IsAny<AxAttributedString>())).Returns((AxAttributedString s) => {
                // CallBase keeps the real RichTextGraphics code for every member not set up here;
                // only the two protected size hooks and DrawRichText are replaced.
                var text = new Mock<RichTextGraphics> { CallBase = true };
                text.Protected().Setup<AxSizeF>("GetFullSizeImplementation").Returns(new AxSizeF(40, 12));
                text.Protected().Setup<AxSizeF>("GetSizeImplementation", ItExpr.IsAny<float>()).Returns(new AxSizeF(40, 12));
                // With no list passed in, drawn is null and the callback does nothing.
                text.Setup(t => t.DrawRichText(It.IsAny<IGraphics>(), It.IsAny<AxRectangleF>())).Callback(() => drawn?.Add(s.PlainText));
                text.Object.AttributedString = s;
                return text.Object;
            });
            return platform;
        }

        private static Page NewPage()
        {
            var file = new DocumentFile();
            DesignDocument.CreateBlankDesignDocument(file, DesignDocumentType.Standard);
            // The page belongs to the blank document, which the flow test reaches through
            // ParentDocument to read the sitemap.
            return new Page(file.Document);
        }

        private static FlowShape Shape(Page page, float x, float y)
        {
            var shape = new FlowShape(page) { Location = new AxPointF(x, y) };
            shape.SetSize(new AxSizeF(100, 60));
            // The shape joins the page's diagram, so routing treats it as an obstacle and
            // rendering draws it.
            page.Diagram.DiagramObjects.Add(shape);
            return shape;
        }

        [Fact]
        public void ConnectorIsRoutedAroundTheShapesBetweenAndDrawnInItsStyles()
        {
            Register();
            var page = NewPage();
            var from = Shape(page, 0, 0);
            // The middle shape spans x 200 to 300 and y -20 to 40, so it blocks the straight line
            // at y 30 between from's right side (100,30) and to's left side (400,30).
            Shape(page, 200, -20);
            var to = Shape(page, 400, 0);
            var connector = new Connector(page) { StartDiagramObject = from, StartConnectorName = "right", EndDiagramObject = to, EndConnectorName = "left" };
            page.Diagram.DiagramObjects.Add(connector);
            // The route is worked out only when the Reflow edit is committed; before that the
            // connector has no segment points.
            new Connector.SingleConnectorEdit(connector, Connector.SingleConnectorEditAction.Reflow).Commit();

            // out of the right side, 10 below the shape in the way, into the left side
            var route = new[] { new AxPointF(100, 30), new AxPointF(190, 30), new AxPointF(190, 50), new AxPointF(390, 50), new AxPointF(390, 30), new AxPointF(400, 30) };
            Assert.Equal(route, connector.GetSegmentPoints());

            connector.LinePattern = ConnectorLineStyle.DashDot;
            connector.LineEnds = new ArrowPair(ConnectorArrowStyle.None, ConnectorArrowStyle.FilledTriangle);
            // DefaultValue.Mock makes members without a setup return mocks instead of null, so
            // rendering calls that are not checked still succeed.
            var gfx = new Mock<IGraphics> { DefaultValue = DefaultValue.Mock };
            AxPen line = default(AxPen);
            // The callback captures the pen and checks that the polyline drawn is exactly the
            // computed route.
            gfx.Setup(g => g.DrawLines(It.IsAny<AxPen>(), It.IsAny<AxPointF[]>())).Callback((AxPen pen, AxPointF[] points) => {
                line = pen;
                Assert.Equal(route, points);
            });
            var arrows = new List<AxGraphicsPath>();
            // Only the end arrow is a filled triangle and the start has none, so exactly one path
            // should reach FillPath.
            gfx.Setup(g => g.FillPath(It.IsAny<AxBrush>(), It.IsAny<AxGraphicsPath>())).Callback((AxBrush b, AxGraphicsPath path) => arrows.Add(path));
            connector.Render(new DiagramRenderingContext(gfx.Object, DiagramRenderType.Graphics));

            Assert.Equal(new float[] { 9, 4, 2, 4 }, line.DashPattern);
            // one filled arrow, its tip moved to the end point
            var tip = (AxMatrix.TranslateOperation)arrows.Single().PathInfo.OfType<AxGraphicsPath.TransformData>().Last().TransformMatrix.Operations.Single();
            Assert.Equal(new AxPointF(400, 30), new AxPointF(tip.DX, tip.DY));
            // turned to point on along the last segment, into the shape
            var turn = (AxMatrix.RotateOperation)arrows.Single().PathInfo.OfType<AxGraphicsPath.TransformData>().First().TransformMatrix.Operations.Single();
            // The last segment runs from (390,30) to (400,30), in the +x direction, and the
            // arrow's expected rotation for it is 90 degrees.
            Assert.Equal(90f, turn.Angle);
        }

        [Fact]
        public void FlowDiagramOfASitemapBranchHasAShapeAPageJoinedToItsParent()
        {
            Register();
            var page = NewPage();
            var sitemap = ((DesignDocument)page.ParentDocument).Sitemap;
            // The blank document's sitemap has Home with Page 1, Page 2 and Page 3. Page 2a is
            // added at index 0 under home.Children[1], which is Page 2.
            Node home = sitemap.Tree.Children[0];
            sitemap.SetNodeName(sitemap.AddNode(null, home.Children[1], 0, Guid.NewGuid()), "Page 2a");

            var flow = new FlowGenerator().GenerateTreeFlowToDiagram(home, sitemap, page);
            // Tree style: a row a page in depth-first order, indented by depth
            Func<DiagramObject, string> text = o => ((FlowShape)o).RichTextPanel.Text;
            // Tree style puts x at 25 + 60 × depth and y at 25 + 70 × row. For example, Page 2a
            // has depth 2 and row 3, giving 145,235.
            Assert.Equal(new[] { "Home 25,25", "Page 1 85,95", "Page 2 85,165", "Page 2a 145,235", "Page 3 85,305" },
                flow.OfType<FlowShape>().Select(f => text(f) + " " + f.Location.X + "," + f.Location.Y));
            Assert.All(flow.OfType<FlowShape>(), f => Assert.Equal(new AxSizeF(100, 60), f.Size));
            // There is one connector for each parent–child edge: four edges for the five pages.
            Assert.Equal(new[] { "Home>Page 1", "Home>Page 2", "Page 2>Page 2a", "Home>Page 3" },
                flow.OfType<Connector>().Select(c => text(c.StartDiagramObject) + ">" + text(c.EndDiagramObject)));
            Assert.All(flow.OfType<Connector>(), c => Assert.Equal("bottom left", c.StartConnectorName + " " + c.EndConnectorName));

            // CenterOfChildren: leaves side by side, each parent centred over its first and last child
            flow = new FlowGenerator { Style = FlowStyle.CenterOfChildren }.GenerateTreeFlowToDiagram(home, sitemap, page);
            // Leaves are 110 apart (25, 135, 245) and rows 100 apart. Home sits at (25 + 245) / 2
            // = 135, and Page 2 sits over its only child at 135.
            Assert.Equal(new[] { "Home 135,25", "Page 1 25,125", "Page 2 135,125", "Page 2a 135,225", "Page 3 245,125" },
                flow.OfType<FlowShape>().Select(f => text(f) + " " + f.Location.X + "," + f.Location.Y));
            Assert.All(flow.OfType<Connector>(), c => Assert.Equal("bottom top", c.StartConnectorName + " " + c.EndConnectorName));
        }

        [Fact]
        public void PageIsDrawnIntoABitmap()
        {
            var drawn = new List<string>();
            // Every rich text drawn appends its plain text to drawn, so the test can check that
            // only the button's label was drawn.
            var platform = Register(drawn);
            var page = NewPage();
            var button = new ButtonShape(page, "OK") { Location = new AxPointF(50, 40) };
            button.SetSize(new AxSizeF(100, 50));
            page.Diagram.DiagramObjects.Add(button);
            var red = AxColor.FromArgb(255, 0, 0);
            button.BorderFill = new SolidFill(red);
            var line = new HorizontalLine(page) { Location = new AxPointF(200, 40) };
            line.SetSize(new AxSizeF(80, 30));
            page.Diagram.DiagramObjects.Add(line);

            // DrawingServices is itself a mock here, and Mock.Get recovers its Mock so the test
            // can add setups and verify calls on it.
            var drawing = Mock.Get(platform.Object.DrawingServices);
            var screen = new Mock<IGraphics> { DefaultValue = DefaultValue.Mock };
            var bitmap = new Mock<IGraphics> { DefaultValue = DefaultValue.Mock };
            foreach (var g in new[] { screen, bitmap })
            {
                g.SetupProperty(x => x.PageScale, 1f);
                // The clip is wide enough to cover every widget, so none of them is skipped as
                // off-screen.
                g.Setup(x => x.ClipBounds).Returns(new AxRectangleF(-1000, -1000, 5000, 5000));
            }
            var image = Mock.Of<IImage>();
            drawing.Setup(d => d.GetPlatformGraphics()).Returns(screen.Object);
            // Handle 7 only has to match across the GetFastBitmap setup, the
            // GetBitmapFromFastBitmap setup and the release check.
            drawing.Setup(d => d.GetFastBitmap(It.IsAny<IntPtr>(), It.IsAny<int>(), It.IsAny<int>())).Returns(new Wintellect.PowerCollections.Pair<IntPtr, IGraphics>(new IntPtr(7), bitmap.Object));
            drawing.Setup(d => d.GetBitmapFromFastBitmap(new IntPtr(7))).Returns(image);

            Assert.Same(image, page.Diagram.RenderBitmap(true, false));

            // the widgets' bounds (50,40)-(280,90), a pixel more each way, white under them
            drawing.Verify(d => d.GetFastBitmap(It.IsAny<IntPtr>(), 231, 51));
            // The button spans (50,40) to (150,90) and the line spans (200,40) to (280,70). Their
            // union is 230x50, and one pixel more each way gives 231x51.
            bitmap.Verify(g => g.FillRectangle(It.Is<AxBrush>(b => ((AxSolidBrush)b).Color == AxColor.White), 0, 0, 231, 51));
            bitmap.Verify(g => g.TranslateTransform(-50, -40));
            // the button's outline in its border colour, its text, the line across the middle
            bitmap.Verify(g => g.DrawPath(It.Is<AxPen>(pen => ((AxSolidBrush)pen.Brush).Color == red), It.IsAny<AxGraphicsPath>()));
            Assert.Equal(new[] { "OK" }, drawn);
            // The line is drawn through its vertical middle: its y is 40 + 30 / 2 = 55.
            bitmap.Verify(g => g.TranslateTransform(200, 55));
            bitmap.Verify(g => g.DrawLine(It.IsAny<AxPen>(), 0, 0, 81, 0));
            // Both the fast bitmap and the screen graphics' device context are expected to be
            // released once rendering finishes.
            drawing.Verify(d => d.ReleaseFastBitmap(new IntPtr(7)));
            screen.Verify(g => g.ReleaseHdc(It.IsAny<IntPtr>()));
        }
    }
}
