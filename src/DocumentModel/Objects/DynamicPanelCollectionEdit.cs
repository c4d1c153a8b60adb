/*
 * Records the visibility or scrollbar setting of every dynamic panel in a collection, so that one
 * edit can give all of them a single new value and can later restore each panel's own earlier
 * value. The constructor keeps only the DynamicPanel items of the given collection and saves each
 * one's Visible and Scrollbars values in two hashtables keyed by panel. Commit and RollBack choose
 * what to change from the edit type fixed at construction, then call the base class. Callers set
 * NewVisible or NewScrollbars before calling Commit.
 */
using System.Collections;
using Quaratia.DocumentModel.Edit;
using mshtml;

namespace Quaratia.DocumentModel.Objects
{
    class DynamicPanelCollectionEdit : DocumentEdit
    {
        /// <summary>
        /// Fixed at construction, this decides which property Commit and RollBack change.
        /// </summary>
        DynamicPanelEditType _EditType;
        DiagramObjectCollection _DynamicPanelCollection;
        /// <summary>
        /// RollBack casts the stored object straight back to bool. Every panel in the collection
        /// therefore needs an entry, and the constructor adds one for each panel it keeps.
        /// </summary>
        Hashtable _DynamicPanelToOldVisible;
        Hashtable _DynamicPanelToOldScrollbars;
        bool _NewVisible;
        PanelScrollbars _NewScrollbars;
        PanelDiagram _NewPanelDiagram;

        public PinToInfo NewPinToInfo
        {
            get;
            set;
        }

        public DiagramObjectCollection DynamicPanelCollection
        {
            get { return _DynamicPanelCollection; }
        }

        public PanelScrollbars NewScrollbars
        {
            get
            {
                return _NewScrollbars;
            }
            set
            {
                _NewScrollbars = value;
            }
        }

        public bool NewVisible
        {
            get
            {
                return _NewVisible;
            }
            set
            {
                _NewVisible = value;
            }
        }

        public PanelDiagram NewPanelDiagram
        {
            get
            {
                return _NewPanelDiagram;
            }
            set
            {
                _NewPanelDiagram = value;
            }
        }

        public DynamicPanelCollectionEdit(DiagramObjectCollection doc, DynamicPanelEditType editType)
        {
            // This is a new collection that holds only panels, so the foreach loops in Commit and
            // RollBack can cast each item to DynamicPanel.
            _DynamicPanelCollection = new DiagramObjectCollection();
            _EditType = editType;
            _DynamicPanelToOldVisible = new Hashtable();
            _DynamicPanelToOldScrollbars = new Hashtable();

            // Items that are not panels are skipped. For example, two panels and one other shape
            // give a two-item collection. An empty input gives an edit that changes nothing.
            foreach (var d in doc)
            {
                DynamicPanel dp = d as DynamicPanel;

                if (dp != null)
                {
                    _DynamicPanelCollection.Add(d);
                    // Both old values are saved whatever the edit type, so either branch of
                    // RollBack has what it needs. The values are taken at construction, not at
                    // Commit.
                    _DynamicPanelToOldVisible[dp] = dp.Visible;
                    _DynamicPanelToOldScrollbars[dp] = dp.Scrollbars;
                }
            }
        }

        public override void Commit()
        {
            switch (_EditType)
            {
                case DynamicPanelEditType.EditVisible:
                    {
                        foreach (DynamicPanel dp in _DynamicPanelCollection)
                        {
                            {
                                // Every panel gets the same value, even panels that started out
                                // different.
                                dp.Visible = _NewVisible;
                            }
                        }
                    }
                     break;
                case DynamicPanelEditType.AddPanelDiagram:
                    break;
                case DynamicPanelEditType.SetScrollbars:
                    {
                        foreach (DynamicPanel dp in _DynamicPanelCollection)
                        {
                            dp.Scrollbars = _NewScrollbars;
                        }
                    }
                    break;

            }
            // The panel properties are set before the base class's Commit runs.
            base.Commit();
        }

        public override void RollBack()
        {
            switch (_EditType)
            {
                case DynamicPanelEditType.EditVisible:
                    {
                        foreach (DynamicPanel dp in _DynamicPanelCollection)
                        {
                            {
                                // Each panel gets back the value saved for it, not one shared
                                // value.
                                dp.Visible = (bool)_DynamicPanelToOldVisible[dp];
                            }
                        }
                    }
                    break;
                case DynamicPanelEditType.AddPanelDiagram:
                    break;
                case DynamicPanelEditType.SetScrollbars:
                    {
                        foreach (DynamicPanel dp in _DynamicPanelCollection)
                        {
                            dp.Scrollbars = (PanelScrollbars)_DynamicPanelToOldScrollbars[dp];
                        }
                    }
                    break;

            }           
            base.RollBack();
        }
    }
}
