/*
 * Holds the per-object bookkeeping used while a package is read: the object's Guid, its type name,
 * the package context it belongs to and, once created, the PersistableObject itself. LoadObject is
 * the factory step. It maps the stored type name to a concrete class and constructs it with the
 * effective id, passing either the owner or the package context's root package id depending on the
 * class. SetNewId, if called before LoadObject, gives the created object a different id, while
 * OriginalUniqueIdentifier keeps the one read from storage. SetPersistableObject works the other
 * way, filling the context from an object that already exists.
 */
using System;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Drawing;
using Quaratia.DocumentModel.Expressions;
using Quaratia.DocumentModel.Generators;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Settings;
using Quaratia.DocumentModel.SpecGen;
using Quaratia.DocumentModel.Saving.Team;


#nullable disable
namespace Quaratia.DocumentModel.Saving;

/// <summary>
/// Instances sort by id through IComparable; this class adds no entries to the inherited
/// KeyedDictionary base and reads none from it.
/// </summary>
public class ObjectPersistenceContext : KeyedDictionary, IComparable
{
  /// <summary>
  /// Holds the id as read, or as taken from an object by SetPersistableObject; SetNewId never
  /// changes it, so it stays available through OriginalUniqueIdentifier.
  /// </summary>
  private Guid _UniqueIdentifier;
  private PackagePersistenceContext _PackageContext;
  private PersistableObject _PersistedObject;
  private string _TypeName;
  /// <summary>
  /// Guid.Empty means no replacement id; any other value overrides _UniqueIdentifier in
  /// UniqueIdentifier and therefore in CompareTo.
  /// </summary>
  private Guid _NewUniqueIdentifier = Guid.Empty;

  /// <summary>
  /// Leaves the id as Guid.Empty and TypeName null; with a null TypeName, LoadObject matches no
  /// case and throws, so a context built this way gets its id and type only through
  /// SetPersistableObject.
  /// </summary>
  internal ObjectPersistenceContext(PackagePersistenceContext ctx) => this.PackageContext = ctx;

  /// <summary>
  /// The type name must be one of the exact strings LoadObject switches on; a C# string switch
  /// matches ordinally and case-sensitively, so a difference in case or prefix falls through to the
  /// exception.
  /// </summary>
  internal ObjectPersistenceContext(PackagePersistenceContext ctx, Guid uniqueIdentifier, string typeName)
  {
    this.PackageContext = ctx;
    this._UniqueIdentifier = uniqueIdentifier;
    this.TypeName = typeName;
  }

  /// <summary>
  /// Orders contexts by their effective UniqueIdentifier using Guid.CompareTo, so calling SetNewId
  /// changes where a context sorts, and a collection that was already sorted has to be sorted
  /// again.
  /// </summary>
  public int CompareTo(object obj)
  {
    // This is a direct cast, so an argument of any other type throws InvalidCastException instead
    // of producing a result.
    ObjectPersistenceContext persistenceContext = (ObjectPersistenceContext) obj;
    // A null argument returns -1, which places this context before null instead of throwing.
    return persistenceContext == null ? -1 : this.UniqueIdentifier.CompareTo(persistenceContext.UniqueIdentifier);
  }

  /// <summary>
  /// Set only by the constructors; the private setter keeps it fixed for the context's lifetime.
  /// </summary>
  public PackagePersistenceContext PackageContext
  {
    get => this._PackageContext;
    private set => this._PackageContext = value;
  }

  /// <summary>
  /// Reads straight through to the package context, so it throws NullReferenceException if the
  /// context was constructed with a null package context.
  /// </summary>
  public Version SavedVersion => this.PackageContext.SavedVersion;

  public Guid UniqueIdentifier
  {
    // Example: read with id A, then SetNewId(B), and this returns B while OriginalUniqueIdentifier
    // stays A; SetNewId(Guid.Empty) brings back A, because Empty counts as unset.
    get => !(this._NewUniqueIdentifier == Guid.Empty) ? this._NewUniqueIdentifier : this._UniqueIdentifier;
  }

  /// <summary>
  /// Stays the id read from storage even after SetNewId, so the old and the new id are both
  /// available at once.
  /// </summary>
  public Guid OriginalUniqueIdentifier => this._UniqueIdentifier;

