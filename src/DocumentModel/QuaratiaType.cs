using Quaratia.Linq.Collections;
using Quaratia.International;
using System;
using System.Runtime.InteropServices;
using Quaratia.Linq;

namespace Quaratia.DocumentModel {
    /// <summary>
    /// Set of constants for object types defined in Quaratia.  DO NOT change a string directly here -- this can break saved documents.
    /// </summary>
    internal static class QuaratiaType {

        // AXURETYPE##001 (PackagingInfo)
        [ComVisible(true)]
        public class Packaging {
            /// <summary>
            /// Packaging values use a "Quaratia:Packaging:" prefix. As with every constant here,
            /// the string, not the member name, identifies the type. Renaming a member is harmless,
            /// but editing the text splits it from files that already hold the old value.
            /// </summary>
            [ComVisible(true)]public const string MultiStoreHeader = "Quaratia:Packaging:MultiStoreHeader";
            [ComVisible(true)]public const string MultiStoreItemInfo = "Quaratia:Packaging:MultiStoreItemInfo";
        }
        /// <summary>
        /// Document-level types sit directly under QuaratiaType with only the "Quaratia:" prefix.
        /// Their strings carry no group segment such as ":Packaging:" or ":DiagramObject:".
        /// </summary>
        [ComVisible(true)]public const string Annotation = "Quaratia:Annotation"; // AXURETYPE##002 (Annotation)
        [ComVisible(true)]public const string AnnotationFieldSet = "Quaratia:AnnotationFieldSet"; // AXURETYPE##002 (AnnotationFieldSet)
        [ComVisible(true)]public const string AnnotationFieldView = "Quaratia:AnnotationFieldView"; // AXURETYPE##002 (AnnotationFieldView)
        /// <summary>
        /// CasePasteData.TypeName returns this value, so this string is what marks a saved set of
        /// copied interaction cases.
        /// </summary>
        [ComVisible(true)]public const string CasePasteData = "Quaratia:CasePasteData"; // AXURETYPE##002 (CasePasteData)
        [ComVisible(true)]public const string CsvAnnotationReportGeneratorConfiguration = "Quaratia:CsvAnnotationReportGeneratorConfiguration"; // AXURETYPE##002 (CsvAnnotationReportGeneratorConfiguration)
        [ComVisible(true)]public const string DesignDocument = "Quaratia:DesignDocument"; // AXURETYPE##002 (DesignDocument) 
        [ComVisible(true)]public const string Diagram = "Quaratia:Diagram"; // AXURETYPE##002 (Diagram) 
        [ComVisible(true)]public const string DocumentSettings = "Quaratia:DocumentSettings"; // AXURETYPE##002 (DocumentSettings) 
        [ComVisible(true)]public const string GuidePasteData = "Quaratia:GuidePasteData"; // AXURETYPE##002 (GuidePasteData)
        [ComVisible(true)]public const string GeneratorConfiguration = "Quaratia:GeneratorConfiguration"; // AXURETYPE##002 (GeneratorConfiguration) 
        [ComVisible(true)]public const string GlobalVariableSet = "Quaratia:GlobalVariableSet"; // AXURETYPE##002 (GlobalVariableSet) 
        [ComVisible(true)]public const string HtmlPrototypeGeneratorConfiguration = "Quaratia:HtmlPrototypeGeneratorConfiguration"; // AXURETYPE##002 (HtmlPrototypeGeneratorConfiguration)
        [ComVisible(true)]public const string Master = "Quaratia:Master"; // AXURETYPE##002 (Master) 
        [ComVisible(true)]public const string MasterTreeFolder = "Quaratia:MasterTreeFolder"; // AXURETYPE##002 (MasterTreeFolder) 
        [ComVisible(true)]public const string MasterTreeMap = "Quaratia:MasterTreeMap"; // AXURETYPE##002 (MasterTreeMap) 
        [ComVisible(true)]public const string Node = "Quaratia:Node"; // AXURETYPE##002 (Node) 
        [ComVisible(true)]public const string Page = "Quaratia:Page"; // AXURETYPE##002 (Page) 
        [ComVisible(true)]public const string PageFragmentProperties = "Quaratia:PageFragmentProperties"; // AXURETYPE##002 (PageFragmentProperties) 
        [ComVisible(true)]public const string PanelDiagram = "Quaratia:PanelDiagram"; // AXURETYPE##002 (PanelDiagram)
        [ComVisible(true)]public const string PageStyle = "Quaratia:PageStyle"; // AXURETYPE##002 (PageStyle) 
        [ComVisible(true)]public const string PageStyleSheet = "Quaratia:PageStyleSheet"; // AXURETYPE##002 (PageStyleSheet) 
        [ComVisible(true)]public const string PrintSettings = "Quaratia:PrintSettings"; // AXURETYPE##002 (PrintSettings) 
        [ComVisible(true)]public const string PropertyKey = "Quaratia:PropertyKey"; // AXURETYPE##002 (PropertyKey) 
        [ComVisible(true)]public const string PropertyKeyItem = "Quaratia:PropertyKeyItem"; // AXURETYPE##002 (PropertyKeyItem) 
        [ComVisible(true)]public const string SiteTreeMap = "Quaratia:SiteTreeMap"; // AXURETYPE##002 (SiteTreeMap) 
        [ComVisible(true)]public const string Style = "Quaratia:Style"; // AXURETYPE##002 (Style) 
        [ComVisible(true)]public const string StyleSheet = "Quaratia:StyleSheet"; // AXURETYPE##002 (StyleSheet) 
        [ComVisible(true)]public const string StyleProp = "Quaratia:StyleProp"; // AXURETYPE##002 (StyleProp) 
        [ComVisible(true)]public const string TeamData = "Quaratia:TeamData"; // AXURETYPE##002 (TeamData) 
        [ComVisible(true)]public const string Tree = "Quaratia:Tree"; // AXURETYPE##002 (Tree) 
        [ComVisible(true)]public const string Word2000SpecificationGeneratorConfiguration = "Quaratia:Word2000SpecificationGeneratorConfiguration"; // AXURETYPE##002 (Word2000SpecificationGeneratorConfiguration)
        [ComVisible(true)]public const string Word2007SpecificationGeneratorConfiguration = "Quaratia:Word2007SpecificationGeneratorConfiguration"; // AXURETYPE##002 (Word2007SpecificationGeneratorConfiguration)

