/*
 * One body gesture: an ordered array of IRelativeGestureSegment steps, checked against one
 * skeleton per UpdateGesture call. Suceed moves on to the next step, and on the last step raises
 * GestureRecognized with the gesture type and the skeleton's TrackingId and starts over. Pausing
 * keeps waiting at the current step for a limited number of calls, and Fail starts over.
 */
using System;
using Microsoft.Kinect;

namespace RecycleGame.Gestures
{
    public class Gesture
    {
        // Both limits count UpdateGesture calls, which the screens make once per game update (90 a
        // second, about three per sensor frame). After a step succeeds the next 3 calls are
        // skipped, so the next step is checked on a newer skeleton frame; a step may return
        // Pausing for up to 30 calls (about a third of a second) before the gesture starts over.
        private const int CallsSkippedAfterStep = 3;
        private const int MaxPausingCalls = 30;

        /// <summary>
        /// The type reported by GestureRecognized.
        /// </summary>
        private GestureType type;

        /// <summary>
        /// The steps, checked in array order.
        /// </summary>
        private IRelativeGestureSegment[] gestureParts;

        /// <summary>
        /// Index of the step checked next.
        /// </summary>
        private int currentGesturePart;

        /// <summary>
        /// Calls still to skip before currentGesturePart is checked.
        /// </summary>
        private int skipCalls;

        /// <summary>
        /// Calls in a row on which the current step returned Pausing.
        /// </summary>
        private int pausingCalls;

        public event EventHandler<GestureEventArgs> GestureRecognized;

        public Gesture(GestureType type, IRelativeGestureSegment[] gestureParts)
        {
            this.type = type;
            this.gestureParts = gestureParts;
        }

        /// <summary>
        /// Checks the current step against this skeleton and moves on, waits or starts over.
        /// </summary>
        public void UpdateGesture(Skeleton data)
        {
            if (data == null)
                return;

            if (skipCalls > 0)
            {
                skipCalls--;
                return;
            }

            switch (gestureParts[currentGesturePart].CheckGesture(data))
            {
                case GesturePartResult.Suceed:
                    if (currentGesturePart + 1 < gestureParts.Length)
                    {
                        currentGesturePart++;
                        pausingCalls = 0;
                        skipCalls = CallsSkippedAfterStep;
                    }
                    else
                    {
                        Reset();
                        if (GestureRecognized != null)
                            GestureRecognized(this, new GestureEventArgs(type, data.TrackingId));
                    }
                    break;

                case GesturePartResult.Pausing:
                    pausingCalls++;
                    if (pausingCalls > MaxPausingCalls)
                        Reset();
                    break;

                default:
                    Reset();
                    break;
            }
        }

        /// <summary>
        /// Starts over at the first step.
        /// </summary>
        public void Reset()
        {
            currentGesturePart = 0;
            skipCalls = 0;
            pausingCalls = 0;
        }
    }
}
