// Stand-in for the Kinect for Windows SDK 1.x device (see KinectSensor.cs): reading the recorded
// file of skeleton frames, and the fixed camera model that maps skeleton space to image pixels.
//
// Recording format: UTF-8 text, one frame per line, played at 30 frames a second.
//   - A line starting with '#' (after optional blanks) is a comment: skipped, not a frame.
//   - An empty (or blank) line is a frame in which nobody is tracked.
//   - Otherwise the line holds up to two bodies separated by '|'. The first body is tracked
//     with TrackingId 1 in skeleton slot 0 (player index 1 in the depth image), the second
//     with TrackingId 2 in slot 1 (player index 2). A blank body ("|HandLeft=..." or
//     "Head=...|") is not tracked in that frame, so the other body keeps its id and slot.
//   - A body is a blank-separated list of Joint=x,y,z items: a JointType name and its
//     position in metres in skeleton space (x right, y up, z away from the sensor),
//     invariant-culture floats. Joints not named sit at 0,0,0.
// Example, one person standing 2 m away:
//   Head=0,0.6,2 ShoulderCenter=0,0.4,2 ShoulderLeft=-0.18,0.38,2 ShoulderRight=0.18,0.38,2 HandLeft=-0.25,-0.1,1.95 HandRight=0.25,-0.1,1.95 HipCenter=0,0,2
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Microsoft.Kinect
{
    /// <summary>One line of a recording: for each of the two bodies, its joints or null.</summary>
    internal sealed class RecordedFrame
    {
        internal const int JointCount = 20;
        internal const int BodyCount = 2;

        internal static readonly RecordedFrame Empty = new RecordedFrame(new Joint[BodyCount][], new bool[BodyCount][]);

        /// <summary>Bodies[b] is null when body b is not tracked, else JointCount joints.</summary>
        internal readonly Joint[][] Bodies;
        /// <summary>Named[b][j] is true when the line named joint j of body b.</summary>
        internal readonly bool[][] Named;

        private RecordedFrame(Joint[][] bodies, bool[][] named)
        {
            Bodies = bodies;
            Named = named;
        }

        /// <summary>Reads every frame of a recording; throws FormatException naming the bad line.</summary>
        internal static List<RecordedFrame> Load(string path)
        {
            string[] lines = File.ReadAllLines(path);
            List<RecordedFrame> frames = new List<RecordedFrame>(lines.Length);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("#", StringComparison.Ordinal))
                    continue;
                try
                {
                    frames.Add(Parse(line));
                }
                catch (FormatException e)
                {
                    throw new FormatException(path + ", line " + (i + 1) + ": " + e.Message, e);
                }
            }
            return frames;
        }

        /// <summary>The frame of one line that is not a comment (Load skips the comments).</summary>
        internal static RecordedFrame Parse(string line)
        {
            Joint[][] bodies = new Joint[BodyCount][];
            bool[][] named = new bool[BodyCount][];
            if (line.Length == 0)
                return new RecordedFrame(bodies, named);

            string[] parts = line.Split('|');
            if (parts.Length > BodyCount)
                throw new FormatException("more than " + BodyCount + " bodies");

            for (int b = 0; b < parts.Length; b++)
            {
                string[] items = parts[b].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (items.Length == 0)
                    continue;
                bodies[b] = new Joint[JointCount];
                named[b] = new bool[JointCount];
                foreach (string item in items)
                {
                    int eq = item.IndexOf('=');
                    JointType type;
                    if (eq <= 0 || !JointNames.TryGetValue(item.Substring(0, eq), out type))
                        throw new FormatException("'" + item + "' is not JointName=x,y,z");
                    if (named[b][(int)type])
                        throw new FormatException("joint " + type + " given twice in one body");

                    string[] xyz = item.Substring(eq + 1).Split(',');
                    float x, y, z;
                    if (xyz.Length != 3 || !ParseFloat(xyz[0], out x) || !ParseFloat(xyz[1], out y) || !ParseFloat(xyz[2], out z))
                        throw new FormatException("'" + item + "' does not hold three numbers x,y,z");

                    bodies[b][(int)type] = new Joint { Position = new SkeletonPoint { X = x, Y = y, Z = z } };
                    named[b][(int)type] = true;
                }
            }
            return new RecordedFrame(bodies, named);
        }

        private static readonly Dictionary<string, JointType> JointNames = MakeJointNames();

        private static Dictionary<string, JointType> MakeJointNames()
        {
            Dictionary<string, JointType> names = new Dictionary<string, JointType>(StringComparer.Ordinal);
            foreach (JointType type in Enum.GetValues<JointType>())
                names.Add(type.ToString(), type);
            return names;
        }

        private static bool ParseFloat(string s, out float value)
        {
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }

    /// <summary>
    /// The stand-in's camera: a pinhole projection onto a 640x480 image with a focal length of
    /// 571 pixels, x = 320 + 571·X/Z, y = 240 − 571·Y/Z, rounded to the nearest pixel. Depth and
    /// colour pixels coincide. A point at Z &lt;= 0 (such as a joint of an untracked skeleton)
    /// maps to pixel 0,0.
    /// </summary>
    internal static class Camera
    {
        internal const int Width = 640;
        internal const int Height = 480;
        private const double FocalLength = 571.0;

        internal static void Project(SkeletonPoint point, out int x, out int y)
        {
            if (!(point.Z > 0f))
            {
                x = 0;
                y = 0;
                return;
            }
            x = ToPixel(Width / 2 + FocalLength * point.X / point.Z);
            y = ToPixel(Height / 2 - FocalLength * point.Y / point.Z);
        }

        private static int ToPixel(double value)
        {
            if (double.IsNaN(value))
                return 0;
            return (int)Math.Round(Math.Clamp(value, -1e9, 1e9), MidpointRounding.AwayFromZero);
        }
    }
}
