/*
 * Checks one skeleton frame for the cancel pose, going from Fail to Pausing to Suceed as more
 * conditions hold. Both hands must first be above their elbows.
 */
using Microsoft.Kinect;

namespace RecycleGame.Gestures.Segments.Cancel
{
    public class Cancel : IRelativeGestureSegment
    {
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            if (skeleton.Joints[JointType.HandLeft].Position.Y > skeleton.Joints[JointType.ElbowLeft].Position.Y && skeleton.Joints[JointType.HandRight].Position.Y>skeleton.Joints[JointType.ElbowRight].Position.Y)
            {
                // Next, left hand X must exceed the left elbow's and right hand X must be below
                // the right elbow's. Suceed then needs left hand X above right hand X, such as
                // 0.05 against -0.05, while -0.05 against 0.05 only returns Pausing.
                if (skeleton.Joints[JointType.HandLeft].Position.X > skeleton.Joints[JointType.ElbowLeft].Position.X && skeleton.Joints[JointType.HandRight].Position.X<skeleton.Joints[JointType.ElbowRight].Position.X)
                {
                    if (skeleton.Joints[JointType.HandLeft].Position.X > skeleton.Joints[JointType.HandRight].Position.X)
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
