/*
 * Exposes a literal that points at one panel diagram inside a dynamic panel, held as a path to the
 * panel plus the diagram's Guid. LiteralTextValue resolves both parts to the diagram's name, and
 * GetJavaScript turns them into a quoted script id for generated pages. LiteralValue exposes the
 * two parts as a Pair. CommitObjectData and LoadObjectData store them under fixed keys. Until a
 * constructor, the LiteralValue setter or LoadObjectData supplies them, the path is null and the
 * id is Guid.Empty.
 */
using System;
using Quaratia.DocumentModel.Expressions;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Wintellect.PowerCollections;
using System.Collections.Generic;

namespace Quaratia.DocumentModel.Expressions
{
    internal class DynamicPanelDiagramLiteral : LiteralExpr
    {
        public DynamicPanelDiagramLiteral(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

		/// <summary>
		/// Only this constructor sets both parts; the other two leave them at their defaults for a
		/// later LiteralValue set or LoadObjectData.
		/// </summary>
		public DynamicPanelDiagramLiteral(PackageObject owner, DiagramObjectPath path, Guid panelid) : base(owner)
		{
			this._DynamicPanelPath = path;
			this._PanelDiagramId = panelid;
		}
		
		public DynamicPanelDiagramLiteral(PackageObject owner) : base(owner) {}

        /// <summary>
        /// The path locates the dynamic panel, and the Guid then selects one of that panel's
        /// diagrams.
        /// </summary>
        DiagramObjectPath _DynamicPanelPath;
        Guid _PanelDiagramId;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string LiteralTextValue
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                // The 'as' cast yields null when the path resolves to something other than a
                // DynamicPanel, which drops through to the fallback text.
                DynamicPanel dynamicPanel = _DynamicPanelPath.GetDiagramObjectFromPath() as DynamicPanel;
                if (dynamicPanel != null)
                {
                    PanelDiagram panelDiagram = dynamicPanel.GetPanelDiagramFromId(_PanelDiagramId);
                    if (panelDiagram != null)
                    {
                        return panelDiagram.Name;
                    }
                }
                // Reached when the panel or the diagram id cannot be resolved, so callers always
                // get a localized placeholder rather than null.
                return Quaratia.International.Local.GetString("Unidentified");
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override object LiteralValue
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                // A new Pair is built on every read, so changing the returned pair does not change
                // this literal.
                return new Pair<DiagramObjectPath, Guid>(_DynamicPanelPath, _PanelDiagramId);
            }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set
            {
                // The value must be a Pair<DiagramObjectPath, Guid>; any other object throws
                // InvalidCastException here, before either field is changed.
                _DynamicPanelPath = ((Pair<DiagramObjectPath, Guid>)value).First;
                _PanelDiagramId = ((Pair<DiagramObjectPath, Guid>)value).Second;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:Expr:DynamicPanelDiagramLiteral"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string ToString()
        {
			return this.LiteralTextValue;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string GetJavaScript()
        {
            Pair<DiagramObjectPath, Guid> tempVal = (Pair<DiagramObjectPath, Guid>)LiteralValue;
			
			// The lookup chain is the owning expression's RefChain followed by the path's RdoPath,
			// so the script id is resolved in the same nesting as the panel.
			List<Guid> refChain = new List<Guid>();
			refChain.AddRange(Expr.RefChain);
			refChain.AddRange(tempVal.First.RdoPath);
			string scriptId = Expr.Context.GetScriptObjectId(refChain, tempVal.First.DiagramObjectId);

            // An empty script id means the context has no script object for the panel, and the
            // method then returns null instead of a string.
            if (scriptId.Length > 0)
            {
                DynamicPanel dynamicPanel = (DynamicPanel)tempVal.First.GetDiagramObjectFromPath();
                PanelDiagram panelDiagram = dynamicPanel.GetPanelDiagramFromId(tempVal.Second);
                if (panelDiagram != null)
                {
                    // The dynamic panel is the main ancestor of the panel diagram
                    int panelDiagramIndex = ((DynamicPanel) tempVal.First.GetDiagramObjectFromPath()).GetPanelDiagramIndex(tempVal.Second);
					
					string diagramIndex = panelDiagramIndex.ToString();

                    // With index 2 and script id "u15", the result is the quoted text 'pd2u15',
                    // ready to be inserted into JavaScript as a string literal.
                    return "'pd" + diagramIndex + scriptId + "'";
                }
            }

            return null;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            // These two keys must match the ones read back in LoadObjectData.
            this.AssociatedContext.SaveEntry("dynamic-panel-path", new InternalObjectReference(this._DynamicPanelPath));
            this.AssociatedContext.SaveEntry("panel-diagram-id-objectid", new ObjectId(this._PanelDiagramId));
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            this._DynamicPanelPath = (DiagramObjectPath)((InternalObjectReference)this.AssociatedContext["dynamic-panel-path"]).ReferredObject;
            // When the ObjectId entry is absent, the id is read from a Scalar under
            // "panel-diagram-id" instead.
            if (this.AssociatedContext.ContainsKey("panel-diagram-id-objectid"))
            {
                this._PanelDiagramId = ((ObjectId)this.AssociatedContext["panel-diagram-id-objectid"]).Value;
            }
            else
            {
                this._PanelDiagramId = (Guid)((Scalar)this.AssociatedContext["panel-diagram-id"]).Value;
            }
        }
    }
}
