using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using Score;
using RecycleGame.Sprites;
using System.Xml.Linq;
using RecycleGame.Configuration;
using RecycleGame.Gestures;
using RecycleGame.Languages;
namespace RecycleGame.Screens
{
    class ArcadeModeScreen : KinectScreen
    {
        #region Fields
        ContentManager content;
        SpriteBatch spriteBath;
        SpriteFont gameFont;
        Player player;
        GameVariables gameVariables;
        GameConfiguration gameConfiguration;
        GameLogic gameLogic;
        SoundEffectInstance backgroundSong;
        List<Sprite> sprites;
        string message = "";
        float messageTimer = 2.5f;

        InputAction pauseAction;
        InputAction bonus;
        InputAction testing;

        bool backgroundSongOn = false;

        bool pauseGesture = false;
        float pauseAlpha;

        // arcade mode variables
        float nextItemTimer = 0;
        

        #endregion

        #region Initialization
        public ArcadeModeScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            pauseAction = new InputAction(
                new Buttons[] { Buttons.Start, Buttons.Back },
                new Keys[] { Keys.Escape },
                true);
            bonus = new InputAction(
                new Buttons[] { Buttons.A },
                new Keys[] { Keys.Enter }, true);
            testing = new InputAction(
                new Buttons[] { Buttons.DPadRight },
                new Keys[] { Keys.Right }, true);

            // Initialize gestures
            gestureControllerPlayer1 = new GestureController();
            gestureControllerPlayer1.GestureRecognized += OnGestureRecognizedPlayer1;
        }

