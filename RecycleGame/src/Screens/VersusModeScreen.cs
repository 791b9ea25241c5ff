/*
 * Runs a two-player split-screen round: each player has a conveyor, containers, pistons and items
 * drawn in their own half of the window. Activate lays out both players and loads the music.
 * HandleInput does the per-frame game work: the end-of-round check, pause, piston pushes and
 * bonuses from Kinect gestures or from keys and pads, item release, difficulty steps and message
 * expiry. Update only starts the music and drives the pause fade. Draw paints the score bars, the
 * divider, both play areas and the middle texts. Bonuses that scramble controls or pistons always
 * land on the opponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using RecycleGame.Gestures;
using RecycleGame.Languages;
using RecycleGame.Sprites;

using GameStateManagement;
using Microsoft.Kinect;

namespace RecycleGame.Screens
{
    class VersusModeScreen : KinectScreen
    {
        /// <summary>
        /// Looped game music: created in Activate, started once by Update, paused when a pause menu
        /// is pushed, and resumed by HandleInput.
        /// </summary>
        SoundEffectInstance backgroundSong;

        /// <summary>
        /// Both sprite lists are cleared and refilled from gameLogic.SortSprites in every
        /// HandleInput call, and Draw paints them in that order.
        /// </summary>
        List<Sprite> spritesPlayer1; //Data structure that contains all sprites 
        List<Sprite> spritesPlayer2; //data structure that contains all sprites of player 2

        ContentManager content;

        SpriteFont gameFont;
        SpriteFont middleMessage;

        /// <summary>
        /// When true, the next HandleInput call opens the pause menu and clears the flag again.
        /// </summary>
        bool pauseGesture = false;

        /// <summary>
        /// Ranges from 0 to 1 and moves by 1/32 per Update, so a full fade in or out takes 32
        /// updates; Draw uses only half of it.
        /// </summary>
        float pauseAlpha;

        InputAction pauseAction;
        InputAction bonusPlayer1;
        InputAction bonusPlayer2;
        InputAction testing;
      
        /// <summary>
        /// messagePlayer1 is centred in player one's top bar, and middleMessagePlayer1 is the large
        /// text in the middle of their half. Both are cleared once messageTimerPlayer1, in seconds,
        /// reaches zero, and the timer then goes back to 2.5.
        /// </summary>
        string messagePlayer1 = "";
        float messageTimerPlayer1 = 2.5f;
        string middleMessagePlayer1 = "";

        /// <summary>
        /// The same three values for player two, shown in the right half.
        /// </summary>
        string messagePlayer2 = "";
        float messageTimerPlayer2 = 2.5f;
        string middleMessagePlayer2 = "";

        /// <summary>
        /// Set in Activate from the first two entries of GameVariables.Players.
        /// </summary>
        Player player1;
        Player player2;

        GameLogic gameLogic;

        GameVariables gameVariables;

        /// <summary>
        /// Set the first time the music is started, so Update never calls Play a second time.
        /// </summary>
        bool backgroundSongOn = false;

        Configuration.GameConfiguration gameConfiguration;

        /// <summary>
        /// Seconds since each player's last item release. HandleInput adds the elapsed time every
        /// frame and resets the timer to zero whenever NextItemUpdate returns true.
        /// </summary>
        float nextItemTimerPlayer1 = 0f;
        float nextItemTimerPlayer2 = 0f;

        /// <summary>
        /// Builds the key and pad actions and gives each player a gesture controller. Gestures only
        /// arrive after HandleInput feeds skeletons to these controllers.
        /// </summary>
        public VersusModeScreen()
        {
            //Initializing times for screen transition
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            //keyboard and gamepad inputs for pause
            pauseAction = new InputAction(
                new Buttons[] { Buttons.Start, Buttons.Back },
                new Keys[] { Keys.Escape },
                true);

            //keyboard and gamepad inputs for the bonus of player 1
            bonusPlayer1 = new InputAction(
                new Buttons[] { Buttons.A },
                new Keys[] { Keys.Space },
                true);

            //keyboard and gamepad inputs for the bonus of player 2
            bonusPlayer2 = new InputAction(
                new Buttons[] { Buttons.A },
                new Keys[] { Keys.Enter },
                true);

            //keyboard and gamepad inputs for testing
            testing = new InputAction(
                new Buttons[] { Buttons.DPadRight },
                new Keys[] { Keys.Right },
                true);

            // Player one's controller is wired only to OnGestureRecognizedPlayer1, and player
            // two's only to OnGestureRecognizedPlayer2, so each skeleton's swipes reach its own
            // pistons.
            gestureControllerPlayer1 = new GestureController();
            gestureControllerPlayer1.GestureRecognized += OnGestureRecognizedPlayer1;
            gestureControllerPlayer2 = new GestureController();
            gestureControllerPlayer2.GestureRecognized += OnGestureRecognizedPlayer2;
        }


        /// <summary>
        /// Set-up runs only when the instance is not preserved. Both players get the same 0.55
        /// scale, and their conveyors are placed at horizontal 0.225 and 0.725.
        /// </summary>
        public override void Activate(bool instancePreserved)
        {
            if (!instancePreserved)
            {
                // The content manager is created only once and reused if Activate runs again.
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                //loading content from sprite manager
                gameFont = content.Load<SpriteFont>("gamefont2Players");
                middleMessage = content.Load<SpriteFont>("MiddleMessage");

                // Both players and the settings come from the shared GameVariables instance, not
                // from this screen.
                gameVariables = GameVariables.Instance;
                
                player1 = gameVariables.Players[0];
                player2 = gameVariables.Players[1];

                //player 1
                player1.ConveyorController.ModifyScale(0.55f);
                // Containers and pistons are positioned from the conveyor they are given, so the
                // conveyor must be scaled and moved before these calls.
                player1.ConveyorController.ModifyPostion(0.225f, 0.5f);

                player1.ContainersController.ModifyScale(0.55f);
                player1.ContainersController.SetContainersPositions(player1.ConveyorController.Conveyor);

                player1.PistonsController.ModifyScale(0.55f);
                player1.PistonsController.SetPistonsPositions(player1.ConveyorController.Conveyor);

                // Each activation builds a fresh ItemsController bound to this player's conveyor
                // and difficulty, and hands it an empty item list.
                player1.ItemsController = new ItemsController(content, player1.ConveyorController.Conveyor, new List<Item>(), player1.Difficulty); //creates new ItemsController and adds it to player1

                player1.PistonsController.SetPlayers(1);
                player1.PistonsController.SetPistonsControllers(2);

                // PLAYER 2 (MIRROR)
                player2.ConveyorController.ModifyScale(0.55f);
                player2.ConveyorController.ModifyPostion(0.725f, 0.5f);

                player2.ContainersController.ModifyScale(0.55f);
                player2.ContainersController.SetContainersPositions(player2.ConveyorController.Conveyor);

                player2.PistonsController.ModifyScale(0.55f);
                player2.PistonsController.SetPistonsPositions(player2.ConveyorController.Conveyor);

                player2.ItemsController = new ItemsController(content, player2.ConveyorController.Conveyor, new List<Item>(), player2.Difficulty); //creates new ItemsController and adds it to player2

                player2.PistonsController.SetPlayers(3);
                player2.PistonsController.SetPistonsControllers(1);

                gameLogic = new GameLogic();

                // The configuration is looked up by the current language; here it only supplies
                // the asset name of the "Game" sound.
                gameConfiguration = gameVariables.Configuration[gameVariables.Language];

                spritesPlayer1 = new List<Sprite>();
                spritesPlayer2 = new List<Sprite>();

                SoundEffect backgroundMusic = content.Load<SoundEffect>(gameConfiguration.Sounds["Game"]);
                backgroundSong = backgroundMusic.CreateInstance();
                // The music is set up looped at the configured music volume but is not played
                // here; Update starts it.
                backgroundSong.IsLooped = true;
                backgroundSong.Volume = gameVariables.MusicVolume;

                // Resets the game clock so the time spent loading is not reported to the first
                // update as one long frame.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Deactivate()
        {
            base.Deactivate();
        }

        /// <summary>
        /// Stops the music only if it is paused or playing, then unloads everything loaded through
        /// this screen's content manager.
        /// </summary>
        public override void Unload()
        {
            if ((backgroundSong.State == SoundState.Paused) || (backgroundSong.State == SoundState.Playing))
            {
                backgroundSong.Stop();
            }

            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen stops the base screen from reacting to being
            // covered by the pause menu; the local pauseAlpha handles the dimming instead.
            base.Update(gameTime, otherScreenHasFocus, false);
            
            // Once the sound instance is disposed, this start logic is skipped.
            if (!backgroundSong.IsDisposed)
            {
                // The music starts only while it is stopped and has never been started. Because
                // backgroundSongOn stays true, the music is not restarted later.
                if ((backgroundSong.State == SoundState.Stopped) && (!backgroundSongOn))
                {
                    backgroundSong.Play();
                    backgroundSongOn = true;
                }
            }

            // Example: if the pause menu covers the screen for 16 updates, pauseAlpha goes from 0
            // to 0.5, and Draw then fades by a quarter on top of the transition.
            if (coveredByOtherScreen) //used for pausing the game (included menu transitions)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);
        }


        /// <summary>
        /// Advances the game as well as reading input. It checks credits first, then pause, then
        /// input from either gestures or keys and pads. After that come pistons, item release,
        /// difficulty, message expiry, controller updates and sprite sorting, and finally the
        /// timers.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // In GameStateManagement this method runs only for the screen that has input focus, so
            // a paused song here means the pause menu has closed.
            if (backgroundSong.State == SoundState.Paused)
                backgroundSong.Resume();

            // The round ends as soon as either player has fewer than one credit, and nothing else
            // runs that frame. The comparison is strict, so a tie goes to player two: for scores
            // of 40 and 40, PlayerIndex.Two is passed to the game over screen.
            if ((player1.Credits < 1) || (player2.Credits < 1))
            {
                ExitScreen();
                ScreenManager.AddScreen(new GameOverScreen((player1.Score > player2.Score) ? PlayerIndex.One : PlayerIndex.Two), ControllingPlayer); // Go to winner screen and show who the winner is
            }                
            else
            {
                // The null check is reached only on the playing path, after the credits test.
                if (input == null)
                    throw new ArgumentNullException("input");

                // Look up inputs for the pause action off the active player (indicated by the one controlling this screen)
                int playerIndex = (int)ControllingPlayer;

                KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
                GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

                // The game pauses either if the user presses the pause button, or if
                // they unplug the active gamepad. This requires us to keep track of
                // whether a gamepad was ever plugged in, because we don't want to pause
                // on PC if they are playing with a keyboard and have no gamepad at all!
                bool gamePadDisconnected = !gamePadState.IsConnected &&
                                           input.GamePadWasConnected[playerIndex];

                // Receives the player who triggered an action; the Push and Evaluate calls below
                // reuse it.
                PlayerIndex player;
                // Looks for a gesture or keyboard/gamepad inputs to return back to the main menu
                if (pauseAction.Evaluate(input, ControllingPlayer, out player) || gamePadDisconnected || pauseGesture)
                {
                    // The music is paused before the menu is pushed, and the gesture flag is
                    // cleared so that one request opens only one menu.
                    backgroundSong.Pause();
                    ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                    pauseGesture = false;
                }


                // While a skeleton for player one exists, gestures are the only way to push
                // pistons or use bonuses. Keys and pads are read only when that skeleton is null.
                if (kinect.SkeletonPlayer1 != null)
                {
                    // Gestures count as ready only when both skeletons exist and are tracked.
                    // Otherwise a waiting screen for two players is pushed on top, but both
                    // controllers are still fed this frame.
                    if (kinect.SkeletonPlayer2 != null && kinect.SkeletonPlayer1.TrackingState == SkeletonTrackingState.Tracked && kinect.SkeletonPlayer2.TrackingState == SkeletonTrackingState.Tracked)
                    {
                        gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
                        gestureControllerPlayer2.UpdateAllGestures(kinect.SkeletonPlayer2);
                    }
                    else
                    {
                        ScreenManager.AddScreen(new WaitingForPlayersScreen(2), PlayerIndex.One);

                        gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
                        gestureControllerPlayer2.UpdateAllGestures(kinect.SkeletonPlayer2);
                    }       
                }
                else
                {
                    // GestureType.None makes Push read the keys and pad instead of a gesture. It
                    // returns the piston to fire, or null, and reports through player who pressed.
                    Piston activePistonPlayer1 = player1.PistonsController.Push(GestureType.None, input, PlayerIndex.One, out player);
                    // The piston is queued if it belongs to the player who pressed it. It is also
                    // queued if gamepad slot 1 or slot 2 was never connected, for example when
                    // both players share one keyboard.
                    if (activePistonPlayer1 != null)
                        if ((activePistonPlayer1.Player == player) || ((!input.GamePadWasConnected[1]) || (!input.GamePadWasConnected[2])))
                            player1.ActivePistons.Add(activePistonPlayer1);

                    Piston activePistonPlayer2 = player2.PistonsController.Push(GestureType.None, input, PlayerIndex.Two, out player);
                    if (activePistonPlayer2 != null)
                        if ((activePistonPlayer2.Player == player) || ((!input.GamePadWasConnected[1]) || (!input.GamePadWasConnected[2])))
                            player2.ActivePistons.Add(activePistonPlayer2);

                    // Player one's bonus comes from the A button on pad one or the Space key.
                    if (bonusPlayer1.Evaluate(input, PlayerIndex.One, out player))
                    {
                        GameVariables.BonusType bonusType = gameLogic.ActivateBonusItem(player1);
                        // Ordinary bonuses help the player who used them and show in that player's
                        // own bar. RandomizeControls and RandomizePistons are applied to the
                        // opponent, whose bar and middle text show the message.
                        if (!(bonusType == GameVariables.BonusType.None || bonusType == GameVariables.BonusType.RandomizePistons || bonusType == GameVariables.BonusType.RandomizeControls))
                        {
                            messagePlayer1 = gameLogic.Message;
                            messageTimerPlayer1 = gameLogic.MessageTimer;
                        }
                        else if (bonusType == GameVariables.BonusType.RandomizeControls)
                        {
                            gameLogic.RandomizeControls(player2);
                            messagePlayer2 = gameLogic.Message;
                            messageTimerPlayer2 = gameLogic.MessageTimer;
                            middleMessagePlayer2 = messagePlayer2;
                        }
                        else if (bonusType == GameVariables.BonusType.RandomizePistons)
                        {
                            gameLogic.PistonsSwapDifficultyUpdate(player2, true);
                            messagePlayer2 = gameLogic.Message;
                            messageTimerPlayer2 = gameLogic.MessageTimer;
                            middleMessagePlayer2 = messagePlayer2;
                        }
                    }

                    // Mirrors player one's bonus handling: pad two's A button or the Enter key,
                    // with scrambling bonuses applied to player one.
                    if (bonusPlayer2.Evaluate(input, PlayerIndex.Two, out player))
                    {
                        GameVariables.BonusType bonusType = gameLogic.ActivateBonusItem(player2);
                        if (!(bonusType == GameVariables.BonusType.None || bonusType == GameVariables.BonusType.RandomizePistons || bonusType == GameVariables.BonusType.RandomizeControls))
                        {
                            messagePlayer2 = gameLogic.Message;
                            messageTimerPlayer2 = gameLogic.MessageTimer;
                        }
                        else if (bonusType == GameVariables.BonusType.RandomizeControls)
                        {
                            gameLogic.RandomizeControls(player1);
                            messagePlayer1 = gameLogic.Message;
                            messageTimerPlayer1 = gameLogic.MessageTimer;
                            middleMessagePlayer1 = messagePlayer1;
                        }
                        else if (bonusType == GameVariables.BonusType.RandomizePistons)
                        {
                            gameLogic.PistonsSwapDifficultyUpdate(player1, true);
                            messagePlayer1 = gameLogic.Message;
                            messageTimerPlayer1 = gameLogic.MessageTimer;
                            middleMessagePlayer1 = messagePlayer1;
                        }
                    }
                }

                // A true result means ActivePistonsUpdate left a message in gameLogic, which is
                // copied with its duration into that player's bar.
                if (gameLogic.ActivePistonsUpdate(player1))
                {
                    messagePlayer1 = gameLogic.Message;
                    messageTimerPlayer1 = gameLogic.MessageTimer;
                }

                if (gameLogic.ActivePistonsUpdate(player2))
                {
                    messagePlayer2 = gameLogic.Message;
                    messageTimerPlayer2 = gameLogic.MessageTimer;
                }

                nextItemTimerPlayer1 = (gameLogic.NextItemUpdate(player1, nextItemTimerPlayer1)) ? 0f : nextItemTimerPlayer1;
                nextItemTimerPlayer2 = (gameLogic.NextItemUpdate(player2, nextItemTimerPlayer2)) ? 0f : nextItemTimerPlayer2;

                // Zeroing first means any positive MessageTimer after the two difficulty calls
                // must have been set by them.
                gameLogic.MessageTimer = 0;
                gameLogic.PistonsSwapDifficultyUpdate(player1, false);
                gameLogic.SpeedDifficultyUpdate(player1);
                // A difficulty step leaves its message in gameLogic with the timer set.
                if (gameLogic.MessageTimer > 0)
                {
                    messagePlayer1 = gameLogic.Message;
                    messageTimerPlayer1 = gameLogic.MessageTimer;
                    // Zeroing again keeps player one's difficulty message from passing the player
                    // two check below.
                    gameLogic.MessageTimer = 0;
                }

                gameLogic.PistonsSwapDifficultyUpdate(player2, false);
                gameLogic.SpeedDifficultyUpdate(player2);
                // A difficulty step leaves its message in gameLogic with the timer set.
                if (gameLogic.MessageTimer > 0)
                {
                    messagePlayer2 = gameLogic.Message;
                    messageTimerPlayer2 = gameLogic.MessageTimer;
                    gameLogic.MessageTimer = 0;
                }

                // Example: a 2.5 second message at 60 frames per second loses about 0.0167 each
                // frame, so it clears after about 150 frames and the timer returns to 2.5 for the
                // next message.
                if (messageTimerPlayer1 <= 0)
                {
                    messagePlayer1 = "";
                    messageTimerPlayer1 = 2.5f;
                    middleMessagePlayer1 = "";
                }
                if (messageTimerPlayer2 <= 0)
                {
                    messagePlayer2 = "";
                    messageTimerPlayer2 = 2.5f;
                    middleMessagePlayer2 = "";
                }

                // Player 1

                player1.ConveyorController.Update(gameTime);
                // Player one's controllers update after all input and logic for this frame, so
                // pushes queued above already affect this update.
                player1.PistonsController.Update(gameTime);
                player1.ContainersController.Update(gameTime);
                player1.ItemsController.Update(gameTime, 0);

                // The list is rebuilt every frame, so Draw never paints stale or missing sprites.
                spritesPlayer1.Clear();
                spritesPlayer1.AddRange(gameLogic.SortSprites(player1));

                // Player 2

                player2.ConveyorController.Update(gameTime);
                player2.PistonsController.Update(gameTime);
                player2.ContainersController.Update(gameTime);
                // Player two's controllers get the same update order as player one's, and its
                // sprite list is then rebuilt the same way.
                player2.ItemsController.Update(gameTime, 1);

                spritesPlayer2.Clear();
                spritesPlayer2.AddRange(gameLogic.SortSprites(player2));

                // Timers advance after all checks, so the time of this frame counts toward the
                // next frame's item release and message expiry.
                nextItemTimerPlayer1 += (float)gameTime.ElapsedGameTime.TotalSeconds;
                messageTimerPlayer1 -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                nextItemTimerPlayer2 += (float)gameTime.ElapsedGameTime.TotalSeconds;
                messageTimerPlayer2 -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
        }

        /// <summary>
        /// Draws everything inside one sprite batch: the top bars, the centre divider, both
        /// conveyors, container tops, the sorted sprites and the middle texts. The fade for
        /// transitions and pause is applied after the batch ends.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Rectangle player1MessageBox = new Rectangle();
            Rectangle player2MessageBox = new Rectangle();

            spriteBatch.Begin();

                // Example at 1280 by 720: player one's box is at x 16 and y 18, 608 wide and 72
                // high. Player two's box starts at x 659, and the divider is at x 640.
                player1MessageBox = new Rectangle((int)(ScreenManager.GraphicsDevice.Viewport.X + (ScreenManager.GraphicsDevice.Viewport.Width * 0.0125)),
                                                  (int)(ScreenManager.GraphicsDevice.Viewport.Y + (ScreenManager.GraphicsDevice.Viewport.Height * 0.025)),
                                                  (int)((ScreenManager.GraphicsDevice.Viewport.Width / 2) * 0.95), (int)(ScreenManager.GraphicsDevice.Viewport.Height * 0.1));
                gameLogic.DrawMessageArea(ScreenManager, player1MessageBox, 2, Color.Gold);

                player2MessageBox = new Rectangle((int)(ScreenManager.GraphicsDevice.Viewport.X + (ScreenManager.GraphicsDevice.Viewport.Width * 0.515)),
                                                  (int)(ScreenManager.GraphicsDevice.Viewport.Y + (ScreenManager.GraphicsDevice.Viewport.Height * 0.025)),
                                                  (int)((ScreenManager.GraphicsDevice.Viewport.Width / 2) * 0.95), (int)(ScreenManager.GraphicsDevice.Viewport.Height * 0.1));
                gameLogic.DrawMessageArea(ScreenManager, player2MessageBox, 2, Color.Gold);

                Texture2D pixel = ScreenManager.BlankTexture;

                // A 3-pixel white strip from the blank texture, running the full height at the
                // horizontal middle of the viewport.
                spriteBatch.Draw(pixel, new Rectangle(ScreenManager.GraphicsDevice.Viewport.Width / 2, 0,
                                              3, ScreenManager.GraphicsDevice.Viewport.Height) , Color.White); //divider between both players

                // Each bar line is centred vertically using the height of the fixed text "String",
                // so the message, credits and score share a baseline whatever their content. The
                // message is also centred horizontally.
                spriteBatch.DrawString(gameFont, messagePlayer1, new Vector2(player1MessageBox.Center.X - gameFont.MeasureString(messagePlayer1).X / 2,
                    player1MessageBox.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);

                // Credits are left-aligned with an inset of 2.5% of the box width. Score is
                // right-aligned by subtracting its measured width and the same inset from the
                // box's right edge.
                spriteBatch.DrawString(gameFont, Strings.Credits + ": " + player1.Credits, new Vector2(player1MessageBox.Left + player1MessageBox.Width * 0.025f,
                    player1MessageBox.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);

                spriteBatch.DrawString(gameFont, Strings.Score + ": " + player1.Score, new Vector2(player1MessageBox.Right - gameFont.MeasureString(Strings.Score + ": " + player1.Score).X - player1MessageBox.Width * 0.025f,
                    player1MessageBox.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);




                // Player two's bar uses the same layout inside its own box.
                spriteBatch.DrawString(gameFont, messagePlayer2, new Vector2(player2MessageBox.Center.X - gameFont.MeasureString(messagePlayer2).X / 2,
                    player2MessageBox.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);

                spriteBatch.DrawString(gameFont, Strings.Credits + ": " + player2.Credits, new Vector2(player2MessageBox.Left + player2MessageBox.Width * 0.025f,
                    player2MessageBox.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);

            spriteBatch.DrawString(gameFont, Strings.Score + ": " + player2.Score, new Vector2(player2MessageBox.Right - gameFont.MeasureString(Strings.Score + ": " + player2.Score).X - player2MessageBox.Width * 0.025f,
                    player2MessageBox.Center.Y - gameFont.MeasureString("String").Y / 2), Color.White);

                // Conveyors
                player1.ConveyorController.Draw(spriteBatch);
                // Both conveyors are drawn first, then each player's container tops and sorted
                // sprites, so the items appear on top of the belts.
                player2.ConveyorController.Draw(spriteBatch);

                // Player 1
                foreach (ItemContainer container in player1.ContainersController.Containers)
                    container.ContainerTop.Draw(spriteBatch);

                foreach (Sprite sprite in spritesPlayer1)
                    sprite.Draw(spriteBatch);

                // Player 2
                foreach (ItemContainer container in player2.ContainersController.Containers)
                    container.ContainerTop.Draw(spriteBatch);

                foreach (Sprite sprite in spritesPlayer2)
                    sprite.Draw(spriteBatch);

                // The middle texts are drawn last so they sit above everything. They are anchored
                // by their top-left corner at a quarter and three quarters of the width, for
                // example at 320 and 960 by 360 on a 1280 by 720 screen.
                spriteBatch.DrawString(middleMessage, middleMessagePlayer1, new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 4, ScreenManager.GraphicsDevice.Viewport.Height / 2), Color.Orange);
                spriteBatch.DrawString(middleMessage, middleMessagePlayer2, new Vector2(ScreenManager.GraphicsDevice.Viewport.Width * 3 / 4, ScreenManager.GraphicsDevice.Viewport.Height / 2), Color.Orange);

            spriteBatch.End();

            // If the game is transitioning or paused, fade the screen to background
            if ((TransitionPosition > 0) || (pauseAlpha > 0))
            {
                // Example: with the transition finished (TransitionAlpha 1) and pauseAlpha 1,
                // alpha is Lerp(0, 1, 0.5) = 0.5, so the paused game is dimmed halfway.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }            
        }

        /// <summary>
        /// Handles player one's gestures only while this screen is active; gestures received while
        /// it is covered are ignored.
        /// </summary>
        void OnGestureRecognizedPlayer1(object sender, GestureEventArgs e)
        {
            if (IsActive)
            {
                PlayerIndex player = PlayerIndex.One;
                Piston playerPiston = null;

                // Each swipe is passed to player one's pistons with a null input state, so Push
                // decides the piston from the gesture alone.
                switch (e.GestureType)
                {
                    case GestureType.SwipeLeft:
                        playerPiston = player1.PistonsController.Push(GestureType.SwipeLeft, null, PlayerIndex.One, out player);                           
                        break;
                    case GestureType.SwipeRight:
                        playerPiston = player1.PistonsController.Push(GestureType.SwipeRight, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.HighSwipeLeft:
                         playerPiston = player1.PistonsController.Push(GestureType.HighSwipeLeft, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.HighSwipeRight:
                        playerPiston = player1.PistonsController.Push(GestureType.HighSwipeRight, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.LowSwipeLeft:
                        playerPiston = player1.PistonsController.Push(GestureType.LowSwipeLeft, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.LowSwipeRight:
                        playerPiston = player1.PistonsController.Push(GestureType.LowSwipeRight, null, PlayerIndex.One, out player);
                        break;
                    case GestureType.Accept:
                        // Uses the same bonus rules as the key path, but here only the opponent's
                        // bar message is set; their middle text is left as it was.
                        GameVariables.BonusType bonusType = gameLogic.ActivateBonusItem(player1);
                        if (!(bonusType == GameVariables.BonusType.None || bonusType == GameVariables.BonusType.RandomizePistons || bonusType == GameVariables.BonusType.RandomizeControls))
                        {
                            messagePlayer1 = gameLogic.Message;
                            messageTimerPlayer1 = gameLogic.MessageTimer;
                        }
                        else if (bonusType == GameVariables.BonusType.RandomizeControls)
                        {
                            gameLogic.RandomizeControls(player2);
                            messagePlayer2 = gameLogic.Message;
                            messageTimerPlayer2 = gameLogic.MessageTimer;
                        }
                        else if (bonusType == GameVariables.BonusType.RandomizePistons)
                        {
                            gameLogic.PistonsSwapDifficultyUpdate(player2, true);
                            messagePlayer2 = gameLogic.Message;
                            messageTimerPlayer2 = gameLogic.MessageTimer;
                        }
                        break;
                    case GestureType.Pause:
                        if (IsActive)
                        {
                            backgroundSong.Pause();
                            // The pause menu is pushed with no controlling player, unlike the key
                            // path, which passes ControllingPlayer.
                            ScreenManager.AddScreen(new PauseMenuScreen(), null);
                        }
                        break;
                    // Cancel is recognised but changes nothing on this screen.
                    case GestureType.Cancel:

                        break;
                }
                // A pushed piston is queued for player one only if it belongs to PlayerIndex.One.
                if (playerPiston != null)
                {
                    if ( playerPiston.Player == PlayerIndex.One)
                        player1.ActivePistons.Add(playerPiston);
                }   
            }
        }

        /// <summary>
        /// Mirrors player one's handler for player two's skeleton, sending swipes to player two's
        /// pistons and scrambling bonuses to player one.
        /// </summary>
        void OnGestureRecognizedPlayer2(object sender, GestureEventArgs e)
        {
            if (IsActive)
            {
                PlayerIndex player = PlayerIndex.Two;
                Piston playerPiston = null;

                switch (e.GestureType)
                {
                    case GestureType.SwipeLeft:
                        playerPiston = player2.PistonsController.Push(GestureType.SwipeLeft, null, PlayerIndex.Two, out player);
                        break;
                    case GestureType.SwipeRight:
                        playerPiston = player2.PistonsController.Push(GestureType.SwipeRight, null, PlayerIndex.Two, out player);
                        break;
                    case GestureType.HighSwipeLeft:
                        playerPiston = player2.PistonsController.Push(GestureType.HighSwipeLeft, null, PlayerIndex.Two, out player);
                        break;
                    case GestureType.HighSwipeRight:
                        playerPiston = player2.PistonsController.Push(GestureType.HighSwipeRight, null, PlayerIndex.Two, out player);
                        break;
                    case GestureType.LowSwipeLeft:
                        playerPiston = player2.PistonsController.Push(GestureType.LowSwipeLeft, null, PlayerIndex.Two, out player);
                        break;
                    case GestureType.LowSwipeRight:
                        playerPiston = player2.PistonsController.Push(GestureType.LowSwipeRight, null, PlayerIndex.Two, out player);
                        break;
                    case GestureType.Accept:
                        GameVariables.BonusType bonusType = gameLogic.ActivateBonusItem(player2);
                        if (!(bonusType == GameVariables.BonusType.None || bonusType == GameVariables.BonusType.RandomizePistons || bonusType == GameVariables.BonusType.RandomizeControls))
                        {
                            messagePlayer2 = gameLogic.Message;
                            messageTimerPlayer2 = gameLogic.MessageTimer;
                        }
                        else if (bonusType == GameVariables.BonusType.RandomizeControls)
                        {
                            gameLogic.RandomizeControls(player1);
                            messagePlayer1 = gameLogic.Message;
                            messageTimerPlayer1 = gameLogic.MessageTimer;
                        }
                        else if (bonusType == GameVariables.BonusType.RandomizePistons)
                        {
                            gameLogic.PistonsSwapDifficultyUpdate(player1, true);
                            messagePlayer1 = gameLogic.Message;
                            messageTimerPlayer1 = gameLogic.MessageTimer;
                        }
                        break;
                    case GestureType.Pause:
                        if (IsActive)
                        {
                            backgroundSong.Pause();
                            ScreenManager.AddScreen(new PauseMenuScreen(), null);
                        }
                        break;
                    case GestureType.Cancel:

                        break;
                }
                // A pushed piston is queued for player two only if it belongs to PlayerIndex.Two.
                if (playerPiston != null)
                {
                    if (playerPiston.Player == PlayerIndex.Two)
                        player2.ActivePistons.Add(playerPiston);
                }
            }
        }
    }
}
