/*
 * Lists the kinds of edit applied to diagram objects, covering deletion, move and resize, adding,
 * grouping, z-order changes, annotation links, locking and background marking. Values 0 to 13 are
 * set explicitly and the rest follow implicitly, so inserting a member among the later ones
 * renumbers everything after it.
 */
namespace Quaratia.DocumentModel.Edit
{
	using System;
    using System.Runtime.InteropServices;

    internal enum DiagramEditAction
    {
        [ComVisible(true)]
	    Delete = 0,
        [ComVisible(true)]
        Move = 1,
        [ComVisible(true)]
        Resize = 2,
        [ComVisible(true)]
        Add = 3,
        [ComVisible(true)]
        Group = 4,
        [ComVisible(true)]
        Ungroup = 5,
        [ComVisible(true)]
        BringToFront = 6,
        [ComVisible(true)]
        SendToBack = 7,
        [ComVisible(true)]
        BringForward = 8,
        [ComVisible(true)]
        SendBackward = 9,
        [ComVisible(true)]
        SendToIndex = 10,
        [ComVisible(true)]
        //Action pertains to AnnotationLinks
        AddLink = 11,
        [ComVisible(true)]
        //Action pertains to AnnotationLinks
        RemoveLink = 12,
        //Action pertains to Annotations
        [ComVisible(true)]
        AddAnnotation = 13,
        /// <summary>
        /// From here on, members carry no explicit value and count up from AddAnnotation's 13:
        /// LockObjects is 14, UnlockObjects 15, SetAsBackground 16, UnsetAsBackground 17 and
        /// SelectedStyleGroup 18.
        /// </summary>
        [ComVisible(true)]

        LockObjects,
        [ComVisible(true)]
        UnlockObjects,

        [ComVisible(true)]
        SetAsBackground,
        [ComVisible(true)]
        UnsetAsBackground,

        // This Action pertains to Group Selected Styles Action
        [ComVisible(true)]
        SelectedStyleGroup
    }
}
