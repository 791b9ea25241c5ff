/*
 * Checks one skeleton frame for a menu pose: both hands below the hip centre, with the left hand
 * held well out past the hip and left elbow along X.
 */
using Microsoft.Kinect;
using System.Linq;

namespace RecycleGame.Gestures.Segments
{
    public class MenuSegment1 : IRelativeGestureSegment
    {
        public GesturePartResult CheckGesture(Skeleton skeleton)
        {
           if(skeleton.Joints[JointType.HandLeft].Position.Y < skeleton.Joints[JointType.HipCenter].Position.Y && skeleton.Joints[JointType.HandRight].Position.Y<skeleton.Joints[JointType.HipCenter].Position.Y)
            {
                // left hand is left from hip
                if ((skeleton.Joints[JointType.HandLeft].Position.X < skeleton.Joints[JointType.HipCenter].Position.X - 0.3) )
                {
                    
                    
                    // In metres, hip X 0.0, left elbow X -0.1 and left hand X -0.35 pass both
                    // tests and succeed. Low hands that are not that far out return Pausing, and
                    // either hand at or above the hip fails.
                    if ((skeleton.Joints[JointType.HandLeft].Position.X < skeleton.Joints[JointType.ElbowLeft].Position.X - 0.2))
                    {
                        return GesturePartResult.Suceed;
                        
                    }

                }
                return GesturePartResult.Pausing;
            }

            else return GesturePartResult.Fail;
           
        }
    }
}
