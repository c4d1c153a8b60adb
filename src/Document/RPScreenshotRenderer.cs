/*
 * Prepares interactive prototype diagrams for static report screenshots, then renders them.
 * PrepareDiagram runs a page's OnPageLoad actions against the live diagram objects, along with
 * every action those actions trigger in turn. It points inline frames at their target pages,
 * switches, shows, hides and moves dynamic panels, and disables, selects, expands or fills
 * widgets. It then repeats this for framed pages and for placed masters. RenderScreenshot draws
 * the prepared diagram as a bitmap in the owning page fragment's style. The static
 * AdjustPanelForInteractions applies only panel-related on-load actions and returns snapshots of
 * the panels it switched or moved.
 */
using System;
using System.Collections.Generic;
using Quaratia.Linq;
using System.Linq;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.SpecGen;
using Quaratia.DocumentModel.Expressions;

namespace Quaratia.Document
{
    /// <summary>
    /// Keeps state between calls. Set RPDocument before preparing any diagram whose inline frames
    /// target pages, and run PrepareDiagram before RenderScreenshot so that the bitmap shows
    /// objects already changed by the on-load actions.
    /// </summary>
    public class RPScreenshotRenderer
    {

        /// <summary>
        /// Source for loading the packages of pages that inline frames point to. It is dereferenced
        /// without a null check, so it must be set before frames with page targets are prepared.
        /// </summary>
        private RPDocument _RPDocument = null;
        /// <summary>
        /// Set by RenderScreenshot and the public PrepareDiagram, never by the recursive private
        /// calls. While framed pages and masters are prepared it still names the outer page.
        /// RenderScreenshot reads its style and PopulateKnownVariables reads its name.
        /// </summary>
        private PageFragment _CurrentPageFragment = null;

        public RPScreenshotRenderer()
        {
        }

        public RPDocument RPDocument
        {
            get { return _RPDocument; }
            set { _RPDocument = value; }
        }

        /// <summary>
        /// Renders one diagram as a report bitmap. It does not prepare the diagram itself, so any
        /// interaction state must already have been applied.
        /// </summary>
        public IImage RenderScreenshot(RPDiagram diagram, GeneratorSpecOptions options)
        {
            Diagram d = diagram.GetObjectTypedAs<Diagram>();
            // The cast throws if the diagram's owner is not a PageFragment; the fragment is kept
            // for the style argument below.
            _CurrentPageFragment = (PageFragment)d.Owner;

            // Footnotes are switched off on the diagram object itself, so the setting remains
            // after this call returns.
            d.ShowFootnotes = false;
            // The option flags are negated: DisableBackgroundStyles set to true renders without
            // the background, and DisableSketchOptions set to true renders without sketch effects.
            return d.RenderBitmap(
                offsetZero: false,
                forReport: true,
                applyBackground: !options.DisableBackgroundStyles,
                applySketch: !options.DisableSketchOptions,
                style: this._CurrentPageFragment.Style);
        }

        /// <summary>
        /// This method prepares a diagram for a screenshot by applying the
        /// onPageLoad.
        /// </summary>
        public void PrepareDiagram(RPDiagram diagram, GeneratorSpecOptions options, bool prepFrameDefaults, List<Guid> alreadyPrepared)
        {
            Diagram d = diagram.GetObjectTypedAs<Diagram>();
            // Only this entry point records the fragment, so [[PageName]] in framed pages and
            // masters reached from here resolves to this page.
            _CurrentPageFragment = (PageFragment)d.Owner;
            // The frame steps append this diagram's identifier to the caller's alreadyPrepared
            // list, so the list passed in is changed by the call.
            PrepareDiagram(d, options, prepFrameDefaults, alreadyPrepared);
        }

        /// <summary>
        /// Runs in a fixed order: default inline-frame pages first, then the on-load actions plus
        /// everything they trigger, then the masters placed on the diagram. Frame defaults come
        /// first so that frame actions compare against the page each frame already shows, and
        /// reload it only when the target changes.
        /// </summary>
        private void PrepareDiagram(Diagram d, GeneratorSpecOptions options, bool prepFrameDefaults, List<Guid> alreadyPrepared)
        {
            List<InteractionAction> actionsToApply = new List<InteractionAction>();
            // Both switches must hold. Masters are prepared with prepFrameDefaults false, so their
            // frames' default pages are not loaded through this path.
            if (options.LoadInlineFrameDefaults && prepFrameDefaults)
            {
                PrepareInlineFrames(d, options, alreadyPrepared);
            }
            // Without CheckForPanelInteractions, neither the on-load actions nor the placed
            // masters are processed.
            if (options.CheckForPanelInteractions)
            {

                if (d.Owner is PageFragment)
                {
                    // Only page fragments that have links get their OnPageLoad actions read;
                    // otherwise the list stays empty and only masters are visited.
                    if ((d.Owner as PageFragment).HasLinks())
                    {
                        PageFragment owner = d.Owner as PageFragment;
                        actionsToApply = GetActionsToApply(owner.InteractionMap, InteractionEventType.OnPageLoad);
                    }
                }
                // GetActionsToApply returns null rather than an empty list when nothing applies,
                // hence the null test.
                if (actionsToApply != null && actionsToApply.Count > 0)
                {
                    // Triggered actions are gathered before any panel is changed. A toggle fade
                    // therefore chooses OnShow or OnHide from the panel's visibility as it was
                    // before the fade.
                    actionsToApply.AddRange(GetActionTriggeredActions(actionsToApply));
                    // Each helper walks the whole combined list and handles only its own action
                    // types: link-frame actions here, panel actions next, then widget and
                    // expression actions. Action types none of them handles are ignored.
                    PrepareInlineFramesForActions(d, actionsToApply, options, alreadyPrepared);
                    PrepareDynamicPanelsForActions(d, actionsToApply);
                    PrepareWidgetsForActions(d, actionsToApply);
                }

                DiagramObjectCollection doc = d.DiagramObjects.GetObjectsInDiagramObjectCollection("Quaratia:DiagramObject:ReferenceDiagramObject", true, false);
                foreach (ReferenceDiagramObject rdo in doc)
                {
                    // Masters with a circular reference chain are skipped, which keeps this
                    // recursion finite. Each master starts with a fresh alreadyPrepared list and
                    // without frame defaults.
                    if (!rdo.HasCircularChain && rdo.ReferredMaster != null)
                    {
                        PrepareDiagram(rdo.ReferredMaster.Diagram, options, false, new List<Guid>());
                    }
                }
            }
        }