        // AXURETYPE##001 (Interaction)
        [ComVisible(true)]public static class Interaction {
            /// <summary>
            /// Interaction strings fold the group into the name, as in
            /// "Quaratia:InteractionWaitAction", instead of using a colon segment like Drawing and
            /// Expr. A value written as "Quaratia:Interaction:WaitAction" would be a different
            /// type.
            /// </summary>
            [ComVisible(true)]public const string WaitAction = "Quaratia:InteractionWaitAction"; // AXURETYPE##002 (InteractionWaitAction)
            [ComVisible(true)]public const string ExprAction = "Quaratia:InteractionExprAction"; // AXURETYPE##002 (InteractionExprAction)
            [ComVisible(true)]public const string CompAction = "Quaratia:InteractionCompAction"; // AXURETYPE##002 (InteractionCompAction)
            [ComVisible(true)]public const string LinkCurrentAction = "Quaratia:InteractionLinkCurrentAction"; // AXURETYPE##002 (InteractionLinkCurrentAction)
            [ComVisible(true)]public const string LinkPopupAction = "Quaratia:InteractionLinkPopupAction"; // AXURETYPE##002 (InteractionLinkPopupAction)
            [ComVisible(true)]public const string LinkNewTabAction = "Quaratia:InteractionLinkNewTabAction"; // AXURETYPE##002 (InteractionLinkNewTabAction)
            [ComVisible(true)]public const string LinkParentAction = "Quaratia:InteractionLinkParentAction"; // AXURETYPE##002 (InteractionLinkParentAction)
            [ComVisible(true)]public const string CloseCurrentAction = "Quaratia:InteractionCloseCurrentAction"; // AXURETYPE##002 (InteractionCloseCurrentAction)
            [ComVisible(true)]public const string LinkFrameAction = "Quaratia:InteractionLinkFrameAction"; // AXURETYPE##002 (InteractionLinkFrameAction)
            [ComVisible(true)]public const string LinkParentFrameAction = "Quaratia:InteractionLinkParentFrameAction"; // AXURETYPE##002 (InteractionLinkParentFrameAction)
            [ComVisible(true)]public const string SetPanelStateAction = "Quaratia:InteractionSetPanelStateAction"; // AXURETYPE##002 (InteractionSetPanelStateAction)
            [ComVisible(true)]public const string ShowPanelAction = "Quaratia:InteractionShowPanelAction"; // AXURETYPE##002 (InteractionShowPanelAction)
            [ComVisible(true)]public const string HidePanelAction = "Quaratia:InteractionHidePanelAction"; // AXURETYPE##002 (InteractionHidePanelAction)
            [ComVisible(true)]public const string TogglePanelVisibilityAction = "Quaratia:InteractionTogglePanelVisibilityAction"; // AXURETYPE##002 (InteractionTogglePanelVisibilityAction)
            [ComVisible(true)]public const string FadeWidgetAction = "Quaratia:InteractionFadeWidgetAction"; // AXURETYPE##002 (InteractionFadeWidgetAction)
            [ComVisible(true)]public const string MoveWidgetAction = "Quaratia:InteractionMoveWidgetAction"; // AXURETYPE##002 (InteractionMoveWidgetAction)
            [ComVisible(true)]public const string BringPanelToFrontAction = "Quaratia:InteractionBringPanelToFrontAction"; // AXURETYPE##002 (InteractionBringPanelToFrontAction)
            [ComVisible(true)]public const string SendPanelToBackAction = "Quaratia:InteractionSendPanelToBackAction"; // AXURETYPE##002 (InteractionSendPanelToBackAction)
            [ComVisible(true)]public const string ScrollToWidgetAction = "Quaratia:InteractionScrollToWidgetAction"; // AXURETYPE##002 (InteractionScrollToWidgetAction)
            [ComVisible(true)]public const string EnableWidgetsAction = "Quaratia:InteractionEnableWidgetsAction"; // AXURETYPE##002 (InteractionEnableWidgetsAction)
            [ComVisible(true)]public const string DisableWidgetsAction = "Quaratia:InteractionDisableWidgetsAction"; // AXURETYPE##002 (InteractionDisableWidgetsAction)
            [ComVisible(true)]public const string SetWidgetsToPropertySetAction = "Quaratia:InteractionSetWidgetsToPropertySetAction"; // AXURETYPE##002 (InteractionSetWidgetsToPropertySetAction)
            [ComVisible(true)]public const string SetFocusOnWidgetAction = "Quaratia:InteractionSetFocusOnWidgetAction"; // AXURETYPE##002 (InteractionSetFocusOnWidgetAction)
            [ComVisible(true)]public const string ExpandWidgetsAction = "Quaratia:InteractionExpandWidgetsAction"; // AXURETYPE##002 (InteractionExpandWidgetsAction)
            [ComVisible(true)]public const string CollapseWidgetsAction = "Quaratia:InteractionCollapseWidgetsAction"; // AXURETYPE##002 (InteractionCollapseWidgetsAction)
            [ComVisible(true)]public const string OtherAction = "Quaratia:InteractionOtherAction"; // AXURETYPE##002 (InteractionOtherAction)
            [ComVisible(true)]public const string RaiseEventAction = "Quaratia:InteractionRaiseEventAction"; // AXURETYPE##002 (InteractionRaiseEventAction)
            /// <summary>
            /// The member already contains the group name, so its value carries "Interaction" only
            /// once: "Quaratia:InteractionPopup".
            /// </summary>
            [ComVisible(true)]public const string InteractionPopup = "Quaratia:InteractionPopup"; // AXURETYPE##002 (InteractionPopup) 
        }

