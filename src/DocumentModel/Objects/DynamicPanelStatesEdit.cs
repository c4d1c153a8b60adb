/*
 * Replaces a dynamic panel's name and its list of named panel diagrams as one edit that can be
 * undone. The constructor saves the current name and (name, diagram) pairs, and copies the
 * caller's new pairs. Commit and RollBack both set the name and pass a pair list to
 * ApplyAllEditsToPanelDiagramList: Commit uses the new list and RollBack the saved one.
 */
using System.Collections.Generic;
using Quaratia.DocumentModel.Edit;
using mshtml;
using Wintellect.PowerCollections;

namespace Quaratia.DocumentModel.Objects
{
    class DynamicPanelStatesEdit : DocumentEdit
    {
        DynamicPanel _EditedObject;
        string _OldLabel;
        string _NewLabel;
        List<Pair<string, PanelDiagram>> _OldNameToPanelDiagramList;
        List<Pair<string, PanelDiagram>> _NewNameToPanelDiagramList;

        public DynamicPanelStatesEdit(DynamicPanel dp, string dpLabel, List<Pair<string, PanelDiagram>> nameToPanelDiagramList)
        {
            _EditedObject = dp;
            _OldLabel = dp.Name;

            _OldNameToPanelDiagramList = new List<Pair<string, PanelDiagram>>();
            foreach (PanelDiagram d in dp.PanelDiagrams)
            {
                // Each name is stored next to its diagram, so RollBack can pass back the name the
                // diagram had at construction time.
                _OldNameToPanelDiagramList.Add(new Pair<string, PanelDiagram>(d.Name, d));
            }


            _NewLabel = dpLabel;
            _NewNameToPanelDiagramList = new List<Pair<string, PanelDiagram>>();
            // The pairs are copied into a list of this edit's own, so later adds or removes on the
            // caller's list do not change what Commit applies.
            foreach (var p in nameToPanelDiagramList)
            {
                _NewNameToPanelDiagramList.Add(p);
            }
        }

        public DynamicPanel EditedObject
        {
            get
            {
                return _EditedObject;
            }
        }    

        public override void Commit()
        {
            _EditedObject.Name = _NewLabel;
            _EditedObject.ApplyAllEditsToPanelDiagramList(_NewNameToPanelDiagramList);

            // After the edit is applied, the new list is rebuilt from the panel's actual diagrams.
            // A later Commit then passes those diagrams, not the caller's original input pairs.
            _NewNameToPanelDiagramList.Clear();
            foreach (PanelDiagram d in _EditedObject.PanelDiagrams)
            {
                _NewNameToPanelDiagramList.Add(new Pair<string, PanelDiagram>(d.Name, d));
            }

            base.Commit();
        }

        public override void RollBack()
        {
            _EditedObject.Name = _OldLabel;
            _EditedObject.ApplyAllEditsToPanelDiagramList(_OldNameToPanelDiagramList);
            
            base.RollBack();
        }
    }

}
