/*
 * Holds the settings that tie an object's position to another diagram object: the path of that
 * object, whether to shift up and whether to shift left when it is hidden, and the easing and
 * duration of that collapse movement. The constructor copies its five arguments, in order, into
 * the matching settable properties.
 */
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Interaction;

namespace Quaratia.DocumentModel.Objects
{
    internal class PinToInfo
    {
        public PinToInfo(DiagramObjectPath diagramObjectPath, bool moveVertical, bool moveHorizontal, InteractionMoveWidgetEasing easing, int duration)
        {
            PinToObject = diagramObjectPath;
            MoveUpWhenPinObjectHidden = moveVertical;
            MoveLeftWhenPinObjectHidden = moveHorizontal;
            CollapseEasing = easing;
            CollapseDuration = duration;
        }

        [ComVisible(true)]
        public DiagramObjectPath PinToObject { [ComVisible(true)] get; [ComVisible(true)] set; }
        [ComVisible(true)]
        public bool MoveUpWhenPinObjectHidden { [ComVisible(true)] get; [ComVisible(true)] set; }
        [ComVisible(true)]
        public bool MoveLeftWhenPinObjectHidden { [ComVisible(true)] get; [ComVisible(true)] set; }
        [ComVisible(true)]
        public InteractionMoveWidgetEasing CollapseEasing { [ComVisible(true)] get; [ComVisible(true)] set; }
        [ComVisible(true)]
        public int CollapseDuration { [ComVisible(true)] get; [ComVisible(true)] set; }
    }
}
