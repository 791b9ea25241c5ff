/*
 * Checks the second posture of a low swipe to the left: the right hand is closer to the sensor
 * than the right elbow, lower than the hip center, and past the shoulder center toward the left.
 */
using Microsoft.Kinect;

namespace RecycleGame.Gestures.Segments
{
    class LowSwipeLeftSegment2 : IRelativeGestureSegment
    {
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            // if right hand is in front of the right elbow
            if (skeleton.Joints[JointType.HandRight].Position.Z < skeleton.Joints[JointType.ElbowRight].Position.Z)
            {
                // if right hand is below hip center (vertical)
                if (skeleton.Joints[JointType.HandRight].Position.Y < skeleton.Joints[JointType.HipCenter].Position.Y)
                {
                    // if right hand is left of the shoulder center
                    if (skeleton.Joints[JointType.HandRight].Position.X < skeleton.Joints[JointType.ShoulderCenter].Position.X)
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
