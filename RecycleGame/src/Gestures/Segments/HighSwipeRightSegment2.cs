/*
 * Checks the second pose of the same swipe with the same depth and height conditions as the first
 * segment. Success now needs the left hand's X to pass beyond the shoulder centre, and the check
 * reports Pausing until then.
 */
using Microsoft.Kinect;

namespace RecycleGame.Gestures.Segments
{
    public class HighSwipeRightSegment2 : IRelativeGestureSegment
    {
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            if (skeleton.Joints[JointType.HandLeft].Position.Z < skeleton.Joints[JointType.ElbowLeft].Position.Z)
            {
                if (skeleton.Joints[JointType.HandLeft].Position.Y > skeleton.Joints[JointType.Head].Position.Y)
                {
                    if (skeleton.Joints[JointType.HandLeft].Position.X > skeleton.Joints[JointType.ShoulderCenter].Position.X)
                        return GesturePartResult.Suceed;
                    return GesturePartResult.Pausing;
                }
                return GesturePartResult.Fail;
            }
            return GesturePartResult.Fail;
        }
    }
}
