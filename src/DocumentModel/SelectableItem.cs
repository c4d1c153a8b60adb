using System;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    namespace SpecGen
    {
        /// <summary>
        /// A named spec-generation item and its selection flag, persisted as two entries under the
        /// keys "item" and "is-selected".
        /// </summary>
        class SelectableItem : PersistableObject
        {
            #region Properties

            /// <summary>
            /// Gets or sets the item.
            /// </summary>
            /// <value>The item.</value>
            [System.Runtime.InteropServices.ComVisible(true)]
            public string Item
            {
                [System.Runtime.InteropServices.ComVisible(true)]
                get { return _Item; }
                [System.Runtime.InteropServices.ComVisible(true)]
                set { _Item = value; }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this instance is selected.
            /// </summary>
            /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
            [System.Runtime.InteropServices.ComVisible(true)]
            public bool IsSelected
            {
                [System.Runtime.InteropServices.ComVisible(true)]
                get { return _IsSelected; }
                [System.Runtime.InteropServices.ComVisible(true)]
                set { _IsSelected = value; }
            }
            #endregion

            /// <summary>
            /// When the instance is built from an id, both fields stay null and false until
            /// LoadObjectData fills them.
            /// </summary>
            private string _Item;
            private bool _IsSelected;

            #region Object Construction
            /// <summary>
            /// Initializes a new instance of the <see cref="SelectableItem"/> class.
            /// </summary>
            /// <param name="owner">The owner.</param>
            /// <param name="obj">The obj.</param>
            /// <param name="isSel">if set to <c>true</c> [is sel].</param>
            public SelectableItem(PackageObject owner, string obj, Boolean isSel) : base(owner) {
                _Item = obj;
                _IsSelected = isSel;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SelectableItem"/> class.
            /// </summary>
            /// <param name="owner">The owner.</param>
            /// <param name="id">The id.</param>
            public SelectableItem(PackageObject owner, System.Guid id)
                : base(owner, id) { }
            #endregion
            #region Overrides and Interface Implementations
            /// <summary>
            /// Returns a <see cref="System.String"/> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String"/> that represents this instance.
            /// </returns>
            [System.Runtime.InteropServices.ComVisible(true)]
            public override string ToString()
            {
                return String.Format("( Item = {0}, IsSelected={1} )", Item.ToString(), this.IsSelected);
            }
            /// <summary>
            /// Gets the name of the type.
            /// </summary>
            /// <value>The name of the type.</value>
            [System.Runtime.InteropServices.ComVisible(true)]
            public override string TypeName { [System.Runtime.InteropServices.ComVisible(true)] get { return "Quaratia:SpecGen:SelectableItem"; } }

            /// <summary>
            /// Commits the type of the object data. Use this function to save any custom data that this object should
            /// persist.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public override void CommitObjectData() {
                // These key strings must match the ones read in LoadObjectData. Renaming one
                // leaves entries already stored under the old name unreadable.
                AssociatedContext.SaveEntry("item", new Scalar(_Item));
                AssociatedContext.SaveEntry("is-selected", new Scalar(_IsSelected));
            }
            /// <summary>
            /// Both entries are required, and each must be a Scalar whose Value is exactly a string
            /// and a bool. The casts throw InvalidCastException for any other stored type.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public override void LoadObjectData() {
                _Item = (String)((Scalar)AssociatedContext.GetEntry("item")).Value;
                // Unboxing with (Boolean) needs a boxed bool, so an integer 0 or 1 stored here
                // would fail.
                _IsSelected = (Boolean)((Scalar)AssociatedContext.GetEntry("is-selected")).Value;
            }
            #endregion
        }
    } 

}
