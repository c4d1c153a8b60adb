/*
 * Shape at each end of a dash; values skip 1, naming only Flat and Round.
 */
namespace Quaratia.Platform.Drawing
{
    public enum AxDashCap
    {
        Flat = 0,
        Round = 2,
    }
}
