// Stand-in for the Kinect for Windows SDK 1.x device (see KinectSensor.cs): the skeleton data
// types, points and enums the game reads. Values are only ever written by the stand-in itself
// (setters are internal); the game reads them.
namespace Microsoft.Kinect
{
    /// <summary>The 20 joints of a skeleton. These names are also the joint names of a recording.</summary>
    public enum JointType
    {
        HipCenter,
        Spine,
        ShoulderCenter,
        Head,
        ShoulderLeft,
        ElbowLeft,
        WristLeft,
        HandLeft,
        ShoulderRight,
        ElbowRight,
        WristRight,
        HandRight,
        HipLeft,
        KneeLeft,
        AnkleLeft,
        FootLeft,
        HipRight,
        KneeRight,
        AnkleRight,
        FootRight
    }

    public enum SkeletonTrackingState
    {
        NotTracked = 0,
        Tracked = 2
    }

    /// <summary>A position in skeleton space, in metres: X right, Y up, Z away from the sensor.</summary>
    public struct SkeletonPoint
    {
        public float X { get; internal set; }
        public float Y { get; internal set; }
        public float Z { get; internal set; }
    }

    /// <summary>A pixel of the 640x480 depth image.</summary>
    public struct DepthImagePoint
    {
        public int X { get; internal set; }
        public int Y { get; internal set; }
    }

    /// <summary>A pixel of the 640x480 colour image (it coincides with the depth pixel).</summary>
    public struct ColorImagePoint
    {
        public int X { get; internal set; }
        public int Y { get; internal set; }
    }

    public struct Joint
    {
        public SkeletonPoint Position { get; internal set; }
    }

    /// <summary>The joints of one skeleton, indexed by JointType.</summary>
    public class JointCollection
    {
        private readonly Joint[] joints;

        internal JointCollection(Joint[] joints)
        {
            this.joints = joints;
        }

        public Joint this[JointType jointType]
        {
            get { return joints[(int)jointType]; }
        }
    }

    /// <summary>
    /// One of the SkeletonArrayLength slots of a skeleton frame. SkeletonFrame.CopySkeletonDataTo
    /// rewrites the objects already in the caller's array, so a reference kept from an earlier
    /// frame shows the latest state (NotTracked, joints at 0,0,0, once the body has left).
    /// </summary>
    public class Skeleton
    {
        // Joints is replaced as a whole on each copy, so one JointCollection never mixes frames.
        private volatile JointCollection joints = new JointCollection(new Joint[RecordedFrame.JointCount]);
        private volatile int trackingId;
        private volatile SkeletonTrackingState trackingState;

        internal Skeleton() { }

        public SkeletonTrackingState TrackingState { get { return trackingState; } }

        public int TrackingId { get { return trackingId; } }

        public JointCollection Joints { get { return joints; } }

        internal void Assign(SkeletonTrackingState state, int id, Joint[] newJoints)
        {
            joints = new JointCollection(newJoints);
            trackingId = id;
            trackingState = state;
        }
    }

    /// <summary>Skeleton smoothing settings. The stand-in only holds them (recordings are replayed as written).</summary>
    public struct TransformSmoothParameters
    {
        public float Smoothing { get; set; }
        public float Correction { get; set; }
        public float Prediction { get; set; }
        public float JitterRadius { get; set; }
        public float MaxDeviationRadius { get; set; }
    }

    public enum ColorImageFormat
    {
        Undefined = 0,
        RgbResolution640x480Fps30 = 1
    }

    public enum DepthImageFormat
    {
        Undefined = 0,
        Resolution640x480Fps30 = 1
    }
}
