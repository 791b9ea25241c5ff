/*
 * One step of a skeleton gesture that checks whether both arms are raised. It fails when either
 * hand is not above its elbow (Kinect Y grows upward). It succeeds when both elbows are also above
 * the shoulder center.
 */
using Microsoft.Kinect;

namespace RecycleGame.Gestures.Segments.Accept
{
    public class Accept1 : IRelativeGestureSegment
    {
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            if (skeleton.Joints[JointType.HandLeft].Position.Y > skeleton.Joints[JointType.ElbowLeft].Position.Y &&
                skeleton.Joints[JointType.HandRight].Position.Y > skeleton.Joints[JointType.ElbowRight].Position.Y)
            {
                // The hands are already up here, so elbow height decides the result. Both elbows
                // must clear the shoulder center for Suceed; otherwise the result is Pausing
                // rather than Fail.
                if (skeleton.Joints[JointType.ElbowLeft].Position.Y > skeleton.Joints[JointType.ShoulderCenter].Position.Y &&
                    skeleton.Joints[JointType.ElbowRight].Position.Y > skeleton.Joints[JointType.ShoulderCenter].Position.Y)
                {
                    return GesturePartResult.Suceed;
                }
                else
                    return GesturePartResult.Pausing;
            }
            else
                return GesturePartResult.Fail;
        }
    }
}
