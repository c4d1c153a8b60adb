/*
 * Adds two capture flags, for the left part and the arrow, to the inherited paint data.
 */
namespace Quaratia.Platform.Theme
{
    class SplitButtonControlPaintData : ControlPaintData
    {
        public bool IsLeftPartCaptured { get; set; }
        /// <summary>
        /// Independent of IsLeftPartCaptured, so both flags can be true at once.
        /// </summary>
        public bool IsArrowCaptured { get; set; } 
    }
}
