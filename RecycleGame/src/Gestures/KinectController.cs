/*
 * Wraps the first connected depth camera as one shared object. InitializeKinect enables the
 * colour, depth and skeleton streams and subscribes KinectAllFramesReady, which then runs for
 * every frame set. Each run refills ColorVideo with the colour bytes, gap-fills the depth pixels
 * with filter and turns them into a silhouette texture with ConvertDepthFrame, and copies the
 * skeletons. It then picks up to two tracked players and maps their hand, hip and head joints into
 * colour-image pixels. Callers see only what the last frame set wrote, and ScreenManager must be
 * assigned before InitializeKinect because texture creation uses its GraphicsDevice.
 */
using Microsoft.Kinect;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;
using GameStateManagement;
using System.Threading;

namespace RecycleGame.Gestures
{
    /// <summary>
    /// Its a singleton class this instance can use all sensors and other outputs from Kinect.
    /// </summary>
    public sealed class KinectController
    {
        /// <summary>
        /// The single shared instance is created lazily by Instance and is volatile, so the
        /// unlocked null check in the getter sees a fully published object.
        /// </summary>
        private static volatile KinectController instance;
        //To sincronize the instances of the kinect object.
        private static object syncRoot = new Object();

       
        /// <summary>
        /// Kinect-Sensor.
        /// </summary>
        private KinectSensor kinect;
        /// <summary>
        /// colorstream converted to RGB values
        /// </summary>
        private Texture2D colorVideo;
        /// <summary>
        /// depthStream with depthConverter (returns RGB value instead of colourIndex
        /// </summary>
        private Texture2D depthVideo;

        /// <summary>
        /// location for serveral skeletons
        /// </summary>
        private Skeleton[] skeletonData;
        /// <summary>
        /// the data from a single skeleton
        /// </summary>
        private Skeleton skeletonPlayer1;       
        /// <summary>
        /// the data from a second skeleton
        /// </summary>
        private Skeleton skeletonPlayer2; 
      
        /// <summary>
        /// location for the right hand position player1
        /// </summary>
        private Vector2 rightHandVectorPlayer1;
        /// <summary>
        /// location for the hip position player1
        /// </summary>
        private Vector2 hipVectorPlayer1;
        /// <summary>
        /// location for the head position player1
        /// </summary>
        private Vector2 headVectorPlayer1;

        /// <summary>
        /// location for the right hand position player2
        /// </summary>
        private Vector2 rightHandVectorPlayer2;
        /// <summary>
        /// location for the hip position player2
        /// </summary>
        private Vector2 hipVectorPlayer2;
        /// <summary>
        /// location for the head position player2
        /// </summary>
        private Vector2 headVectorPlayer2;

        public KinectSensor Kinect { get { return kinect; } }
        public Texture2D ColorVideo { get { return colorVideo; } }
        public Texture2D DepthVideo { get { return depthVideo; } }
        public Skeleton[] SkeletonData { get { return skeletonData; } }
        public Skeleton SkeletonPlayer1 { get { return skeletonPlayer1; } }
       
        public Skeleton SkeletonPlayer2 { get { return skeletonPlayer2; } }
        /// <summary>
        /// Hand, hip and head vectors are colour-image pixel coordinates in the 640x480 frame. Each
        /// frame set in which the player exists and a depth frame is available rewrites them.
        /// </summary>
        public Vector2 RightHandVectorPlayer1 { get { return rightHandVectorPlayer1; } }
        /// <summary>
        /// A value written through these setters lasts only until the next such frame set
        /// overwrites it.
        /// </summary>
        public Vector2 HipVectorPlayer1 { get { return hipVectorPlayer1; } set { hipVectorPlayer1 = value; } }
        public Vector2 HeadVectorPlayer1 { get { return headVectorPlayer1; } set { headVectorPlayer1 = value; } }

        public Vector2 RightHandVectorPlayer2 { get { return rightHandVectorPlayer2; } }
        public Vector2 HipVectorPlayer2 { get { return hipVectorPlayer2; } set { hipVectorPlayer2 = value; } }
        public Vector2 HeadVectorPlayer2 { get { return headVectorPlayer2; } set { headVectorPlayer2 = value; } }

        /// <summary>
        /// to get access to Graphic Device
        /// </summary>
        private ScreenManager screenManager;
        /// <summary>
        /// Must be set before InitializeKinect and stay set while the sensor runs, because every
        /// frame handler creates textures on its GraphicsDevice.
        /// </summary>
        public ScreenManager ScreenManager { get { return screenManager; } set { screenManager = value; } }


