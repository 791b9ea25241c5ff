// Stand-in for the Kinect for Windows SDK 1.x device, so the game builds and runs without the
// Windows-only SDK or a sensor. It has exactly the types and members the game calls.
//
// There is no camera: the sensor plays a recorded file of skeleton frames (format in
// Recording.cs). The environment variable KINECT_RECORDING names the file. Unset or empty:
// KinectSensor.KinectSensors is empty, which the game reads as "no sensor" and plays by
// keyboard. Set: it holds one sensor, whose Start() reads the file and raises AllFramesReady 30
// times a second on a background thread, one frame per line in order, then the last line's frame
// again and again (an empty file sends frames nobody is tracked in) until Stop(). The variable is
// read on each use of KinectSensors, as a sensor can be plugged in while a program runs; the same
// file gives the same sensor.
//
// Each frame set holds: a skeleton frame of 6 skeletons, the line's bodies Tracked and the rest
// NotTracked; a 640x480 Bgr32 colour frame, all black; a 640x480 depth frame, 0 everywhere except
// at each named joint's pixel, which holds (depth in millimetres, at most 4095) << 3 | player
// index (1 or 2). Pixels come from the fixed pinhole camera in Recording.cs; colour and depth
// pixels coincide. A frame whose stream was not enabled opens as null.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;

namespace Microsoft.Kinect
{
    public sealed class KinectSensor
    {
        private const string RecordingVariable = "KINECT_RECORDING";
        private const int MinElevationAngle = -27;
        private const int FramesPerSecond = 30;

        private static readonly object sensorsGate = new object();
        private static string sensorsPath;
        private static ReadOnlyCollection<KinectSensor> sensors;

        private readonly string recordingPath;
        private readonly object gate = new object();
        private Thread worker;
        private ManualResetEventSlim stopSignal;
        private int elevationAngle;

        private KinectSensor(string recordingPath)
        {
            this.recordingPath = recordingPath;
            ColorStream = new ColorImageStream();
            DepthStream = new DepthImageStream();
            SkeletonStream = new SkeletonStream();
        }

