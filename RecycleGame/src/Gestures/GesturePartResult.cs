/*
 * Outcome a gesture segment reports for one skeleton check.
 */
namespace RecycleGame.Gestures
{
    public enum GesturePartResult
    {
        Fail,
        Suceed,
        Pausing
    }
}
