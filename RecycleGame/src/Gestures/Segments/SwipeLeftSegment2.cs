using Microsoft.Kinect;

namespace RecycleGame.Gestures.Segments
{
    public class SwipeLeftSegment2 : IRelativeGestureSegment
    {

        /// <summary>
        /// Checks, whether the gesture still applies to this skeleton.
        /// </summary>
        /// <param name="skeleton">Skeleton, to test the gesture for</param>
        /// <returns>Checking result</returns>
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
            //Right hand in front of right elbow
            if (skeleton.Joints[JointType.HandRight].Position.Z < 
               skeleton.Joints[JointType.ElbowRight].Position.Z)
            {
                //Right hand between head and hip height
                if (skeleton.Joints[JointType.HandRight].Position.Y <
                    skeleton.Joints[JointType.Head].Position.Y &&
                    skeleton.Joints[JointType.HandRight].Position.Y >
                    skeleton.Joints[JointType.HipCenter].Position.Y)
                {
                    //Right hand left of shoulder center
                    if (skeleton.Joints[JointType.HandRight].Position.X <
                        skeleton.Joints[JointType.ShoulderCenter].Position.X)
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
