/*
 * Checks that document edits undo exactly: sitemap and master tree edits, diagram edits on
 * widgets, style edits and annotation values. Each test commits a series of edits, asserts the new
 * state, then rolls the edits back in reverse order and asserts the earlier state. The reverse
 * order matters, since each RollBack works from the state that the later edits' rollbacks leave
 * behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Edit;
using Quaratia.DocumentModel.Objects;
using Quaratia.Constants;
using Quaratia.Platform.WindowlessControls;
using Quaratia.Platform.Drawing;
using Xunit;

namespace Quaratia.Tests
{
    /// <summary>
    /// xUnit runs the tests of one named collection one after another, never in parallel.
    /// </summary>
    [Collection("Platform")]
    public class DocumentEditingTests
    {
        /// <summary>
        /// Returns the display names of a node's children, in order.
        /// </summary>
        private static string[] Names(TreeMap map, Node parent)
        {
            return parent.Children.Select(map.GetNodeName).ToArray();
        }

        [Fact]
        public void SitemapAndMasterTreeEditsRollBack()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var map = doc.Sitemap;
            // A new document's sitemap has Home, with Page 1, Page 2 and Page 3 under it.
            Node home = map.Tree.Children[0];
            Node page1 = home.Children[0], page3 = home.Children[2];

            // Index 3 is one past the last of the three pages, so the new node, named New Page,
            // comes last.
            var add = new TreeEdit(TreeEditType.AddNode, map, home) { ObjectToAdd = Guid.NewGuid(), InsertIndex = 3 };
            add.Commit();
            Assert.Equal(new[] { "Page 1", "Page 2", "Page 3", "New Page" }, Names(map, home));

            var move = new TreeEdit(TreeEditType.MoveNode, map, new[] { page3 }) { TargetNode = page1, InsertIndex = 0 };
            move.Commit();
            Assert.Same(page1, page3.ParentNode);

            var rename = new TreeEdit(TreeEditType.RenameNode, map, page1) { NewName = "Start" };
            rename.Commit();
            // Deleting Page 1 takes its subtree too. Page 3, moved under it, goes with it, package
            // info and all.
            var delete = new TreeEdit(TreeEditType.DeleteNode, map, page1);
            delete.Commit();
            Assert.Equal(new[] { "Page 2", "New Page" }, Names(map, home));
            Assert.Null(doc.GetPackageInfo((Guid)map.GetObjectFromNode(page3)));

            // The rollbacks run in reverse commit order, each restoring what its own commit
            // changed.
            delete.RollBack();
            Assert.Equal("Page 3", map.GetNodeName(page3));
            rename.RollBack();
            move.RollBack();
            add.RollBack();
            Assert.Equal(new[] { "Page 1", "Page 2", "Page 3" }, Names(map, home));
            // Moving Page 2 to the front and back again checks that a rollback returns a node to
            // its old index among its siblings.
            var up = new TreeEdit(TreeEditType.MoveNode, map, new[] { home.Children[1] }) { TargetNode = home, InsertIndex = 0 };
            up.Commit();
            up.RollBack();
            Assert.Equal(new[] { "Page 1", "Page 2", "Page 3" }, Names(map, home));
            Assert.Throws<InvalidOperationException>(() => home.MoveNode(home.Children[0], 0));
            // There are four page packages: Home and its three pages, with the added page gone
            // again.
            Assert.Equal(4, doc.DepthFirstPagePackageIdList.Length);

            var masters = doc.MasterMap;
            // The master tree starts empty, so the Forms folder is made here and returned.
            var folder = masters.GetPath("Forms", true);
            var addMaster = new TreeEdit(TreeEditType.AddNode, masters, folder) { ObjectToAdd = Guid.NewGuid() };
            addMaster.Commit();
            Assert.Equal("New Master", masters.GetNodeName(addMaster.NewNode));
            Assert.Equal("Forms", masters.GetPathToNode(addMaster.NewNode));
            // The mode is set on the master and its folder together, and the master's package info
            // carries the new mode.
            var mode = new MasterTreeMapEdit(masters, new List<Node> { addMaster.NewNode, folder }, MasterTreeMapEditType.SetMode) { NewMode = MasterMode.Background };
            mode.Commit();
            var info = (MasterPackageInfo)doc.GetPackageInfo(masters.GetObjectAsGuidFromNode(addMaster.NewNode));
            Assert.Equal(MasterMode.Background, info.Mode);
            // Outdenting to the tree root puts the master beside its folder, which sits at index
            // 0. So the master lands at index 1 with an empty path.
            var outdent = new TreeEdit(TreeEditType.OutdentMoveNode, masters, new[] { addMaster.NewNode }) { TargetNode = masters.Tree };
            outdent.Commit();
            Assert.Equal("", masters.GetPathToNode(addMaster.NewNode));
            Assert.Equal(1, addMaster.NewNode.IndexInParent);
            outdent.RollBack();
            mode.RollBack();
            Assert.Equal(MasterMode.Normal, info.Mode);
            addMaster.RollBack();
            Assert.True(folder.IsLeafNode);
            Assert.Empty(doc.DepthFirstMasterPackageIdList);
        }

        [Fact]
        public void WidgetEditsCommitAndRollBack()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var diagram = page.Diagram;
            var button = new ButtonShape(page, "OK");
            var box = new TextBox(page);
            // The button starts at (10, 20) with a size of 100 by 30.
            button.Location = new AxPointF(10, 20);
            button.SetSize(new AxSizeF(100, 30));
            var both = new DiagramObjectCollection(new DiagramObject[] { button, box });

            // Traced on the button: the move adds 5 to x and y, giving (15, 25). The resize then
            // adds 20 to the width and 10 to the height, giving 120 by 40.
            var edits = new CompositeEdit(
                new DiagramEdit(DiagramEditAction.Add, diagram, both),
                new DiagramEdit(DiagramEditAction.Move, diagram, both) { MovementOffset = new AxSizeF(5, 5) },
                new DiagramEdit(DiagramEditAction.Resize, diagram, new DiagramObjectCollection(button)) { MovementOffset = new AxSizeF(20, 10) },
                new DiagramObjectNameEdit(button, "Submit"),
                new DiagramEdit(DiagramEditAction.Group, diagram, both));
            edits.Commit();
            Assert.Equal(2, diagram.DiagramObjects.Count());
            Assert.Equal(new AxRectangleF(15, 25, 120, 40), button.Rectangle);
            Assert.Equal("Submit", button.Name);
            // Grouping puts both widgets under a single group id.
            Assert.Single(diagram.GroupIdToObjects.Keys.Cast<Guid>());

            var note = new ButtonShape(page, "Note");
            var field = new TextBox(page);
            // After this add the order is button, box, note, field.
            var more = new DiagramEdit(DiagramEditAction.Add, diagram, new DiagramObjectCollection(new DiagramObject[] { note, field }));
            more.Commit();
            // Bringing the button to the front gives box, note, field, button. Sending the field
            // back one place then gives box, field, note, button.
            var front = new DiagramEdit(DiagramEditAction.BringToFront, diagram, new DiagramObjectCollection(button));
            front.Commit();
            var backward = new DiagramEdit(DiagramEditAction.SendBackward, diagram, new DiagramObjectCollection(field));
            backward.Commit();
            Assert.Equal(new DiagramObject[] { box, field, note, button }, diagram.DiagramObjects);
            var lockBoth = new DiagramEdit(DiagramEditAction.LockObjects, diagram, both);
            lockBoth.Commit();
            Assert.True(button.IsLocked && box.IsLocked && !note.IsLocked);
            lockBoth.RollBack();
            Assert.False(button.IsLocked || box.IsLocked);
            var master = new ReferenceDiagramObject(page);
            // A plain widget and a reference object are set together, and only the reference
            // object is checked.
            var background = new DiagramEdit(DiagramEditAction.SetAsBackground, diagram, new DiagramObjectCollection(new DiagramObject[] { button, master }));
            background.Commit();
            Assert.True(master.IsBackground);
            background.RollBack();
            Assert.False(master.IsBackground);
            backward.RollBack();
            front.RollBack();
            Assert.Equal(new DiagramObject[] { button, box, note, field }, diagram.DiagramObjects);

            // Deleting one member of the two-widget group leaves no group. Rolling the delete back
            // puts the box back at index 1 and restores the group with both members.
            var delete = new DiagramEdit(DiagramEditAction.Delete, diagram, new DiagramObjectCollection(box));
            delete.Commit();
            Assert.Equal(3, diagram.DiagramObjects.Count);
            Assert.Empty(diagram.GroupIdToObjects.Keys.Cast<Guid>());
            delete.RollBack();
            Assert.Equal(new DiagramObject[] { button, box, note, field }, diagram.DiagramObjects);
            Assert.Equal(2, ((DiagramObjectCollection)diagram.GroupIdToObjects.Values.Cast<object>().Single()).Count);

            // Rolling back the composite undoes all five of its edits. The diagram empties, and
            // the button gets back its first rectangle and its empty name.
            more.RollBack();
            edits.RollBack();
            Assert.Empty(diagram.DiagramObjects);
            Assert.Equal(new AxRectangleF(10, 20, 100, 30), button.Rectangle);
            Assert.Equal("", button.Name);
            Assert.Empty(diagram.GroupIdToObjects.Keys.Cast<Guid>());
        }

        [Fact]
        public void WidgetAndPageStylesFollowTheirChains()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var button = new ButtonShape(page, "OK");
            var sheet = doc.StyleSheet;
            // With no style set, the button reads its font size from the style sheet's default
            // style for its type.
            Assert.Equal(sheet.GetDefaultStyle(button.TypeName).FontSize, button.FontSize);

            var heading = new WidgetStyle(sheet, false, "Heading");
            heading.GetProp(StyleDefinitions.FONT_SIZE).ValueAsObject = 20f;
            sheet.AddCustomStyle(heading);
            // The style keeps only the base style, which points at Heading. So the font size comes
            // from Heading and the font name from the defaults.
            var style = WidgetStyle.GetNonOverriddenStyle(page);
            style.GetProp(StyleDefinitions.BASE_STYLE).ValueAsObject = heading.Id;
            style.RemoveNonOverriddenProps();
            var edit = new StyleEdit(button, style);
            edit.Commit();
            // A value set on the widget itself wins over the style chain.
            button.BorderWidth = 3;
            Assert.Equal(20f, button.FontSize);
            Assert.Equal(3f, button.BorderWidth);
            Assert.Equal(Quaratia.DocumentModel.Style.DEFAULT_FONT_NAME, button.FontName);
            // The button reads Heading live, so a later change to Heading shows at once.
            heading.FontSize = 24;
            Assert.Equal(24f, button.FontSize);
            Assert.Equal("Heading", button.StyleNames.Single());
            edit.RollBack();
            Assert.Equal(sheet.GetDefaultStyle(button.TypeName).FontSize, button.FontSize);

            // The page reads its fill through the default page style.
            doc.PageStyleSheet.DefaultPageStyle.FillProp.Value = new SolidFill(AxColor.Red);
            Assert.Equal(AxColor.Red, ((SolidFill)page.Style.FillProp.Value).Color);
            // This style overrides only the alignment, so the fill still comes from the default
            // page style.
            var centered = PageStyle.GetNonOverriddenStyle(page);
            centered.PageAlignmentProp.ValueAsObject = LayoutAlignment.Center;
            centered.RemoveNonOverriddenProps();
            var pageEdit = new PageStyleEdit(page, centered);
            pageEdit.Commit();
            Assert.Equal(LayoutAlignment.Center, page.Style.PageAlignmentProp.Value);
            Assert.Equal(AxColor.Red, ((SolidFill)page.Style.FillProp.Value).Color);
            pageEdit.RollBack();
            Assert.Equal(LayoutAlignment.Near, page.Style.PageAlignmentProp.Value);
        }

        [Fact]
        public void AnnotationFieldsHoldWidgetValues()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var button = new ButtonShape(page, "OK");
            // The fields belong to the document, so every widget's annotation uses the same set,
            // with Status among them.
            var key = doc.DiagramObjectAnnotationFieldSet.PropertyKey;
            key.AddProperty("Owner", DocumentDataType.Text);
            Assert.Contains("Status", key.KeyNames);

            var edit = new DiagramObjectAnnotationPropertyValueEdit(button, key.GetPropertyName("Owner").PropertyNameId, "Ann");
            edit.Commit();
            button.Annotation.SetPropertyValue("Status", "Approved");
            Assert.Equal("Ann", button.Annotation.GetPropertyTextValue("Owner"));
            Assert.Equal("Approved", button.Annotation.GetPropertyValue("Status"));
            // A known field with no value reads as an empty string, while writing to an unknown
            // field throws.
            Assert.Equal("", button.Annotation.GetPropertyValue("Risk"));
            Assert.Throws<DocumentPropertyException>(() => button.Annotation.SetPropertyValue("Cost", "1"));
            // Renaming a field keeps its values under the new name, and the old name is no longer
            // found.
            key.RenameProperty("Owner", "Lead");
            Assert.Equal("Ann", button.Annotation.GetPropertyValue("Lead"));
            Assert.Equal(-1, key.GetPropertyIndex("Owner"));

            // With Status cleared and the edit rolled back, the annotation is either gone or
            // empty.
            button.Annotation.SetPropertyValue("Status", null);
            edit.RollBack();
            Assert.True(button.Annotation?.IsEmpty ?? true);
        }
    }
}
