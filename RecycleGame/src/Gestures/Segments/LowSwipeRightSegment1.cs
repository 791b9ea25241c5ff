/*
 * One step of a gesture tracking the left hand. The hand must be in front of the left elbow
 * (smaller Z) and below the hip center, or the step fails. It succeeds once the hand's X is
 * smaller than the left shoulder's X, and returns Pausing until then.
 */
using Microsoft.Kinect;

namespace RecycleGame.Gestures.Segments
{
    class LowSwipeRightSegment1 : IRelativeGestureSegment
    {
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            if (skeleton.Joints[JointType.HandLeft].Position.Z < skeleton.Joints[JointType.ElbowLeft].Position.Z)
            {
                if (skeleton.Joints[JointType.HandLeft].Position.Y < skeleton.Joints[JointType.HipCenter].Position.Y)
                {
                    if (skeleton.Joints[JointType.HandLeft].Position.X < skeleton.Joints[JointType.ShoulderLeft].Position.X)
                        return GesturePartResult.Suceed;
                    else
                        return GesturePartResult.Pausing;
                }
                else
                    return GesturePartResult.Fail;
            }
            else
                return GesturePartResult.Fail;
        }
    }
}