        /// <summary>
        /// Collects the actions fired by the given ones. State changes trigger the panel's
        /// OnPanelStateChange, fades its OnShow or OnHide, moves its OnMove, and focus the widget's
        /// OnFocus. It recurses on its own results so chains are followed, and it ends when a
        /// pass yields no action not seen before. Example: A sets a panel state whose OnPanelStateChange holds fade
        /// B, and B's panel's OnShow holds C; the result is [B, C].
        /// </summary>
        private List<InteractionAction> GetActionTriggeredActions(List<InteractionAction> actionsToApply)
        {
            // The inputs seed the seen set, so an action that triggers one of the inputs does not
            // expand that input a second time.
            return GetActionTriggeredActions(actionsToApply, new HashSet<InteractionAction>(actionsToApply));
        }

        private List<InteractionAction> GetActionTriggeredActions(List<InteractionAction> actionsToApply, HashSet<InteractionAction> seen)
        {
            var retList = new List<InteractionAction>();
            foreach (var action in actionsToApply)
            {
                if (action is InteractionSetPanelStateAction)
                {
                    var actionAsSetPanelStateAction = action as InteractionSetPanelStateAction;
                    foreach (var path in actionAsSetPanelStateAction.PanelPathToSetStateInfo.Keys)
                    {
                        // GetState gives the panel state the action selects for this path; a null
                        // result skips the path.
                        var panelToSetState = actionAsSetPanelStateAction.GetState(path);
                        if (panelToSetState != null)
                        {
                            var dp = panelToSetState.ParentPanel;
                            // The OnPanelStateChange event sits on the state's parent panel, not
                            // on the state diagram.
                            var actionsToAdd = GetActionsToApply(dp.InteractionMap, InteractionEventType.OnPanelStateChange);
                            if (actionsToAdd != null)
                            {
                                retList.AddRange(actionsToAdd);
                            }
                        }
                    }
                }
                else if (action is InteractionFadeWidgetAction)
                {
                    var actionAsFadeWidgetAction = action as InteractionFadeWidgetAction;
                    foreach (var path in actionAsFadeWidgetAction.WidgetPathsToFadeInfos.Keys)
                    {
                        // Fades are followed only on dynamic panels; fading any other widget
                        // triggers nothing here.
                        var widgetToFade = path.GetDiagramObjectFromPath();
                        if (widgetToFade is DynamicPanel)
                        {
                            var dp = widgetToFade as DynamicPanel;
                            var fadeInfo = actionAsFadeWidgetAction.WidgetPathsToFadeInfos[path];
                            List<InteractionAction> actionsToAdd = null;
                            if (fadeInfo.FadeActionType == FadeActionType.Show)
                            {
                                actionsToAdd = GetActionsToApply(dp.InteractionMap, InteractionEventType.OnShow);
                            }
                            else if (fadeInfo.FadeActionType == FadeActionType.Hide)
                            {
                                actionsToAdd = GetActionsToApply(dp.InteractionMap, InteractionEventType.OnHide);
                            }
                            else
                            {
                                // Toggle: a panel that is visible now will be hidden, so its
                                // OnHide actions are taken; a hidden one gives its OnShow actions.
                                if (dp.Visible)
                                {
                                    actionsToAdd = GetActionsToApply(dp.InteractionMap, InteractionEventType.OnHide);
                                }
                                else
                                {
                                    actionsToAdd = GetActionsToApply(dp.InteractionMap, InteractionEventType.OnShow);
                                }
                            }
                            if (actionsToAdd != null)
                            {
                                retList.AddRange(actionsToAdd);
                            }
                        }
                    }
                }
                else if (action is InteractionMoveWidgetAction)
                {
                    var actionAsMoveWidgetAction = action as InteractionMoveWidgetAction;
                    foreach (var path in actionAsMoveWidgetAction.WidgetPathsToMoveInfos.Keys)
                    {
                        var widgetToMove = path.GetDiagramObjectFromPath();
                        if (widgetToMove is DynamicPanel)
                        {
                            var dp = widgetToMove as DynamicPanel;
                            var actionsToAdd = GetActionsToApply(dp.InteractionMap, InteractionEventType.OnMove);
                            if (actionsToAdd != null)
                            {
                                retList.AddRange(actionsToAdd);
                            }
                        }
                    }
                }
                else if (action is InteractionSetFocusOnWidgetAction)
                {
                    var actionAsSetFocusWidget = action as InteractionSetFocusOnWidgetAction;

                    foreach (var dop in actionAsSetFocusWidget.DiagramObjectPaths)
                    {
                        var widget = dop.GetDiagramObjectFromPath();
                        // Focus follows any widget type that resolves from its path, unlike the
                        // fade and move branches, which require a DynamicPanel.
                        if (widget != null)
                        {
                            var actionsToAdd = GetActionsToApply(widget.InteractionMap, InteractionEventType.OnFocus);
                            if (actionsToAdd != null)
                            {
                                retList.AddRange(actionsToAdd);
                            }
                        }
                    }
                }
            }
            if (retList.Count > 0)
            {
                // seen.Add returns true only the first time an action is added, so fresh holds the
                // new actions in order and marks them seen in the same step. retList itself keeps
                // repeats of earlier actions. Example: input [A]; the pass gives [B, A], fresh is
                // [B]; B's pass gives [C], fresh is [C]; C's pass gives nothing; the result is [B,
                // A, C].
                var fresh = retList.FindAll(a => seen.Add(a));
                if (fresh.Count > 0)
                    retList.AddRange(GetActionTriggeredActions(fresh, seen));
            }

            return retList;
        }