        public override void Activate (bool instancePreserved)
        {
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                gameFont = content.Load<SpriteFont>("gamefont");
                gameVariables = GameVariables.Instance;
                player = gameVariables.Players[0];
                player.PistonsController.SetPlayers(1);
                gameLogic = new GameLogic();
                gameConfiguration = gameVariables.Configuration[gameVariables.Language];

                sprites = new List<Sprite>();
                SoundEffect effect = content.Load<SoundEffect>(gameConfiguration.Sounds["Game"]);
                backgroundSong = effect.CreateInstance();
                backgroundSong.IsLooped = true;
                backgroundSong.Volume = gameVariables.MusicVolume;

                ScreenManager.Game.ResetElapsedTime();
            }
        }
        
        public override void Deactivate()
        {
            base.Deactivate();
        }

        public override void Unload()
        {
            if (backgroundSong.State == SoundState.Playing || backgroundSong.State == SoundState.Paused)
            {
                backgroundSong.Stop();
            }
            content.Unload();
        }
        #endregion
        
        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
            
            if (!backgroundSong.IsDisposed)
            {
                if (backgroundSong.State == SoundState.Stopped && !backgroundSongOn)
                {
                    backgroundSong.Play();
                    backgroundSongOn = true;
                }
            }

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // Play music
            if (backgroundSong.State == SoundState.Paused)
                backgroundSong.Resume();

            // Check if player is still in game
            if (player.Credits < 1)
            {
                ExitScreen();
                ScreenManager.AddScreen(new GameOverScreen(PlayerIndex.One), ControllingPlayer);
            }

            if (input == null)
                throw new ArgumentNullException("input");

            // Get player state
            int playerIndex = (int)ControllingPlayer;
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            // Detect a "pause game" input from button or keyboard
            // And detect if game pad is disconnected
            bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[playerIndex];
            PlayerIndex pressingPlayer;
            if (pauseAction.Evaluate(input, ControllingPlayer, out pressingPlayer) || gamePadDisconnected || pauseGesture)
            {
                backgroundSong.Pause();
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                pauseGesture = false;
            }

            // If skeleton not connected allow the game to be used with mouse and keyboard / gamepad
            if (kinect.SkeletonPlayer1 == null) // Player one skeleton not connected
            {
                // deal with input
                Piston activatePiston = player.PistonsController.Push(GestureType.SwipeLeft, input, null, out pressingPlayer);

                if (activatePiston != null)
                {
                    if (activatePiston.Player == pressingPlayer || (input.GamePadWasConnected[(int)PlayerIndex.One] &&
                       input.GamePadWasConnected[(int)PlayerIndex.Two]))
                        this.player.ActivePistons.Add(activatePiston);
                }
                // Activate bonus item
                if (bonus.Evaluate(input, null, out pressingPlayer))
                {
                    if (gameLogic.ActivateBonusItem(player) != GameVariables.BonusType.None)
                    {
                        message = gameLogic.Message;
                        messageTimer = gameLogic.MessageTimer;
                    }
                }               
            }
            else // player one skeleton connected
            {
                if (kinect.SkeletonPlayer1.TrackingState != Microsoft.Kinect.SkeletonTrackingState.Tracked)
                {
                    ScreenManager.AddScreen(new WaitingForPlayersScreen(1), PlayerIndex.One);
                    gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
                }
                else // player one skeleton tracked
                {
                    gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
                }
            }

            // update objects status
            if (gameLogic.ActivePistonsUpdate(player))
            {
                message = gameLogic.Message;
                messageTimer = gameLogic.MessageTimer;
            }

            if (gameLogic.NextItemUpdate(player, nextItemTimer))
            {
                nextItemTimer = 0;
            }

            gameLogic.PistonsSwapDifficultyUpdate(player, false);
            gameLogic.ControlSwapDifficultyUpdate(player);
            gameLogic.MoreItemsDifficultyUpdate(player);
            gameLogic.SpeedDifficultyUpdate(player);

            if (messageTimer <= 0)
            {
                message = "";
                messageTimer = 2.5f;
            }

            // Update controllers and sprites
            player.ConveyorController.Update(gameTime);
            player.PistonsController.Update(gameTime);
            player.ContainersController.Update(gameTime);
            player.ItemsController.Update(gameTime,0);

            sprites.Clear();
            sprites.AddRange(gameLogic.SortSprites(player));

            // increment non item update timer
            nextItemTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            messageTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw all
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            
            Rectangle messageArea = new Rectangle(
                (int)ScreenManager.GraphicsDevice.Viewport.X +
                (int)(ScreenManager.GraphicsDevice.Viewport.Width * 0.025),
                (int)ScreenManager.GraphicsDevice.Viewport.Y +
                (int)(ScreenManager.GraphicsDevice.Viewport.Height * 0.025),
                (int)(ScreenManager.GraphicsDevice.Viewport.Width * 0.95),
                (int)(ScreenManager.GraphicsDevice.Viewport.Height * 0.1));

            gameLogic.DrawMessageArea(ScreenManager, messageArea, 1, Color.Gold);
            spriteBatch.DrawString(gameFont, message, 
                new Vector2(messageArea.Center.X - gameFont.MeasureString(message).X / 2,
                    messageArea.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);

            spriteBatch.DrawString(gameFont, Languages.Strings.Credits + ": " + player.Credits,
                new Vector2(messageArea.Left + messageArea.Width * 0.025f,
                    messageArea.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);

            spriteBatch.DrawString(gameFont, Languages.Strings.Score + ": " + player.Score,
                new Vector2(messageArea.Right - gameFont.MeasureString(Languages.Strings.Score + ": " + player.Score).X - messageArea.Width * 0.025f,
                    messageArea.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);

            player.ContainersController.Draw(spriteBatch);
            player.ConveyorController.Draw(spriteBatch);

            // The items are draw after and before the container top depending on their position
            foreach (ItemContainer container in player.ContainersController.Containers)
            {
                container.ContainerTop.Draw(spriteBatch);
            }

            foreach (Sprite sprite in sprites)
            {
                sprite.Draw(spriteBatch);
            }

            spriteBatch.End();
            
            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }

        private void OnGestureRecognizedPlayer1(object sender, GestureEventArgs e)
        {
            if (IsActive)
            {
                PlayerIndex player = PlayerIndex.One;
                Piston activatePiston = null;
                switch (e.GestureType)
                {
                    case GestureType.SwipeLeft:
                        activatePiston = this.player.PistonsController.Push(GestureType.SwipeLeft, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.SwipeRight:
                        activatePiston = this.player.PistonsController.Push(GestureType.SwipeRight, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.HighSwipeLeft:
                        activatePiston = this.player.PistonsController.Push(GestureType.HighSwipeLeft, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.HighSwipeRight:
                        activatePiston = this.player.PistonsController.Push(GestureType.HighSwipeRight, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.LowSwipeLeft:
                        activatePiston = this.player.PistonsController.Push(GestureType.LowSwipeLeft, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.LowSwipeRight:
                        activatePiston = this.player.PistonsController.Push(GestureType.LowSwipeRight, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.Accept:
                        switch (gameLogic.ActivateBonusItem(this.player))
                        {
                            case GameVariables.BonusType.None:
                            case GameVariables.BonusType.RandomizePistons:
                            case GameVariables.BonusType.RandomizeControls:
                                break;
                            default:
                                message = gameLogic.Message;
                                messageTimer = gameLogic.MessageTimer;
                                break;
                        }
                        break;
                    case GestureType.Pause:
                        if (IsActive)
                        {
                            backgroundSong.Pause();
                            ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                        }
                        break;
                    default:
                        break;
                }

                if (activatePiston != null)
                {
                    if (activatePiston.Player == PlayerIndex.One)
                        this.player.ActivePistons.Add(activatePiston);
                }
            }
        }
        #endregion
    }
}
