/*
 * Base for interaction actions that target a set of diagram object paths. It keeps the paths in a
 * list without duplicates and raises ActionChanged only when a call actually adds or removes one.
 * It builds display text from the paths and falls back to a default word when nothing usable
 * remains. Saving writes path references under "panelobjectpaths". Loading also accepts a
 * "panelpaths" layout, which is rebuilt from id lists, and a "panels" layout, which holds plain
 * Guids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
    internal class InteractionDiagramObjectPathsAction : InteractionAction
    {
        public InteractionDiagramObjectPathsAction(PackageObject owner) : base(owner) { }

        public InteractionDiagramObjectPathsAction(PackageObject owner, Guid id) : base(owner, id) { }

        private List<DiagramObjectPath> _DiagramObjectPaths = new List<DiagramObjectPath>();
        [ComVisible(true)]
        public IEnumerable<DiagramObjectPath> DiagramObjectPaths
        {
            [ComVisible(true)]
            get { return _DiagramObjectPaths; }
            [ComVisible(true)]
            set
            {
                // Replaces the list with a fresh copy, so later changes to the source sequence do
                // not reach the action; this setter raises no ActionChanged.
                _DiagramObjectPaths = new List<DiagramObjectPath>();
                _DiagramObjectPaths.AddRange(value);
            }
        }

        [ComVisible(true)]
        public void AddPath(DiagramObjectPath path)
        {
            // Duplicates are detected with DiagramObjectPath's own equality and are ignored
            // silently.
            if (!_DiagramObjectPaths.Contains(path))
            {
                _DiagramObjectPaths.Add(path);
                OnActionChanged(EventArgs.Empty);
            }
        }

        [ComVisible(true)]
        public void RemovePath(DiagramObjectPath path)
        {
            // ActionChanged is raised only when a path was actually removed.
            if (_DiagramObjectPaths.Remove(path))
            {
                OnActionChanged(EventArgs.Empty);
            }          
        }

        [ComVisible(true)]
        public bool ContainsPath(DiagramObjectPath path)
        {
            return _DiagramObjectPaths.Contains(path);
        }

        [ComVisible(true)]
        public virtual string DefaultDiagramObjectPathsText
        {
            [ComVisible(true)]
            get { return Quaratia.International.Local.GetString("Panel"); }
        }

        [ComVisible(true)]
        public virtual string DiagramObjectPathsText
        {
            [ComVisible(true)]
            get
            {
                // Paths whose display name equals the localized "Unidentified" are skipped; for
                // names "A", "Unidentified", "B" the text is "A,\nB".
                if (_DiagramObjectPaths.Count > 0)
                {
                    var multipleDiagramObjectPathsDisplay = "";
                    foreach (var diagramObjectPath in DiagramObjectPaths)
                    {
                        var diagramObjectPathsDisplay = diagramObjectPath.GetDiagramObjectPathDisplayName();
                        if (diagramObjectPathsDisplay != Local.GetString("Unidentified"))
                        {
                            if (multipleDiagramObjectPathsDisplay.Length > 0)
                                multipleDiagramObjectPathsDisplay += ",\n";

                            multipleDiagramObjectPathsDisplay += diagramObjectPathsDisplay;
                        }
                    }

                    // If every path was skipped, the default text is shown, the same as when there
                    // are no paths.
                    return (multipleDiagramObjectPathsDisplay.Length > 0) ? multipleDiagramObjectPathsDisplay : DefaultDiagramObjectPathsText;
                }
                else
                    return DefaultDiagramObjectPathsText;
            }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:InteractionPanelAction"; }
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();

            OrderedList list = new OrderedList();
            // The list is stored in the context first and filled afterwards, in list order.
            this.AssociatedContext.SaveEntry("panelobjectpaths", list);
            foreach (DiagramObjectPath path in _DiagramObjectPaths)
                list.SaveEntry(new InternalObjectReference(path));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();

            // The saved layouts are tried in order: "panelobjectpaths", then "panelpaths", then
            // "panels".
            if (this.AssociatedContext.GetEntry("panelobjectpaths") != null)
            {
                OrderedList panelObjPathList = (OrderedList)this.AssociatedContext.GetEntry("panelobjectpaths");
                foreach (ObjectReference dop_ref in panelObjPathList)
                    _DiagramObjectPaths.Add((DiagramObjectPath)dop_ref.ReferredObject);
            }
            else if (this.AssociatedContext.GetEntry("panelpaths") != null)
            {
                OrderedList panelPathList = (OrderedList)this.AssociatedContext.GetEntry("panelpaths");
                var panelPathListArray = panelPathList.ToArray();
                // Entries come in pairs: element i is an OrderedList of ObjectIds and element i+1
                // is a single ObjectId, so [[g1,g2],u1,[g3],u2] yields two paths.
                for (int i = 0; i < panelPathListArray.Length; i += 2)
                {
                    OrderedList idList = (OrderedList)panelPathListArray[i];
                    var idListArray = idList.ToArray();
                    List<Guid> ids = new List<Guid>();
                    for (int j = 0; j < idListArray.Length; j++)
                    {
                        Guid id = ((ObjectId)idListArray[j]).Value;
                        ids.Add(id);
                    }

                    var uiid = ((ObjectId)panelPathListArray[i+1]).Value;
                    // Each pair becomes a new DiagramObjectPath owned by this action's Owner.
                    _DiagramObjectPaths.Add(new DiagramObjectPath(Owner, ids, uiid));
                }
            }
            else
            {
                // Last fallback: the cast assumes "panels" exists, and each Scalar Guid becomes a
                // path with an empty id list.
                OrderedList panelList = (OrderedList)this.AssociatedContext.GetEntry("panels");

                foreach (Scalar entry in panelList)
                {
                    Guid id = (Guid)entry.Value;
                    _DiagramObjectPaths.Add(new DiagramObjectPath(this.Owner, new List<Guid>(), id));                    
                }
            }
        }
    }
}