        /// <summary>
        /// Applies widget-level actions in list order, so a later action on the same widget
        /// overrides an earlier one's effect.
        /// </summary>
        private void PrepareWidgetsForActions(Diagram d, List<InteractionAction> actionsToApply)
        {
            if (actionsToApply.Count == 0)
            {
                return;
            }
            foreach (InteractionAction action in actionsToApply)
            {
                if (action is InteractionDisableWidgetsAction)
                {
                    InteractionDisableWidgetsAction disableAction = action as InteractionDisableWidgetsAction;
                    foreach (DiagramObjectPath path in disableAction.DiagramObjectPaths)
                    {
                        DiagramObject dObj = path.GetDiagramObjectFromPath();
                        if (dObj is PlainTextObject)
                        {
                            PlainTextObject textObj = dObj as PlainTextObject;
                            textObj.Disabled = true;
                        }
                        else if (dObj is TreeNodeObject || dObj is ImageBox || dObj is ButtonShape || dObj is TableCell)
                        {
                            if (dObj is TreeNodeObject)
                            {
                                dObj = (dObj as TreeNodeObject).ContainedButtonShape;
                            }
                            var diagramObject = dObj as RectangleObjectBase;
                            // The object's own Disabled state style, read through its indexer,
                            // becomes the style it shows.
                            diagramObject.SetStateStyle(diagramObject[StyleState.Disabled]);

                        }
                    }
                }
                else if (action is InteractionEnableWidgetsAction)
                {
                    InteractionEnableWidgetsAction enableAction = action as InteractionEnableWidgetsAction;
                    foreach (DiagramObjectPath path in enableAction.DiagramObjectPaths)
                    {
                        DiagramObject dObj = path.GetDiagramObjectFromPath();
                        // Enabling clears the flag only on plain text objects; other widgets keep
                        // whatever style they already have.
                        if (dObj is PlainTextObject)
                        {
                            PlainTextObject textObj = dObj as PlainTextObject;
                            textObj.Disabled = false;
                        }
                    }
                }
                else if (action is InteractionCollapseWidgetsAction)
                {
                    InteractionCollapseWidgetsAction collapseAction = action as InteractionCollapseWidgetsAction;
                    foreach (DiagramObjectPath path in collapseAction.DiagramObjectPaths)
                    {
                        DiagramObject dObj = path.GetDiagramObjectFromPath();
                        // Only tree nodes are collapsed or expanded; other objects on the path are
                        // passed over.
                        if (dObj is TreeNodeObject)
                        {
                            TreeNodeObject treeNodeObj = dObj as TreeNodeObject;
                            treeNodeObj.IsExpanded = false;
                        }
                    }
                }
                else if (action is InteractionExpandWidgetsAction)
                {
                    InteractionExpandWidgetsAction expandAction = action as InteractionExpandWidgetsAction;
                    foreach (DiagramObjectPath path in expandAction.DiagramObjectPaths)
                    {
                        DiagramObject dObj = path.GetDiagramObjectFromPath();
                        if (dObj is TreeNodeObject)
                        {
                            TreeNodeObject treeNodeObj = dObj as TreeNodeObject;
                            treeNodeObj.IsExpanded = true;
                        }
                    }
                }
                else if (action is InteractionExprAction)
                {
                    ProcessExprAction(action);
                }
                else if (action is InteractionSetWidgetsToPropertySetAction)
                {
                    InteractionSetWidgetsToPropertySetAction setPropertySetAction = action as InteractionSetWidgetsToPropertySetAction;
                    foreach (DiagramObjectPath path in setPropertySetAction.WidgetToPropertySetType.Keys)
                    {
                        DiagramObject dObj = path.GetDiagramObjectFromPath();
                        if (dObj is TreeNodeObject || dObj is ImageBox || dObj is ButtonShape || dObj is TableCell)
                        {
                            if (dObj is TreeNodeObject)
                            {
                                dObj = (dObj as TreeNodeObject).ContainedButtonShape;
                            }
                            var diagramObject = dObj as RectangleObjectBase;
                            StylePropertyValueSetActionType propertySetType = setPropertySetAction.WidgetToPropertySetType[path];
                            // ToggleSelected is applied as a plain select, without reading the
                            // current state; every other property-set type leaves the widget
                            // unchanged.
                            if (propertySetType == StylePropertyValueSetActionType.Selected ||
                                propertySetType == StylePropertyValueSetActionType.ToggleSelected)
                            {
                                diagramObject.SetStateStyle(diagramObject[StyleState.Selected]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats the expression's top-level sub-expressions as setter calls. A call is used only
        /// when it has exactly two arguments, the first is a widget path literal, and the second is
        /// a literal or a nested call. GetArgumentValue turns the second argument into a value,
        /// which is written into the widget only when the function name, widget type and value type
        /// all match. Anything else, including a null value, leaves the widget as it is.
        /// </summary>
        private void ProcessExprAction(InteractionAction action)
        {
            var exprAction = action as InteractionExprAction;
            foreach (Expr subExpr in exprAction.Action.SubExpressions)
            {
                if (subExpr is FCall)
                {
                    FCall subAction = subExpr as FCall;
                    if (subAction.ArgCount == 2)
                    {
                        // Args is copied into a list so that the two arguments can be read by
                        // index.
                        List<Expr> subActionArgs = new List<Expr>(subAction.Args);
                        Expr arg0 = subActionArgs[0];

                        if (arg0 is DiagramObjectPathLiteral)
                        { //we only care about diagram object paths....
                            DiagramObjectPath path = (DiagramObjectPath)(arg0 as DiagramObjectPathLiteral).LiteralValue;
                            DiagramObject widget = path.GetDiagramObjectFromPath();
                            Expr arg1 = subActionArgs[1];
                            // A nested call is evaluated before the function name is checked, even
                            // when the name is then not handled.
                            if (arg1 is LiteralExpr || arg1 is FCall)//other is another function
                            {
                                object literal = GetArgumentValue(arg1);

                                switch (subAction.FunctionName)
                                {
                                    case "SetCheckState":
                                        if (widget is SelectionButton)
                                        {// if widget is Checkbox or Radio Button
                                            SelectionButton checkableWidget = widget as SelectionButton;
                                            if (literal is bool)
                                            {
                                                checkableWidget.Selected = (bool)literal;
                                            }
                                        }
                                        break;
                                    case "SetSelectedOption":
                                        if (widget is ListObject)
                                        { // if widget is combobox or listbox{
                                            ListObject selectableWidget = widget as ListObject;
                                            if (literal is string)
                                            {
                                                // Uses an exact, case-sensitive text match: every
                                                // matching option is selected and all others are
                                                // cleared. Example: options Red and Green with value
                                                // Green select only Green; a value matching no
                                                // option leaves none selected.
                                                foreach (var option in selectableWidget.Options)
                                                {
                                                    if (option.TextValue == (string)literal)
                                                        option.Selected = true;
                                                    else
                                                        option.Selected = false;
                                                }
                                            } // due to consolidation we shouldn't have itemnumbers anymore, so I'm forgoing the check here

                                        }
                                        break;
                                    case "SetWidgetFormText":
                                        if (widget is PlainTextObject)
                                        { // if widget is textfield {
                                            PlainTextObject textWidget = widget as PlainTextObject;
                                            if (literal is string)
                                            {
                                                // Plain text passes through PopulateKnownVariables,
                                                // so [[PageName]] becomes the page's name. Other
                                                // [[...]] placeholders, such as those made for
                                                // global variables, stay in the text.
                                                textWidget.Text = (string)PopulateKnownVariables(literal);
                                            }
                                        }
                                        break;
                                    case "SetWidgetRichText":
                                        if (widget is RichTextObject)
                                        { // if widget is rich text
                                            RichTextObject textWidget = widget as RichTextObject;
                                            if (literal is AxAttributedString)
                                            {
                                                // Rich text goes through the same [[PageName]]
                                                // substitution before it is assigned.
                                                textWidget.AttributedString = (AxAttributedString)PopulateKnownVariables(literal);
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a setter's second argument into a value. A literal gives its own value. A
        /// one-argument call gives either the current state of the widget its path names, read from
        /// the diagram as already changed by earlier sub-expressions, or a bracketed placeholder
        /// for a global variable. Any other shape, an unknown function name or a non-matching
        /// widget type yields null.
        /// </summary>
        private object GetArgumentValue(Expr expr)
        {
            if (expr is LiteralExpr)
                return (expr as LiteralExpr).LiteralValue;
            else if (expr is FCall)
            {
                FCall func = expr as FCall;

                if (func.ArgCount == 1)
                {
                    List<Expr> funcArgs = new List<Expr>(func.Args);
                    Expr funcArg = funcArgs[0];
                    if (funcArg is DiagramObjectPathLiteral)
                    { // nested function
                        DiagramObjectPath path = (DiagramObjectPath)(funcArg as DiagramObjectPathLiteral).LiteralValue;
                        DiagramObject widget = path.GetDiagramObjectFromPath();
                        switch (func.FunctionName)
                        {
                            case "GetCheckState":
                                if (widget is SelectionButton)
                                {// if widget is Checkbox or Radio Button
                                    SelectionButton checkableWidget = widget as SelectionButton;
                                    // The value is read from the live object, so an earlier
                                    // SetCheckState in the same expression is already visible
                                    // here.
                                    return checkableWidget.Selected;
                                }
                                break;
                            case "GetSelectedOption":
                                if (widget is ListObject)
                                { // if widget is combobox or listbox{
                                    ListObject selectableWidget = widget as ListObject;
                                    // Only the first selected option counts; with none selected
                                    // the call falls through and returns null.
                                    if (selectableWidget.SelectedObjects.Count() > 0)
                                    {
                                        var selectedObject = selectableWidget.SelectedObjects.First();
                                        return selectedObject.TextValue;
                                    }
                                }
                                break;
                            case "GetWidgetFormText":
                                if (widget is PlainTextObject)
                                { // if widget is textfield {
                                    PlainTextObject textWidget = widget as PlainTextObject;
                                    return textWidget.Text;
                                }
                                break;
                            case "GetWidgetValueLength":
                                if (widget is PlainTextObject)
                                { // if widget is textfield {
                                    PlainTextObject textWidget = widget as PlainTextObject;
                                    // Returns an int, the number of characters in the field's
                                    // text.
                                    return textWidget.Text.Length;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    else if (funcArg is GlobalVariableLiteral)
                    {
                        GlobalVariable globVar = (GlobalVariable)(funcArg as GlobalVariableLiteral).LiteralValue;
                        // Global variables are not read. Instead, a variable named Total gives the
                        // string "[[Total]]" or "[[length of Total]]", which then appears
                        // literally in the widget.
                        if (globVar != null)
                        {
                            switch (func.FunctionName)
                            {
                                case "GetGlobalVariableValue":
                                    return "[[" + globVar.Name + "]]";
                                case "GetGlobalVariableLength":
                                    return "[[length of " + globVar.Name + "]]";
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces [[PageName]] with the current fragment's name, but only when that fragment is a
        /// Page; for any other fragment, and for other value types, the value is returned as given.
        /// Example: "Welcome to [[PageName]]" on a page named Home becomes "Welcome to Home".
        /// </summary>
        private object PopulateKnownVariables(object literalValue)
        {
            object retVal = literalValue;
            if (literalValue is string)
            {
                var asString = literalValue as string;
                if (_CurrentPageFragment is Page)
                {
                    // string.Replace returns a new string, so the assignment is what carries the
                    // change.
                    retVal = asString.Replace("[[PageName]]", _CurrentPageFragment.Name);
                }
            }
            else if (literalValue is AxAttributedString)
            {
                var asAttrString = literalValue as AxAttributedString;
                if (_CurrentPageFragment is Page) {
                    // The result of this call is not kept; the attributed string instance passed
                    // in is the one returned.
                    asAttrString.Replace("[[PageName]]", _CurrentPageFragment.Name);
                }
                retVal = asAttrString;
            }
            return retVal;
        }

        /// <summary>
        /// Points each inline frame whose default target is a page at that page and prepares the
        /// page recursively, so nested frames get their own defaults and on-load actions. The
        /// current identifier is added first, and each child gets its own copy of the list, so a
        /// page is skipped only when it is already on the chain of frames leading here. Example: A
        /// frames B and B frames A; B is prepared with [A], adds itself to make [A, B], and its
        /// frame back to A is skipped.
        /// </summary>
        private void PrepareInlineFrames(Diagram d, GeneratorSpecOptions options, List<Guid> alreadyPrepared)
        {
            alreadyPrepared.Add(d.UniqueIdentifier);
            DiagramObjectCollection doc = d.DiagramObjects.GetObjectsInDiagramObjectCollection("Quaratia:DiagramObject:InlineFrame", true, true);
            foreach (InlineFrame frame in doc)
            {
                InteractionTarget target = frame.DefaultTarget;
                if (target != null && target.TargetType == InteractionTargetType.Page)
                {
                    Guid pId = target.TargetPagePackageId;
                    // The package is loaded through RPDocument and read as a diagram package; the
                    // as cast yields null for any other package type.
                    RPDiagramPackage package = _RPDocument.LoadPackage(new RPPackageHandle(pId)) as RPDiagramPackage;
                    Page p = package.GetObjectTypedAs<Page>();
                    // A page already on the chain is neither assigned to the frame nor prepared
                    // again. Two sibling frames showing the same page are still both prepared,
                    // because each has its own copy of the list.
                    if (alreadyPrepared.Contains(p.Diagram.UniqueIdentifier))
                        continue;
                    frame.PageForRender = p;
                    // prepFrameDefaults is true, so the framed page's own default frames are
                    // followed as well.
                    PrepareDiagram(p.Diagram, options, true, new List<Guid>(alreadyPrepared));
                }
            }
        }

        /// <summary>
        /// Retargets inline frames named by link-frame actions and prepares the newly shown pages,
        /// using the same chain-based cycle rule as PrepareInlineFrames.
        /// </summary>
        private void PrepareInlineFramesForActions(Diagram d, List<InteractionAction> actionsToApply, GeneratorSpecOptions options, List<Guid> alreadyPrepared)
        {
            alreadyPrepared.Add(d.UniqueIdentifier);
            DiagramObjectCollection doc = d.DiagramObjects.GetObjectsInDiagramObjectCollection("Quaratia:DiagramObject:InlineFrame", true, true);
            // Matching is by exact type. The result is put into a list because it is scanned once
            // for every frame.
            List<InteractionAction> linkFrameActions = new List<InteractionAction>(SelectActionType(actionsToApply, typeof(InteractionLinkFrameAction)));

            foreach (InlineFrame frame in doc)
            {
                InteractionTarget target = null;
                    {
                        // Every link action is scanned, so when several name the same frame, the
                        // last one in list order decides its target.
                        foreach (InteractionLinkFrameAction setFrameSourceAction in linkFrameActions)
                        {
                            foreach (var key in setFrameSourceAction.FrameToTarget.Keys)
                            {
                                if (key == frame)
                                    target = setFrameSourceAction.FrameToTarget[key];
                            }
                        }
                    }
                if (target != null && target.TargetType == InteractionTargetType.Page)
                {
                    Guid pId = target.TargetPagePackageId;
                    // A frame already showing the target page, for example one set by the defaults
                    // step, is left alone and not prepared again.
                    if (frame.PageForRender == null || frame.PageForRender.PackageId != pId)
                    {
                        RPDiagramPackage package = _RPDocument.LoadPackage(new RPPackageHandle(pId)) as RPDiagramPackage;
                        Page p = package.GetObjectTypedAs<Page>();
                        if (alreadyPrepared.Contains(p.Diagram.UniqueIdentifier))
                            continue;
                        frame.PageForRender = p;
                        PrepareDiagram(p.Diagram, options, true, new List<Guid>(alreadyPrepared));
                    }
                }
            }
        }

        /// <summary>
        /// Applies panel actions in list order, so later actions on the same panel override earlier
        /// ones. Unlike ApplyActions, no earlier state is recorded.
        /// </summary>
        private static void PrepareDynamicPanelsForActions(Diagram d, List<InteractionAction> actionsToApply)
        {
            if (actionsToApply.Count == 0)
            {
                return;
            }
            foreach (InteractionAction action in actionsToApply)
            {
                if (action is InteractionSetPanelStateAction)
                {
                    InteractionSetPanelStateAction panelAction = action as InteractionSetPanelStateAction;
                    foreach (DiagramObjectPath path in panelAction.PanelPathToSetStateInfo.Keys)
                    {
                        PanelDiagram pDiag = panelAction.GetState(path);
                        if (pDiag != null)
                        {
                            DynamicPanel dp = pDiag.ParentPanel;
                            // The chosen state is moved to index 0, and the panel is also made
                            // visible even if it was hidden.
                            dp.SetPanelDiagramIndex(pDiag.UniqueIdentifier, 0);
                            dp.Visible = true;
                        }
                    }
                }
                else if (action is InteractionFadeWidgetAction)
                {
                    InteractionFadeWidgetAction fadeAction = action as InteractionFadeWidgetAction;
                    foreach (DiagramObjectPath path in fadeAction.WidgetPathsToFadeInfos.Keys)
                    {
                        DiagramObject dObj = path.GetDiagramObjectFromPath();
                        if (dObj is DynamicPanel)
                        {
                            DynamicPanel dp = dObj as DynamicPanel;
                            FadeWidgetInfo fadeInfo = fadeAction.WidgetPathsToFadeInfos[path];
                            if (fadeInfo.FadeActionType == FadeActionType.Show)
                            {
                                dp.Visible = true;
                            }
                            else if (fadeInfo.FadeActionType == FadeActionType.Hide)
                            {
                                dp.Visible = false;
                            }
                            else
                            {
                                // Toggle flips the visibility as it stands at this point, after
                                // any earlier actions in the list.
                                dp.Visible = !dp.Visible;
                            }
                        }
                    }
                }
                else if (action is InteractionMoveWidgetAction)
                {
                    InteractionMoveWidgetAction moveAction = action as InteractionMoveWidgetAction;
                    foreach (DiagramObjectPath path in moveAction.WidgetPathsToMoveInfos.Keys)
                    {
                        MoveWidgetInfo mInfo = moveAction.WidgetPathsToMoveInfos[path];
                        MoveWidget(path, mInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Moves a dynamic panel, then moves every panel that its OnMove actions mark as moving
        /// with this one by the same offset. A location move goes to an absolute point through
        /// MoveLocationinPageorPanel; a delta move adds the vector. Example: panel A moved by delta
        /// (10,5), whose OnMove moves B with this; B is then moved by delta (10,5), and B's own
        /// followers in turn.
        /// </summary>
        private static void MoveWidget(DiagramObjectPath path, MoveWidgetInfo mInfo)
        {
            DiagramObject dObj = path.GetDiagramObjectFromPath();
            if (dObj is DynamicPanel)
            {
                DynamicPanel dp = dObj as DynamicPanel;
                AxPointF deltaLocation = AxPointF.Empty;
                // A withThis entry arriving here matches neither branch, so the panel is not moved
                // by it and deltaLocation stays empty. Such moves are carried out through the
                // OnMove lookup below.
                if (mInfo.MoveType == MoveWidgetType.location)
                {
                    // RdoPath is copied because the helper removes entries from its list.
                    deltaLocation = MoveLocationinPageorPanel(dp, new List<Guid>(path.RdoPath), path.Owner, mInfo.LocationOrDelta);
                }
                else if(mInfo.MoveType == MoveWidgetType.delta)
                {
                    dp.Location = dp.Location + mInfo.LocationOrDelta;
                    deltaLocation = mInfo.LocationOrDelta;
                }
                List<InteractionAction> actions = GetActionsToApply(dObj.InteractionMap, InteractionEventType.OnMove);
                if (actions == null)
                {
                    return;
                }
                //move all widgets with this one
                foreach (InteractionAction action in actions)
                {
                    InteractionMoveWidgetAction moveAction = action as InteractionMoveWidgetAction;
                    if (moveAction != null)
                    {
                        foreach (DiagramObjectPath refPath in moveAction.WidgetPathsToMoveInfos.Keys)
                        {
                            DiagramObject refObj = refPath.GetDiagramObjectFromPath();
                            if (refObj is DynamicPanel)
                            {
                                MoveWidgetInfo refInfo = moveAction.WidgetPathsToMoveInfos[refPath];
                                if (refInfo.MoveType == MoveWidgetType.withThis)
                                {
                                    // Followers are passed a delta move with no easing and zero
                                    // duration, so the recursive call takes the delta branch with
                                    // the leader's offset.
                                    MoveWidget(refPath, new MoveWidgetInfo(deltaLocation, MoveWidgetType.delta, InteractionMoveWidgetEasing.None, 0));
                                }
                            }
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Moves dp so it lands at location in the coordinates of the enclosing page or panel
        /// state, and returns the offset applied, or empty when no such container is reached. A
        /// panel inside a master is first traced outward through the reference objects named by
        /// rdoPath, converting its location to the outer diagram at each step. Example with no
        /// master: dp at (100,50) and target (300,80) give offset (200,30), and dp ends at
        /// (300,80).
        /// </summary>
        private static AxPointF MoveLocationinPageorPanel(DynamicPanel dp, List<Guid> rdoPath, PackageObject owner, AxPointF location)
        {
            var referredDiags = new List<ReferenceDiagramObject>();
            AxPointF refFromPageLoc = dp.Location;
            Diagram refFromDiag = dp.ParentDiagram;

            AxPointF refStaticDeltaAdj = new AxPointF(0, 0);
            // Walks outward while the current diagram belongs to a master and path entries remain;
            // reaching a panel state's diagram ends the walk.
            while (!(refFromDiag is PanelDiagram) && refFromDiag.Owner is Master && rdoPath.Count > 0)
            {
                // The last identifier names the reference object holding the current diagram; the
                // path is rebuilt from the entries before it to look that object up.
                Guid gUid = rdoPath[rdoPath.Count - 1];
                rdoPath.RemoveAt(rdoPath.Count - 1);
                DiagramObjectPath path = new DiagramObjectPath(owner, rdoPath, gUid);
                var rdo = path.GetDiagramObjectFromPath() as ReferenceDiagramObject;

                if (rdo != null)
                {
                    referredDiags.Add(rdo);
                    refFromDiag = rdo.ParentDiagram;

                    AxRectangleF bounds = rdo.ObjectsBoundingRectangle;
                    AxPointF rdoPageLoc = bounds.Location;
                    AxPointF rdoStaticDeltaAdj = new AxPointF(0, 0);

                    // A background reference object is turned into a normal one placed at its
                    // bounding-box origin. The shift this causes is kept and subtracted from the
                    // next outer reference object's location.
                    if (rdo.IsBackground)
                    {
                        rdoStaticDeltaAdj = rdo.Location - rdoPageLoc;
                        rdo.Location = rdoPageLoc;
                        rdo.IsBackground = false;
                    }

                    rdo.Location = rdo.Location - refStaticDeltaAdj;
                    // Converts to the outer diagram's coordinates: the reference object's location
                    // minus its content's bounding-box origin is the offset from master to outer
                    // diagram.
                    refFromPageLoc = (refFromPageLoc + rdo.Location) - rdo.ObjectsBoundingRectangle.Location;

                    refStaticDeltaAdj = rdoStaticDeltaAdj;
                }
                else
                {
                    // If any reference object along the path cannot be found, nothing is moved and
                    // an empty offset is returned.
                    return AxPointF.Empty;
                }
            }

            AxPointF locationOrDeltaLocation = AxPointF.Empty;
            // Only a walk that ends in a panel state or a page moves anything; ending inside a
            // master with no path left returns empty.
            if (refFromDiag is PanelDiagram || refFromDiag.Owner is Page)
            {
                DiagramObject itemToMove = dp;
                AxPointF locationOffset = location - refFromPageLoc;
                locationOrDeltaLocation = locationOffset;
                if (referredDiags.Count == 0)
                {
                    itemToMove.Location = itemToMove.Location + locationOffset;
                }
                ReferenceDiagramObject dObj = null;
                // Moving an item shifts the bounding box of the reference object holding it, and
                // that shift becomes the offset for the next level out. This starts from dp and
                // works outward in the order the walk found the reference objects.
                while (referredDiags.Count > 0)
                {
                    dObj = referredDiags[0];
                    referredDiags.RemoveAt(0);

                    AxRectangleF beforeBounds = dObj.ObjectsBoundingRectangle;

                    itemToMove.Location = itemToMove.Location + locationOffset;
                    AxRectangleF afterBounds = dObj.ObjectsBoundingRectangle;
                    locationOffset = afterBounds.Location - beforeBounds.Location;
                    itemToMove = dObj;
                }
                // The outermost reference object is moved by the shift of its own bounding box,
                // computed in the last loop pass.
                if (dObj != null)
                {
                    itemToMove.Location = itemToMove.Location + locationOffset;
                }

            }
            return locationOrDeltaLocation;
        }

        /// <summary>
        /// Applies only the panel-related OnPageLoad actions of one map: fades, state changes and
        /// moves, each matched by exact type, without following triggered actions. Returns
        /// snapshots taken before each state change and move. Null is returned as soon as a stage
        /// finds nothing: no map, no on-load event, no node, no usable case or no actions.
        /// </summary>
        public static IEnumerable<PreviousPanelState> AdjustPanelForInteractions(InteractionTreeMap itm) //e.g. incoming via drillthrough.
        {
            if (itm == null)
            {
                return null;
            }

            var onLoadEvent = GetOnLoadEvent(itm);

            if (onLoadEvent == null)
            {
                return null;
            }

            // The event's tree node is needed to tell whether the event simulates associated
            // cases.
            Node pageLoadNode = itm.GetNodeFromObject(onLoadEvent);

            if (pageLoadNode == null)
            {
                return null;
            }

            List<InteractionCase> noCondOrTrueCases = GetNoCondOrTrueCases(itm, onLoadEvent, pageLoadNode);

            if (noCondOrTrueCases == null || noCondOrTrueCases.IsEmpty())
            {
                return null;
            }

            List<InteractionAction> noCondOrTrueActions = GetNoCondOrTrueActions(itm, noCondOrTrueCases);

            if (noCondOrTrueActions == null || noCondOrTrueActions.IsEmpty())
            {
                return null;
            }

            var setPanelActions = SelectActionType(noCondOrTrueActions, typeof(InteractionSetPanelStateAction));
            var fadePanelActions = SelectActionType(noCondOrTrueActions, typeof(InteractionFadeWidgetAction));
            var movePanelActions = SelectActionType(noCondOrTrueActions, typeof(InteractionMoveWidgetAction));
            List<PreviousPanelState> retList = ApplyActions(setPanelActions, fadePanelActions, movePanelActions);

            return retList;
        }

        /// <summary>
        /// Looks up the event of the given type in the map and collects the actions of its
        /// applicable cases. Every miss along the way yields null, never an empty list, so callers
        /// only test for null.
        /// </summary>
        private static List<InteractionAction> GetActionsToApply(InteractionTreeMap itm, InteractionEventType eventType)
        {
            if (itm == null)
            {
                return null;
            }
            var ev = itm.GetEvent(eventType);
            if (ev == null)
            {
                return null;
            }
            Node eventNode = itm.GetNodeFromObject(ev);
            if (eventNode == null)
            {
                return null;
            }
            var cases = GetNoCondOrTrueCases(itm, ev, eventNode);

            if (cases == null || cases.IsEmpty())
            {
                return null;
            }

            List<InteractionAction> actions = GetNoCondOrTrueActions(itm, cases);

            if (actions == null || actions.IsEmpty())
            {
                return null;
            }

            return actions;
        }

        /// <summary>
        /// Concatenates the actions of each case in order. A single case with a null action list
        /// makes the whole result null, dropping any actions already collected.
        /// </summary>
        private static List<InteractionAction> GetNoCondOrTrueActions(InteractionTreeMap itm, List<InteractionCase> noCondOrTrueCases)
        {
            List<InteractionAction> actions = new List<InteractionAction>();
            foreach (InteractionCase rpCase in noCondOrTrueCases)
            {
                if (itm.GetActions(rpCase) == null)
                {
                    return null;
                }
                foreach (InteractionAction a in itm.GetActions(rpCase))
                {
                    actions.Add(a);
                }
            }
            return actions;
        }


        /// <summary>
        /// Chooses which cases of the event run. When the node is not marked as simulating
        /// associated events, only the first case is taken, whatever its condition. Otherwise each
        /// case passing NoConditionOrTrue is kept in order, which may leave an empty list.
        /// </summary>
        private static List<InteractionCase> GetNoCondOrTrueCases(InteractionTreeMap itm, InteractionEvent onLoadEvent, Node onLoadNode)
        {
            var associatedEventSimulating = itm.IsAssociatedEventSimulating(onLoadNode);
            List<InteractionCase> noCondOrTrueCases = null;
            if (!associatedEventSimulating)
            {
                InteractionCase rpCase = itm.GetCases(onLoadEvent).Cast<InteractionCase>().FirstOrDefault();
                if (rpCase == null)
                {
                    return null;
                }
                noCondOrTrueCases = new List<InteractionCase>();
                noCondOrTrueCases.Add(rpCase);
            }
            else
            {
                var allCases = itm.GetCases(onLoadEvent);
                if (allCases == null)
                {
                    return null;
                }
                noCondOrTrueCases = new List<InteractionCase>();
                noCondOrTrueCases.AddRange(allCases.Cast<InteractionCase>().Where(rpCase => RPScreenshotRenderer.NoConditionOrTrue(rpCase, onLoadEvent, itm)));
            }
            return noCondOrTrueCases;
        }

        /// <summary>
        /// Returns the first OnPageLoad event of the map, or null when the map has none.
        /// </summary>
        private static InteractionEvent GetOnLoadEvent(InteractionTreeMap itm)
        {
            var allEvents = itm.GetEvents().Where(ev => ev.EventType == InteractionEventType.OnPageLoad);
            if (allEvents.Count() == 0)
            {
                return null;
            }
            var thisEvent = allEvents.First();
            return thisEvent;
        }

        /// <summary>
        /// Snapshot of a dynamic panel's visibility, state order and location, taken on
        /// construction or when a panel is assigned, so that one change to the panel can be undone
        /// later.
        /// </summary>
        public class PreviousPanelState{
            private DynamicPanel _PrevDynamicPanelRef;
            private List<PanelDiagram> _Panels = null;
            private AxPointF _Location;
            public bool Visible { get; private set;}

            public PreviousPanelState(DynamicPanel dp){
                _PrevDynamicPanelRef = dp;
                this.Visible = dp.Visible;
                // The state list is copied, so later reordering on the panel does not alter the
                // order saved in the snapshot.
                _Panels = new List<PanelDiagram>(_PrevDynamicPanelRef.PanelDiagrams);
                _Location = dp.Location;
            }

            public DynamicPanel PrevDynamicPanelRef
            {
                get { return _PrevDynamicPanelRef; }

                // Assigning a panel retakes the whole snapshot from that panel as it is at that
                // moment.
                set {
                    _PrevDynamicPanelRef = value;
                    this.Visible = _PrevDynamicPanelRef.Visible;
                    _Panels = new List<PanelDiagram>(_PrevDynamicPanelRef.PanelDiagrams);
                    _Location = _PrevDynamicPanelRef.Location;
                }
            }
            /// <summary>
            /// Writes back visibility and location and rebuilds the state list: every state is
            /// removed by identifier, then the saved states are re-added in saved order. Example:
            /// states [S1, S2] reordered to [S2, S1] come back as [S1, S2].
            /// </summary>
            public void Restore() {
                _PrevDynamicPanelRef.Visible = this.Visible;
                while(_PrevDynamicPanelRef.PanelDiagrams.Count() > 0) {                    
                    _PrevDynamicPanelRef.RemovePanelDiagram(_PrevDynamicPanelRef.FirstPanelDiagram.UniqueIdentifier);

                }
                foreach (var panel in _Panels) {
                    _PrevDynamicPanelRef.AddPanelDiagram(panel);
                }
                _PrevDynamicPanelRef.Location = _Location;
            }
        }

        /// <summary>
        /// Filters by exact runtime type, so subclasses of actionType are excluded. The result is
        /// lazy and re-runs the filter each time it is enumerated.
        /// </summary>
        private static IEnumerable<InteractionAction> SelectActionType(IEnumerable<InteractionAction> actions, Type actionType)
        {
            return actions.Where(a => actionType.Equals(a.GetType()));
        }

        /// <summary>
        /// Applies fades first, then state changes, then moves. Fades record no snapshot, and later
        /// snapshots are taken after them, so a restored panel keeps the visibility the fades gave
        /// it. Each state change and each move snapshots its panel just before changing it, so one
        /// panel can appear several times; restoring from last to first gives the earliest state.
        /// </summary>
        private static List<PreviousPanelState> ApplyActions(IEnumerable<InteractionAction> setPanelActions, IEnumerable<InteractionAction> fadePanelActions, IEnumerable<InteractionAction> movePanelActions)
        {
            var ret = new List<PreviousPanelState>();

            foreach (InteractionFadeWidgetAction action in fadePanelActions)
            {
                foreach (DiagramObjectPath path in action.WidgetPathsToFadeInfos.Keys)
                {
                    DiagramObject dObj = path.GetDiagramObjectFromPath();
                    if (dObj is DynamicPanel)
                    {
                        DynamicPanel dp = dObj as DynamicPanel;
                        FadeWidgetInfo fadeInfo = action.WidgetPathsToFadeInfos[path];
                        if (fadeInfo.FadeActionType == FadeActionType.Show)
                        {
                            dp.Visible = true;
                        }
                        else if (fadeInfo.FadeActionType == FadeActionType.Hide)
                        {
                            dp.Visible = false;
                        }
                        else
                        {
                            dp.Visible = !dp.Visible;
                        }
                    }
                }
            }

            foreach (InteractionSetPanelStateAction action in setPanelActions)
            {
                foreach (DiagramObjectPath path in action.PanelPathToSetStateInfo.Keys)
                {
                    PanelDiagram pDiag = action.GetState(path);
                    if (pDiag != null)
                    {
                        DynamicPanel dp = pDiag.ParentPanel;
                        // The snapshot is taken before SetPanelDiagramIndex, so Restore brings
                        // back the state order from before the switch.
                        ret.Add(new PreviousPanelState(dp));
                        dp.SetPanelDiagramIndex(pDiag.UniqueIdentifier, 0);
                    }
                }
            }

            foreach (InteractionMoveWidgetAction action in movePanelActions)
            {
                foreach (DiagramObjectPath path in action.WidgetPathsToMoveInfos.Keys)
                {
                    DiagramObject dObj = path.GetDiagramObjectFromPath();
                    if (dObj is DynamicPanel)
                    {
                        DynamicPanel dp = dObj as DynamicPanel;
                        ret.Add(new PreviousPanelState(dp));

                        MoveWidgetInfo mInfo = action.WidgetPathsToMoveInfos[path];
                        // Here a location move sets the point directly in the panel's own parent
                        // coordinates, without MoveLocationinPageorPanel. Every other type,
                        // withThis included, adds LocationOrDelta.
                        if (mInfo.MoveType == MoveWidgetType.location)
                        {
                            dp.Location = mInfo.LocationOrDelta;
                        }
                        else
                        {
                            dp.Location = dp.Location + mInfo.LocationOrDelta;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Conditions are never evaluated. A case counts only if it has no condition and either
        /// opens a new if-group or is the first child of its parent node; any case with a condition
        /// gives false. Example: a case with no condition at index 0 gives true; a case with
        /// condition X gives false.
        /// </summary>
        private static bool NoConditionOrTrue(InteractionCase ic, InteractionEvent ie, InteractionTreeMap itm)
        {
            if (ic.Condition == null)
            {
                if (ic.IsNewIfGroup)
                {
                    return true;
                }
                else
                {
                    Node n = itm.GetNodeFromObject(ic);
                    if (n.IndexInParent == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
