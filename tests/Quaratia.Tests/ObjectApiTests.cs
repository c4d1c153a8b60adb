/*
 * Builds small design documents directly in the model, with pages, widgets, dynamic panels, notes
 * and interaction maps. It then reads them back through the RP wrapper types and checks the names,
 * types, geometry, notes, interaction text and site trees that the wrappers report. Every test
 * calls ModelPlatform.Register before it creates a DesignDocument. All widgets are placed with the
 * Add helper, so their sizes are known. One test also runs the screenshot renderer's diagram
 * preparation and checks how it changes the model objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaratia.Document;
using Quaratia.Document.Widgets;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Expressions;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.SpecGen;
using Quaratia.Linq.Collections;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Xunit;

namespace Quaratia.Tests
{
    /// <summary>
    /// The object API over documents made by the model. The wrappers are built as RPDocument builds
    /// them, but without it: its static constructor registers the WPF platform.
    /// </summary>
    [Collection("Platform")]
    public class ObjectApiTests
    {
        /// <summary>
        /// Names the widget, places it, gives it a fixed 100 by 30 size and appends it to the given
        /// diagram. It returns the widget with its own type so callers can keep setting it up. The
        /// size is what the rectangle asserts expect: a text box added at 10, 60 reads back as
        /// RPRectangle(10, 60, 100, 30).
        /// </summary>
        private static T Add<T>(Diagram diagram, T widget, string name, float x, float y) where T : RectangularDiagramObject
        {
            widget.Name = name;
            widget.Location = new AxPointF(x, y);
            widget.SetSize(new AxSizeF(100, 30));
            diagram.DiagramObjects.Add(widget);
            return widget;
        }

        [Fact]
        public void APagesWidgetsAndNotesAreWalkedThroughTheWrappers()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var button = Add(page.Diagram, new Button(page) { Text = "Send" }, "Send", 10, 20);
            Add(page.Diagram, new TextBox(page) { Text = "me@example.org" }, "Email", 10, 60);
            var shape = Add(page.Diagram, new ButtonShape(page, "Box") { ButtonShapeType = ButtonShapeType.Rounded }, "Box", 200, 20);
            var panel = Add(page.Diagram, new DynamicPanel(page), "Panel", 200, 100);
            // The inner text box goes into the panel's first state diagram, so the panel wrapper
            // shows exactly one state holding one widget.
            Add(panel.GetPanelDiagram(0), new TextBox(page) { Text = "inside" }, "Inner", 0, 0);
            // Only the button is annotated, so the text box reports IsAnnotated as false. Annotate
            // comes before the property is set on the annotation.
            button.Annotate();
            button.Annotation.SetPropertyValue("Description", "Sends the form");
            page.Annotation.SetPropertyValue("Default", new AxAttributedString("The start page"));

            var rpPage = new RPPage(page, null);
            var widgets = rpPage.Diagram.Widgets.ToList();

            // Each model type gets its own wrapper type, listed in the order the widgets were
            // added: Button, TextBox, ButtonShape, DynamicPanel.
            Assert.Equal(new[] { typeof(RPButton), typeof(RPTextbox), typeof(RPShape), typeof(RPDynamicPanel) }, widgets.Select(w => w.GetType()));
            Assert.Equal(new[] { "Send", "Email", "Box", "Panel" }, widgets.Select(w => w.Name));
            // Only the button and the text box are text widgets, so the shape and the panel are
            // left out of this list.
            Assert.Equal(new[] { "Send", "me@example.org" }, widgets.OfType<RPTextWidget>().Select(w => w.Text));
            Assert.Equal(RPShapeType.RoundedRectangle, ((RPShape)widgets[2]).ShapeType);
            Assert.Equal(new RPRectangle(10, 60, 100, 30), widgets[1].Rectangle);
            var state = Assert.Single(((RPDynamicPanel)widgets[3]).PanelStates);
            var inner = (RPTextbox)Assert.Single(state.Widgets);
            Assert.Equal("inside", inner.Text);

            Assert.True(widgets[0].IsAnnotated);
            Assert.False(widgets[1].IsAnnotated);
            Assert.Contains("Description", widgets[0].Annotation.PropertyNames);
            Assert.Equal("Sends the form", widgets[0].Annotation.GetPropertyValue("Description"));
            // A property that was never set reads as empty.
            Assert.True(widgets[0].Annotation.IsPropertyEmpty("Status"));
            // The page note is stored as an attributed string and is read back as plain text.
            Assert.Equal("The start page", rpPage.NotesAnnotation.GetPropertyValue("Default"));
        }

        [Fact]
        public void InteractionsAreReadWithTheirEventsAndDescriptions()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var button = Add(page.Diagram, new ButtonShape(page, "Go"), "Go", 0, 0);
            var panel = Add(page.Diagram, new DynamicPanel(page), "Panel A", 0, 50);
            // The map is repaired before it is read and before its event nodes are fetched.
            button.RepairInteractionMap();
            var map = button.InteractionMap;
            var onClick = map.GetEventNode(InteractionEventType.OnClick);
            // Each case sits at position 0 under its event node and starts with an empty set.
            var case1 = map.AddNode(null, onClick, 0, new InteractionCase(page) { Description = "Case 1" }, new AxSet<string>());
            var link = new InteractionLinkCurrentAction(page);
            link.Target.TargetType = InteractionTargetType.WebUrl;
            link.Target.Hyperlink = "http://example.org";
            map.AddNode(null, case1, 0, link);
            var onMouseOver = map.GetEventNode(InteractionEventType.OnMouseOver);
            var case2 = map.AddNode(null, onMouseOver, 0, new InteractionCase(page) { Description = "Case 1" }, new AxSet<string>());
            var hide = new InteractionFadeWidgetAction(page) { FadeActionType = FadeActionType.Hide };
            // The path has no parent ids, so it points at the top-level panel, and the description
            // names it as "Panel A".
            hide.AddWidgetPathToFadeInfoAssociation(new DiagramObjectPath(page, new List<Guid>(), panel.UniqueIdentifier));
            map.AddNode(null, case2, 0, hide);

            var widgets = new RPPage(page, null).Diagram.Widgets.ToList();

            // The panel has no cases, so it reports no interaction.
            Assert.False(widgets[1].HasInteraction);
            Assert.True(widgets[0].HasInteraction);
            var events = widgets[0].Interaction.Events.ToList();
            // OnMouseOut is listed even though no case was added for it. OnMouseOver has the
            // display name OnMouseEnter.
            Assert.Equal(new[] { RPEventType.OnClick, RPEventType.OnMouseOver, RPEventType.OnMouseOut }, events.Select(e => e.EventType).ToArray());
            Assert.Equal(new[] { "OnClick", "OnMouseEnter", "OnMouseOut" }, events.Select(e => e.EventName).ToArray());
            Assert.Equal("OnClick:\n  Case 1:\n    Open http://example.org in Current Window", events[0].EventDescription);
            // The full description joins the described events with a blank line and leaves out
            // OnMouseOut, which has no cases.
            Assert.Equal(
                "OnClick:\n  Case 1:\n    Open http://example.org in Current Window\n\n" +
                "OnMouseEnter:\n  Case 1:\n    Hide Panel A",
                widgets[0].Interaction.InteractionDescription);
        }

        [Fact]
        public void PrepareDiagramAppliesThePagesOnPageLoadActions()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            // The page takes the package id of the first sitemap node, so [[PageName]] turns into
            // "Home" in the title text.
            page.SetPackageId((Guid)doc.Sitemap.GetObjectFromNode(doc.Sitemap.Tree.Children[0]));
            // The panel starts hidden, and the asserts expect it to be visible once its state is
            // set on page load.
            var tabs = Add(page.Diagram, new DynamicPanel(page) { Visible = false }, "Tabs", 0, 0);
            var second = new PanelDiagram(page) { Name = "Second" };
            // The second state is added after the default one, and the assert afterwards expects
            // it at index 0 once it has been chosen.
            tabs.AddPanelDiagram(second);
            var popup = Add(page.Diagram, new DynamicPanel(page), "Popup", 0, 100);
            var title = Add(page.Diagram, new TextBox(page), "Title", 200, 0);
            var agree = Add(page.Diagram, new Checkbox(page), "Agree", 200, 50);
            var color = Add(page.Diagram, new ComboBox(page), "Color", 200, 100);
            color.Options.Add(new SelectObject(page, "Red", true));
            color.Options.Add(new SelectObject(page, "Blue", false));
            // Builds a top-level path with no parent ids for any widget on this page.
            Func<DiagramObject, DiagramObjectPath> path = o => new DiagramObjectPath(page, new List<Guid>(), o.UniqueIdentifier);

            var map = page.InteractionMap;
            // One OnPageLoad case holds three actions at positions 0, 1 and 2: set the panel
            // state, hide the popup, then run the set-value expression.
            var onLoad = map.AddNode(null, map.GetEventNode(InteractionEventType.OnPageLoad), 0, new InteractionCase(page) { Description = "Case 1" }, new AxSet<string>());
            var setState = new InteractionSetPanelStateAction(page);
            setState.AddPanelPathToDiagramAssociation(path(tabs));
            setState.SetPanelPathToDiagramAssociation(path(tabs), second.UniqueIdentifier);
            map.AddNode(null, onLoad, 0, setState);
            var hide = new InteractionFadeWidgetAction(page) { FadeActionType = FadeActionType.Hide };
            hide.AddWidgetPathToFadeInfoAssociation(path(popup));
            map.AddNode(null, onLoad, 1, hide);
            var set = new InteractionExprAction(page);
            // Each FCall targets one widget by path: set the title text, tick the checkbox, select
            // the option named Blue.
            set.Action.AddSubExpression(new FCall(page, BuiltInFunctions.SET_FORM_TEXT, new DiagramObjectPathLiteral(page, path(title)), new StringLiteral(page, "Welcome to [[PageName]]")));
            set.Action.AddSubExpression(new FCall(page, BuiltInFunctions.SET_CHECK_STATE, new DiagramObjectPathLiteral(page, path(agree)), new BooleanLiteral(page, true)));
            set.Action.AddSubExpression(new FCall(page, BuiltInFunctions.SET_SELECTED_OPTION, new DiagramObjectPathLiteral(page, path(color)), new StringLiteral(page, "Blue")));
            map.AddNode(null, onLoad, 2, set);
            // The panel's own state-change case sets the same state again, so it is in place while
            // the page-load actions run.
            var onChange = tabs.InteractionMap.AddNode(null, tabs.InteractionMap.GetEventNode(InteractionEventType.OnPanelStateChange), 0, new InteractionCase(page) { Description = "Case 1" }, new AxSet<string>());
            var again = new InteractionSetPanelStateAction(page);
            again.AddPanelPathToDiagramAssociation(path(tabs));
            again.SetPanelPathToDiagramAssociation(path(tabs), second.UniqueIdentifier);
            tabs.InteractionMap.AddNode(null, onChange, 0, again);

            // Preparation changes the underlying model objects, which is why the asserts below
            // read the page's widgets and not the wrappers.
            new RPScreenshotRenderer().PrepareDiagram(new RPPage(page, null).Diagram, new GeneratorSpecOptions(page), true, new List<Guid>());

            Assert.True(tabs.Visible);
            Assert.Same(second, tabs.GetPanelDiagram(0));
            Assert.False(popup.Visible);
            Assert.Equal("Welcome to Home", title.Text);
            Assert.True(agree.Selected);
            // Red started as selected, and choosing Blue leaves only Blue selected.
            Assert.Equal(new[] { false, true }, color.Options.Select(o => o.Selected).ToArray());
        }

        [Fact]
        public void TheSitemapAndMasterTreesAreWalkedToTheirPackages()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var masterId = Guid.NewGuid();
            // GetPath with true makes the Forms folder, and the master id is added under it at
            // position 0.
            doc.MasterMap.AddNode(null, doc.MasterMap.GetPath("Forms", true), 0, masterId);

            // A new document's sitemap has one root, a package handle with three child pages.
            var home = Assert.Single(new RPTreeMap(doc.Sitemap).RootNodes);
            var pages = home.ChildNodes.ToList();
            Assert.Equal(RPTreeMapNodeType.PackageHandle, home.NodeType);
            Assert.Equal(3, pages.Count);
            // A handle built from the same Guid compares equal to the node's value.
            Assert.Equal(new RPPackageHandle((Guid)doc.Sitemap.GetObjectFromNode(doc.Sitemap.Tree.Children[0].Children[1])), pages[1].NodeValue);
            var forms = Assert.Single(new RPTreeMap(doc.MasterMap).RootNodes);
            Assert.Equal(RPTreeMapNodeType.Folder, forms.NodeType);
            // A folder node's value is its name.
            Assert.Equal("Forms", forms.NodeValue);
            var master = Assert.Single(forms.ChildNodes);
            Assert.Equal(RPTreeMapNodeType.PackageHandle, master.NodeType);
            Assert.Equal(new RPPackageHandle(masterId), master.NodeValue);
        }
    }
}