        // AXURETYPE##001 (Drawing)
        [ComVisible(true)]public static class Drawing {
            /// <summary>
            /// Drawing and Expr values use a colon segment, e.g. "Quaratia:Drawing:SolidFill". None
            /// of them has a display name in _TypeToName.
            /// </summary>
            [ComVisible(true)]public const string GradientStop = "Quaratia:Drawing:GradientStop";
            [ComVisible(true)]public const string LinearGradientFill = "Quaratia:Drawing:LinearGradientFill";
            [ComVisible(true)]public const string SolidFill = "Quaratia:Drawing:SolidFill";
        }

        // AXURETYPE##001 (Expr)
        [ComVisible(true)]public static class Expr {
            [ComVisible(true)]public const string ArrayExpr = "Quaratia:Expr:ArrayExpr";
            [ComVisible(true)]public const string BinaryExpr = "Quaratia:Expr:BinaryExpr";
            [ComVisible(true)]public const string Block = "Quaratia:Expr:Block";
            [ComVisible(true)]public const string BooleanLiteral = "Quaratia:Expr:BooleanLiteral";
            [ComVisible(true)]public const string NullLiteral = "Quaratia:Expr:NullLiteral";
        }

        //AXURETYPE##001 (DiagramObject)
        [ComVisible(true)]public static class DiagramObject {
            //Quaratia can contain DiagramObjects with these types
            [ComVisible(true)]public const string Button = "Quaratia:DiagramObject:Button"; // AXURETYPE##002 (DiagramObjectButton) 
            [ComVisible(true)]public const string ButtonShape = "Quaratia:DiagramObject:ButtonShape"; // AXURETYPE##002 (DiagramObjectButtonShape) 
            [ComVisible(true)]public const string Checkbox = "Quaratia:DiagramObject:Checkbox"; // AXURETYPE##002 (DiagramObjectCheckbox) 
            [ComVisible(true)]public const string ComboBox = "Quaratia:DiagramObject:ComboBox"; // AXURETYPE##002 (DiagramObjectComboBox) 
            /// <summary>
            /// Connector, HorizontalLine, VerticalLine and MenuItem have no entry in _TypeToName,
            /// so RegularName has no display name for them.
            /// </summary>
            [ComVisible(true)]public const string Connector = "Quaratia:DiagramObject:Connector"; // AXURETYPE##002 (DiagramObjectConnector) 
            [ComVisible(true)]public const string DynamicPanel = "Quaratia:DiagramObject:DynamicPanel"; // AXURETYPE##002 (DiagramObjectDynamicPanel)  
            [ComVisible(true)]public const string FlowShape = "Quaratia:DiagramObject:FlowShape"; // AXURETYPE##002 (DiagramObjectFlowShape) 
            [ComVisible(true)]public const string HorizontalLine = "Quaratia:DiagramObject:HorizontalLine"; // AXURETYPE##002 (DiagramObjectHorizontalLine) 
            [ComVisible(true)]public const string Hyperlink = "Quaratia:DiagramObject:Hyperlink"; // AXURETYPE##002 (DiagramObjectHyperlink) 
            [ComVisible(true)]public const string ImageBox = "Quaratia:DiagramObject:ImageBox"; // AXURETYPE##002 (DiagramObjectImageBox) 
            [ComVisible(true)]public const string ImageMapRegion = "Quaratia:DiagramObject:ImageMapRegion"; // AXURETYPE##002 (DiagramObjectImageMapRegion) 
            [ComVisible(true)]public const string InlineFrame = "Quaratia:DiagramObject:InlineFrame"; // AXURETYPE##002 (DiagramObjectInlineFrame) 
            [ComVisible(true)]public const string ListBox = "Quaratia:DiagramObject:ListBox"; // AXURETYPE##002 (DiagramObjectListBox) 
            /// <summary>
            /// The member is Menu but the stored string ends in "MenuObject", and MenuItem's ends
            /// in "MenuItemObject". Match on the constant, never on text built from the member
            /// name.
            /// </summary>
            [ComVisible(true)]public const string Menu = "Quaratia:DiagramObject:MenuObject"; // AXURETYPE##002 (DiagramObjectMenu) 
            [ComVisible(true)]public const string MenuItem = "Quaratia:DiagramObject:MenuItemObject"; // AXURETYPE##002 (DiagramObjectMenuItem) 
            [ComVisible(true)]public const string RadioButton = "Quaratia:DiagramObject:RadioButton"; // AXURETYPE##002 (DiagramObjectRadioButton) 
            [ComVisible(true)]public const string Rectangle = "Quaratia:DiagramObject:Rectangle"; // AXURETYPE##002 (DiagramObjectRectangle) 
            [ComVisible(true)]public const string ReferenceDiagramObject = "Quaratia:DiagramObject:ReferenceDiagramObject"; // AXURETYPE##002 (DiagramObjectReferenceDiagramObject) 
            [ComVisible(true)]public const string RichTextPanel = "Quaratia:DiagramObject:RichTextPanel"; // AXURETYPE##002 (DiagramObjectRichTextPanel) 
            [ComVisible(true)]public const string Table = "Quaratia:DiagramObject:Table"; // AXURETYPE##002 (DiagramObjectTable) 
            [ComVisible(true)]public const string TableCell = "Quaratia:DiagramObject:TableCell"; // AXURETYPE##002 (DiagramObjectTableCell) 
            [ComVisible(true)]public const string TextBox = "Quaratia:DiagramObject:TextBox"; // AXURETYPE##002 (DiagramObjectTextBox) 
            [ComVisible(true)]public const string TextArea = "Quaratia:DiagramObject:TextArea"; // AXURETYPE##002 (DiagramObjectTextArea) 
            [ComVisible(true)]public const string TreeNodeObject = "Quaratia:DiagramObject:TreeNodeObject"; // AXURETYPE##002 (DiagramObjectTreeNodeObject) 
            [ComVisible(true)]public const string VerticalLine = "Quaratia:DiagramObject:VerticalLine"; // AXURETYPE##002 (DiagramObjectVerticalLine) 
        }

