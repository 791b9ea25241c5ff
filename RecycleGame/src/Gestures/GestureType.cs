/*
 * Identifies gesture kinds; GestureController registers Menu, Accept, Cancel, Pause and six swipe
 * variants.
 */
namespace RecycleGame.Gestures
{
    public enum GestureType
    {
        None,
        JoinedHands,
        WaveRight,
        WaveLeft,
        Menu,
        SwipeLeft,
        SwipeRight,
        ZoomIn,
        ZoomOut,
        HighSwipeLeft,
        HighSwipeRight,
        Accept,
        Cancel,
        Pause,
        LowSwipeLeft,
        LowSwipeRight
    }

}
