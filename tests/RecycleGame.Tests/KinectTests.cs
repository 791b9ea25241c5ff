using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameStateManagement;
using Microsoft.Kinect;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RecycleGame.Gestures;
using RecycleGame.Screens;
using RecycleGame.Sprites;
using Xunit;

namespace RecycleGame.Tests
{
    /// <summary>
    /// The stand-in sensor playing one of the Recordings, plugged into the shared game's
    /// KinectController for one test. The test sends each frame itself (the sensor's Manual mode),
    /// on its own thread, which is the game's: the game's frame handler makes textures, and off
    /// that thread they would wait for the game loop of Game.Run, which the tests do not run.
    /// </summary>
    internal sealed class PluggedSensor : IDisposable
    {
        private const string RecordingVariable = "KINECT_RECORDING";
        private readonly GameHost host;
        private readonly KinectController kinect = KinectController.Instance;
        private readonly KinectSensor sensor;

        internal PluggedSensor(GameHost host, string recording)
        {
            this.host = host;
            Environment.SetEnvironmentVariable(RecordingVariable, Path.Combine(AppContext.BaseDirectory, "Recordings", recording));
            sensor = KinectSensor.KinectSensors[0];
            sensor.Manual = true;
            kinect.InitializeKinect();
            Assert.Same(sensor, kinect.Kinect);
        }

        /// <summary>
        /// Sends the recording's next frames; after each, the focused screen gets some HandleInput
        /// calls (the game makes about 3 a frame: 90 updates and 30 frames a second). Call it
        /// before host.Frames, not after: each of GameHost's frames ends with Game.EndRun, which
        /// stops the sensor.
        /// </summary>
        internal void Play(int frames, int callsPerFrame = 3)
        {
            for (int i = 0; i < frames; i++)
            {
                sensor.SendNextFrame();
                for (int c = 0; c < callsPerFrame; c++)
                    host.Input(1.0 / 90);
            }
        }

