/*
 * One step of a gesture that checks both hands held in front of the torso. The tests run from
 * outer to inner: depth, then height, then width. A failed test at any of these three levels
 * returns Fail. Whether the hands are crossed then picks Suceed or Pausing.
 */
using Microsoft.Kinect;

namespace RecycleGame.Gestures.Segments
{
    class Pause : IRelativeGestureSegment
    {
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            // Both hands must be nearer the sensor than their own elbows. If either is not, the
            // step fails at once.
            if (skeleton.Joints[JointType.HandLeft].Position.Z < skeleton.Joints[JointType.ElbowLeft].Position.Z && skeleton.Joints[JointType.HandRight].Position.Z < skeleton.Joints[JointType.ElbowRight].Position.Z)
            {
                // Each hand's Y must lie strictly between the hip center and the shoulder center.
                // A hand exactly at either bound fails.
                if (skeleton.Joints[JointType.HandRight].Position.Y < skeleton.Joints[JointType.ShoulderCenter].Position.Y &&
                    skeleton.Joints[JointType.HandRight].Position.Y > skeleton.Joints[JointType.HipCenter].Position.Y &&
                    skeleton.Joints[JointType.HandLeft].Position.Y < skeleton.Joints[JointType.ShoulderCenter].Position.Y &&
                    skeleton.Joints[JointType.HandLeft].Position.Y > skeleton.Joints[JointType.HipCenter].Position.Y)
                {
                    // Each hand's X must lie strictly between the two shoulders. This assumes
                    // ShoulderLeft reports a smaller X than ShoulderRight. If the shoulders read
                    // the other way round, no X passes and the step fails.
                    if ((skeleton.Joints[JointType.HandRight].Position.X < skeleton.Joints[JointType.ShoulderRight].Position.X) &&
                        (skeleton.Joints[JointType.HandRight].Position.X > skeleton.Joints[JointType.ShoulderLeft].Position.X) &&
                        (skeleton.Joints[JointType.HandLeft].Position.X > skeleton.Joints[JointType.ShoulderLeft].Position.X) &&
                        (skeleton.Joints[JointType.HandLeft].Position.X < skeleton.Joints[JointType.ShoulderRight].Position.X)) 
                    {
                        // A negative difference means the right hand's X is smaller than the left
                        // hand's X. For example, right 0.05 and left 0.10 give -0.05, which
                        // returns Suceed. Equal X values give 0, which returns Pausing.
                        if ((skeleton.Joints[JointType.HandRight].Position.X - skeleton.Joints[JointType.HandLeft].Position.X) < 0)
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
            else
                return GesturePartResult.Fail;
        }
    }
}