        #region Regular naming - user-readable type to name for UI
        /// <summary>
        /// Maps each listed DiagramObject type string to its display name and back. It is filled
        /// only in the static constructor and never changed afterwards.
        /// </summary>
        private static readonly TwoWayDictionary<string,string> _TypeToName;
        static QuaratiaType() {
            // Display names come from Local.GetString once, when the class is first used, and are
            // never refreshed. Some differ from the member: ComboBox is "Droplist", RichTextPanel
            // is "Text Panel", TextBox is "Text Field". Each display name must be distinct for
            // TypeName to lead back to one type.
            _TypeToName = new TwoWayDictionary<string,string>(){
                { DiagramObject.Button, Local.GetString("Button") },
                { DiagramObject.ButtonShape, Local.GetString("Button Shape") },
                { DiagramObject.Checkbox, Local.GetString("Checkbox") },
                { DiagramObject.ComboBox, Local.GetString("Droplist") },
                { DiagramObject.DynamicPanel, Local.GetString("Dynamic Panel") },                
                { DiagramObject.FlowShape, Local.GetString("Flow Shape") },
                { DiagramObject.Hyperlink, Local.GetString("Hyperlink") },
                { DiagramObject.ImageBox, Local.GetString("Image Box") },
                { DiagramObject.ImageMapRegion, Local.GetString("Image Map Region") },
                { DiagramObject.InlineFrame, Local.GetString("Inline Frame") },
                { DiagramObject.ListBox, Local.GetString("List Box") },
                { DiagramObject.Menu, Local.GetString("Menu Object") },
                { DiagramObject.RadioButton, Local.GetString("Radio Button") },
                { DiagramObject.Rectangle, Local.GetString("Rectangle") },
                { DiagramObject.ReferenceDiagramObject, Local.GetString("Reference Diagram Object") },
                { DiagramObject.RichTextPanel, Local.GetString("Text Panel") },
                { DiagramObject.Table, Local.GetString("Table") },
                { DiagramObject.TableCell, Local.GetString("Table Cell") },
                { DiagramObject.TextBox, Local.GetString("Text Field") },
                { DiagramObject.TextArea, Local.GetString("Text Area") },
                { DiagramObject.TreeNodeObject, Local.GetString("Tree Node") }
            };
        }

        /// <summary>
        /// Type string to display name. The type must be one of the keys listed in the static
        /// constructor.
        /// </summary>
        [ComVisible(true)]
        public static string RegularName(string type) {
            return _TypeToName[type];
        }

        /// <summary>
        /// Extension form of RegularName, e.g. DiagramObject.Table.ToRegularName(). It applies to
        /// any string wherever this namespace is in scope.
        /// </summary>
        [ComVisible(true)]
        public static string ToRegularName(this string type) {
            return _TypeToName[type];
        }

        /// <summary>
        /// Display name to type string. Pass a name as RegularName returns it: the stored values
        /// are the Local.GetString results, not the literal texts such as "Droplist".
        /// </summary>
        [ComVisible(true)]
        public static string TypeName(string regularName) {
            return _TypeToName.GetKeyFromValue(regularName);
        }

        /// <summary>
        /// Extension form of TypeName, with the same rule on which names are accepted.
        /// </summary>
        [ComVisible(true)]
        public static string ToTypeName(this string regularName)
        {
            return _TypeToName.GetKeyFromValue(regularName);
        }
        #endregion
    }
}
