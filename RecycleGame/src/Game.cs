/*
 * Sets up the game before the first frame. It chooses the display culture, loads one configuration
 * per XML file keyed by file name, and falls back to the first loaded language when the stored one
 * has none. It then creates the graphics manager, the screen factory service and the screen
 * manager, shares the screen manager with GameVariables and the Kinect controller, and starts the
 * sensor before the background and main menu screens are added. Both exit paths stop the sensor if
 * one was found.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;
using RecycleGame.Screens;
using RecycleGame.Sprites;
using RecycleGame.Gestures;
using RecycleGame.Languages;
using RecycleGame.Configuration;

using System.IO;


namespace RecycleGame
{
    public class Game : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;
        ScreenFactory screenFactory;
        GameVariables gameVariables;
        KinectController kinect;

        public Game()
        {
            // Set the initial Language to the defaults
            Strings.Culture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);

            this.gameVariables = GameVariables.Instance;
            //Loading all Configuration Files in the Configuration/ConfigFiles directory
            String configurationFilesPath = "Configuration/ConfigFiles";
            
            // The path is relative to the working directory, and enumeration throws if the folder
            // is missing. A file named pt.xml is stored under the key "pt".
            foreach (String file in Directory.EnumerateFiles(configurationFilesPath, "*.xml"))
            {
                GameConfiguration gameConfiguration = new GameConfiguration(file);
                this.gameVariables.Configuration.Add(Path.GetFileNameWithoutExtension(file), gameConfiguration);
            }
            //Checking if the Language in the Configuration XML is available in the game.
            if(!this.gameVariables.Configuration.ContainsKey(this.gameVariables.Language))
            {
                // Takes the first key the enumeration yields and stops. With no configuration
                // files, Language stays unchanged.
                foreach(String language in this.gameVariables.Configuration.Keys)
                {
                    this.gameVariables.Language = language;
                    break;
                }
            }
            Content.RootDirectory = "Content";
            graphics = new GraphicsDeviceManager(this);

            Window.AllowUserResizing = false;
            // Keeps the back buffer equal to the window's client size whenever that size changes.
            Window.ClientSizeChanged += new EventHandler<EventArgs>(Window_ClientSizeChanged);

            // Frame rate is 90 fps.
            TargetElapsedTime = TimeSpan.FromTicks(111111);

            // Create the screen factory and add it to the Services
            screenFactory = new ScreenFactory();
            // Registered before the screen manager is created, so the factory is already in
            // Services when screens look for it.
            Services.AddService(typeof(IScreenFactory), screenFactory);

            // Create the screen manager component.
            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
            // Stored in GameVariables so code without a reference to this Game can still reach the
            // screen manager.
            this.gameVariables.ScreenManager = this.screenManager;

            // the kinect support code, only to the main game
            this.kinect = KinectController.Instance;
            this.kinect.ScreenManager = this.screenManager;
            // The Kinect controller is given the screen manager before the sensor is started.
            this.kinect.InitializeKinect();
            this.IsMouseVisible = true;

            // Activate the first screens.
            AddInitialScreens();
        }



        /// <summary>
        /// Added in order, so the background screen stays beneath the main menu.
        /// </summary>
        private void AddInitialScreens()
        {
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new MainMenuScreen(), null);
        }

        /// <summary>
        /// Draw the Game's screen.
        /// </summary>
        /// <param name="gameTime">Time passed since the last call to Draw.</param>
        protected override void Draw(GameTime gameTime)
        {
            // The game can call the clear method to make sure the 
            // GraphicsDevice is completely blank at the start of each frame.
            graphics.GraphicsDevice.Clear(Color.Black);
            // The real drawing happens inside the screen manager component.
            base.Draw(gameTime);
        }

        protected override void EndRun()
        {
            // The sensor may be absent, so Stop is called only when one exists; EndRun and
            // OnExiting both do this, whichever runs.
            if (this.kinect.Kinect != null)
            {
                this.kinect.Kinect.Stop();
            }
            base.EndRun();
        }
        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            if (this.kinect.Kinect != null)
            {
                this.kinect.Kinect.Stop();
            }
            base.OnExiting(sender, args);
        }
        void Window_ClientSizeChanged(object sender, EventArgs e)
        {
            graphics.PreferredBackBufferWidth = Window.ClientBounds.Width;
            graphics.PreferredBackBufferHeight = Window.ClientBounds.Height;
            // New preferred sizes take effect only after ApplyChanges.
            graphics.ApplyChanges();
        }
    }
}
