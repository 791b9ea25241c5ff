using System;

namespace RecycleGame.Gestures
{
    /// <summary>
    /// Contains a type of the recognized gesture and the Kinect tracking-ID on which the gesture was recognized.
    /// </summary>
    public class GestureEventArgs : EventArgs
    {
        /// <summary>
        /// Type of the recogized gesture
        /// </summary>
        public GestureType GestureType { get; set; }

        /// <summary>
        /// Kinect-ID for the Skeleton on which the gesture was recognized
        /// </summary>
        public int TrackingId { get; set; }

        /// <summary>
        /// Creates a new instance of the GestureEventArgs-class. 
        /// </summary>
        public GestureEventArgs(GestureType type, int trackingId)
        {
            TrackingId = trackingId;
            GestureType = type;
        }
    }
}
