using System.Linq;
using System.Text;
using Quaratia.International;

namespace Quaratia.DocumentModel.Objects
{
	/// <summary>
	/// Summary description for ButtonShapeTypeFunctions.
	/// </summary>
	internal static class ButtonShapeTypeFunctions
	{

		#region Constant Arrays
        /// <summary>
        /// Lists every rounded variant. Rectangle, the tab, triangle and ellipse types are not in
        /// it.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static readonly ButtonShapeType[] CORNER_RADIUS_TYPES =
			new ButtonShapeType[]{ButtonShapeType.Rounded, ButtonShapeType.RoundedBottom,
                                      ButtonShapeType.RoundedLeft, ButtonShapeType.RoundedRight, ButtonShapeType.RoundedTop};
        /// <summary>
        /// Rounded appears both here and in CORNER_RADIUS_TYPES, so one type can belong to more
        /// than one of these arrays.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static readonly ButtonShapeType[] TOPLEFT_CORNER_TYPES = 
			new ButtonShapeType[]{ButtonShapeType.Rounded, ButtonShapeType.RoundedTop};
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static readonly ButtonShapeType[] LEFTTOP_CORNER_TYPES = 
			new ButtonShapeType[]{ButtonShapeType.RoundedLeft};
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static readonly ButtonShapeType[] RIGHTTOP_CORNER_TYPES = 
			new ButtonShapeType[]{ButtonShapeType.RoundedRight};
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static readonly ButtonShapeType[] BOTTOMLEFT_CORNER_TYPES = 
			new ButtonShapeType[]{ButtonShapeType.RoundedBottom};
		#endregion

		#region Public Methods
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static string GetButtonShapeTypeString(ButtonShapeType bst) 
		{

			// Each resource key passed to Local.GetString is spelled the same as its enum member.
			switch(bst)
			{
				case ButtonShapeType.Rectangle :
                    return Local.GetString("Rectangle");

				case ButtonShapeType.Rounded :
                    return Local.GetString("Rounded");
				
				case ButtonShapeType.RoundedTop :
                    return Local.GetString("RoundedTop");
				
				case ButtonShapeType.RoundedBottom :
                    return Local.GetString("RoundedBottom");
				
				case ButtonShapeType.RoundedLeft :
                    return Local.GetString("RoundedLeft");
				
				case ButtonShapeType.RoundedRight :
                    return Local.GetString("RoundedRight");
				
				case ButtonShapeType.TabLeft :
                    return Local.GetString("TabLeft");
				
				case ButtonShapeType.TabRight :
                    return Local.GetString("TabRight");
				
                case ButtonShapeType.TabBottomLeft:
                    return Local.GetString("TabBottomLeft");
				
                case ButtonShapeType.TabBottomRight:
                    return Local.GetString("TabBottomRight");
				
				case ButtonShapeType.Placeholder :
                    return Local.GetString("Placeholder");
				
				case ButtonShapeType.TriangleUp:
                    return Local.GetString("TriangleUp");
				
				case ButtonShapeType.TriangleRight:
                    return Local.GetString("TriangleRight");
				
				case ButtonShapeType.TriangleDown:
                    return Local.GetString("TriangleDown");
				
				case ButtonShapeType.TriangleLeft:
                    return Local.GetString("TriangleLeft");
				
				case ButtonShapeType.Ellipse :
                    return Local.GetString("Ellipse");

                // A value with no case here gives an empty string rather than an exception.
                default:
					return "";
			}
		}
		#endregion Public Methods

	} // End of ButtonShapeTypeFunctions

	/// <summary>
	///	Represents a set of changes that will be made to button shapes (shapetypes)
	///
	///	This class is a Command Pattern Command
	/// </summary>
    internal class ButtonShapeEdit : Quaratia.DocumentModel.Edit.DocumentEdit
	{
        #region Data Members
        private readonly DiagramObjectCollection _ButtonShapeCollection;

        /// <summary>
        /// Keyed by the shape object itself, with the old type stored boxed, so RollBack can
        /// restore each shape's own previous value.
        /// </summary>
        private readonly System.Collections.Hashtable _ButtonShapeToOldShapeType;
        private readonly ButtonShapeType _NewShapeType;
        #endregion

		#region Constructors & Destructors

        /// <summary>
        /// The collection is kept by reference, and the old types are recorded at this point.
        /// </summary>
        public ButtonShapeEdit(DiagramObjectCollection doc, ButtonShapeType shapeType)
        {
            _ButtonShapeCollection = doc;

            _ButtonShapeToOldShapeType = new System.Collections.Hashtable();

            foreach (DiagramObject obj in doc)
            {
                // Objects that are not button shapes are left out of the snapshot.
                ButtonShape b = obj as ButtonShape;
                if (b != null)
                {
                    // The snapshot is taken here, before Commit runs, so it holds the types as
                    // they were when the edit was built. A shape listed twice is stored once,
                    // because the indexer overwrites.
                    _ButtonShapeToOldShapeType[b] = b.ButtonShapeType;
                }
            }

            _NewShapeType = shapeType;
        }

        #endregion

        #region Public Methods
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DiagramObjectCollection ButtonShapeCollection
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _ButtonShapeCollection; }
        }

        /// <summary>
        /// Commits changes.
        /// </summary>
        /// <remarks>
        /// The <see cref="DocumentEdit"/> class implements a simple strategy
        /// by which changes to a <see cref="Document"/> may be done within
        /// a transaction. At the end of the transaction, the changes may be
        /// either committed (as in this method) or rolled back.
        /// <p>
        /// The Command Pattern's Execute() method is &quot;Commit()&quot; and
        /// Unexecute() is &quot;Rollback()&quot; in this implementation.
        /// That's because subclasses may need additional steps when a
        /// transaction is committed or rolled back, besides simply executing/
        /// unexecuting commands.
        /// </remarks>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void Commit()
        {
            foreach (ButtonShape b in _ButtonShapeCollection.OfType<ButtonShape>())
            {
                // Every shape gets the same new type, whatever its type was before.
                b.ButtonShapeType = _NewShapeType;
            }

            // The new types are set before the base commit step runs.
            base.Commit();
        }

        /// <summary>
        /// Rolls back changes.
        /// </summary>
        /// <remarks>
        /// The <see cref="DocumentEdit"/> class implements a simple strategy
        /// by which changes to a <see cref="Document"/> may be done within
        /// a transaction. At the end of the transaction, the changes may be
        /// either committed or rolled back (as in this method).
        /// <p>
        /// The Command Pattern's Execute() method is &quot;Commit()&quot; and
        /// Unexecute() is &quot;Rollback()&quot; in this implementation.
        /// That's because subclasses may need additional steps when a
        /// transaction is committed or rolled back, besides simply executing/
        /// unexecuting commands.
        /// </remarks>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void RollBack()
        {
            foreach (ButtonShape b in _ButtonShapeCollection.OfType<ButtonShape>())
            {
                // Depends on the constructor's snapshot, so the collection should hold the same
                // shapes it held when this edit was created.
                b.ButtonShapeType = (ButtonShapeType)_ButtonShapeToOldShapeType[b];
            }

            // The old types are restored before the base rollback step runs.
            base.RollBack();
        }
        #endregion

	} // End of ButtonShapeEdit

} // End of namespace Quaratia.DocumentModel.Objects