  /// <summary>
  /// Null until LoadObject or SetPersistableObject runs; each later call replaces the previous
  /// object.
  /// </summary>
  public PersistableObject PersistedObject
  {
    get => this._PersistedObject;
    private set => this._PersistedObject = value;
  }

  public string TypeName
  {
    get => this._TypeName;
    private set => this._TypeName = value;
  }

  /// <summary>
  /// LoadObject reads UniqueIdentifier at its start, so only a call made before LoadObject changes
  /// the id passed to the new object's constructor.
  /// </summary>
  public void SetNewId(Guid newId) => this._NewUniqueIdentifier = newId;

  /// <summary>
  /// Creates the concrete object for TypeName and stores it in PersistedObject, replacing any
  /// object set before. Most constructors receive owner; the classes built with the root package id
  /// do not.
  /// </summary>
  public void LoadObject(PackageObject owner)
  {
    // Captured once, so every branch uses the same effective id, including a replacement set by
    // SetNewId.
    Guid uid = this.UniqueIdentifier;
    // The root package id is created lazily and stored on the shared package context, so the first
    // LoadObject call fixes it and every later context of the same package gets that same Guid. It
    // is generated before the type is checked, so this happens even when the type name is then
    // rejected or the chosen class does not use it.
    if (this.PackageContext.RootObjectPackageId == Guid.Empty)
      this.PackageContext.RootObjectPackageId = Guid.NewGuid();
    Guid rootObjectPackageId = this.PackageContext.RootObjectPackageId;
    string typeName = this.TypeName;
    switch (typeName)
    {
      // DesignDocument and the other classes built with (uid, rootObjectPackageId), such as Page,
      // Master, StyleSheet, ClipboardData, PageStyleSheet and the generator configurations,
      // receive the package's root package id rather than the owner argument.
      case "Quaratia:DesignDocument":
        this.PersistedObject = new DesignDocument(uid, rootObjectPackageId);
        return;
      case "Quaratia:DocumentSettings":
        // The settings classes take the owner even though they sit among the root-package types;
        // the constructor's shape decides which argument a class gets, not its position in the
        // switch.
        this.PersistedObject = new DocumentSettings(owner, uid);
        return;
      case "Quaratia:PrintSettings":
        this.PersistedObject = new PrintSettings(owner, uid);
        return;
      case "Quaratia:Page":
        this.PersistedObject = new Page(uid, rootObjectPackageId);
        return;
      case "Quaratia:HtmlPrototypeGeneratorConfiguration":
        this.PersistedObject = new HtmlPrototypeGeneratorConfiguration(uid, rootObjectPackageId);
        return;
      case "Quaratia:Word2000SpecificationGeneratorConfiguration":
        this.PersistedObject = new Word2000SpecificationGeneratorConfiguration(uid, rootObjectPackageId);
        return;
      case "Quaratia:Word2007SpecificationGeneratorConfiguration":
        this.PersistedObject = new Word2007SpecificationGeneratorConfiguration(uid, rootObjectPackageId);
        return;
      case "Quaratia:CsvAnnotationReportGeneratorConfiguration":
        this.PersistedObject = new CsvAnnotationReportGeneratorConfiguration(uid, rootObjectPackageId);
        return;
      case "Quaratia:AnnotationFieldSet":
        this.PersistedObject = new AnnotationFieldSet(uid, rootObjectPackageId);
        return;
      case "Quaratia:StyleSheet":
        this.PersistedObject = new StyleSheet(uid, rootObjectPackageId);
        return;
      case "Quaratia:GlobalVariableSet":
        this.PersistedObject = new GlobalVariableSet(uid, rootObjectPackageId);
        return;
      case "Quaratia:SiteTreeMap":
        this.PersistedObject = new SiteTreeMap(owner, uid);
        return;
      case "Quaratia:MasterTreeMap":
        this.PersistedObject = new MasterTreeMap(owner, uid);
        return;
      case "Quaratia:InteractionTreeMap":
        this.PersistedObject = new InteractionTreeMap(owner, uid);
        return;
      case "Quaratia:InteractionEvent":
        this.PersistedObject = new InteractionEvent(owner, uid);
        return;
      case "Quaratia:InteractionCase":
        this.PersistedObject = new InteractionCase(owner, uid);
        return;
      case "Quaratia:InteractionLinkCurrentAction":
        this.PersistedObject = new InteractionLinkCurrentAction(owner, uid);
        return;
      case "Quaratia:InteractionLinkPopupAction":
        this.PersistedObject = new InteractionLinkPopupAction(owner, uid);
        return;
      case "Quaratia:InteractionLinkNewTabAction":
        this.PersistedObject = new InteractionLinkNewTabAction(owner, uid);
        return;
      case "Quaratia:InteractionLinkParentAction":
        this.PersistedObject = new InteractionLinkParentAction(owner, uid);
        return;
      case "Quaratia:InteractionLinkParentFrameAction":
        this.PersistedObject = new InteractionLinkParentFrameAction(owner, uid);
        return;
      case "Quaratia:InteractionLinkFrameAction":
        this.PersistedObject = new InteractionLinkFrameAction(owner, uid);
        return;
      case "Quaratia:InteractionCloseCurrentAction":
        this.PersistedObject = new InteractionCloseCurrentAction(owner, uid);
        return;
      case "Quaratia:InteractionSetPanelStateAction":
        this.PersistedObject = new InteractionSetPanelStateAction(owner, uid);
        return;
      case "Quaratia:InteractionTogglePanelVisibilityAction":
        // Three stored action names all become InteractionFadeWidgetAction, told apart only by the
        // FadeActionType set here: Toggle, Show or Hide.
        this.PersistedObject = new InteractionFadeWidgetAction(owner, uid)
        {
          FadeActionType = FadeActionType.Toggle
        };
        return;
      case "Quaratia:InteractionShowPanelAction":
        this.PersistedObject = new InteractionFadeWidgetAction(owner, uid)
        {
          FadeActionType = FadeActionType.Show
        };
        return;
      case "Quaratia:InteractionHidePanelAction":
        this.PersistedObject = new InteractionFadeWidgetAction(owner, uid)
        {
          FadeActionType = FadeActionType.Hide
        };
        return;
      // The direct name builds the same class without setting FadeActionType, so it keeps whatever
      // value the InteractionFadeWidgetAction constructor gives it.
      case "Quaratia:InteractionFadeWidgetAction":
        this.PersistedObject = new InteractionFadeWidgetAction(owner, uid);
        return;
      case "Quaratia:InteractionOnLoadVariableAction":
        this.PersistedObject = new InteractionOnLoadVariableAction(owner, uid);
        return;
      case "Quaratia:InteractionOtherAction":
        this.PersistedObject = new InteractionOtherAction(owner, uid);
        return;
      case "Quaratia:InteractionExprAction":
        this.PersistedObject = new InteractionExprAction(owner, uid);
        return;
      case "Quaratia:InteractionOnLoadVariableCondition":
        this.PersistedObject = new InteractionOnLoadVariableCondition(owner, uid);
        return;
      case "Quaratia:InteractionRaiseEventAction":
        this.PersistedObject = new InteractionRaiseEventAction(owner, uid);
        return;
      case "Quaratia:InteractionRaisedEventInfo":
        this.PersistedObject = new InteractionRaisedEventInfo(owner, uid);
        return;
      case "Quaratia:InteractionOnChangeValueCondition":
        this.PersistedObject = new InteractionOnChangeValueCondition(owner, uid);
        return;
      case "Quaratia:InteractionTarget":
        this.PersistedObject = new InteractionTarget(owner, uid);
        return;
      case "Quaratia:InteractionPopup":
        this.PersistedObject = new InteractionPopup(owner, uid);
        return;
      case "Quaratia:InteractionScrollToWidgetAction":
        this.PersistedObject = new InteractionScrollToWidgetAction(owner, uid);
        return;
      case "Quaratia:InteractionMoveWidgetAction":
        this.PersistedObject = new InteractionMoveWidgetAction(owner, uid);
        return;
      case "Quaratia:InteractionEnableWidgetsAction":
        this.PersistedObject = new InteractionEnableWidgetsAction(owner, uid);
        return;
      case "Quaratia:InteractionDisableWidgetsAction":
        this.PersistedObject = new InteractionDisableWidgetsAction(owner, uid);
        return;
      case "Quaratia:InteractionWaitAction":
        this.PersistedObject = new InteractionWaitAction(owner, uid);
        return;
      case "Quaratia:InteractionBringPanelToFrontAction":
        this.PersistedObject = new InteractionBringPanelToFrontAction(owner, uid);
        return;
      case "Quaratia:InteractionSendPanelToBackAction":
        this.PersistedObject = new InteractionSendPanelToBackAction(owner, uid);
        return;
      case "Quaratia:InteractionSetFocusOnWidgetAction":
        this.PersistedObject = new InteractionSetFocusOnWidgetAction(owner, uid);
        return;
      case "Quaratia:InteractionSetWidgetsToPropertySetAction":
        this.PersistedObject = new InteractionSetWidgetsToPropertySetAction(owner, uid);
        return;
      case "Quaratia:InteractionExpandWidgetsAction":
        this.PersistedObject = new InteractionExpandWidgetsAction(owner, uid);
        return;
      case "Quaratia:InteractionCollapseWidgetsAction":
        this.PersistedObject = new InteractionCollapseWidgetsAction(owner, uid);
        return;
      case "Quaratia:Diagram":
        this.PersistedObject = new Diagram(owner, uid);
        return;
      case "Quaratia:PanelDiagram":
        this.PersistedObject = new PanelDiagram(owner, uid);
        return;
      case "Quaratia:Node":
        this.PersistedObject = new Node(owner, uid);
        return;
      case "Quaratia:Tree":
        this.PersistedObject = new Tree(owner, uid);
        return;
      case "Quaratia:Annotation":
        this.PersistedObject = new Annotation(owner, uid);
        return;
      case "Quaratia:PasteData":
        this.PersistedObject = new PasteData(owner, uid);
        return;
      case "Quaratia:CasePasteData":
        this.PersistedObject = new CasePasteData(owner, uid);
        return;
      case "Quaratia:GuidePasteData":
        this.PersistedObject = new GuidePasteData(owner, uid);
        return;
      case "Quaratia:ClipboardData":
        this.PersistedObject = new ClipboardData(uid, rootObjectPackageId);
        return;
      // Widget names carry the "Quaratia:DiagramObject:" prefix as part of the key, so the same
      // name without that prefix does not match.
      case "Quaratia:DiagramObject:Checkbox":
        this.PersistedObject = new Checkbox(owner, uid);
        return;
      case "Quaratia:DiagramObject:TextBox":
        this.PersistedObject = new TextBox(owner, uid);
        return;
      case "Quaratia:DiagramObject:Button":
        this.PersistedObject = new Button(owner, uid);
        return;
      case "Quaratia:DiagramObject:ListBox":
        this.PersistedObject = new ListBox(owner, uid);
        return;
      case "Quaratia:DiagramObject:ComboBox":
        this.PersistedObject = new ComboBox(owner, uid);
        return;
      case "Quaratia:DiagramObject:ImageBox":
        this.PersistedObject = new ImageBox(owner, uid);
        return;
      case "Quaratia:DiagramObject:RadioButton":
        this.PersistedObject = new RadioButton(owner, uid);
        return;
      case "Quaratia:DiagramObject:RichTextPanel":
        this.PersistedObject = new RichTextPanel(owner, uid);
        return;
      case "Quaratia:DiagramObject:Hyperlink":
        this.PersistedObject = new Hyperlink(owner, uid);
        return;
      case "Quaratia:DiagramObject:TextArea":
        this.PersistedObject = new TextArea(owner, uid);
        return;
      case "Quaratia:DiagramObject:Rectangle":
        // The Rectangle name has no class of its own and is loaded as a ButtonShape, the same
        // class the ButtonShape name further down produces.
        this.PersistedObject = new ButtonShape(owner, uid);
        return;
      case "Quaratia:DiagramObject:ImageMapRegion":
        this.PersistedObject = new ImageMapRegion(owner, uid);
        return;
      case "Quaratia:DiagramObject:InlineFrame":
        this.PersistedObject = new InlineFrame(owner, uid);
        return;
      case "Quaratia:DiagramObject:DynamicPanel":
        this.PersistedObject = new DynamicPanel(owner, uid);
        return;
      case "Quaratia:PropertyName":
        this.PersistedObject = new PropertyName(owner, uid);
        return;
      case "Quaratia:PropertyKeyItem":
        // Here the stored names and class names differ: PropertyKeyItem and PropertyKey become
        // DocumentPropertyKeyItem and DocumentPropertyKey, and Style further down becomes
        // WidgetStyle.
        this.PersistedObject = new DocumentPropertyKeyItem(owner, uid);
        return;
      case "Quaratia:PropertyKey":
        this.PersistedObject = new DocumentPropertyKey(owner, uid);
        return;
      case "Quaratia:SelectObject":
        this.PersistedObject = new SelectObject(owner, uid);
        return;
      case "Quaratia:DiagramObject:Reference":
        // Both this name and DiagramObject:ReferenceDiagramObject further down create a
        // ReferenceDiagramObject.
        this.PersistedObject = new ReferenceDiagramObject(owner, uid);
        return;
      case "Quaratia:Style":
        this.PersistedObject = new WidgetStyle(owner, uid);
        return;
      case "Quaratia:DiagramObject:Table":
        this.PersistedObject = new Table(owner, uid);
        return;
      case "Quaratia:DiagramObject:TableCell":
        this.PersistedObject = new TableCell(owner, uid);
        return;
      case "Quaratia:DiagramObject:MenuObject":
        this.PersistedObject = new MenuObject(owner, uid);
        return;
      case "Quaratia:DiagramObject:MenuItemObject":
        this.PersistedObject = new MenuItemObject(owner, uid);
        return;
      case "Quaratia:DiagramObject:VerticalLine":
        this.PersistedObject = new VerticalLine(owner, uid);
        return;
      case "Quaratia:DiagramObject:HorizontalLine":
        this.PersistedObject = new HorizontalLine(owner, uid);
        return;
      case "Quaratia:DiagramObject:ButtonShape":
        this.PersistedObject = new ButtonShape(owner, uid);
        return;
      case "Quaratia:DiagramObject:FlowShape":
        this.PersistedObject = new FlowShape(owner, uid);
        return;
      case "Quaratia:PackageInfo":
        this.PersistedObject = new PackageInfo(owner, uid);
        return;
      case "Quaratia:MasterPackageInfo":
        this.PersistedObject = new MasterPackageInfo(owner, uid);
        return;
      case "Quaratia:Master":
        this.PersistedObject = new Master(uid, rootObjectPackageId);
        return;
      case "Quaratia:DiagramObject:ReferenceDiagramObject":
        this.PersistedObject = new ReferenceDiagramObject(owner, uid);
        return;
      case "Quaratia:AnnotationFieldView":
        this.PersistedObject = new AnnotationFieldView(owner, uid);
        return;
      case "Quaratia:ObjectSavingBag":
        this.PersistedObject = new ObjectSavingBag(owner, uid);
        return;
      case "Quaratia:DiagramObject:Connector":
        this.PersistedObject = new Connector(owner, uid);
        return;
      case "Quaratia:ConnectorSegment":
        this.PersistedObject = new ConnectorSegment(owner, uid);
        return;
      case "Quaratia:DynamicPanelInfo":
        this.PersistedObject = new DynamicPanelInfo(owner, uid);
        return;
      case "Quaratia:PanelDiagramInfo":
        this.PersistedObject = new PanelDiagramInfo(owner, uid);
        return;
      case "Quaratia:DiagramObjectPath":
        this.PersistedObject = new DiagramObjectPath(owner, uid);
        return;
      case "Quaratia:GlobalVariable":
        this.PersistedObject = new GlobalVariable(owner, uid);
        return;
      case "Quaratia:Expr:BinaryExpr":
        this.PersistedObject = new BinaryExpr(owner, uid);
        return;
      case "Quaratia:Expr:Block":
        this.PersistedObject = new Block(owner, uid);
        return;
      case "Quaratia:Expr:FCall":
        this.PersistedObject = new FCall(owner, uid);
        return;
      case "Quaratia:Expr:StringLiteral":
        this.PersistedObject = new StringLiteral(owner, uid);
        return;
      case "Quaratia:Expr:BooleanLiteral":
        this.PersistedObject = new BooleanLiteral(owner, uid);
        return;
      case "Quaratia:Expr:DiagramObjectPathLiteral":
        this.PersistedObject = new DiagramObjectPathLiteral(owner, uid);
        return;
      case "Quaratia:Expr:DynamicPanelDiagramLiteral":
        this.PersistedObject = new DynamicPanelDiagramLiteral(owner, uid);
        return;
      case "Quaratia:Expr:GlobalVariableLiteral":
        this.PersistedObject = new GlobalVariableLiteral(owner, uid);
        return;
      case "Quaratia:Expr:RichTextLiteral":
        this.PersistedObject = new RichTextLiteral(owner, uid);
        return;
      case "Quaratia:Expr:JsonLiteral":
        this.PersistedObject = new JsonLiteral(owner, uid);
        return;
      case "Quaratia:StylePropertyValueSet":
        // The StylePropertyValueSet name is loaded into LegacyStylePropertyValueSet, just as the
        // Drawing fill and gradient names further down are loaded into Legacy classes.
        this.PersistedObject = new LegacyStylePropertyValueSet(owner, uid);
        return;
      case "Quaratia:Expr:ArrayExpr":
        this.PersistedObject = new ArrayExpr(owner, uid);
        return;
      case "Quaratia:Expr:TextVariableIdentifier":
        this.PersistedObject = new TextVariableIdentifier(owner, uid);
        return;
      case "Quaratia:Expr:NullLiteral":
        this.PersistedObject = new NullLiteral(owner, uid);
        return;
      case "Quaratia:MasterTreeFolder":
        this.PersistedObject = new MasterTreeFolder(owner, uid);
        return;
      case "Quaratia:TeamData":
        this.PersistedObject = new TeamData(owner, uid);
        return;
      case "Quaratia:Drawing:SolidFill":
        this.PersistedObject = new LegacySolidFill(owner, uid);
        return;
      case "Quaratia:Drawing:GradientStop":
        this.PersistedObject = new LegacyGradientStop(owner, uid);
        return;
      case "Quaratia:Drawing:LinearGradientFill":
        this.PersistedObject = new LegacyLinearGradientFill(owner, uid);
        return;
      case "Quaratia:SpecGen:SelectableItem":
        this.PersistedObject = new SelectableItem(owner, uid);
        return;
      case "Quaratia:SpecGen:AnnotationTableDefinition":
        this.PersistedObject = new AnnotationTableDefinition(owner, uid);
        return;
      case "Quaratia:SpecGen:GeneratorSpecOptions":
        this.PersistedObject = new GeneratorSpecOptions(owner, uid);
        return;
      case "Quaratia:SpecGen:WordSpecOptions":
        this.PersistedObject = new WordSpecOptions(owner, uid);
        return;
      case "Quaratia:SpecGen:SpecOptions":
        this.PersistedObject = new SpecOptions(owner, uid);
        return;
      case "Quaratia:DiagramObject:TreeNodeObject":
        this.PersistedObject = new TreeNodeObject(owner, uid);
        return;
      case "Quaratia:PageStyle":
        this.PersistedObject = new PageStyle(owner, uid);
        return;
      case "Quaratia:RulerGuideSet":
        this.PersistedObject = new RulerGuideSet(owner, uid);
        return;
      case "Quaratia:RulerGuide":
        this.PersistedObject = new RulerGuide(owner, uid);
        return;
      case "Quaratia:PageStyleSheet":
        // Uses the root-package constructor, unlike PageStyle above, which takes the owner.
        this.PersistedObject = new PageStyleSheet(uid, rootObjectPackageId);
        return;
    }
    // Reached only when no case matched, including when TypeName is null; PersistedObject is left
    // as it was. The localized prefix is followed by the raw type name, and concatenating a null
    // TypeName adds nothing.
    throw new InvalidOperationException(Quaratia.International.Local.GetString("Unrecognized Type: ") + this.TypeName);
  }

  /// <summary>
  /// Fills the context from an existing object instead of creating one, overwriting the stored id
  /// and type name with the object's. A null argument throws NullReferenceException on the id read,
  /// after PersistedObject has already been set to null.
  /// </summary>
  public void SetPersistableObject(PersistableObject uio)
  {
    this.PersistedObject = uio;
    // Only the original id is replaced; a replacement set with SetNewId still takes precedence in
    // UniqueIdentifier and CompareTo.
    this._UniqueIdentifier = uio.UniqueIdentifier;
    this.TypeName = uio.TypeName;
  }
}