        /// <summary>
        /// Empty without KINECT_RECORDING, else the one sensor playing that recording (the same
        /// sensor for as long as the variable names the same file).
        /// </summary>
        public static ReadOnlyCollection<KinectSensor> KinectSensors
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(RecordingVariable);
                if (string.IsNullOrEmpty(path))
                    path = null;
                lock (sensorsGate)
                {
                    if (sensors == null || path != sensorsPath)
                    {
                        List<KinectSensor> list = new List<KinectSensor>();
                        if (path != null)
                            list.Add(new KinectSensor(path));
                        sensors = list.AsReadOnly();
                        sensorsPath = path;
                    }
                    return sensors;
                }
            }
        }

        public ColorImageStream ColorStream { get; private set; }

        public DepthImageStream DepthStream { get; private set; }

        public SkeletonStream SkeletonStream { get; private set; }

        /// <summary>Raised on the sensor's background thread, 30 times a second while started.</summary>
        public event EventHandler<AllFramesReadyEventArgs> AllFramesReady;

        /// <summary>Tilt in degrees; setting it clamps to -27..27. It does not change the mapping.</summary>
        public int ElevationAngle
        {
            get { return Volatile.Read(ref elevationAngle); }
            set { Volatile.Write(ref elevationAngle, Math.Clamp(value, MinElevationAngle, MaxElevationAngle)); }
        }

        public int MaxElevationAngle
        {
            get { return 27; }
        }

        /// <summary>
        /// For the tests, set before Start: Start then reads the recording but sends nothing, and
        /// each SendNextFrame call sends the next frame on the caller's thread. (The tests' game
        /// loop does not run MonoGame's queue of work for its own thread, which a frame handler
        /// that makes textures on the sensor's thread waits for.)
        /// </summary>
        internal bool Manual { get; set; }

        private List<RecordedFrame> manualFrames;
        private int manualLine;

        /// <summary>In Manual mode once started: raises AllFramesReady with the next line's frame, as Play does.</summary>
        internal void SendNextFrame()
        {
            RecordedFrame frame;
            lock (gate)
            {
                if (manualFrames == null)
                    throw new InvalidOperationException("The sensor is not started in Manual mode.");
                frame = manualFrames.Count == 0 ? RecordedFrame.Empty : manualFrames[manualLine];
                manualLine = Math.Min(manualLine + 1, Math.Max(manualFrames.Count - 1, 0));
            }
            Raise(frame);
        }

        private void Raise(RecordedFrame frame)
        {
            EventHandler<AllFramesReadyEventArgs> handler = AllFramesReady;
            if (handler != null)
                handler(this, new AllFramesReadyEventArgs(this, frame));
        }

        /// <summary>
        /// Reads the recording (file and format errors are thrown here) and starts playing it
        /// from its first line. Does nothing while already started.
        /// </summary>
        public void Start()
        {
            lock (gate)
            {
                if (worker != null || manualFrames != null)
                    return;
                List<RecordedFrame> frames = RecordedFrame.Load(recordingPath);
                if (Manual)
                {
                    manualFrames = frames;
                    manualLine = 0;
                    return;
                }
                ManualResetEventSlim stop = new ManualResetEventSlim(false);
                Thread thread = new Thread(() => Play(frames, stop));
                thread.IsBackground = true;
                thread.Name = "Kinect recording player";
                stopSignal = stop;
                worker = thread;
                thread.Start();
            }
        }

        /// <summary>
        /// Stops raising frames. Unless called from a frame handler, waits until the handler in
        /// progress has returned, but at most one second: the game calls Stop on its UI thread,
        /// which a handler may be waiting for.
        /// </summary>
        public void Stop()
        {
            Thread thread;
            lock (gate)
            {
                manualFrames = null;
                thread = worker;
                if (thread == null)
                    return;
                stopSignal.Set();
                worker = null;
                stopSignal = null;
            }
            if (thread != Thread.CurrentThread)
                thread.Join(TimeSpan.FromSeconds(1));
        }

        public ColorImagePoint MapSkeletonPointToColor(SkeletonPoint skeletonPoint, ColorImageFormat colorImageFormat)
        {
            int x, y;
            Camera.Project(skeletonPoint, out x, out y);
            return new ColorImagePoint { X = x, Y = y };
        }

        private void Play(List<RecordedFrame> frames, ManualResetEventSlim stop)
        {
            TimeSpan period = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / FramesPerSecond);
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan due = TimeSpan.Zero;
            for (int line = 0; !stop.IsSet; line = Math.Min(line + 1, Math.Max(frames.Count - 1, 0)))
            {
                Raise(frames.Count == 0 ? RecordedFrame.Empty : frames[line]);

                // Every line is sent, none skipped: when a handler ran late the schedule restarts
                // from now instead of sending a burst to catch up.
                due += period;
                TimeSpan wait = due - clock.Elapsed;
                if (wait < TimeSpan.Zero)
                {
                    due = clock.Elapsed;
                    wait = TimeSpan.Zero;
                }
                if (stop.Wait(wait))
                    return;
            }
        }
    }

    public sealed class ColorImageStream
    {
        internal ColorImageStream() { }

        internal bool IsEnabled { get; private set; }

        public ColorImageFormat Format { get; private set; }

        /// <summary>640 once enabled, else 0.</summary>
        public int FrameWidth { get { return IsEnabled ? Camera.Width : 0; } }

        /// <summary>480 once enabled, else 0.</summary>
        public int FrameHeight { get { return IsEnabled ? Camera.Height : 0; } }

        public void Enable(ColorImageFormat format)
        {
            Format = format;
            IsEnabled = true;
        }
    }

    public sealed class DepthImageStream
    {
        internal DepthImageStream() { }

        internal bool IsEnabled { get; private set; }

        /// <summary>640 once enabled, else 0.</summary>
        public int FrameWidth { get { return IsEnabled ? Camera.Width : 0; } }

        /// <summary>480 once enabled, else 0.</summary>
        public int FrameHeight { get { return IsEnabled ? Camera.Height : 0; } }

        public void Enable(DepthImageFormat format)
        {
            IsEnabled = true;
        }
    }

    public sealed class SkeletonStream
    {
        internal SkeletonStream() { }

        internal bool IsEnabled { get; private set; }

        public void Enable()
        {
            IsEnabled = true;
        }
    }

    /// <summary>One frame set. Each Open call returns a new frame, or null if its stream is not enabled.</summary>
    public sealed class AllFramesReadyEventArgs : EventArgs
    {
        private readonly KinectSensor sensor;
        private readonly RecordedFrame frame;

        internal AllFramesReadyEventArgs(KinectSensor sensor, RecordedFrame frame)
        {
            this.sensor = sensor;
            this.frame = frame;
        }

        public ColorImageFrame OpenColorImageFrame()
        {
            return sensor.ColorStream.IsEnabled ? new ColorImageFrame() : null;
        }

        public DepthImageFrame OpenDepthImageFrame()
        {
            return sensor.DepthStream.IsEnabled ? new DepthImageFrame(frame) : null;
        }

        public SkeletonFrame OpenSkeletonFrame()
        {
            return sensor.SkeletonStream.IsEnabled ? new SkeletonFrame(frame) : null;
        }
    }

    /// <summary>Checks shared by the frames.</summary>
    internal static class FrameChecks
    {
        internal static void NotDisposed(bool disposed, object frame)
        {
            if (disposed)
                throw new ObjectDisposedException(frame.GetType().Name);
        }

        internal static void Length(Array pixelData, int length)
        {
            if (pixelData == null)
                throw new ArgumentNullException("pixelData");
            if (pixelData.Length != length)
                throw new ArgumentException("The array must hold exactly PixelDataLength (" + length + ") items.", "pixelData");
        }
    }

    /// <summary>A 640x480 Bgr32 colour frame (4 bytes a pixel), all black.</summary>
    public sealed class ColorImageFrame : IDisposable
    {
        private bool disposed;

        /// <summary>Using the frame after Dispose throws ObjectDisposedException.</summary>
        public void Dispose()
        {
            disposed = true;
        }

        private const int BytesPerPixel = 4;

        internal ColorImageFrame() { }

        public int Width { get { FrameChecks.NotDisposed(disposed, this); return Camera.Width; } }

        public int Height { get { FrameChecks.NotDisposed(disposed, this); return Camera.Height; } }

        public int PixelDataLength { get { FrameChecks.NotDisposed(disposed, this); return Camera.Width * Camera.Height * BytesPerPixel; } }

        public void CopyPixelDataTo(byte[] pixelData)
        {
            FrameChecks.Length(pixelData, PixelDataLength);
            Array.Clear(pixelData);
        }
    }

    /// <summary>
    /// A 640x480 depth frame, one short a pixel: 0, except at each named joint of a tracked body,
    /// which holds (millimetres &lt;&lt; 3) | player index. Where two joints share a pixel the nearer wins.
    /// </summary>
    public sealed class DepthImageFrame : IDisposable
    {
        private bool disposed;

        /// <summary>Using the frame after Dispose throws ObjectDisposedException.</summary>
        public void Dispose()
        {
            disposed = true;
        }

        private const int MaxDepthMillimetres = 4095;
        private const int PlayerIndexBits = 3;

        private readonly RecordedFrame frame;

        internal DepthImageFrame(RecordedFrame frame)
        {
            this.frame = frame;
        }

        public int Width { get { FrameChecks.NotDisposed(disposed, this); return Camera.Width; } }

        public int Height { get { FrameChecks.NotDisposed(disposed, this); return Camera.Height; } }

        public int PixelDataLength { get { FrameChecks.NotDisposed(disposed, this); return Camera.Width * Camera.Height; } }

        public void CopyPixelDataTo(short[] pixelData)
        {
            FrameChecks.Length(pixelData, PixelDataLength);
            Array.Clear(pixelData);
            for (int b = 0; b < RecordedFrame.BodyCount; b++)
            {
                Joint[] joints = frame.Bodies[b];
                if (joints == null)
                    continue;
                for (int j = 0; j < RecordedFrame.JointCount; j++)
                {
                    SkeletonPoint p = joints[j].Position;
                    if (!frame.Named[b][j] || !(p.Z > 0f))
                        continue;
                    int x, y;
                    Camera.Project(p, out x, out y);
                    if (x < 0 || x >= Camera.Width || y < 0 || y >= Camera.Height)
                        continue;
                    int millimetres = (int)Math.Min(Math.Round(p.Z * 1000.0), MaxDepthMillimetres);
                    short value = (short)((millimetres << PlayerIndexBits) | (b + 1));
                    int index = y * Camera.Width + x;
                    if (pixelData[index] == 0 || pixelData[index] > value)
                        pixelData[index] = value;
                }
            }
        }

        public DepthImagePoint MapFromSkeletonPoint(SkeletonPoint skeletonPoint)
        {
            FrameChecks.NotDisposed(disposed, this);
            int x, y;
            Camera.Project(skeletonPoint, out x, out y);
            return new DepthImagePoint { X = x, Y = y };
        }

        /// <summary>Depth and colour pixels coincide, so this returns the same pixel.</summary>
        public ColorImagePoint MapToColorImagePoint(int depthX, int depthY, ColorImageFormat colorImageFormat)
        {
            FrameChecks.NotDisposed(disposed, this);
            return new ColorImagePoint { X = depthX, Y = depthY };
        }
    }

    public sealed class SkeletonFrame : IDisposable
    {
        private bool disposed;

        /// <summary>Using the frame after Dispose throws ObjectDisposedException.</summary>
        public void Dispose()
        {
            disposed = true;
        }

        private const int SkeletonSlots = 6;

        private readonly RecordedFrame frame;

        internal SkeletonFrame(RecordedFrame frame)
        {
            this.frame = frame;
        }

        public int SkeletonArrayLength { get { FrameChecks.NotDisposed(disposed, this); return SkeletonSlots; } }

        /// <summary>
        /// Writes the frame into the Skeleton objects already in the array (creating only the
        /// missing ones): body 1 into slot 0 with TrackingId 1, body 2 into slot 1 with
        /// TrackingId 2, every other slot NotTracked with TrackingId 0 and all joints at 0,0,0.
        /// </summary>
        public void CopySkeletonDataTo(Skeleton[] skeletonData)
        {
            FrameChecks.NotDisposed(disposed, this);
            if (skeletonData == null)
                throw new ArgumentNullException("skeletonData");
            if (skeletonData.Length < SkeletonSlots)
                throw new ArgumentException("The array must hold at least SkeletonArrayLength (" + SkeletonSlots + ") items.", "skeletonData");
            for (int i = 0; i < SkeletonSlots; i++)
            {
                if (skeletonData[i] == null)
                    skeletonData[i] = new Skeleton();
                Joint[] joints = i < RecordedFrame.BodyCount ? frame.Bodies[i] : null;
                if (joints != null)
                    skeletonData[i].Assign(SkeletonTrackingState.Tracked, i + 1, (Joint[])joints.Clone());
                else
                    skeletonData[i].Assign(SkeletonTrackingState.NotTracked, 0, new Joint[RecordedFrame.JointCount]);
            }
        }
    }
}
