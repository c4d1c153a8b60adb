/*
 * Tests ButtonRenderState flags by masking and comparing, and translates a state into ControlState
 * flags. ToControlState reuses the three test helpers and checks the other three flags inline.
 */
namespace Quaratia.Platform.Theme
{
    internal static class ButtonRenderStateFunctions
    {
        public static bool IsDisabled(this ButtonRenderState state)
        {
            // The result is compared with the flag itself rather than with zero, so a flag made of
            // several bits counts only when all of its bits are set.
            return (state & ButtonRenderState.Disabled) == ButtonRenderState.Disabled;
        }

        public static bool IsMouseOver(this ButtonRenderState state)
        {
            return (state & ButtonRenderState.MouseOver) == ButtonRenderState.MouseOver;
        }

        public static bool IsCapture(this ButtonRenderState state)
        {
            return (state & ButtonRenderState.Capture) == ButtonRenderState.Capture;
        }

        /// <summary>
        /// Maps flag by flag; ButtonRenderState.Normal has no ControlState flag and maps to
        /// ControlState.Normal.
        /// </summary>
        public static ControlState ToControlState(this ButtonRenderState state)
        {
            // Starting from Normal, each set flag ORs in its counterpart. For example, MouseOver |
            // Disabled gives ControlState.MouseOver | ControlState.Disabled.
            ControlState result = ControlState.Normal;
            if (state.IsMouseOver()) result |= ControlState.MouseOver;
            if ((state & ButtonRenderState.Selected) == ButtonRenderState.Selected) result |= ControlState.Selected;
            if (state.IsDisabled()) result |= ControlState.Disabled;
            // The names differ here: Capture maps to Captured, and further down Default maps to
            // Defaulted.
            if (state.IsCapture()) result |= ControlState.Captured;
            if ((state & ButtonRenderState.Focused) == ButtonRenderState.Focused) result |= ControlState.Focused;
            if ((state & ButtonRenderState.Default) == ButtonRenderState.Default) result |= ControlState.Defaulted;
            return result;
        }
    }
}
