/*
 * Stack of stencil processing frames, started with a root frame that has no parent or tag. Each
 * new frame takes the current top frame as its parent. Popping removes the top frame but never the
 * root.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.StencilProcessor
{
    internal class FrameStack
    {
        private readonly ArrayList _Frames = new ArrayList();
        public FrameStack()
        {
            _Frames.Add(new Frame(null, null));
        }
        [ComVisible(true)]
        public Frame CurrentFrame
        {
            get
            {
                // The constructor adds the root and PopCurrentFrame refuses to remove it, so Count
                // stays at 1 or more.
                return (_Frames.Count > 0 ? (Frame) _Frames[_Frames.Count - 1] : null);
            }
        }
        [ComVisible(true)]
        public Frame CreateNewFrame(OpenTag tag)
        {
            Frame newFrame = new Frame(CurrentFrame, tag);
            _Frames.Add(newFrame);
            return newFrame;
        }
        [ComVisible(true)]
        public void PopCurrentFrame()
        {
            // With only the root left, popping throws.
            if (_Frames.Count == 1)
                throw new Exception("The root frame cannot be popped.");
            _Frames.RemoveAt(_Frames.Count - 1);
        }
    }
}
