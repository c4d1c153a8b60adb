/*
 * Kinds of edit to a tree node object: expanding, inserting a sibling before or after it,
 * inserting a child, deleting, moving up or down, indenting, outdenting, and setting its icon.
 */
namespace Quaratia.DocumentModel.Objects
{
    using System.Runtime.InteropServices;

    internal enum TreeNodeObjectEditType 
    {
        [ComVisible(true)]
        Expanded = 0,

        [ComVisible(true)]
        InsertSiblingBefore = 1,
        
        [ComVisible(true)]
        InsertSiblingAfter = 2,
        
        [ComVisible(true)]
        InsertChild = 3,
        
        [ComVisible(true)]
        Delete = 4,
        
        [ComVisible(true)]
        MoveUp = 5,
        
        [ComVisible(true)]
        MoveDown = 6,
        
        [ComVisible(true)]
        Indent = 7,
        
        [ComVisible(true)]
        Outdent = 8,
        
        [ComVisible(true)]
        Icon = 9
    }
}
