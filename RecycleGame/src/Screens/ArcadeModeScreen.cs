using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using GameStateManagement;
using RecycleGame;
using RecycleGame.Languages;
using RecycleGame.Sprites;
using RecycleGame.Gestures;
using RecycleGame.Configuration;


namespace RecycleGame.Screens
{
    /// <summary>
    /// Screen do modo arcade.
    /// </summary>    
    class ArcadeModeScreen : KinectScreen
    {
        #region Campos
        /// <summary>
        /// Som de background
        /// </summary>
        private SoundEffectInstance backgroundSong;

        /// <summary>
        /// Lista de sprites desta screen para fazer o Draw. Não confundir com a lista de sprites da classe Sprites.
        /// </summary>
        private List<Sprite> sprites;

        /// <summary>
        /// Conteúdos desta Screen
        /// </summary>
        private ContentManager content;

        /// <summary>
        /// Fonte desta screen.
        /// </summary>
        private SpriteFont gameFont;

        /// <summary>
        /// Flag de indicação de gesto de pause
        /// </summary>
        private bool pauseGesture = false;

        /// <summary>
        /// Timer do fade para pause.
        /// </summary>
        private float pauseAlpha;

        /// <summary>
        /// Ação de pegar o pause
        /// </summary>
        private InputAction pauseAction;

        /// <summary>
        /// Ação de testar sistema de testing
        /// </summary>
        private InputAction testing;

        /// <summary>
        /// Ação de ativar os bonus
        /// </summary>
        private InputAction bonus;

        /// <summary>
        /// Configurações dos jogadores
        /// </summary>
        private RecycleGame.Configuration.GameConfiguration gameConfiguration;

        /// <summary>
        /// Message a ser tratada
        /// </summary>
        string message = "";

        /// <summary>
        /// Timer para mostrar a mensagem. Começa longe do zero para mostrar a tela já na primeira vez.
        /// </summary>
        float messageTimer = 2.5f;

        /// <summary>
        /// Singleton das variáveis do jogo
        /// </summary>
        private GameVariables gameVariables;

        /// <summary>
        /// Jogador 1
        /// </summary>
        private Player player1;

        /// <summary>
        /// Lógica do jogo (atualizar itens, etc)
        /// </summary>
        private GameLogic gameLogic;

        /// <summary>
        /// Flag para dizer se a música de background já foi iniciada ou não.
        /// </summary>
        private bool backgroundSongOn = false;

        /// <summary>
        /// Controle de intervalo de tempo entre itens.
        /// </summary>
        float nextItemTimer = 0;

        #endregion

        #region Inicialização


        /// <summary>
        /// Construtor.
        /// </summary>
        public ArcadeModeScreen()
        {
            // Inicialização das variáveis do GameStateManagement
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Inicialização dos inputs
            pauseAction = new InputAction(
                new Buttons[] { Buttons.Start, Buttons.Back },
                new Keys[] { Keys.Escape }, true);
            bonus = new InputAction(
                new Buttons[] { Buttons.A },
                new Keys[] { Keys.Enter }, true);
            testing = new InputAction(
                new Buttons[] { Buttons.DPadRight },
                new Keys[] { Keys.Right }, true);

            gestureControllerPlayer1 = new GestureController();
            gestureControllerPlayer1.GestureRecognized += OnGestureRecognized;
        }

        /// <summary>
        /// Exibe a screen atual.
        /// Inicializa as variáveis.
        /// </summary>
        public override void Activate(bool instancePreserved)
        {
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                gameFont = content.Load<SpriteFont>("gamefont");

                // Inicializa variáveis
                gameVariables = GameVariables.Instance;
                player1 = gameVariables.Players[0];
                player1.PistonsController.SetPlayers(1);
                gameLogic = new GameLogic();
                gameConfiguration = gameVariables.Configuration[gameVariables.Language];
                
                // Cria listas
                sprites = new List<Sprite>();

                // Inicica sounds e variáveis no mesmo
                SoundEffect backgroundSoundEffect = content.Load<SoundEffect>(gameConfiguration.Sounds["Game"]);
                backgroundSong = backgroundSoundEffect.CreateInstance();
                backgroundSong.IsLooped = true;
                backgroundSong.Volume = gameVariables.MusicVolume;

                // Limpa o tempo para evitar problemas com o GameStateManager
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Chamado quando a screen esta em background.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
        }

