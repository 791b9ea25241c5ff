/*
 * Tests the first pose of a high swipe: the right hand must be nearer the sensor than the right
 * elbow and above the shoulder centre.
 */
using Microsoft.Kinect;

namespace RecycleGame.Gestures.Segments
{
    public class HighSwipeLeftSegment1 : IRelativeGestureSegment
    {
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            if (skeleton.Joints[JointType.HandRight].Position.Z < skeleton.Joints[JointType.ElbowRight].Position.Z)
            {
                if (skeleton.Joints[JointType.HandRight].Position.Y > skeleton.Joints[JointType.ShoulderCenter].Position.Y)
                {
                    // Succeeds once the hand's X is greater than the shoulder centre's. A raised
                    // hand not yet past it returns Pausing, and a hand that is lowered or pulled
                    // back fails.
                    if (skeleton.Joints[JointType.HandRight].Position.X > skeleton.Joints[JointType.ShoulderCenter].Position.X)
                    {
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
