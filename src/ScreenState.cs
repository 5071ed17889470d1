/*
 * Lists the stages a screen moves through as it appears, runs and disappears.
 */
namespace Aoob2
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
