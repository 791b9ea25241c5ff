/*
 * Checks GestureController by building Kinect Skeleton objects from text joint lists and passing
 * them to UpdateAllGestures, while every GestureRecognized event is collected in a list. Pose
 * overlays the moved joints on a standing pose, parses the joint line into a SkeletonFrame and
 * takes its first slot. Feed repeats one skeleton for a given number of calls. Each test compares
 * the whole list, so both the gesture type and the number of recognitions are checked.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Kinect;
using RecycleGame.Gestures;
using Xunit;

namespace RecycleGame.Tests
{
    /// <summary>
    /// Gesture recognition: the game's GestureController fed skeletons built from recording
    /// lines by the stand-in, one skeleton per call as the screens do (about 3 calls a frame).
    /// Each step of a gesture holds on one call and the next 3 calls are skipped.
    /// </summary>
    public class GestureTests
    {
        // A player 2 m away, hands down beside the hips (behind the elbows); a pose moves a few joints.
        private const string Standing = "Head=0,0.6,2 ShoulderCenter=0,0.4,2 ShoulderLeft=-0.18,0.38,2 ShoulderRight=0.18,0.38,2 " +
            "ElbowLeft=-0.22,0.15,2 ElbowRight=0.22,0.15,2 HandLeft=-0.25,-0.1,2.05 HandRight=0.25,-0.1,2.05 HipCenter=0,0,2";
        /// <summary>
        /// Left hand outside the left shoulder (x −0.35 against −0.18), raised and 0.2 m nearer
        /// than the body.
        /// </summary>
        private const string LeftHandOut = "HandLeft=-0.35,0.3,1.8";
        /// <summary>
        /// Left hand between the shoulders, not yet past the body's centre line.
        /// </summary>
        private const string LeftHandOnItsWay = "HandLeft=-0.1,0.3,1.8";
        /// <summary>
        /// Left hand past the centre line on the right side.
        /// </summary>
        private const string LeftHandAcross = "HandLeft=0.1,0.3,1.8";

        /// <summary>
        /// xUnit makes a new class instance for each test, so every test gets a fresh controller
        /// and an empty list.
        /// </summary>
        private readonly GestureController controller = new GestureController();
        private readonly List<GestureType> recognised = new List<GestureType>();

        public GestureTests()
        {
            controller.GestureRecognized += (sender, e) =>
            {
                // Every event must carry tracking id 1, the id of the parsed first body.
                Assert.Equal(1, e.TrackingId);
                recognised.Add(e.GestureType);
            };
        }

        /// <summary>Standing with these joints moved, as the stand-in's first tracked body.</summary>
        private static Skeleton Pose(string moved)
        {
            // Keys each standing joint entry by its name.
            Dictionary<string, string> joints = Standing.Split(' ').ToDictionary(j => j.Split('=')[0]);
            // Moved entries replace the standing ones by name. RemoveEmptyEntries lets "" leave
            // the standing pose unchanged.
            foreach (string joint in moved.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
                joints[joint.Split('=')[0]] = joint;
            // Six slots for CopySkeletonDataTo; slot 0 is the first tracked body.
            Skeleton[] slots = new Skeleton[6];
            new SkeletonFrame(RecordedFrame.Parse(string.Join(" ", joints.Values))).CopySkeletonDataTo(slots);
            return slots[0];
        }

        private void Feed(string moved, int calls)
        {
            // Builds the pose once and passes the same skeleton on every call.
            Skeleton skeleton = Pose(moved);
            for (int i = 0; i < calls; i++)
                controller.UpdateAllGestures(skeleton);
        }

        [Theory]
        [InlineData(GestureType.SwipeLeft, "HandRight=0.35,0.3,1.8", "HandRight=-0.1,0.3,1.8")]
        [InlineData(GestureType.SwipeRight, LeftHandOut, LeftHandAcross)]
        [InlineData(GestureType.HighSwipeLeft, "HandRight=0.3,0.75,1.8", "HandRight=-0.1,0.75,1.8")]
        [InlineData(GestureType.HighSwipeRight, "HandLeft=-0.3,0.75,1.8", "HandLeft=0.1,0.75,1.8")]
        [InlineData(GestureType.LowSwipeLeft, "HandRight=0.3,-0.2,1.8", "HandRight=-0.1,-0.2,1.8")]
        [InlineData(GestureType.LowSwipeRight, "HandLeft=-0.3,-0.2,1.8", "HandLeft=0.1,-0.2,1.8")]
        public void SwipeIsTheHandOutThenAcrossInFront(GestureType type, string handOut, string handAcross)
        {
            // The out position holds the first step on call 1, and calls 2 to 4 are skipped. Call
            // 5, with the hand across, is the one that checks the second step.
            Feed(handOut, 4);
            Feed(handAcross, 1);

            Assert.Equal(new[] { type }, recognised);
        }

        [Theory]
        [InlineData(GestureType.Accept, 10, "ElbowLeft=-0.3,0.5,2 ElbowRight=0.3,0.5,2 HandLeft=-0.3,0.75,2.05 HandRight=0.3,0.75,2.05")]
        [InlineData(GestureType.Cancel, 10, "ElbowLeft=-0.2,0.2,2 ElbowRight=0.2,0.2,2 HandLeft=0.1,0.45,2.05 HandRight=-0.1,0.45,2.05")]
        [InlineData(GestureType.Pause, 20, "ElbowLeft=-0.2,0.25,1.9 ElbowRight=0.2,0.25,1.9 HandLeft=0.05,0.2,1.7 HandRight=-0.05,0.2,1.7")]
        [InlineData(GestureType.Menu, 20, "ElbowLeft=-0.25,0.1,2 HandLeft=-0.5,-0.2,2.05 HandRight=0.2,-0.2,2.05")]
        public void PoseHeldThroughAllItsStepsIsRecognised(GestureType type, int steps, string pose)
        {
            // Step k holds on call 4(k−1)+1. With 10 steps the last one falls on call 37, so 36
            // calls recognise nothing and the 37th completes; with 20 steps the last falls on call
            // 77.
            int lastStepCall = 4 * (steps - 1) + 1;
            Feed(pose, lastStepCall - 1);
            Assert.Empty(recognised);

            Feed(pose, 1);

            Assert.Equal(new[] { type }, recognised);
        }

        [Fact]
        public void FailStartsTheGestureOver()
        {
            Feed(LeftHandOut, 4);
            Feed("", 1);              // hands down: the second step fails
            Feed(LeftHandAcross, 4);  // so this is checked as the first step again
            Assert.Empty(recognised);

            Feed(LeftHandOut, 4);
            Feed(LeftHandAcross, 1);
            Assert.Equal(new[] { GestureType.SwipeRight }, recognised);
        }

        [Theory]
        [InlineData(30, true)]
        [InlineData(31, false)]
        public void PausingWaitsAtTheStepFor30CallsAtMost(int pausingCalls, bool recognisedAfter)
        {
            // The hand on its way neither completes nor fails the second step, so the gesture
            // waits there. After 30 waiting calls the hand across still completes it; after 31 the
            // wait has run out.
            Feed(LeftHandOut, 4);
            Feed(LeftHandOnItsWay, pausingCalls);
            Feed(LeftHandAcross, 1);

            Assert.Equal(recognisedAfter ? new[] { GestureType.SwipeRight } : new GestureType[0], recognised);
        }
    }
}
