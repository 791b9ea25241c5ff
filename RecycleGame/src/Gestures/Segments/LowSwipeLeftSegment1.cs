/*
 * Checks the first posture of a low swipe to the left: the right hand is closer to the sensor than
 * the right elbow, lower than the hip center, and to the right of the right shoulder.
 */
using Microsoft.Kinect;
using Microsoft.Xna.Framework;

namespace RecycleGame.Gestures.Segments
{
    class LowSwipeLeftSegment1 : IRelativeGestureSegment
    {
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            // if right hand is in front of the right elbow
            if (skeleton.Joints[JointType.HandRight].Position.Z < skeleton.Joints[JointType.ElbowRight].Position.Z)
            {
                // if right hand is below hip center (vertical)
                if (skeleton.Joints[JointType.HandRight].Position.Y < skeleton.Joints[JointType.HipCenter].Position.Y)
                {
                    // if right hand is right of the right shoulder
                    if (skeleton.Joints[JointType.HandRight].Position.X > skeleton.Joints[JointType.ShoulderRight].Position.X)
                    {
                        // All three give Succeed. A low forward hand not yet out to the right
                        // gives Pausing, so the gesture can keep waiting; any other posture
                        // returns Fail.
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
