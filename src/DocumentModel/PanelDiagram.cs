using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Objects;

namespace Quaratia.DocumentModel
{
    ///<summary>
    ///Represents a panel diagram -- the smallest unit in a dynamic panel
    ///</summary>
    public class PanelDiagram : Diagram, INamedObject
    {
        ///<summary>
        ///Creates a new PanelDiagram objects
        ///</summary>
        ///<param name="owner">The owner of this object.  Either a Project
        ///or a page.</param>
        public PanelDiagram(PackageObject owner)
            : base(owner)
        {
            // New diagrams register with their owner here. The Guid constructor does not, because
            // LoadObjectData registers the object after its data is read.
            owner.RegisterObject(this);
        }

        ///<summary>
        ///Creates a new PanelDiagram objects
        ///</summary>
        ///<param name="owner">The owner of this object.  Either a Project
        ///or a page.</param>
        ///<param name="c">The DiagramObjectCollection to put in this diagram</param>
        public PanelDiagram(PackageObject owner, DiagramObjectCollection c)
            : base(owner, c)
        {
            owner.RegisterObject(this);
        }

        ///<summary>
        ///Creates a new PanelDiagram objects
        ///</summary>
        ///<param name="owner">The owner of this object.  Either a Project
        ///or a page.</param>
        ///<param name="id">The ID of this existing diagram</param>
        public PanelDiagram(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        ///<summary>
        ///Event raised when the name of the PanelDiagram changes
        ///</summary>
        public event EventHandler NameChanged;

        ///<summary>
        ///Raises the NameChanged event
        ///</summary>
        ///<param name="e">The event arguments</param>
        protected void OnNameChanged(EventArgs e)
        {
            if (NameChanged != null)
                NameChanged(this, e);
        }

        private string _Name;
        ///<summary>
        ///The name of this PanelDiagram
        ///</summary>
        public string Name
        {
            [DebuggerStepThrough]
            get
            {
                return _Name;
            }
            set
            {
                // NameChanged fires only on a real change. While _Name is still null, any
                // assignment fires it, even another null.
                if (_Name == null || !_Name.Equals(value))
                {
                    _Name = value;
                    OnNameChanged(EventArgs.Empty);
                }
            }
        }

        ///<summary>
        ///The RP Type name of this item as would appear in XML
        ///</summary>
        public override string TypeName
        {
            get { return "Quaratia:PanelDiagram"; }
        }

        private Objects.DynamicPanel _ParentPanel;

        ///<summary>
        ///Sets the parent panel for the PanelDiagram
        /// <remarks>
        ///The PanelDiagram does have a ParenObject, which could also be the parent panel.
        ///However, ParentObject is not guaranteed to be the parent panel after any sort of
        ///reordering.
        /// </remarks>
        /// </summary>
        /// <param name="parent">The parent panel</param>
        public void SetParentPanel(Objects.DynamicPanel parent)
        {
            _ParentPanel = parent;
        }

        ///<summary>
        ///The parent panel for this PanelDiagram
        ///</summary>
        public Objects.DynamicPanel ParentPanel
        {
            get { return _ParentPanel; }
        }

        ///<inheritdoc />
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            AssociatedContext.SaveEntry("name", new Scalar(_Name));
        }

        ///<inheritdoc />
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            // This registration covers diagrams built with the Guid constructor, which skips
            // registering.
            Owner.RegisterObject(this);
            // The name is read back from the same "name" entry that CommitObjectData writes, as
            // the string form of the stored scalar value.
            _Name = ((Scalar)AssociatedContext.GetEntry("name")).Value.ToString();
        }
    }
}
