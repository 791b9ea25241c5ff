/*
 * Runs the two-player cooperative game on one shared board, player1's conveyor, pistons,
 * containers, items and score, while the game ends as soon as either player has fewer than one
 * credit. Activate takes both players from the GameVariables singleton and loads the font and
 * looping music. HandleInput advances the game each frame: it checks for pause, feeds Kinect
 * skeletons to the two gesture controllers or falls back to keyboard/gamepad, runs the GameLogic
 * piston, item, difficulty and message updates, then updates the controllers and rebuilds the
 * sorted sprite list that Draw renders. The gesture handlers push pistons on the same shared
 * controller, tagged PlayerIndex.One or Two, and write the same message fields as HandleInput.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using RecycleGame.Scores.Highscore;
using RecycleGame.Sprites;
using System.Xml.Linq;
using RecycleGame.Configuration;
using RecycleGame.Gestures;
using Microsoft.Kinect;
using RecycleGame.Languages;

namespace RecycleGame.Screens
{
    class CooperationModeScreen : KinectScreen
    {
        #region Fields        

        ContentManager content;
        SpriteFont gameFont;
        Player player1;
        Player player2;
        GameLogic gameLogic;
        GameVariables gameVariables;
        GameConfiguration gameConfiguration;
        SoundEffectInstance backgroundSong;

        List<RecycleGame.Sprites.Sprite> sprites;
        /// <summary>
        /// Text shown in the header bar; it stays until messageTimer counts down to zero, then it
        /// is cleared and the timer is reset to 2.5.
        /// </summary>
        string message = "";
        float messageTimer = 2.5f;

        InputAction pauseAction;
        InputAction bonus;
        InputAction testing;

        /// <summary>
        /// Makes Update call Play only once, so after the song is stopped Update does not restart
        /// it; pause and resume are handled in HandleInput.
        /// </summary>
        bool backgroundSongOn = false;

        /// <summary>
        /// When true, the next HandleInput call opens the pause menu and clears the flag.
        /// </summary>
        bool pauseGesture = false;
        /// <summary>
        /// Darkening level under the pause menu, kept between 0 and 1 in steps of 1/32 per update.
        /// </summary>
        float pauseAlpha;

        // cooperation mode variables
        float nextItemTimer = 0;


        #endregion

        #region Initialization
        public CooperationModeScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // Start, Back or Escape pauses; A or Enter triggers a bonus in the keyboard/gamepad
            // fallback.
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
            // In HandleInput each controller is fed only one skeleton, so its events come from
            // that player.
            gestureControllerPlayer1.GestureRecognized += OnGestureRecognizedPlayer1;

            gestureControllerPlayer2 = new GestureController();
            gestureControllerPlayer2.GestureRecognized += OnGestureRecognizedPlayer2;
        }

        public override void Activate(bool instancePreserved)
        {
            // When the instance is preserved, the fields from the earlier activation are kept and
            // nothing is reloaded.
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                gameFont = content.Load<SpriteFont>("gamefont");
                gameVariables = GameVariables.Instance;
                player1 = gameVariables.Players[0];
                player2 = gameVariables.Players[1];
                // Called with 2 on player1's controller because both players push pistons on this
                // one board.
                player1.PistonsController.SetPlayers(2);

                gameLogic = new GameLogic();
                // The configuration is chosen by the current language; its Sounds["Game"] entry
                // names the music asset.
                gameConfiguration = gameVariables.Configuration[gameVariables.Language];

                sprites = new List<RecycleGame.Sprites.Sprite>();
                SoundEffect effect = content.Load<SoundEffect>(gameConfiguration.Sounds["Game"]);
                backgroundSong = effect.CreateInstance();
                // Looping lets the single Play call in Update keep the music going for the whole
                // game.
                backgroundSong.IsLooped = true;
                backgroundSong.Volume = gameVariables.MusicVolume;

                // Resetting elapsed time stops the loading time from counting as one long first
                // frame.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Deactivate()
        {
            base.Deactivate();
        }

        public override void Unload()
        {
            // Only a playing or paused instance is stopped before the content manager that loaded
            // its effect is unloaded.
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
            // False is passed for coveredByOtherScreen, so the base update treats the screen as
            // uncovered while the pause menu is on top; the real value still drives pauseAlpha
            // below.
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

            // Check if players are still in game
            if (player1.Credits < 1 || player2.Credits < 1)
            {
                // The game ends as soon as either player's credits drop below 1, even if the other
                // still has credits.
                ExitScreen();
                ScreenManager.AddScreen(new GameOverScreen(PlayerIndex.One), ControllingPlayer);
            }
            else
            {
                if (input == null)
                    throw new ArgumentNullException("input");

                // Get player state
                int playerIndex = (int)ControllingPlayer;
                KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
                GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

                // Detect a "pause game" input from button or keyboard
                // And detect if game pad is disconnected
                bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[playerIndex];
                PlayerIndex player;
                // Passing null as the controlling player accepts the action from any player, and
                // the out value gets whoever pressed it.
                if (pauseAction.Evaluate(input, null, out player) || gamePadDisconnected || pauseGesture)
                {
                    backgroundSong.Pause();
                    ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                    pauseGesture = false;
                }

                // If skeleton not connected allow the game to be used with mouse and keyboard / gamepad
                if (kinect.SkeletonPlayer1 != null) // Player one skeleton connected
                {
                    if (kinect.SkeletonPlayer2 != null && // Player two skeleton is not null
                        kinect.SkeletonPlayer1.TrackingState == SkeletonTrackingState.Tracked &&
                        kinect.SkeletonPlayer2.TrackingState == SkeletonTrackingState.Tracked)
                    {
                        // Both players are being tracked
                        gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
                        gestureControllerPlayer2.UpdateAllGestures(kinect.SkeletonPlayer2);
                    }
                    else
                    {
                        // Wait for second player
                        ScreenManager.AddScreen(new WaitingForPlayersScreen(2), PlayerIndex.One);
                        // This branch runs on every HandleInput call while player two is absent or
                        // either skeleton is not tracked, and it still updates both gesture
                        // controllers.
                        gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
                        gestureControllerPlayer2.UpdateAllGestures(kinect.SkeletonPlayer2);
                    }
                }
                else // player one skeleton not connected
                {
                    // deal with input
                    Piston activatePiston = player1.PistonsController.Push(GestureType.SwipeLeft, input, null, out player);

                    if (activatePiston != null)
                    {
                        // A piston is kept when its owner matches the presser, or when pad Two or
                        // pad Three is not marked as once connected. For example, on keyboard
                        // alone with no pads, GamePadWasConnected[1] is false, so any returned
                        // piston is added.
                        if (activatePiston.Player == player || (!input.GamePadWasConnected[(int)PlayerIndex.Two] ||
                           !input.GamePadWasConnected[(int)PlayerIndex.Three]))
                            player1.ActivePistons.Add(activatePiston);
                    }
                    // Activate bonus item
                    if (bonus.Evaluate(input, null, out player))
                    {
                        // The message is copied only when a bonus was actually used, meaning the
                        // result is not None.
                        if (gameLogic.ActivateBonusItem(player1) != GameVariables.BonusType.None)
                        {
                            message = gameLogic.Message;
                            messageTimer = gameLogic.MessageTimer;
                        }
                    }
                }

                // update objects status
                if (gameLogic.ActivePistonsUpdate(player1))
                {
                    message = gameLogic.Message;
                    messageTimer = gameLogic.MessageTimer;
                }

                // NextItemUpdate gets the seconds since the last item; a true result restarts that
                // count from zero.
                if (gameLogic.NextItemUpdate(player1, nextItemTimer))
                {
                    nextItemTimer = 0;
                }

                gameLogic.PistonsSwapDifficultyUpdate(player1, false);
                gameLogic.ControlSwapDifficultyUpdate(player1);
                gameLogic.MoreItemsDifficultyUpdate(player1);
                gameLogic.SpeedDifficultyUpdate(player1);
                // A difficulty step leaves its message in gameLogic with the timer set.
                if (gameLogic.MessageTimer > 0)
                {
                    message = gameLogic.Message;
                    messageTimer = gameLogic.MessageTimer;
                    // Zeroing the logic timer stops the same difficulty message from being copied
                    // again on the next frame.
                    gameLogic.MessageTimer = 0;
                }

                // For example, if GameLogic sets a timer of 3, the message shows for about 3
                // seconds of decrements, then it is cleared and the timer goes back to 2.5.
                if (messageTimer <= 0)
                {
                    message = "";
                    messageTimer = 2.5f;
                }

                // Update controllers and sprites
                player1.ConveyorController.Update(gameTime);
                player1.PistonsController.Update(gameTime);
                player1.ContainersController.Update(gameTime);
                player1.ItemsController.Update(gameTime, 0);

                // The list is rebuilt every frame in GameLogic's sorted order, which Draw uses as
                // the draw order.
                sprites.Clear();
                sprites.AddRange(gameLogic.SortSprites(player1));

                // increment non item update timer
                nextItemTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                messageTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw all
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            // The header sits 2.5% in from the top-left and is 95% wide and 10% high. On a
            // 1280×720 viewport at the origin this gives x 32, y 18, width 1216, height 72.
            Rectangle messageArea = new Rectangle(ScreenManager.GraphicsDevice.Viewport.X +
                (int)(ScreenManager.GraphicsDevice.Viewport.Width * 0.025),
                ScreenManager.GraphicsDevice.Viewport.Y +
                (int)(ScreenManager.GraphicsDevice.Viewport.Height * 0.025),
                (int)(ScreenManager.GraphicsDevice.Viewport.Width * 0.95),
                (int)(ScreenManager.GraphicsDevice.Viewport.Height * 0.1));

            gameLogic.DrawMessageArea(ScreenManager, messageArea, 2, Color.Gold);
            // The message is centred on its measured width. The height of the fixed text "String"
            // is used for vertical centring, so all three header texts share one baseline even
            // when the message is empty.
            spriteBatch.DrawString(gameFont, message,
                new Vector2(messageArea.Center.X - gameFont.MeasureString(message).X / 2,
                    messageArea.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);

            spriteBatch.DrawString(gameFont, Languages.Strings.Credits + ": " + player1.Credits,
                new Vector2(messageArea.Left + messageArea.Width * 0.025f,
                    messageArea.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);

            // The score text is measured first so that its right edge sits 2.5% of the header
            // width inside the right border.
            spriteBatch.DrawString(gameFont, Languages.Strings.Score + ": " + player1.Score,
                new Vector2(messageArea.Right - gameFont.MeasureString(Languages.Strings.Score + ": " + player1.Score).X - messageArea.Width * 0.025f,
                    messageArea.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);
            
            // Layering runs from containers to conveyor to container tops, with the sorted sprites
            // drawn last so they appear above all of these.
            player1.ContainersController.Draw(spriteBatch);
            player1.ConveyorController.Draw(spriteBatch);

            foreach (ItemContainer container in player1.ContainersController.Containers)
            {
                container.ContainerTop.Draw(spriteBatch);
            }

            foreach (RecycleGame.Sprites.Sprite sprite in sprites)
            {
                sprite.Draw(spriteBatch);
            }

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // pauseAlpha is halved before the lerp. With the screen fully on (TransitionAlpha
                // 1) and pauseAlpha 1, this gives Lerp(0, 1, 0.5) = 0.5, a half-dark board behind
                // the pause menu.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }

        /// <summary>
        /// Gestures are ignored while the screen is not active, for example while the pause menu is
        /// open. Each swipe pushes on the shared controller as PlayerIndex.One, with no input
        /// state.
        /// </summary>
        private void OnGestureRecognizedPlayer1(object sender, GestureEventArgs e)
        {
            if (IsActive)
            {
                PlayerIndex player = PlayerIndex.One;
                Piston activatePiston = null;
                switch (e.GestureType)
                {
                    case GestureType.SwipeLeft:
                        activatePiston = this.player1.PistonsController.Push(GestureType.SwipeLeft, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.SwipeRight:
                        activatePiston = this.player1.PistonsController.Push(GestureType.SwipeRight, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.HighSwipeLeft:
                        activatePiston = this.player1.PistonsController.Push(GestureType.HighSwipeLeft, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.HighSwipeRight:
                        activatePiston = this.player1.PistonsController.Push(GestureType.HighSwipeRight, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.LowSwipeLeft:
                        activatePiston = this.player1.PistonsController.Push(GestureType.LowSwipeLeft, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.LowSwipeRight:
                        activatePiston = this.player1.PistonsController.Push(GestureType.LowSwipeRight, null, PlayerIndex.One, out player);
                        break;            
                    case GestureType.Accept:
                        // Bonus messages are shown only for types other than None and the two
                        // randomize bonuses.
                        switch (gameLogic.ActivateBonusItem(this.player1))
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
                            // A null controlling player lets any player drive the pause menu.
                            ScreenManager.AddScreen(new PauseMenuScreen(), null);
                        }
                        break;
                           
                    default:
                        break;
                }

                if (activatePiston != null)
                {
                    // A piston that Push assigns to another player is dropped, so player one's
                    // gestures move only player one's pistons.
                    if (activatePiston.Player == PlayerIndex.One)
                        this.player1.ActivePistons.Add(activatePiston);
                }
            }
        }

        /// <summary>
        /// Mirrors the player-one handler using PlayerIndex.Two, acting on the same shared board
        /// and bonus state in player1.
        /// </summary>
        private void OnGestureRecognizedPlayer2(object sender, GestureEventArgs e)
        {
            if (IsActive)
            {
                PlayerIndex player = PlayerIndex.Two;
                Piston activatePiston = null;
                switch (e.GestureType)
                {
                    case GestureType.SwipeLeft:
                        activatePiston = this.player1.PistonsController.Push(GestureType.SwipeLeft, null, PlayerIndex.Two, out player);
                        break;
                    case GestureType.SwipeRight:
                        activatePiston = this.player1.PistonsController.Push(GestureType.SwipeRight, null, PlayerIndex.Two, out player);
                        break;
                    case GestureType.HighSwipeLeft:
                        activatePiston = this.player1.PistonsController.Push(GestureType.HighSwipeLeft, null, PlayerIndex.Two, out player);
                        break;
                    case GestureType.HighSwipeRight:
                        activatePiston = this.player1.PistonsController.Push(GestureType.HighSwipeRight, null, PlayerIndex.Two, out player);
                        break;
                    case GestureType.LowSwipeLeft:
                        activatePiston = this.player1.PistonsController.Push(GestureType.LowSwipeLeft, null, PlayerIndex.Two, out player);
                        break;
                    case GestureType.LowSwipeRight:
                        activatePiston = this.player1.PistonsController.Push(GestureType.LowSwipeRight, null, PlayerIndex.Two, out player);
                        break;             
                    case GestureType.Accept:
                        switch (gameLogic.ActivateBonusItem(this.player1))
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
                            ScreenManager.AddScreen(new PauseMenuScreen(), null);
                        }
                        break;
                           
                    default:
                        break;
                }

                if (activatePiston != null)
                {
                    // Only pistons assigned to player two are added to the shared active list.
                    if (activatePiston.Player == PlayerIndex.Two)
                        this.player1.ActivePistons.Add(activatePiston);
                }
            }
        }
        #endregion
    }
}
