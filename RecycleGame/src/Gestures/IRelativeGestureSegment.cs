/*
 * Contract for one gesture step, which tests a single skeleton.
 */
using Microsoft.Kinect;

namespace RecycleGame.Gestures
{
    public interface IRelativeGestureSegment
    {
        GesturePartResult CheckGesture(Skeleton skeleton);
    }
}
