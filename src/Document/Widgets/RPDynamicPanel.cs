/*
 * Wraps a dynamic panel widget and exposes its visibility, its scrollbar mode and its states as
 * panel diagrams. The state list is built on first read and cached; each state is given the
 * package of the diagram that holds the panel.
 */
using System;
using System.Collections.Generic;
using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public class RPDynamicPanel : RPWidget
    {
        private List<RPPanelDiagram> _PanelStates;

        internal RPDynamicPanel(DynamicPanel dp)
            : base(dp)
        {
        }

        /// <summary>
        /// Reading this property first needs ParentDiagram and its Package to be set, because
        /// building the list reads them.
        /// </summary>
        public IEnumerable<RPPanelDiagram> PanelStates
        {
            get
            {
                //Use Lazy Evaluation to get the Panel States
                if(_PanelStates==null)
                {
                    PopulatePanelStates();
                }

                return _PanelStates;
            }
        }

        public bool IsVisible
        {
            get
            {
                var panel = this.GetObjectTypedAs<DynamicPanel>();
                return panel.Visible; 
            }
        }

        public RPScrollbars Scrollbars
        {
            get
            {
                var panel = this.GetObjectTypedAs<DynamicPanel>();

                var a = panel.Scrollbars;

                // Only BothAsNeeded maps to Auto; every other scrollbar setting reports Hidden.
                if (a == PanelScrollbars.BothAsNeeded)
                {
                    return RPScrollbars.Auto;
                }

                return RPScrollbars.Hidden;
            }
        }

        private void PopulatePanelStates()
        {

            var panel = this.GetObjectTypedAs<DynamicPanel>();

            _PanelStates = new List<RPPanelDiagram>();

            var ParentPackage = this.ParentDiagram.Package;

            foreach (var panelState in panel.PanelDiagrams)
            {
                RPPanelDiagram PanelDiagram = new RPPanelDiagram(panelState);
                // Each state takes the package of the diagram that contains the panel, so that it
                // resolves within the same package.
                PanelDiagram.Package = ParentPackage;
                _PanelStates.Add(PanelDiagram);
            }
        }
    }
}
