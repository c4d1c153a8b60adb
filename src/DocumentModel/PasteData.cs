/*
 * Holds what a paste into a diagram or master needs: a Diagram carrying the copied objects,
 * references to PackageInfo entries for referred masters, the ids of the source object and
 * package, and a list of link objects kept apart from the diagram. Callers fill the diagram
 * through AddDiagramObject or AddDiagramObjectRange and render it with GetBitmap. CommitObjectData
 * writes each part under a named key of AssociatedContext, and LoadObjectData reads the same keys
 * back, so the two methods must change together. The constructor that takes an id leaves Diagram
 * unset for LoadObjectData to assign.
 */
using System;

namespace Quaratia.DocumentModel {
  
  // Represents all information that is necesarry to paste
  // an object or group of objects (+ referred masters)
  // into a diagram or master  
  class PasteData : PersistableObject {
  
    public PasteData(PackageObject owner) : base(owner) {
      // Each new instance gets a fresh PasteDataId, and LoadObjectData replaces it with the saved
      // one.
      PasteDataId = Guid.NewGuid();
      FromObjectId = Guid.Empty;
      FromPackageId = Guid.Empty;
      AnnLinkList = new DiagramObjectCollection();

      // Only this constructor creates the Diagram. On the id-taking path, Diagram,
      // GroupIdToObjects and the Add methods depend on LoadObjectData having set it first.
      Diagram = new Diagram(owner);
    }

    public PasteData(PackageObject owner, System.Guid id) : base(owner, id) {
      PasteDataId = Guid.NewGuid();
      FromObjectId = Guid.Empty;
      FromPackageId = Guid.Empty;
      AnnLinkList = new DiagramObjectCollection();
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public override string TypeName {
       [System.Runtime.InteropServices.ComVisibleAttribute( true)]
      get { return "Quaratia:PasteData"; }
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public Guid PasteDataId {
       [System.Runtime.InteropServices.ComVisibleAttribute(true)]
      get { return _PasteDataId; }
      private set { _PasteDataId = value; }
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public System.Collections.ICollection ReferredMasterInfos {
       [System.Runtime.InteropServices.ComVisibleAttribute(true)]
      get { return (System.Collections.ArrayList)_ReferredMasterInfos.Clone(); }
      [System.Runtime.InteropServices.ComVisibleAttribute(true)]
      set { _ReferredMasterInfos = new System.Collections.ArrayList(value); }
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public Diagram Diagram {
       [System.Runtime.InteropServices.ComVisibleAttribute( true)]
      get { return _Diagram; }
      private set { _Diagram = value; }
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public System.Collections.Hashtable GroupIdToObjects {
       [System.Runtime.InteropServices.ComVisibleAttribute( true)]
      get { return Diagram.GroupIdToObjects; }
      [System.Runtime.InteropServices.ComVisibleAttribute( true)]
      set { Diagram.GroupIdToObjects = value; }
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public Guid FromObjectId {
       [System.Runtime.InteropServices.ComVisibleAttribute(true)]
      get { return _FromObjectId; }
      [System.Runtime.InteropServices.ComVisibleAttribute(true)]
      set { _FromObjectId = value; }
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public Guid FromPackageId {
       [System.Runtime.InteropServices.ComVisibleAttribute(true)]
      get { return _FromPackageId; }
      [System.Runtime.InteropServices.ComVisibleAttribute(true)]
      set { _FromPackageId = value; }
    }

    System.Collections.ArrayList _ReferredMasterInfos = new System.Collections.ArrayList();
    System.Guid _PasteDataId;
    Diagram _Diagram;

    // When cutting, we need to remember any links that are involved in order to move them sensibly
    // when later the paste occurs, we will not paste these objects directly, we will will do it later
    // when the objects they relate to have been pasted
    System.Guid _FromObjectId;
    System.Guid _FromPackageId;
    DiagramObjectCollection _AnnLinkList;

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public DiagramObjectCollection AnnLinkList {
       [System.Runtime.InteropServices.ComVisibleAttribute(true)]
      get { return _AnnLinkList; }
       [System.Runtime.InteropServices.ComVisibleAttribute(true)]
      set { _AnnLinkList = value; }
    }
        
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public override void CommitObjectData() {
      AssociatedContext.SaveEntry("paste-data-id", new Quaratia.DocumentModel.Saving.Scalar(PasteDataId));
      AssociatedContext.SaveEntry("diagram", new Quaratia.DocumentModel.Saving.InternalObjectReference(Diagram));

      // The list is registered under its key and then filled with one reference per master info,
      // in list order.
      Quaratia.DocumentModel.Saving.OrderedList col = new Quaratia.DocumentModel.Saving.OrderedList();
      AssociatedContext.SaveEntry("master-infos", col);
      foreach (PackageInfo inf in _ReferredMasterInfos)
        col.SaveEntry( new Quaratia.DocumentModel.Saving.InternalObjectReference(inf));
      
      AssociatedContext.SaveEntry("from-object-id", new Quaratia.DocumentModel.Saving.Scalar(FromObjectId));
      AssociatedContext.SaveEntry("from-package-id", new Quaratia.DocumentModel.Saving.Scalar(FromPackageId));

      Quaratia.DocumentModel.Saving.OrderedList linkList = new Quaratia.DocumentModel.Saving.OrderedList();
      AssociatedContext.SaveEntry("ann-link-list", linkList);
      foreach (DiagramObject obj in AnnLinkList)
        linkList.SaveEntry(new Quaratia.DocumentModel.Saving.InternalObjectReference(obj));
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public override void LoadObjectData() {
      // An entry of another kind makes these casts throw. The keys and wrapper types read here
      // mirror those written by CommitObjectData.
      PasteDataId = (Guid) ((Quaratia.DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("paste-data-id")).Value;
      Diagram = (Diagram) ((Quaratia.DocumentModel.Saving.ObjectReference)AssociatedContext.GetEntry("diagram")).ReferredObject;

      Quaratia.DocumentModel.Saving.OrderedList col = (Quaratia.DocumentModel.Saving.OrderedList) AssociatedContext.GetEntry("master-infos");
      // Loaded references are appended, in saved order, after anything the list already holds.
      foreach (Quaratia.DocumentModel.Saving.ObjectReference inf in col) 
        _ReferredMasterInfos.Add( inf.ReferredObject);
        
      FromObjectId = (Guid) ((Quaratia.DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("from-object-id")).Value;
      FromPackageId = (Guid) ((Quaratia.DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("from-package-id")).Value;

      Quaratia.DocumentModel.Saving.OrderedList linkList = (Quaratia.DocumentModel.Saving.OrderedList) AssociatedContext.GetEntry("ann-link-list");
      // The list is cleared first, so the loaded references replace any links held before the
      // load.
      AnnLinkList.Clear();
      foreach (Quaratia.DocumentModel.Saving.ObjectReference obj in linkList)
        AnnLinkList.Add( (DiagramObject) obj.ReferredObject);
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public void AddDiagramObject(DiagramObject obj) {
      Diagram.DiagramObjects.Add(obj);
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public void AddDiagramObjectRange(DiagramObjectCollection col) {
      Diagram.DiagramObjects.AddRange(col);
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public Quaratia.Platform.Drawing.IImage GetBitmap(bool applySketch, PageStyle style) {
      // Renders the held Diagram, passing through the caller's sketch flag and page style while
      // the other rendering flags stay fixed.
      return Diagram.RenderBitmap(true, false, false, applySketch, style);
    }
  
  }
}
