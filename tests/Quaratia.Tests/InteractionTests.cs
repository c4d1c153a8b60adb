using System;
using System.Collections.Generic;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Expressions;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.Linq.Collections;
using Quaratia.Platform;
using Xunit;

namespace Quaratia.Tests
{
    [Collection("Platform")]
    public class InteractionTests
    {
        [Fact]
        public void AnEventWithCasesAndActionsDescribesItselfAndItsConditions()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var box = new RectangleObject(page) { Name = "Box" };
            var panel = new RectangleObject(page) { Name = "Panel A" };
            page.Diagram.DiagramObjects.Add(box);
            page.Diagram.DiagramObjects.Add(panel);
            box.RepairInteractionMap();
            var map = box.InteractionMap;
            var names = new AxSet<string>();

            // first case: no condition, a link and a hide
            var onClick = map.GetEventNode(InteractionEventType.OnClick);
            var case1 = map.AddNode(null, onClick, 0, new InteractionCase(page) { Description = "Case 1" }, names);
            var link = new InteractionLinkCurrentAction(page);
            link.Target.TargetType = InteractionTargetType.WebUrl;
            link.Target.Hyperlink = "http://example.org";
            map.AddNode(null, case1, 0, link);
            var hide = new InteractionFadeWidgetAction(page) { FadeActionType = FadeActionType.Hide };
            hide.AddWidgetPathToFadeInfoAssociation(new DiagramObjectPath(page, new List<Guid>(), panel.UniqueIdentifier));
            map.AddNode(null, case1, 1, hide);

            // second case: if variable equals "yes", set the variable
            var variable = doc.GlobalVariableSet.AddGlobalVariable("Answer");
            var condition = new BinaryExpr(page, BinaryOp.Equals,
                new FCall(page, BuiltInFunctions.GET_GLOBAL_VARIABLE, new GlobalVariableLiteral(page, variable)),
                new StringLiteral(page, "yes"));
            var case2 = map.AddNode(null, onClick, 1, new InteractionCase(page) { Description = "Case 2", Condition = condition }, names);
            var set = new InteractionExprAction(page);
            set.Action.AddSubExpression(new FCall(page, BuiltInFunctions.SET_GLOBAL_VARIABLE, new GlobalVariableLiteral(page, variable), new StringLiteral(page, "no")));
            map.AddNode(null, case2, 0, set);

            Assert.True(box.HasInteractions());
            Assert.Equal(2, map.GetCases(InteractionEventType.OnClick).Count);
            Assert.Same(hide, map.GetAction((InteractionCase)map.GetObjectFromNode(case1), 1));
            Assert.Equal(
                "OnClick:\n" +
                "  Case 1\n (If True):\n" +
                "    Open http://example.org in Current Window\n" +
                "    Hide Panel A\n" +
                "  Case 2\n (Else If value of variable Answer equals \"yes\"):\n" +
                "    Set value of variable Answer equal to \"no\"",
                map.GetFullEventDescription(map.GetEvent(InteractionEventType.OnClick)));
        }
        [Fact]
        public void ExpressionsGiveJavaScriptAndFollowAGlobalVariableRename()
        {
            ModelPlatform.Register();
            var doc = new DesignDocument();
            var page = new Page(doc);
            var variable = doc.GlobalVariableSet.AddGlobalVariable("Answer");
            var scope = new LocalVariableSet();
            scope.AddLocalVariable(new LocalVariable("greeting", new StringLiteral(page, "Hi")));
            var text = new StringLiteral(page, "[[greeting]], [[Answer]]!", scope);
            var rich = new RichTextLiteral(page) { LiteralValue = new AxAttributedString("[[Answer]] x") };
            var condition = new BinaryExpr(page, BinaryOp.GreaterThan,
                new FCall(page, BuiltInFunctions.GET_GLOBAL_VARIABLE_LENGTH, new GlobalVariableLiteral(page, variable)),
                text);

            // the prototype generator opens the document's variables as the global scope;
            // the style retriever is set at start-up as the object API does
            AxAttributedString.StyleRetriever = new RichTextStyleRetriever();
            Evaluater.createNewMyParser(doc.GlobalVariableSet);
            Expr.Context = new HtmlRenderingContext { DocumentDPI = 96 };
            try
            {
                Assert.Equal("(GetGlobalVariableLength('$Answer')) > Number('' + ('Hi') + ', ' + (GetGlobalVariableValue('$Answer')) + '!')", condition.GetJavaScript());

                variable.Name = "Reply";
                Assert.Equal("[[greeting]], [[Reply]]!", text.LiteralTextValue);
                Assert.Equal("[[Reply]] x", rich.LiteralTextValue);
                Assert.Equal("(GetGlobalVariableLength('$Reply')) > Number('' + ('Hi') + ', ' + (GetGlobalVariableValue('$Reply')) + '!')", condition.GetJavaScript());
                Assert.Equal("'<p style=\"text-align:left;\"><span style=\"font-family:\\'Arial\\';font-size:13.33px;font-weight:normal;font-style:normal;" +
                    "text-decoration:none;color:#000000;\">' + (GetGlobalVariableValue('$Reply')) + ' x</span></p>'", rich.GetJavaScript());
            }
            finally
            {
                Expr.Context = null;
                Evaluater.createNewMyParser(null);
            }
        }
    }
}
