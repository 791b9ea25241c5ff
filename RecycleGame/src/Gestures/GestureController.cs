/*
 * Holds the game's set of body gestures and turns skeleton frames into recognition events. The
 * constructor builds each gesture from an array of IRelativeGestureSegment steps and registers it
 * through AddGesture, which wires each Gesture's event back to this controller. Callers pass every
 * skeleton frame to UpdateAllGestures. When any gesture is recognised, the controller re-raises
 * GestureRecognized with itself as sender and then resets every gesture, so all partial progress
 * is dropped after each recognition.
 */
using System;
using System.Collections.Generic;
using Microsoft.Kinect;

namespace RecycleGame.Gestures
{
    public class GestureController
    {
        /// <summary>
        /// Kept in the order added; UpdateAllGestures and the reset both walk it in that order.
        /// </summary>
        private List<Gesture> gestures = new List<Gesture>();

        public event EventHandler<GestureEventArgs> GestureRecognized;

        public GestureController()
        {
            // One MenuSegment1 instance fills all 20 steps, so every step applies the same check
            // and the array length sets the number of steps; Accept and Cancel use 10 steps, Pause
            // uses 20.
            IRelativeGestureSegment[] gestureDefinitionMenu = new IRelativeGestureSegment[20];
            RecycleGame.Gestures.Segments.MenuSegment1 segment1Menu = new RecycleGame.Gestures.Segments.MenuSegment1();
            for ( int i = 0; i < 20; i++)
            {
                gestureDefinitionMenu[i] = segment1Menu;
            }
            AddGesture(GestureType.Menu, gestureDefinitionMenu);

            IRelativeGestureSegment[] gestureDefinitionAccept = new IRelativeGestureSegment[10];
            RecycleGame.Gestures.Segments.Accept.Accept1 segment1Accept = new RecycleGame.Gestures.Segments.Accept.Accept1();
            for (int i = 0; i < 10; i++)
            {
                gestureDefinitionAccept[i] = segment1Accept;
            }
            AddGesture(GestureType.Accept, gestureDefinitionAccept);

            IRelativeGestureSegment[] gestureDefinitionCancel = new IRelativeGestureSegment[10];
            RecycleGame.Gestures.Segments.Cancel.Cancel segment1Cancel = new RecycleGame.Gestures.Segments.Cancel.Cancel();
            for (int i = 0; i < 10; i++)
            {
                gestureDefinitionCancel[i] = segment1Cancel;
            }
            AddGesture(GestureType.Cancel, gestureDefinitionCancel);

            IRelativeGestureSegment[] gestureDefinitionPause = new IRelativeGestureSegment[20];
            RecycleGame.Gestures.Segments.Pause segment1Pause = new RecycleGame.Gestures.Segments.Pause();
            for (int i = 0; i < 20; i++)
            {
                gestureDefinitionPause[i] = segment1Pause;
            }
            AddGesture(GestureType.Pause, gestureDefinitionPause);

            // Swipe left definition
            IRelativeGestureSegment[] gestureDefinitionSwipeLeft = new IRelativeGestureSegment[2];
            // Two different segments, whose array order is the order of the steps.
            gestureDefinitionSwipeLeft[0] = new RecycleGame.Gestures.Segments.SwipeLeftSegment1();
            gestureDefinitionSwipeLeft[1] = new RecycleGame.Gestures.Segments.SwipeLeftSegment2();
            AddGesture(GestureType.SwipeLeft, gestureDefinitionSwipeLeft);

            IRelativeGestureSegment[] gestureDefinitionHighSwipeLeft = new IRelativeGestureSegment[2];
            gestureDefinitionHighSwipeLeft[0] = new RecycleGame.Gestures.Segments.HighSwipeLeftSegment1();
            gestureDefinitionHighSwipeLeft[1] = new RecycleGame.Gestures.Segments.HighSwipeLeftSegment2();
            AddGesture(GestureType.HighSwipeLeft, gestureDefinitionHighSwipeLeft);

            // Swipe right  definition
            IRelativeGestureSegment[] gestureDefinitionSwipeRight = new IRelativeGestureSegment[2];
            gestureDefinitionSwipeRight[0] = new RecycleGame.Gestures.Segments.SwipeRightSegment1();
            gestureDefinitionSwipeRight[1] = new RecycleGame.Gestures.Segments.SwipeRightSegment2();
            AddGesture(GestureType.SwipeRight, gestureDefinitionSwipeRight);

            IRelativeGestureSegment[] gestureDefinitionLowSwipeLeft = new IRelativeGestureSegment[2];
            gestureDefinitionLowSwipeLeft[0] = new RecycleGame.Gestures.Segments.LowSwipeLeftSegment1();
            gestureDefinitionLowSwipeLeft[1] = new RecycleGame.Gestures.Segments.LowSwipeLeftSegment2();
            AddGesture(GestureType.LowSwipeLeft, gestureDefinitionLowSwipeLeft);

            IRelativeGestureSegment[] gestureDefinitionLowSwipeRight = new IRelativeGestureSegment[2];
            gestureDefinitionLowSwipeRight[0] = new RecycleGame.Gestures.Segments.LowSwipeRightSegment1();
            gestureDefinitionLowSwipeRight[1] = new RecycleGame.Gestures.Segments.LowSwipeRightSegment2();
            AddGesture(GestureType.LowSwipeRight, gestureDefinitionLowSwipeRight);

            IRelativeGestureSegment[] gestureDefinitionHighSwipeRight = new IRelativeGestureSegment[2];
            gestureDefinitionHighSwipeRight[0] = new RecycleGame.Gestures.Segments.HighSwipeRightSegment1();
            gestureDefinitionHighSwipeRight[1] = new RecycleGame.Gestures.Segments.HighSwipeRightSegment2();
            AddGesture(GestureType.HighSwipeRight, gestureDefinitionHighSwipeRight);
        }

        /// <summary>
        /// Every registered gesture is given the same skeleton.
        /// </summary>
        public void UpdateAllGestures(Skeleton data)
        {
            foreach (Gesture g in gestures)
            {
                g.UpdateGesture(data);
            }
        }

        public void AddGesture(GestureType type, IRelativeGestureSegment[] gestureDefinition)
        {
            Gesture newGesture = new Gesture(type, gestureDefinition);
            // Subscribing here is what routes each gesture's recognition through
            // OnGestureRecognized.
            newGesture.GestureRecognized += OnGestureRecognized;

            // add to list
            gestures.Add(newGesture);
        }

        private void OnGestureRecognized(object sender, GestureEventArgs e)
        {
            // Raising is skipped when nothing is subscribed, but the reset below still runs.
            if (GestureRecognized != null)
                GestureRecognized(this, e);

            // This resets every gesture, including the one that just fired.
            foreach (Gesture g in gestures)
            {
                g.Reset();
            }
        }
    }
}
