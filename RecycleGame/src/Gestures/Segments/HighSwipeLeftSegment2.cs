/*
 * One step of a gesture tracking the right hand. The hand must be in front of the right elbow
 * (smaller Z, nearer the sensor) and above the shoulder center, or the step fails. Once those
 * hold, crossing the shoulder center in X decides between Suceed and Pausing.
 */
using Microsoft.Kinect;

namespace RecycleGame.Gestures.Segments
{
    public class HighSwipeLeftSegment2 : IRelativeGestureSegment
    {
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            if (skeleton.Joints[JointType.HandRight].Position.Z < skeleton.Joints[JointType.ElbowRight].Position.Z)
            {
                if (skeleton.Joints[JointType.HandRight].Position.Y > skeleton.Joints[JointType.ShoulderCenter].Position.Y)
                {
                    // Strict comparison: a hand whose X exactly equals the shoulder center's X
                    // gives Pausing, not Suceed.
                    if (skeleton.Joints[JointType.HandRight].Position.X < skeleton.Joints[JointType.ShoulderCenter].Position.X)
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