        /// <summary>
        /// Unplugs the sensor. KinectController has no way to let go of a sensor, so its fields
        /// are set back by reflection to what the shared game (started with no sensor) has: no
        /// sensor, no textures, no skeletons, zero vectors. Tests that play by keyboard need
        /// SkeletonPlayer1 to be null again.
        /// </summary>
        public void Dispose()
        {
            sensor.Stop();
            Environment.SetEnvironmentVariable(RecordingVariable, null);
            Assert.Empty(KinectSensor.KinectSensors);
            foreach (FieldInfo field in typeof(KinectController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (field.FieldType != typeof(ScreenManager))
                    field.SetValue(kinect, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        }
    }

    /// <summary>
    /// The sensor's frames, the hand-driven menu, two players and the screens' gesture paths,
    /// through the stand-in sensor playing a recording into the shared game.
    /// </summary>
    [Collection("Game")]
    public class KinectTests
    {
        private readonly GameHost host;
        private readonly KinectController kinect = KinectController.Instance;

        public KinectTests(GameHost host)
        {
            this.host = host;
            host.ToMainMenu();
        }

        private static Color Pixel(Texture2D texture, int x, int y)
        {
            Color[] pixel = new Color[1];
            texture.GetData(0, new Rectangle(x, y, 1, 1), pixel, 0, 1);
            return pixel[0];
        }

        [Fact]
        public void FramesGiveTexturesAndPlayersSortedByHipXWithJointsInColourPixels()
        {
            using (PluggedSensor sensor = new PluggedSensor(host, "two-players.txt"))
            {
                sensor.Play(1, 0);

                // Body 2 of the line stands on the left (hip x -0.5 m): player one.
                Assert.Equal(2, kinect.SkeletonPlayer1.TrackingId);
                Assert.Equal(1, kinect.SkeletonPlayer2.TrackingId);
                // x = 320 + 571·X/Z, y = 240 − 571·Y/Z: right hand (-0.25,-0.1,2.05), right hip
                // (-0.4,0,2), head (-0.5,0.6,2); player two's right hand (0.75,-0.1,2.05) and hip (0.5,0,2).
                Assert.Equal(new Vector2(250, 268), kinect.RightHandVectorPlayer1);
                Assert.Equal(new Vector2(206, 240), kinect.HipVectorPlayer1);
                Assert.Equal(new Vector2(177, 69), kinect.HeadVectorPlayer1);
                Assert.Equal(new Vector2(529, 268), kinect.RightHandVectorPlayer2);
                Assert.Equal(new Vector2(463, 240), kinect.HipVectorPlayer2);

                Assert.Equal(new Color(0, 0, 0, 255), Pixel(kinect.ColorVideo, 320, 240));
                Assert.Equal(new Color(188, 190, 192, 102), Pixel(kinect.DepthVideo, 177, 69));
                Assert.Equal(new Color(0, 0, 0, 0), Pixel(kinect.DepthVideo, 320, 240));
                Assert.Equal(640, kinect.DepthVideo.Width);
                Assert.Equal(480, kinect.DepthVideo.Height);
                Texture2D colour = kinect.ColorVideo, depth = kinect.DepthVideo;

                sensor.Play(1, 0);

                // They swapped places: body 1 is now on the left. The next frame fills the same textures.
                Assert.Equal(1, kinect.SkeletonPlayer1.TrackingId);
                Assert.Equal(2, kinect.SkeletonPlayer2.TrackingId);
                Assert.Same(colour, kinect.ColorVideo);
                Assert.Same(depth, kinect.DepthVideo);

                // With no player two yet, body 2 stays alone, then body 1 comes back on the left,
                // listed first: it is player one.
                typeof(KinectController).GetField("skeletonPlayer2", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(kinect, null);
                sensor.Play(2, 0);
                Assert.Equal(1, kinect.SkeletonPlayer1.TrackingId);
            }
        }

        [Fact]
        public void RightHandHeightPicksTheMenuEntryAndASwipeRightSelectsIt()
        {
            using (PluggedSensor sensor = new PluggedSensor(host, "menu.txt"))
            {
                MainMenuScreen menu = Assert.IsType<MainMenuScreen>(host.Focused);
                sensor.Play(8, 1);
                Assert.Equal(0, menu.MenuIndex(1, menu.MenuEntries.Count));
                sensor.Play(3, 1);
                Assert.Equal(2, menu.MenuIndex(1, menu.MenuEntries.Count));
                sensor.Play(3, 1);
                Assert.Equal(4, menu.MenuIndex(1, menu.MenuEntries.Count));

                sensor.Play(5);

                Assert.IsType<OptionsScreen>(host.Focused);
            }
        }

        [Fact]
        public void AcceptInTheQuitBoxEndsTheProgram()
        {
            bool exiting = false;
            host.Game.Exiting += (sender, e) => exiting = true;
            host.Press(Keys.Escape);
            Assert.IsType<MessageBoxScreen>(host.Focused);

            using (PluggedSensor sensor = new PluggedSensor(host, "accept.txt"))
                sensor.Play(1, 38);
            host.Frames(3);

            Assert.True(exiting);
        }

        [Fact]
        public void CancelInTheMainMenuAsksToQuitAndCancelInTheBoxClosesIt()
        {
            using (PluggedSensor sensor = new PluggedSensor(host, "cancel.txt"))
            {
                sensor.Play(1, 37);
                MessageBoxScreen box = Assert.IsType<MessageBoxScreen>(host.Focused);

                host.Input(1.0 / 90);
                Assert.False(box.IsExiting);

                sensor.Play(1, 37);

                Assert.True(box.IsExiting);
            }
        }

        [Fact]
        public void ArcadeStartedByHandPushesThePistonOfASwipe()
        {
            using (PluggedSensor sensor = new PluggedSensor(host, "swipes.txt"))
            {
                sensor.Play(15);
                Assert.IsType<ArcadeModeScreen>(host.Focused);
                Piston piston = GameVariables.Instance.Players[0].PistonsController.Pistons.Single(p => p.Gesture == GestureType.SwipeLeft);
                sensor.Play(5);
                Assert.False(piston.Push);

                sensor.Play(2);

                Assert.True(piston.Push);
                Assert.Contains(piston, GameVariables.Instance.Players[0].ActivePistons);
            }
            host.Frames(3);  // the game's updates, which Arcade needs once before it is left
        }

        [Fact]
        public void PauseInArcadeOpensThePauseMenu()
        {
            host.Press(Keys.Enter);
            Assert.IsType<ArcadeModeScreen>(host.Focused);

            using (PluggedSensor sensor = new PluggedSensor(host, "pause.txt"))
                sensor.Play(1, 77);

            Assert.IsType<PauseMenuScreen>(host.Focused);
        }

        [Fact]
        public void SwipeRightOnGameOverGoesOnToSaveTheScore()
        {
            host.Press(Keys.Enter);
            GameVariables.Instance.Players[0].Credits = 0;
            host.Input(1.0 / 90);
            Assert.IsType<GameOverScreen>(host.Focused);

            using (PluggedSensor sensor = new PluggedSensor(host, "swipes.txt"))
                sensor.Play(15);

            Assert.IsType<SaveScoreScreen>(host.Focused);
        }

        [Fact]
        public void GameStartedWithoutTheSecondPlayerWaitsUntilBothAreTracked()
        {
            using (PluggedSensor sensor = new PluggedSensor(host, "two-players.txt"))
            {
                sensor.Play(3, 0);  // the left player walks out
                Assert.Equal(SkeletonTrackingState.NotTracked, kinect.SkeletonPlayer2.TrackingState);

                host.Top<MainMenuScreen>().MenuEntries[1].OnSelectEntry(PlayerIndex.One);
                host.Input(1.0 / 90);
                Assert.IsType<CooperationModeScreen>(host.ScreenManager.GetScreens()[^2]);
                Assert.IsType<WaitingForPlayersScreen>(host.Focused);

                sensor.Play(1);  // and comes back
                host.Frames(30);

                Assert.IsType<CooperationModeScreen>(host.Focused);
                Assert.Null(host.Top<WaitingForPlayersScreen>());
            }
        }
    }
}
