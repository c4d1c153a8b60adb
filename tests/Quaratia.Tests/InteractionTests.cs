/*
 * Tests the interaction and HTML side of the model. Two tests cover interaction maps: one builds
 * an OnClick event with cases and actions, reads its description back, and reloads a fade action
 * stored in the older saved layout; the other checks expression JavaScript and how literals follow
 * a global variable rename. The remaining tests render pages through an HtmlRenderingContext and
 * search the generated Html and Css text for shapes, form widgets, links, hover styles and menus.
 * The expression test sets static state on Expr and Evaluater and clears it in a finally block, so
 * later tests start without it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Expressions;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Saving;
using Moq;
using Quaratia.Linq.Collections;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.RichTextServices;
using Xunit;

namespace Quaratia.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection never run alongside each other, and each test begins by
    /// registering the platform.
    /// </summary>
    [Collection("Platform")]
    public class InteractionTests
    {
        [Fact]
        public void AnEventWithCasesAndActionsDescribesItselfAndItsConditions()
        {
            // The mock returned by Register is not needed here; its defaults are enough.
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var box = new ButtonShape(page) { Name = "Box" };
            var panel = new ButtonShape(page) { Name = "Panel A" };
            page.Diagram.DiagramObjects.Add(box);
            page.Diagram.DiagramObjects.Add(panel);
            box.RepairInteractionMap();
            var map = box.InteractionMap;
            var names = new AxSet<string>();

            // first case: no condition, a link and a hide
            var onClick = map.GetEventNode(InteractionEventType.OnClick);
            // AddNode returns the new node, and the index is its position among the parent's
            // children, so case1 is first under OnClick.
            var case1 = map.AddNode(null, onClick, 0, new InteractionCase(page) { Description = "Case 1" }, names);
            var link = new InteractionLinkCurrentAction(page);
            link.Target.TargetType = InteractionTargetType.Page;
            // In depth-first order the pages are Home, Page 1 and Page 2, so index 2 is Page 2, as
            // the expected description shows.
            link.Target.TargetPagePackageId = doc.DepthFirstPagePackageIdList[2];
            map.AddNode(null, case1, 0, link);
            var hide = new InteractionFadeWidgetAction(page) { FadeActionType = FadeActionType.Hide };
            // The empty Guid list comes before the panel's id, for a widget lying directly on this
            // page.
            hide.AddWidgetPathToFadeInfoAssociation(new DiagramObjectPath(page, new List<Guid>(), panel.UniqueIdentifier));
            // Index 1 puts the hide after the link, and GetAction(case, 1) returns it below.
            map.AddNode(null, case1, 1, hide);

            // second case: if variable equals "yes", set the variable
            var variable = doc.GlobalVariableSet.AddGlobalVariable("Answer");
            var condition = new BinaryExpr(page, BinaryOp.Equals,
                new FCall(page, BuiltInFunctions.GET_GLOBAL_VARIABLE, new GlobalVariableLiteral(page, variable)),
                new StringLiteral(page, "yes"));
            // As the second case, this one is described as Else If, while case1 has no condition
            // and reads If True.
            var case2 = map.AddNode(null, onClick, 1, new InteractionCase(page) { Description = "Case 2", Condition = condition }, names);
            var set = new InteractionExprAction(page);
            set.Action.AddSubExpression(new FCall(page, BuiltInFunctions.SET_GLOBAL_VARIABLE, new GlobalVariableLiteral(page, variable), new StringLiteral(page, "no")));
            // One action holds both sub-expressions, and the description joins them with ", and".
            set.Action.AddSubExpression(new FCall(page, BuiltInFunctions.SET_FORM_TEXT,
                new DiagramObjectPathLiteral(page, new DiagramObjectPath(page, new List<Guid>(), panel.UniqueIdentifier)), new StringLiteral(page, "done")));
            map.AddNode(null, case2, 0, set);

            Assert.True(box.HasInteractions());
            Assert.Equal(2, map.GetCases(InteractionEventType.OnClick).Count);
            Assert.Same(hide, map.GetAction((InteractionCase)map.GetObjectFromNode(case1), 1));
            // The expected layout indents cases by two spaces and actions by four, and lists them
            // in the order they were added.
            Assert.Equal(
                "OnClick:\n" +
                "  Case 1\n (If True):\n" +
                "    Open Page 2 in Current Window\n" +
                "    Hide Panel A\n" +
                "  Case 2\n (Else If value of variable Answer equals \"yes\"):\n" +
                "    Set value of variable Answer equal to \"no\", and\n text on widget Panel A equal to \"done\"",
                map.GetFullEventDescription(map.GetEvent(InteractionEventType.OnClick)));

            // the hide as an older file holds it, its panels listed alone beside its type, loads as a hide of each panel
            var saved = new PackagePersistenceContext(hide) { SaveExternally = false };
            saved.SaveObjectData();
            var hideData = saved.ObjectContexts.Single(c => c.TypeName == hide.TypeName);
            // This rewrites the saved data into the older layout. The first entry of
            // widgetpathsandfadeinfos moves alone into a list under panelobjectpaths, and the
            // newer key is removed, so loading can only use the older key.
            hideData.SaveEntry("panelobjectpaths", new OrderedList { ((OrderedList)hideData["widgetpathsandfadeinfos"])[0] });
            hideData.RemoveEntry("widgetpathsandfadeinfos");
            // Loading goes in this order: create the objects on the page, reset their ids and load
            // references, then begin and finish the load. Only after that is RootObject read.
            saved.CreateObjects(page);
            Dictionary<Guid, Guid> newIds;
            IEnumerable<ExternalObjectHandle> handles;
            PackagePersistenceContext.ResetObjectIdsAndLoadReferences(saved, out newIds, out handles);
            saved.BeginLoad();
            saved.FinishLoad();
            // The one panel read from the older key comes back with a Hide fade entry.
            Assert.Equal(FadeActionType.Hide, ((InteractionFadeWidgetAction)saved.RootObject).WidgetPathsToFadeInfos.Values.Single().FadeActionType);
        }

        [Fact]
        public void ExpressionsGiveJavaScriptAndFollowAGlobalVariableRename()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var variable = doc.GlobalVariableSet.AddGlobalVariable("Answer");
            var scope = new LocalVariableSet();
            // greeting is a local variable set to "Hi". It is visible only to literals given this
            // scope, as text is.
            scope.AddLocalVariable(new LocalVariable("greeting", new StringLiteral(page, "Hi")));
            var text = new StringLiteral(page, "[[greeting]], [[Answer]]!", scope);
            var rich = new RichTextLiteral(page) { LiteralValue = new AxAttributedString("[[Answer]] x") };
            var box = new ButtonShape(page);
            page.Diagram.DiagramObjects.Add(box);
            var setText = new Block(page);
            setText.AddSubExpression(new FCall(page, BuiltInFunctions.SET_FORM_TEXT,
                new DiagramObjectPathLiteral(page, new DiagramObjectPath(page, new List<Guid>(), box.UniqueIdentifier)), text));
            // The condition compares the global variable's length with the text literal, so both
            // kinds of variable reference appear in one script.
            var condition = new BinaryExpr(page, BinaryOp.GreaterThan,
                new FCall(page, BuiltInFunctions.GET_GLOBAL_VARIABLE_LENGTH, new GlobalVariableLiteral(page, variable)),
                text);

            // the prototype generator opens the document's variables as the global scope
            Evaluater.createNewMyParser(doc.GlobalVariableSet);
            // the generator renders the page first, so the widgets have their script ids
            Expr.Context = new HtmlRenderingContext { PageStyle = page.Style, DocumentDPI = (int)doc.DocumentBaseDPI };
            Expr.RefChain = new List<Guid>();
            try
            {
                // Rendering gives the box its script id u0, which the SetWidgetFormText call below
                // uses.
                page.Diagram.RenderHtml(Expr.Context);
                // The local greeting is inlined as ('Hi'), the global becomes
                // GetGlobalVariableValue('$Answer'), and the string is built by concatenation
                // starting from ''. Because it is compared with >, the right side is wrapped in
                // Number(...).
                Assert.Equal("(GetGlobalVariableLength('$Answer')) > Number('' + ('Hi') + ', ' + (GetGlobalVariableValue('$Answer')) + '!')", condition.GetJavaScript());
                // A Block's script is a statement that ends with a semicolon and CRLF.
                Assert.Equal("SetWidgetFormText('u0', '' + ('Hi') + ', ' + (GetGlobalVariableValue('$Answer')) + '!');\r\n", setText.GetJavaScript());

                variable.Name = "Final";
                // The rename rewrites the [[Answer]] placeholder in every literal that refers to
                // the variable, and leaves local placeholders alone.
                Assert.Equal("[[greeting]], [[Final]]!", text.LiteralTextValue);
                Assert.Equal("[[Final]] x", rich.LiteralTextValue);
                // a second rename (the rich text is rewritten in place)
                variable.Name = "Reply";
                Assert.Equal("[[greeting]], [[Reply]]!", text.LiteralTextValue);
                Assert.Equal("[[Reply]] x", rich.LiteralTextValue);
                // The JavaScript is built from the current name, so it reflects the second rename.
                Assert.Equal("(GetGlobalVariableLength('$Reply')) > Number('' + ('Hi') + ', ' + (GetGlobalVariableValue('$Reply')) + '!')", condition.GetJavaScript());
                // Rich text becomes a quoted HTML string with the variable spliced in by
                // concatenation; the single quotes inside the style are escaped as \'.
                Assert.Equal("'<p style=\"text-align:left;\"><span style=\"font-family:\\'Arial\\';font-size:10px;font-weight:normal;font-style:normal;" +
                    "text-decoration:none;color:#000000;\">' + (GetGlobalVariableValue('$Reply')) + ' x</span></p>'", rich.GetJavaScript());
            }
            finally
            {
                // These statics would otherwise carry this test's context, ref chain and parser
                // into later tests.
                Expr.Context = null;
                Expr.RefChain = null;
                Evaluater.createNewMyParser(null);
            }
        }

        [Fact]
        public void APageRendersItsWidgetsToHtmlAndCss()
        {
            // the platform (WPF) measures rich text, a line 16 high, and gives the shape's bitmap
            var platform = ModelPlatform.Register();
            // Only GetRichTextHeight is set up. It returns the width it was given and a height of
            // 16.
            var text = new Mock<RichTextGraphics>();
            text.Setup(g => g.GetRichTextHeight(It.IsAny<float>())).Returns((float width) => new AxSizeF(width, 16));
            platform.Setup(p => p.GetRichTextGraphics(It.IsAny<AxAttributedString>())).Returns(text.Object);
            var image = new Mock<IImage>();
            IGraphics gfx = new Mock<IGraphics> { DefaultValue = DefaultValue.Mock }.Object;
            // Only a 106x46 request, the size made for the 100x40 box, returns image and hands the
            // mock graphics back through gfx.
            platform.Setup(p => p.DrawingServices.CreateBitmapWithGraphics(106, 46, out gfx)).Returns(image.Object);
            var doc = new DesignDocument();
            var page = new Page(doc);
            var box = new ButtonShape(page) { Name = "Box", Location = new AxPointF(10, 20) };
            var field = new TextBox(page) { Text = "Your name", Location = new AxPointF(10, 80) };
            var button = new Button(page) { Text = "Send", Location = new AxPointF(170, 80) };
            var check = new Checkbox(page) { Text = "Agree", Location = new AxPointF(10, 120) };
            box.SetSize(new AxSizeF(100, 40));
            field.SetSize(new AxSizeF(150, 25));
            button.SetSize(new AxSizeF(60, 25));
            check.SetSize(new AxSizeF(100, 16));
            var radio = new RadioButton(page) { Text = "Large", RadioGroup = "size {x}", Location = new AxPointF(10, 140) };
            radio.SetSize(new AxSizeF(100, 16));
            page.Diagram.DiagramObjects.Add(box);
            page.Diagram.DiagramObjects.Add(field);
            page.Diagram.DiagramObjects.Add(button);
            page.Diagram.DiagramObjects.Add(check);
            page.Diagram.DiagramObjects.Add(radio);

            // ResourcePath gives the relative URL used in the CSS, and FullResourcePath gives the
            // path the image is saved to.
            var hrc = new HtmlRenderingContext { PageStyle = page.Style, DocumentDPI = (int)doc.DocumentBaseDPI, ResourcePath = "files/page_1", FullResourcePath = "out/files/page_1" };
            page.Diagram.RenderHtml(hrc);

            string html = hrc.Html.ToString(), css = hrc.Css.ToString();
            // the shape: its bitmap saved under the class its image DIV carries, a transparent overlay on top
            Assert.Contains("<DIV id=\"u0_img\" class=\"u0_original\"></DIV>", html);
            // The URL puts ../ before ResourcePath.
            Assert.Contains(".u0_original {\n    background-image: url('../files/page_1/u0_original.png');\n}", css);
            image.Verify(i => i.Save("out/files/page_1/u0_original.png", AxImageFormat.Png));
            Assert.Contains("<IMG id=u0 src=\"resources/images/transparent.gif\" class=\"u0\"", html);
            // The container takes its left and top from the box's Location (10,20) and its size
            // from SetSize.
            Assert.Contains(".u0_container {\n    position:absolute;\n    left:10px;\n    top:20px;\n    width:100px;\n    height:40px;\n}", css);
            // the form widgets and their styles
            Assert.Contains("<INPUT id=u2 type=text value=\"Your name\" class=\"u2\"", html);
            // The shape's rules end lines with \n while the form widgets' rules use \r\n, and each
            // assertion pins its own form.
            Assert.Contains(".u2 {\r\n    position:absolute;\r\n    left:10px;\r\n    top:80px;\r\n    width:150px;\r\n    height:25px;", css);
            Assert.Contains("font-family:'Arial';\r\n    font-size: 13px;\r\n    color:#000000;", css);
            Assert.Contains("<INPUT id=u3 type=submit class=\"u3\" value=\"Send\"", html);
            Assert.Contains("<DIV id=u4container style=\"position:absolute; left:10px; top:120px; width:100px; height:16px;", html);
            Assert.Contains("<LABEL for=u4>", html);
            Assert.Contains("font-size:13px;font-weight:normal;font-style:normal;text-decoration:none;color:#333333;\">Agree</span>", html);
            // The checkbox's INPUT is placed at -3,-2 inside its container, which itself sits at
            // the widget's location.
            Assert.Contains("<INPUT id=u4 style=\"position:absolute; left:-3px; top:-2px;\" type=checkbox value=checkbox", html);
            // The radio group name is written exactly as given, braces and space included.
            Assert.Contains("name=\"size {x}\"", html);
        }

        [Fact]
        public void AWidgetWithOneLinkOnClickIsAnAnchorToThePageAndWithMoreActionsAnImageInput()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var box = new ButtonShape(page) { Location = new AxPointF(10, 20) };
            box.SetSize(new AxSizeF(100, 40));
            page.Diagram.DiagramObjects.Add(box);
            box.RepairInteractionMap();
            var map = box.InteractionMap;
            var caseNode = map.AddNode(null, map.GetEventNode(InteractionEventType.OnClick), 0, new InteractionCase(page) { Description = "Case 1" }, new AxSet<string>());
            var link = new InteractionLinkNewTabAction(page);
            link.Target.TargetType = InteractionTargetType.Page;
            link.Target.TargetPagePackageId = doc.DepthFirstPagePackageIdList[2];
            map.AddNode(null, caseNode, 0, link);

            // AllowBasicLinksInHtml lets a widget whose only action is a link render as a plain
            // anchor.
            var hrc = new HtmlRenderingContext { PageStyle = page.Style, DocumentDPI = (int)doc.DocumentBaseDPI, AllowBasicLinksInHtml = true };
            // Page ids map to file names here, so the link's target page becomes page_2.html.
            hrc.PageIdToPageFileName[doc.DepthFirstPagePackageIdList[2]] = "page_2";
            page.Diagram.RenderHtml(hrc);
            // A new-tab link gives target="_blank" on the anchor around the widget's image.
            Assert.Contains("<a href=\"page_2.html\" target=\"_blank\">\r\n<IMG id=u0 src=\"resources/images/transparent.gif\"", hrc.Html.ToString());

            // With a second action in the case, the widget no longer renders as a plain anchor; it
            // becomes an image input instead.
            map.AddNode(null, caseNode, 1, new InteractionCloseCurrentAction(page));
            // A new context is needed because Html accumulates, and the first render's anchor
            // would otherwise still be there.
            hrc = new HtmlRenderingContext { PageStyle = page.Style, DocumentDPI = (int)doc.DocumentBaseDPI, AllowBasicLinksInHtml = true };
            page.Diagram.RenderHtml(hrc);
            Assert.DoesNotContain("<a href", hrc.Html.ToString());
            Assert.Contains("<INPUT type=\"image\" id=u0 src=\"resources/images/transparent.gif\"", hrc.Html.ToString());
        }

        [Fact]
        public void AShapesMouseOverStyleBecomesAScriptOfItsTextValuesAndHoverHandlers()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var box = new ButtonShape(page, "Go") { Location = new AxPointF(10, 20) };
            box.SetSize(new AxSizeF(100, 40));
            page.Diagram.DiagramObjects.Add(box);
            // The style starts from the non-overridden values; only bold and the red foreground
            // are overridden before it becomes the MouseOver state.
            var over = WidgetStyle.GetNonOverriddenStyle(page);
            ((StyleProp<bool>)over.BoldProp).ValueOverridden = true;
            ((StyleProp<Fill>)over.ForeGroundFillProp).ValueOverridden = new SolidFill(AxColor.FromArgb(255, 0, 0));
            box[StyleState.MouseOver] = over;

            var hrc = new HtmlRenderingContext { PageStyle = page.Style, DocumentDPI = (int)doc.DocumentBaseDPI, ResourcePath = "files/page_1" };
            page.Diagram.RenderHtml(hrc);
            // Only the overridden properties appear in the JSON, together with the class of the
            // hover image.
            Assert.Contains("var Jsonu0_mouseOver = {\"font-weight\":\"bold\",\"color\":\"#FF0000\",\"imgclass\":\"u0_mouseOver\"};", hrc.Html.ToString());
            Assert.Contains("class=\"u0\" onmouseover=\"SetWidgetHover('u0',false);\" onmouseout=\"SetWidgetNotHover('u0',false);\"", hrc.Html.ToString());
            // The hover image gets its own CSS class, built from ResourcePath the same way as the
            // normal image.
            Assert.Contains(".u0_mouseOver {\n    background-image: url('../files/page_1/u0_mouseOver.png');\n}", hrc.Css.ToString());
        }

        [Fact]
        public void APageWithAMenuRendersItsItemsToHtml()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var menu = new MenuObject(page, MenuObjectOrientation.Horizontal) { Location = new AxPointF(10, 20) };
            // In this horizontal menu the items are cells in row 0, with columns 0 and 1 side by
            // side.
            menu.ContainedTable.GetTableCell(0, 0).Text = "Home";
            menu.ContainedTable.GetTableCell(0, 1).Text = "About";
            page.Diagram.DiagramObjects.Add(menu);

            var hrc = new HtmlRenderingContext { PageStyle = page.Style, DocumentDPI = (int)doc.DocumentBaseDPI, ResourcePath = "files/page_1" };
            page.Diagram.RenderHtml(hrc);
            // the menu's table sits inside its padding, its items side by side, each with its text
            string html = hrc.Html.ToString();
            Assert.Contains("<DIV id=u1container style=\"position:absolute; left:3px; top:3px;", html);
            // In the horizontal table a second item container sits 100px to the right of the
            // first, at the same top.
            Assert.Contains(".u4_container {\n    position:absolute;\n    left:100px;\n    top:0px;", hrc.Css.ToString());
            Assert.Contains("color:#333333;\">Home</span>", html);
            Assert.Contains("color:#333333;\">About</span>", html);
        }
    }
}