        /// <summary>
        /// The default Constructor is empty because InitializeKinect() is used.
        /// </summary>
        private KinectController() { }

        /// <summary>
        /// Get the Singleton Object of the KinectController Class.
        /// </summary>
        public static KinectController Instance
        {
            // Double-checked locking: the outer check skips the lock once the instance exists, and
            // the inner check stops two threads that both saw null from each creating one.
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new KinectController();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Initialize Kinect for gesture controlling or for image processing
        /// </summary>
        public void InitializeKinect()
        {
            TransformSmoothParameters smoothingParam = new TransformSmoothParameters
            {
                Smoothing = 0.5f,
                Correction = 0.5f,
                Prediction = 1.0f,
                JitterRadius = 0.05f,
                MaxDeviationRadius = 0.04f
            };

            // Any failure, such as index 0 throwing because no sensor is connected, is only
            // logged. In that case kinect and both textures can stay null and no frames arrive.
            try
            {
                this.kinect = KinectSensor.KinectSensors[0];
                // Colour and depth must both be 640x480, because filter hardcodes that size and
                // the joint mapping asks for colour points in this format.
                this.kinect.ColorStream.Enable(ColorImageFormat.RgbResolution640x480Fps30);
                this.kinect.DepthStream.Enable(DepthImageFormat.Resolution640x480Fps30);
                // Enabling skeleton tracking also makes the sensor write player indices into the
                // low depth bits, which ConvertDepthFrame relies on.
                this.kinect.SkeletonStream.Enable();
                this.kinect.AllFramesReady += KinectAllFramesReady;

                this.kinect.Start();
                this.kinect.ElevationAngle = 0;
                // Blank textures of the stream sizes keep ColorVideo and DepthVideo non-null
                // before the first frame set arrives.
                this.colorVideo = new Texture2D(screenManager.GraphicsDevice, kinect.ColorStream.FrameWidth, kinect.ColorStream.FrameHeight);
                this.depthVideo = new Texture2D(screenManager.GraphicsDevice, kinect.DepthStream.FrameWidth, kinect.DepthStream.FrameHeight);
            }
            catch (Exception ex)
            {
                Debugger.Log(1, "error", ex.Message);
            }
        }
       
       
        
        /// <summary>
        /// If Kinect have new captured images this function handles the updates and image proceeding.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="imageFrames"></param>
        private void KinectAllFramesReady(object sender, AllFramesReadyEventArgs imageFrames)
        {
            // The sensor starts in the game's constructor, so frames can come before the game has
            // made its graphics device, which the textures need: those frames are dropped.
            if (screenManager.GraphicsDevice == null)
                return;
            using (ColorImageFrame colorFrame = imageFrames.OpenColorImageFrame())
            {
                if (colorFrame != null)
                {
                  
                    // This colour format holds 4 bytes per pixel in blue, green, red, unused
                    // order.
                    byte[] buffer = new byte[colorFrame.PixelDataLength];
                    colorFrame.CopyPixelDataTo(buffer);

                    byte[] converted = new byte[colorFrame.PixelDataLength];
                    // Swaps bytes 0 and 2 of each pixel to get red, green, blue, alpha order for
                    // the XNA texture. For example, B=10, G=20, R=30 becomes 30, 20, 10, 255.
                    for (int i = 0; i < buffer.Length; i += 4)
                    {
                        converted[i] = buffer[i + 2];
                        converted[i + 1] = buffer[i + 1];
                        converted[i + 2] = buffer[i];
                        // The fourth source byte carries no alpha, so every pixel is made fully
                        // opaque.
                        converted[i + 3] = 255;
                    }
                    if (this.colorVideo == null)
                        this.colorVideo = new Texture2D(screenManager.GraphicsDevice, colorFrame.Width, colorFrame.Height);
                    this.colorVideo.SetData<byte>(converted);
                }
            }
            

            // The skeleton work and the joint mapping sit inside this using block because the
            // mapping calls are made on depthFrame, which must still be open. When depthFrame is
            // null, the mapping steps below are skipped.
            using (DepthImageFrame depthFrame = imageFrames.OpenDepthImageFrame())
            {
                if (depthFrame != null)
                {
                    short[] buff = new short[depthFrame.PixelDataLength];
                    depthFrame.CopyPixelDataTo(buff);
                    if (depthVideo == null)
                        depthVideo = new Texture2D(screenManager.GraphicsDevice, depthFrame.Width, depthFrame.Height);
                    // Gaps are filled before colouring, so a filled pixel also inherits a
                    // neighbour's player bits and holes in the silhouette close up.
                    depthVideo.SetData<byte>(ConvertDepthFrame(this.filter(buff), kinect.DepthStream));
                }

                using (SkeletonFrame skeletonFrame = imageFrames.OpenSkeletonFrame())
                {
                    if (skeletonFrame != null)
                    {
                        // The array is reused across frames and reallocated only when the frame
                        // reports a different skeleton count.
                        if (this.skeletonData == null || this.skeletonData.Length != skeletonFrame.SkeletonArrayLength)
                        {
                            this.skeletonData = new Skeleton[skeletonFrame.SkeletonArrayLength];
                        }

                        skeletonFrame.CopySkeletonDataTo(this.skeletonData);
                    }
                }

                // If this frame set had no skeleton frame, the skeletons copied by an earlier
                // frame are evaluated again.
                if (skeletonData != null)
                {
                    List<Skeleton> trackedSkeletons = new List<Skeleton>();
                    foreach (Skeleton skeleton in skeletonData)
                    // file skeletons 
                    {
                        // Only fully tracked skeletons count, since position-only ones carry no
                        // joint data to map.
                        if (skeleton.TrackingState == SkeletonTrackingState.Tracked)
                        {
                            trackedSkeletons.Add(skeleton);
                        }
                    }
                    // set player1
                    if (trackedSkeletons.Count == 1)
                    {
                        // With exactly one tracked body it becomes player1. If it was player2,
                        // player2 takes player1's old skeleton (no longer tracked), so the two
                        // never hold the same body; else skeletonPlayer2 keeps its previous value.
                        // With none, both players stay as they were.
                        if (skeletonPlayer2 == trackedSkeletons[0])
                            skeletonPlayer2 = skeletonPlayer1;
                        skeletonPlayer1= trackedSkeletons[0];
                    }
                    // change player if there are two skeletons
                    else if (trackedSkeletons.Count > 1)
                    {
                        //distinguish player1 and player2 with their x axes
                        if (trackedSkeletons[0].Joints[JointType.HipCenter].Position.X < trackedSkeletons[1].Joints[JointType.HipCenter].Position.X)
                        {
                            // trackedSkeletons[0] becomes player1 when its HipCenter X is the smaller one.
                            skeletonPlayer1 = trackedSkeletons[0];
                            skeletonPlayer2 = trackedSkeletons[1];

                        }
                        else
                        {
                            // Reached when trackedSkeletons[1] stands further left.
                            skeletonPlayer1 = trackedSkeletons[1];
                            skeletonPlayer2 = trackedSkeletons[0];

                        }
                       
                    }
                }


                if (skeletonPlayer1 != null && depthFrame != null)
                {
                    // Each joint goes from skeleton space to depth-image pixels and then to the
                    // matching colour-image pixel, so the vectors line up with ColorVideo rather
                    // than DepthVideo.
                    DepthImagePoint d = depthFrame.MapFromSkeletonPoint(skeletonPlayer1.Joints[JointType.HandRight].Position);
                    DepthImagePoint d2 = depthFrame.MapFromSkeletonPoint(skeletonPlayer1.Joints[JointType.HipRight].Position);
                    DepthImagePoint d3 = depthFrame.MapFromSkeletonPoint(skeletonPlayer1.Joints[JointType.Head].Position);

                    ColorImagePoint p = depthFrame.MapToColorImagePoint(d.X, d.Y, ColorImageFormat.RgbResolution640x480Fps30);
                    ColorImagePoint p2 = depthFrame.MapToColorImagePoint(d2.X, d2.Y, ColorImageFormat.RgbResolution640x480Fps30);
                    ColorImagePoint p3 = depthFrame.MapToColorImagePoint(d3.X, d3.Y, ColorImageFormat.RgbResolution640x480Fps30);

                    this.rightHandVectorPlayer1 = new Vector2(p.X, p.Y);
                    // Player1's hip vector comes from the right hip joint.
                    this.hipVectorPlayer1 = new Vector2(p2.X, p2.Y);
                    this.headVectorPlayer1 = new Vector2(p3.X, p3.Y);

                }
                // For player2 only the right hand and the hip centre are mapped, so this handler
                // never sets HeadVectorPlayer2.
                if (skeletonPlayer2 !=null && depthFrame != null)
                {
                   
                    DepthImagePoint d2 = depthFrame.MapFromSkeletonPoint(skeletonPlayer2.Joints[JointType.HandRight].Position);
                    DepthImagePoint d3 = depthFrame.MapFromSkeletonPoint(skeletonPlayer2.Joints[JointType.HipCenter].Position);
                    
                    ColorImagePoint p2 = depthFrame.MapToColorImagePoint(d2.X, d2.Y, ColorImageFormat.RgbResolution640x480Fps30);
                    ColorImagePoint p3 = depthFrame.MapToColorImagePoint(d3.X, d3.Y, ColorImageFormat.RgbResolution640x480Fps30);

                   this.rightHandVectorPlayer2= new Vector2(p2.X, p2.Y);                    
                    this.hipVectorPlayer2 = new Vector2(p3.X, p3.Y);
                }
            }
        }

        /// <summary>
        /// Convert the depth stream which is pure a RGB value instead of colorstream
        /// </summary>
        /// <param name="depthFrame"></param>
        /// <param name="depthStream"></param>
        /// <returns></returns>
        private byte[] ConvertDepthFrame(short[] depthFrame, DepthImageStream depthStream)
        {
            int Red = 0;
            int Green = 1;
            int Blue = 2;
            int Alpha = 3;//=transparenz
            // Uses four output bytes per depth pixel, sized from the stream, so a 640x480 stream
            // gives 1,228,800 bytes.
            byte[] depthFrame32 = new byte[depthStream.FrameWidth * depthStream.FrameHeight * 4];//RGBA und Größe denke ich mal
            // Both indices advance together, and the loop stops at whichever buffer runs out
            // first.
            for (int i16 = 0, i32 = 0; i16 < depthFrame.Length && i32 < depthFrame32.Length; i16++, i32 += 4)
            {
                // The low 3 bits hold the player index, where 0 means no player.
                int player = depthFrame[i16] & 0x07;
                // Player pixels become a fixed translucent grey and all other pixels fully
                // transparent, so the texture is a silhouette of tracked people with no depth
                // shading.
                if (player > 0)
                {
                    depthFrame32[i32 + Red] = 188;
                    depthFrame32[i32 + Green] = 190;
                    depthFrame32[i32 + Blue] = 192;
                    depthFrame32[i32 + Alpha] = 102;

                }
                else
                {
                    depthFrame32[i32 + Red] = 0;
                    depthFrame32[i32 + Green] = 0;
                    depthFrame32[i32 + Blue] = 0;
                    depthFrame32[i32 + Alpha] = 0;
                }
            }
            return depthFrame32;
        }

        /// <summary>
        /// tries to fix the false depth readings, from the KinectSensor, when the value is 0, ranges from 25 - 3800
        /// </summary>
        /// <param name="depthArray"></param>
        /// <returns></returns>
        public short[] filter(short[] depthArray)
        {
            // A gap is filled when at least one of the 8 nearest neighbours, or at least two
            // pixels of the outer ring of the 5x5 window, have a reading.
            int innerBandThreshold = 1;
            int outerBandThreshold = 2;

            // Because we have to have a data structure to store the depth values, we will take this opporuntity to 
            // perform some smoothing.
            short[] smoothDepthArray = new short[depthArray.Length];

            // The following vars are constants through the loop and are made local for performance.
            var width = 640;
            // The frame size is fixed here, so depthArray must hold exactly 640x480 values.
            var height = 480;
            var widthBound = width - 1;
            var heightBound = height - 1;

            // Using the method described, "for each element", we will iterate through each depth array element.
            System.Threading.Tasks.Parallel.For(
                 0,
                 height,
                 depthArrayRowIndex =>
                 //Rows
                 {
                     // Parallel.For gives each row its own iteration. A row writes only its own
                     // entries of smoothDepthArray and only reads depthArray, so iterations share
                     // no written data.
                     for (var depthArrayColumnIndex = 0; depthArrayColumnIndex < width; depthArrayColumnIndex++)
                     {
                         var depthIndex = depthArrayColumnIndex + (depthArrayRowIndex * width);
                         //Columns

                         if (depthArray[depthIndex] == 0)
                         {
                             // x and y come back out as the column and row indices.
                             var x = depthIndex % width;
                             var y = (depthIndex - x) / width;

                             //Stores the non-zero depth values around the pixel and their frequency
                             short[,] innerBand = new short[3 * 8, 2];
                             // innerBand holds up to 24 distinct neighbour values (the 5x5 window
                             // minus the centre) with a count each, which is always enough room.
                             // The two counters only decide whether to fill, while innerBand
                             // gathers values from both rings.
                             int innerBandCount = 0;
                             int outerBandCount = 0;

                             for (var yi = -2; yi < 3; yi++)
                             {
                                 for (var xi = -2; xi < 3; xi++)
                                 {
                                     // Skips the pixel being filled.
                                     if (xi != 0 || yi != 0)
                                     {
                                         var xSearch = x + xi;
                                         var ySearch = y + yi;
                                         // Neighbours outside the frame are ignored, so edge
                                         // pixels see fewer candidates: at (0,0) only 3 inner and
                                         // 5 outer neighbours exist.
                                         if ((xSearch >= 0 && xSearch <= widthBound) && (ySearch >= 0 && ySearch <= heightBound))
                                         {
                                             var index = xSearch + (ySearch * width);
                                             if (depthArray[index] != 0)
                                             {
                                                 //We search for non-zero depth values and store them in a box to find 
                                                 //the most frequent element.
                                                 //will look for the value that appears most often and use that value to replace 0.

                                                 int i;

                                                 //Up
                                                 for (i = 0; i < 24; i++)
                                                 {
                                                     //frequency
                                                     if (innerBand[i, 0] == depthArray[index])
                                                     {
                                                         // The value is already stored, so its count goes up
                                                         // by one.
                                                         innerBand[i, 1]++;
                                                         break;
                                                     }
                                                     else if (innerBand[i, 0] == 0)
                                                     {   //value
                                                         // Stores the value in the first empty slot. Zero
                                                         // depths never reach this point, so a zero slot
                                                         // always marks the end of the stored values.
                                                         innerBand[i, 0] = depthArray[index];
                                                         innerBand[i, 1]++;
                                                         break;
                                                     }
                                                 }
                                                 // Neighbours with both offsets in -1..1 form the
                                                 // inner ring, and the rest form the outer ring.
                                                 if (yi != 2 && yi != -2 && xi != 2 && xi != -2) innerBandCount++;
                                                 else outerBandCount++;
                                             }
                                         }
                                     }
                                 }
                             }

                             // For example, two outer neighbours with readings and none inner give
                             // outerBandCount 2, which meets its threshold, so the pixel is
                             // filled. A single outer reading leaves it 0.
                             if (innerBandCount >= innerBandThreshold || outerBandCount >= outerBandThreshold)
                             {
                                 // Look for the value that appears most often and use that value to replace 0.
                                 short max1 = 0;
                                 short val = 0;
                                 // Picks the most frequent stored value: counts of 1200x3 and
                                 // 1250x2 give 1200. On a tie the value stored first wins, because
                                 // the test is strictly greater.
                                 for (int i = 0; i < 24; i++)
                                 {
                                     if (innerBand[i, 0] == 0)
                                     {
                                         break;
                                     }
                                     else if (innerBand[i, 1] > max1)
                                     {
                                         val = innerBand[i, 0];
                                         max1 = innerBand[i, 1];
                                     }
                                 }
                                 // Pixels that fail the thresholds are never written and keep the
                                 // array's default of 0.
                                 smoothDepthArray[depthIndex] = val;
                             }
                         }
                         else
                         {
                             // Any non-zero pixel is copied unchanged, including one with only
                             // player bits set.
                             smoothDepthArray[depthIndex] = depthArray[depthIndex];
                         }
                     }
                 });

            return smoothDepthArray;
        }

        /// <summary>
        /// Position of the elevation of the kinect
        /// </summary>
        public void Calibration()
        {
            // Does nothing unless player1 is fully tracked.
            if (this.skeletonPlayer1 != null && skeletonPlayer1.TrackingState == SkeletonTrackingState.Tracked)
            {
                ColorImagePoint p = kinect.MapSkeletonPointToColor(skeletonPlayer1.Joints[JointType.Head].Position, kinect.ColorStream.Format);
                // Tilts up in 3-degree steps while the head's colour Y lies below the top tenth of
                // the viewport and another step stays under the sensor's maximum. With a 480-pixel
                // viewport, the target is Y at most 48.
                while (p.Y > this.screenManager.GraphicsDevice.Viewport.Height * 0.1f && kinect.ElevationAngle + 3 < kinect.MaxElevationAngle)
                {
                    this.kinect.ElevationAngle = this.kinect.ElevationAngle + 3;
                    p = kinect.MapSkeletonPointToColor(skeletonPlayer1.Joints[JointType.Head].Position, kinect.ColorStream.Format);

                    // Waits one second after each step, blocking the calling thread for as long as
                    // the loop runs.
                    Thread.Sleep(1000);
                }
            }
        }
    }
}
