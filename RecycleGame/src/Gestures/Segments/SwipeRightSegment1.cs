using Microsoft.Kinect;

namespace RecycleGame.Gestures.Segments
{
    public class SwipeRightSegment1 : IRelativeGestureSegment
    {

        /// <summary>
        /// Checks, whether the gesture still applies to this skeleton.
        /// </summary>
        /// <param name="skeleton">Skeleton, to test the gesture for</param>
        /// <returns>Checking result</returns>
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            //left hand in front of left elbow
            if (skeleton.Joints[JointType.HandLeft].Position.Z <
                skeleton.Joints[JointType.ElbowLeft].Position.Z)
            {
                //left hand between head and hip height
                if (skeleton.Joints[JointType.HandLeft].Position.Y <
                    skeleton.Joints[JointType.Head].Position.Y &&
                    skeleton.Joints[JointType.HandLeft].Position.Y >
                    skeleton.Joints[JointType.HipCenter].Position.Y)
                {
                    //left hand left of left shoulder
                    if (skeleton.Joints[JointType.HandLeft].Position.X <
                        skeleton.Joints[JointType.ShoulderLeft].Position.X)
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
