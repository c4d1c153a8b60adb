/*
 * Records a change to tree-wide display settings (show plus/minus, show icon, and the collapsed
 * and expanded images) as an undoable document edit. GetEdit returns null when the requested
 * values already match the node, and otherwise builds an edit. The constructor snapshots the
 * current values next to the requested ones. Commit writes the new values and RollBack writes the
 * snapshot back, each then calling the base implementation.
 */
using Quaratia.DocumentModel.Edit;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Objects
{
    /// <summary>
    /// Sets attributes of an entire tree, like ShowPlusMinus or images
    /// </summary>
    internal class RootTreeNodeEdit :
        DocumentEdit
	{
		#region Attributes
		/// <summary>
		/// The old values are captured in the constructor, so RollBack restores the settings as
		/// they stood when the edit was built, not when Commit ran.
		/// </summary>
		private readonly bool _OldShowExpand;
		private readonly bool _OldShowIcon;
        private TreeNodeObject _EditedObject;
		private readonly bool _NewShowExpand;
		private readonly bool _NewShowIcon;
		private readonly HashedImageRef _OldPlusImage;
		private readonly HashedImageRef _OldMinusImage;
		/// <summary>
		/// The collapsed image is applied as the root plus image, and the expanded image as the
		/// root minus image.
		/// </summary>
		private readonly HashedImageRef _NewCollapsedImage;
		private readonly HashedImageRef _NewExpandedImage;
		#endregion

        #region Constructors
        public RootTreeNodeEdit(TreeNodeObject node, bool showExpand, bool showIcon, HashedImageRef collapsedImage, HashedImageRef expandedImage)
			: base()
		{
			EditedObject = node;
			_OldShowExpand = node.RootShowPlusMinus;
			_OldShowIcon = node.RootShowIcon;
			_OldPlusImage = node.RootPlusImage;
			_OldMinusImage = node.RootMinusImage;
			_NewShowExpand = showExpand;
			_NewShowIcon = showIcon;
			_NewCollapsedImage = collapsedImage;
			_NewExpandedImage = expandedImage;
		}
        #endregion

        #region Properties
        [ComVisible(true)]
        public TreeNodeObject EditedObject
        {
            [ComVisible(true)]
            get
            {
                return this._EditedObject;
            }
            private set
            {
                this._EditedObject = value;
            }
        }
        #endregion

        #region Methods
        [ComVisible(true)]
        public override void Commit()
		{
			EditedObject.RootShowPlusMinus = _NewShowExpand;
			EditedObject.RootShowIcon = _NewShowIcon;
			// The two images are set on the root node, while the two flags above are set on the
			// node passed in.
			EditedObject.RootNode.RootPlusImage = _NewCollapsedImage;
			EditedObject.RootNode.RootMinusImage = _NewExpandedImage;
			base.Commit();
		}

        [ComVisible(true)]
        public override void RollBack()
		{
			EditedObject.RootShowPlusMinus = _OldShowExpand;
			EditedObject.RootShowIcon = _OldShowIcon;
			EditedObject.RootNode.RootPlusImage = _OldPlusImage;
			EditedObject.RootNode.RootMinusImage = _OldMinusImage;
			base.RollBack();
		}

        [ComVisible(true)]
        public static DocumentEdit GetEdit(TreeNodeObject node, bool showExpand, bool showIcon, HashedImageRef collapsedImage, HashedImageRef expandedImage)
		{
            // When all four requested values equal the current ones, the method returns null
            // instead of an edit, so callers must check for null before committing. The images are
            // compared against the root node's values.
            if ((showExpand == node.RootShowPlusMinus) &&
                (showIcon == node.RootShowIcon) &&
				!(collapsedImage != node.RootNode.RootPlusImage) &&
                !(expandedImage != node.RootNode.RootMinusImage))
			{
			    return null;
			}
	        return new RootTreeNodeEdit(node, showExpand, showIcon, collapsedImage, expandedImage);
		}
		#endregion
	}
}