        /// <summary>
        /// Descarrega o conteúdo do ContentManager desse screen.
        /// </summary>
        public override void Unload()
        {
            if (backgroundSong.State == SoundState.Playing || backgroundSong.State == SoundState.Paused)
            {
                // Não faço Dispose aqui. Isso acontece sozinho
                backgroundSong.Stop();
            }
            // Não faço Dispose de gestureControllerPlayer1 por que ela fica iniciada durante todo o jogo e isso causaria uma exceção caso o jogador abortasse o jogo.

            content.Unload();
        }

        #endregion

        #region Atualização

        /// <summary>
        /// Atualiza o estado da Screen
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);

            // Tocar musica independente de pausa.
            if (!backgroundSong.IsDisposed)
            {
                if (backgroundSong.State == SoundState.Stopped && !backgroundSongOn)
                {
                    backgroundSong.Play();
                    backgroundSongOn = true;
                }
            }

            // Altera o timer de fade de pausa.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + .03125f, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - .03125f, 0);
        }

        /// <summary>
        /// Handler de input. Atualmente está implementado para input por Kinnect
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            if (backgroundSong.State == SoundState.Paused)
                backgroundSong.Resume();

            // Verifica se o jogo acabou.
            if (player1.Credits < 1)
            {
                ExitScreen();
                ScreenManager.AddScreen(new GameOverScreen(PlayerIndex.One), ControllingPlayer);
            }
            else
            {

                if (input == null)
                    throw new ArgumentNullException("input");

                // Look up inputs for pause
                int playerIndex = (int)ControllingPlayer.Value;

                GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];
                bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[playerIndex];
                PlayerIndex player;
                // The game pauses either if the user presses the pause button, or if
                // they unplug the active gamepad. This requires us to keep track of
                // whether a gamepad was ever plugged in, because we don't want to pause
                // on PC if they are playing with a keyboard and have no gamepad at all!
                if (pauseAction.Evaluate(input,ControllingPlayer, out player) || gamePadDisconnected || pauseGesture)
                {
                    // Pausa a música de background
                    backgroundSong.Pause();
                    // And create the pause screen
                    ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                    pauseGesture = false;

                }

                if (kinect.SkeletonPlayer1 != null && kinect.Kinect != null && kinect.SkeletonData.Length > 0)
                {
                    // The player must be in the "right" position to play.
                    if (kinect.SkeletonPlayer1.TrackingState == Microsoft.Kinect.SkeletonTrackingState.Tracked)
                        gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
                    else
                    {
                        // Somebody there?
                        ScreenManager.AddScreen(new WaitingForPlayersScreen(1), PlayerIndex.One);
                        gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
                    }

                }
                else
                {
                    Piston p = player1.PistonsController.Push(GestureType.None, input, PlayerIndex.One, out player);
                    if (p != null)
                    {
                        if (p.Player == player || !input.GamePadWasConnected[1] || !input.GamePadWasConnected[2])
                            player1.ActivePistons.Add(p);
                    }

                    // Ativado pelo botão A
                    if (bonus.Evaluate(input, PlayerIndex.One, out player))
                    {
                        if (gameLogic.ActivateBonusItem(player1) != GameVariables.BonusType.None)
                        {
                            message = gameLogic.Message;
                            messageTimer = gameLogic.MessageTimer;
                        }
                    }

                }
                if (gameLogic.ActivePistonsUpdate(player1))
                {
                    // Bateu em um item verde
                    message = gameLogic.Message;
                    messageTimer = gameLogic.MessageTimer;
                }

                nextItemTimer = (gameLogic.NextItemUpdate(player1, nextItemTimer)) ? 0 : nextItemTimer;
                gameLogic.PistonsSwapDifficultyUpdate(player1, false);
                gameLogic.ControlSwapDifficultyUpdate(player1);
                gameLogic.MoreItemsDifficultyUpdate(player1);
                gameLogic.SpeedDifficultyUpdate(player1);
                // A difficulty step leaves its message in gameLogic with the timer set.
                if (gameLogic.MessageTimer > 0)
                {
                    message = gameLogic.Message;
                    messageTimer = gameLogic.MessageTimer;
                    gameLogic.MessageTimer = 0;
                }


            }

            if (messageTimer <= 0)
            {
                message = "";
                messageTimer = 2.5f;
            }

            // Update de tudo mais
            player1.ConveyorController.Update(gameTime);
            player1.PistonsController.Update(gameTime);
            player1.ContainersController.Update(gameTime);
            player1.ItemsController.Update(gameTime, 0);

            // Agrega sprites de todos os controllers em uma lista central para poder desenhá-los na ordem correta.
            sprites.Clear();
            sprites.AddRange(gameLogic.SortSprites(player1));

            nextItemTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            messageTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;


        }

        #endregion

        #region Desenho

        /// <summary>
        /// Faz o desenho da Screen
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Rectangle messageArea = new Rectangle();
            
            spriteBatch.Begin();
            // Message e rec
            messageArea = new Rectangle((int)(ScreenManager.GraphicsDevice.Viewport.X + ScreenManager.GraphicsDevice.Viewport.Width * .025),
                (int)(ScreenManager.GraphicsDevice.Viewport.Y + ScreenManager.GraphicsDevice.Viewport.Height * .025),
                (int)(ScreenManager.GraphicsDevice.Viewport.Width * .95),
                (int)(ScreenManager.GraphicsDevice.Viewport.Height * 0.100));
            
            gameLogic.DrawMessageArea(ScreenManager, messageArea,2,Color.Gold);
            spriteBatch.DrawString(gameFont, message, new Vector2(messageArea.Center.X - (gameFont.MeasureString(message).X / 2), messageArea.Center.Y - (gameFont.MeasureString("String").Y / 2)), Color.White);
            spriteBatch.DrawString(gameFont, Strings.Credits + ": " + player1.Credits , new Vector2(messageArea.Left + (messageArea.Width * 0.025f), messageArea.Center.Y - (gameFont.MeasureString("String").Y / 2)), Color.White);
            spriteBatch.DrawString(gameFont, Strings.Score + ": " + player1.Score, new Vector2(messageArea.Right - gameFont.MeasureString(Strings.Score + ": " + player1.Score).X - (messageArea.Width * 0.025f), messageArea.Center.Y - (gameFont.MeasureString("String").Y / 2)), Color.White);
            
            // Esteira
            player1.ContainersController.Draw(spriteBatch);
            player1.ConveyorController.Draw(spriteBatch);
            foreach (ItemContainer container in player1.ContainersController.Containers)
                container.ContainerTop.Draw(spriteBatch);

            // Todos os sprites. Controllers adicionam seus sprites na lista assim que as atualizamos
            foreach (Sprite s in sprites)
                s.Draw(spriteBatch);

            spriteBatch.End();

            // If the game is transitioning between screens, it will handle transition fade.
            // if not, just tell the screen to draw itself.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }
        #endregion

        #region Gestures

        /// <summary>
        /// Evento geral chamado por qualquer classe Gesture.
        /// </summary>
        private void OnGestureRecognized(object sender, GestureEventArgs e)
        {
            if (IsActive)
            {
                PlayerIndex player;
                Piston p = null;
                switch (e.GestureType)
                {
                    case GestureType.SwipeLeft:
                        // Push simples
                        p = player1.PistonsController.Push(GestureType.SwipeLeft, null, ControllingPlayer, out player);
                        break;

                    case GestureType.SwipeRight:
                        // Push simples
                        p = player1.PistonsController.Push(GestureType.SwipeRight, null, ControllingPlayer, out player);
                        break;

                    case GestureType.HighSwipeLeft:
                        // Push simples
                        p = player1.PistonsController.Push(GestureType.HighSwipeLeft, null, ControllingPlayer, out player);

                        break;

                    case GestureType.HighSwipeRight:
                        // Push simples
                        p = player1.PistonsController.Push(GestureType.HighSwipeRight, null, ControllingPlayer, out player);
                        break;

                    case GestureType.LowSwipeLeft:
                        // Push simples
                        p = player1.PistonsController.Push(GestureType.LowSwipeLeft, null, ControllingPlayer, out player);
                        break;

                    case GestureType.LowSwipeRight:
                        // Push simples
                        p = player1.PistonsController.Push(GestureType.LowSwipeRight, null, ControllingPlayer, out player);
                        break;

                    case GestureType.Accept:
                        if (gameLogic.ActivateBonusItem(player1) != GameVariables.BonusType.None)
                        {
                            message = gameLogic.Message;
                            messageTimer = gameLogic.MessageTimer;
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
                        //Atualmente desabilitado pelo jogo
                        break;

                }

                if (p != null)
                {
                    if (p.Player == PlayerIndex.One)
                        player1.ActivePistons.Add(p);
                }

            }
        }

        #endregion

    }
}
