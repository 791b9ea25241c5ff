/*
 * Checks the second posture of a low swipe to the right: the left hand is closer to the sensor
 * than the left elbow, lower than the hip center, and past the shoulder center toward the right.
 */
using Microsoft.Kinect;
using Microsoft.Xna.Framework;

namespace RecycleGame.Gestures.Segments
{
    class LowSwipeRightSegment2 : IRelativeGestureSegment
    {
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            // if left hand is in front of the left elbow
            if (skeleton.Joints[JointType.HandLeft].Position.Z < skeleton.Joints[JointType.ElbowLeft].Position.Z)
            {
                // if left hand is below hip center (vertical)
                if (skeleton.Joints[JointType.HandLeft].Position.Y < skeleton.Joints[JointType.HipCenter].Position.Y)
                {
                    // if left hand is right of the shoulder center
                    if (skeleton.Joints[JointType.HandLeft].Position.X > skeleton.Joints[JointType.ShoulderCenter].Position.X)
                    {
                        // Succeed needs all three conditions. A hand that is low and forward but
                        // not yet past the center returns Pausing, so the gesture can wait; a hand
                        // behind the elbow or above the hip fails it.
                        return GesturePartResult.Suceed;
                    }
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
