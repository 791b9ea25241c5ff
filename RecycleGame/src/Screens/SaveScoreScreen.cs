/*
 * Lets the winning player type a name for the highscore list and submits their score. The letters
 * sit in a 31-entry wheel built in Activate. HandleInput rotates the wheel with menu up/down
 * input, or, while the winner's skeleton is tracked, by automatic scrolling driven by right-hand
 * height through MenuIndex. Draw shows an 11-entry window of the wheel. Selecting an entry appends
 * to or deletes from two name lines in CharacterEntrySelected. A finish action or Accept gesture
 * calls SaveScore once, which posts the score, reloads the table and sets place; a non-zero place
 * then starts a five-second countdown to leaving the screen.
 */
using System;
using System.Linq;
using RecycleGame;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using RecycleGame.Screens;
using RecycleGame.Sprites;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Kinect;
using RecycleGame.Gestures;
using GameStateManagement;
using RecycleGame.Languages;
using RecycleGame.Scores.Highscore;

namespace RecycleGame.Screens
{
    class SaveScoreScreen : MenuScreen
    {
        #region Fields

        //Campos privados
        MenuEntry[] alphabet;
        SpriteFont gameFont;
        /// <summary>
        /// First name line, up to 10 characters; typing a space into it closes it.
        /// </summary>
        string name = ""; //Nombre del jugador
        /// <summary>
        /// Second name line, filled once name is full or holds a space; it never takes a space.
        /// </summary>
        string name2 = ""; //Nombre del jugador
        Highscore highscore; //Puntuaciones 
        HighscoreTable highscoreTable; //Tabla de puntuaciones
        /// <summary>
        /// 0 until SaveScore runs, then the returned rank, or -1 if saving failed; any non-zero
        /// value shows the place and starts exitTimer.
        /// </summary>
        int place = 0; //Posición en el ranking
        bool scoreSaved = false; //Puntuación guardada
        float exitTimer = 0; //Temporizador para salir de la pantalla
        float slowScrollTimer = 0; //Temporizador para saltos de dos letras
        float fastScrollTimer = 0; //Temporizador para saltos de dos letras
        /// <summary>
        /// Index of the first of the 11 entries Draw shows; it moves in step with selectedEntry,
        /// which starts 5 ahead, so the selection stays sixth in the window.
        /// </summary>
        int alphabetIndex = 0;//Indice de la lista
        /// <summary>
        /// 0 for PlayerIndex.One, 1 otherwise; indexes gameVariables.Players.
        /// </summary>
        int winnerIndex; //inidice del ganador
        PlayerIndex winner;

        #endregion
        /// <summary>
        /// Constructor setting transition times
        /// </summary>
        /// <param name="winner"></param>
        public SaveScoreScreen(PlayerIndex winner)
            : base(Strings.SaveScore)
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(1.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this.winner = winner;
            winnerIndex = (winner == PlayerIndex.One) ? 0 : 1;

            if (winner == PlayerIndex.One)
            {
                // Only the winner's gesture controller is created and subscribed, and HandleInput
                // only updates the winner's.
                gestureControllerPlayer1 = new GestureController();
                gestureControllerPlayer1.GestureRecognized += OnGestureRecognized;
            }
            else if (winner == PlayerIndex.Two)
            {
                gestureControllerPlayer2 = new GestureController();
                gestureControllerPlayer2.GestureRecognized += OnGestureRecognized;
            }
        }

        /// <summary>
        /// Method that loads the highscore list and initializes the alphabet entries
        /// </summary>
        /// <param name="instancePreserved"></param>
        public override void Activate(bool instancePreserved)
        {
            // Everything here runs only on a fresh activation; a preserved instance keeps its
            // entries, name and loaded table.
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");
                gameFont = content.Load<SpriteFont>("gamefont");

                // 31 entries: 29 letters, a space and the "<-" delete entry; this array order is
                // the wheel order that every wrap-around below uses.
                alphabet = new MenuEntry[31]{
                    new MenuEntry("A"),new MenuEntry("B"),new MenuEntry("C"),
                    new MenuEntry("D"),new MenuEntry("E"),new MenuEntry("F"),
                    new MenuEntry("G"),new MenuEntry("H"),new MenuEntry("I"),
                    new MenuEntry("J"),new MenuEntry("K"),new MenuEntry("L"),
                    new MenuEntry("M"),new MenuEntry("N"),new MenuEntry("O"),
                    new MenuEntry("P"),new MenuEntry("Q"),new MenuEntry("R"),
                    new MenuEntry("S"),new MenuEntry("T"),new MenuEntry("U"),
                    new MenuEntry("V"),new MenuEntry("W"),new MenuEntry("X"),
                    new MenuEntry("Y"),new MenuEntry("Z"),new MenuEntry("Æ"),
                    new MenuEntry("Ø"),new MenuEntry("Å"),new MenuEntry(" "),new MenuEntry("<-")};
                for (int i=0;i<alphabet.Length;i++)
                {
                    // Every entry shares one handler, which reads the character from selectedEntry
                    // rather than from the sender.
                    alphabet[i].Selected +=new EventHandler<PlayerIndexEventArgs>(CharacterEntrySelected);
                    MenuEntries.Add(alphabet[i]);
                }
                // Starts on the sixth entry, "F", the middle of the 11-entry window Draw shows
                // from alphabetIndex 0.
                selectedEntry = 5;

                //Carga de objecto de la configuración de juego
                gameVariables = GameVariables.Instance;

                //Carga de puntuaciones
                try
                {
                    // If loading fails, highscoreTable stays null and DrawHighscore catches the
                    // resulting exception and shows the database error; if the Highscore
                    // constructor itself fails, SaveScore later fails too and sets place to -1.
                    highscore = new Highscore();
                    highscoreTable = highscore.getScore();
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debugger.Log(1, "Connection error", e.Message);
                }

                ScreenManager.Game.ResetElapsedTime();
                // Stacks the entries downward from 10% of viewport height, one entry height apart,
                // at X 10; HandleInput later only rotates these positions among the entries.
                Vector2 position = new Vector2(0f, ScreenManager.GraphicsDevice.Viewport.Height * .1f);

                for (int i = 0; i < alphabet.Length; ++i)
                {
                    MenuEntry menuEntry = alphabet[i];

                    position.X = 10;
                    menuEntry.Position = position;
                    position.Y += menuEntry.GetHeight(this);
                }

                //Se carga el idioma para obtener la configuración del juego
                gameConfiguration = gameVariables.Configuration[gameVariables.Language];


                SoundEffect se = content.Load<SoundEffect>(gameConfiguration.Sounds["Menu"]);
                backgroundSong = se.CreateInstance();
                backgroundSong.IsLooped = false;
                backgroundSong.Volume = gameVariables.MusicVolume;
            }
        }


        /// <summary>
        /// Deactivate the screen.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
        }


        /// <summary>
        /// Unload graphics content used by the screen.
        /// </summary>
        public override void Unload()
        {
            content.Unload();
        }

        /// <summary>
        /// Updates the locations of the menu entries
        /// </summary>
        protected virtual void UpdateMenuEntryLocations()
        {
            int alphabetIndex2 = alphabetIndex+11;
            if (alphabetIndex2 >= MenuEntries.Count)
                alphabetIndex2 -= MenuEntries.Count; ;
            // Refreshed on every Draw; with indexEnd equal to the entry count, the result runs
            // from 0 to Count − 1.
            menuIndex = MenuIndex(1, MenuEntries.Count);
        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;
            bool moveUp = false;
            bool moveDown = false;

            if (winner == PlayerIndex.One && kinect.SkeletonPlayer1 != null && kinect.SkeletonPlayer1.TrackingState == SkeletonTrackingState.Tracked && !scoreSaved)
            {
                // Hand at rows 6–11 scrolls up once per slow cycle of about a second, and rows 0–5
                // once per fast cycle of about 400 ms; rows 19–24 and 25+ scroll down the same
                // way, rows 12–18 do nothing, and auto-scroll stops once the score is saved.
                moveUp = ((menuIndex <= 11 && menuIndex >= 6) && slowScrollTimer == 0) || (menuIndex <= 5 && fastScrollTimer == 0);
                moveDown = ((menuIndex >= 19 && menuIndex <= 24) && slowScrollTimer == 0) || (menuIndex >= 25 && fastScrollTimer == 0);

            }
            else if (winner == PlayerIndex.Two && kinect.SkeletonPlayer2 != null && kinect.SkeletonPlayer2.TrackingState == SkeletonTrackingState.Tracked && !scoreSaved)
            {
                moveUp = ((menuIndex <= 11 && menuIndex >= 6) && slowScrollTimer == 0) || (menuIndex <= 5 && fastScrollTimer == 0);
                moveDown = ((menuIndex >= 19 && menuIndex <= 24) && slowScrollTimer == 0) || (menuIndex >= 25 && fastScrollTimer == 0);
            }


            if (menuUp.Evaluate(input, winner, out playerIndex) || moveUp)
            {
                // Steps the selection and the window start back by one, wrapping from 0 to 30.
                selectedEntry--;
                alphabetIndex--;
                if (alphabetIndex < 0)
                {
                    alphabetIndex = alphabet.Length - 1;
                }
                if (selectedEntry < 0)
                    selectedEntry = alphabet.Length - 1;


                // Each entry takes the next entry's position and the last takes the first's old
                // one, so every entry moves one slot in the wheel with wrap-around.
                Vector2 aux = alphabet[0].Position;
                for (int i = 0; i < alphabet.Length; i++)
                {
                    if (i == (alphabet.Length - 1))
                    {
                        alphabet[i].Position = aux;
                    }
                    else
                    {
                        Vector2 aux2 = alphabet[i + 1].Position;
                        alphabet[i].Position = aux2;
                    }
                }

            }

            if (menuDown.Evaluate(input, winner, out playerIndex) || moveDown)
            {
                selectedEntry++;
                alphabetIndex++;
                if (alphabetIndex >= alphabet.Length)
                {
                    alphabetIndex = 0;
                }

                if (selectedEntry >= alphabet.Length)
                    selectedEntry = 0;

                // Reverse rotation: entry 0 takes the last entry's position, and each later entry
                // takes the previous entry's old position, carried in aux.
                Vector2 aux = alphabet[alphabet.Length - 1].Position;
                for (int i = 0; i < alphabet.Length; i++)
                {

                    if (i == 0)
                    {
                        aux = alphabet[0].Position;
                        alphabet[0].Position = alphabet[(alphabet.Length - 1)].Position;
                    }
                    else
                    {
                        Vector2 aux2 = alphabet[i].Position;
                        alphabet[i].Position = aux;
                        aux = aux2;

                    }
                }
            }
            // Saving happens at most once; later finish presses are ignored.
            if (menuFinish.Evaluate(input, winner, out playerIndex))
            {
                if (!scoreSaved)
                    SaveScore();
            }

            if (menuSelect.Evaluate(input, winner, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (menuCancel.Evaluate(input, winner, out playerIndex))
            {
                // Cancel is only checked on frames where no selection was made.
                OnCancel(playerIndex);
            }

            // Both timers add the millisecond component of the frame time and wrap to 0 after
            // passing 1000 and 400; the scroll checks above fire only on frames where a timer
            // equals 0, so each scroll step waits a full cycle.
            slowScrollTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (slowScrollTimer > 1000) //Cada segundo desbloquea menú 
                slowScrollTimer = 0;
            fastScrollTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (fastScrollTimer > 400) //Cada 400 ms desbloquea el desplazamiento rápido
                fastScrollTimer = 0;

            // place becomes non-zero only in SaveScore, so the five-second exit countdown starts
            // after a save attempt, whether or not it succeeded.
            if (place != 0)
                exitTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (exitTimer >= 5000) //A los cinco segundos sale de la pantalla
                base.ExitScreen();


            // Gestures are fed only while the winner's skeleton is tracked; unlike auto-scroll
            // this continues after saving, which is why Accept checks scoreSaved.
            if (winner == PlayerIndex.One && kinect.SkeletonPlayer1 != null && kinect.SkeletonPlayer1.TrackingState == SkeletonTrackingState.Tracked)
                gestureControllerPlayer1.UpdateAllGestures(kinect.SkeletonPlayer1);
            else if (winner == PlayerIndex.Two && kinect.SkeletonPlayer2 != null && kinect.SkeletonPlayer2.TrackingState == SkeletonTrackingState.Tracked)
                gestureControllerPlayer2.UpdateAllGestures(kinect.SkeletonPlayer2);

        }

        /// <summary>
        /// Method that saves the user’s score in the highscore table
        /// </summary>
        private void SaveScore()
        {
            try
            {
                // Marked saved before the network calls, so a failure below cannot lead to a
                // second post.
                scoreSaved = true;

                // The two name lines are joined without a separator into the posted name, and the
                // score is sent as text.
                highscore.postScore("1", name+name2, "RecycleGame", gameVariables.Players[winnerIndex].Score.ToString());
                highscoreTable.clear();
                highscoreTable = highscore.getScore();
                place = highscore.getPlace(gameVariables.Players[winnerIndex].Score.ToString());
            }
            catch (Exception e)
            {
                // -1 still counts as non-zero, so the place line shows -1 and the screen exits
                // after five seconds.
                place = -1;
                System.Diagnostics.Debugger.Log(1, "Connection error", e.Message);
            }
        }

        /// <summary>
        ///  Draws the screen and their iteams
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // menuIndex is refreshed from the hand position on every draw, before HandleInput uses
            // it.
            UpdateMenuEntryLocations();
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            // Shows 11 consecutive entries from alphabetIndex, wrapping past the end: with
            // alphabetIndex 25, i runs 25–35 and 31–35 map to entries 0–4.
            for (int i = alphabetIndex; i < alphabetIndex + 11; i++)
            {
                MenuEntry menuEntry;
                bool isSelected;

                if (i >= alphabet.Length)
                {
                    menuEntry = alphabet[i - alphabet.Length];
                    isSelected = IsActive && (i - alphabet.Length == selectedEntry);
                }
                else
                {
                    menuEntry = alphabet[i];
                    isSelected = IsActive && (i == selectedEntry);
                }

                menuEntry.Draw(this, isSelected, gameTime);
            }

            spriteBatch.DrawString(gameFont,name,new Vector2(ScreenManager.GraphicsDevice.Viewport.Width * .2f,ScreenManager.GraphicsDevice.Viewport.Height/3),Color.White);
            // The second name line sits one glyph height, measured on "A", below the first.
            spriteBatch.DrawString(gameFont, name2, new Vector2(ScreenManager.GraphicsDevice.Viewport.Width * .2f, ScreenManager.GraphicsDevice.Viewport.Height / 3 + gameFont.MeasureString("A").Y), Color.White);
            spriteBatch.DrawString(gameFont, RecycleGame.Languages.Strings.Score + ": " + gameVariables.Players[winnerIndex].Score.ToString(), new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height - gameFont.LineSpacing), Color.White);
            if (place != 0)
                spriteBatch.DrawString(gameFont, RecycleGame.Languages.Strings.Place + ": " + place, new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 5, ScreenManager.GraphicsDevice.Viewport.Height / 5), Color.White);
            
            this.DrawHighscore();


            spriteBatch.End();
        }




        /// <summary>
        /// Handler to change the input from alphabet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CharacterEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            // The delete entry empties name2 first and only then trims name.
            if (alphabet[selectedEntry].Text.Equals("<-"))
            {
                if (name2.Length > 0)
                {
                    name2 = name2.Substring(0, name2.Length - 1);
                }
                else if (name.Length > 0)
                {
                    name = name.Substring(0, name.Length - 1);
                }
            }
            else
            {
                // A space ends the first line: typing A, N, A, space leaves name "ANA " and sends
                // later letters to name2, and reaching 10 characters does the same; deleting that
                // space reopens line one.
                if (name.Length < 10 && !name.Contains(' '))
                {
                    name += alphabet[selectedEntry].Text;
                    
                }
                else
                {
                    // Input is dropped once name2 reaches 10 characters, and spaces are never
                    // added to it.
                    if (name2.Length < 10 && !alphabet[selectedEntry].Text.Equals(" "))
                    {
                        name2 += alphabet[selectedEntry].Text;
                    }
                }
            }

        }

        public void DrawHighscore()
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            float x = ScreenManager.GraphicsDevice.Viewport.Width / 2;
            float x2 = ScreenManager.GraphicsDevice.Viewport.Width * 4 / 5;

            spriteBatch.DrawString(gameFont, Strings.HighscoresTitle, new Vector2(x, 0), Color.White);
            try
            {
                // Any exception, including a null table after a failed load, replaces the rows
                // with the database error on the fourth row.
                for (int i = 0; i < highscoreTable.getHighscoreLength(); i++)
                {
                    HighscoreEntry entry = (HighscoreEntry)highscoreTable.ScoreArray[i];
                    // Row i sits i + 1 lines below the top, with rank and name at half width and
                    // the score at four fifths.
                    spriteBatch.DrawString(gameFont, (i + 1) + ". " + entry.Name, new Vector2(x, gameFont.LineSpacing + gameFont.LineSpacing * i), Color.White);
                    spriteBatch.DrawString(gameFont, entry.Score.ToString(), new Vector2(x2, gameFont.LineSpacing + gameFont.LineSpacing * i), Color.White);
                }
            }
            catch (Exception e)
            {
                spriteBatch.DrawString(gameFont, RecycleGame.Languages.Strings.ErrorDatabase, new Vector2(x, gameFont.LineSpacing + gameFont.LineSpacing * 3), Color.White);
                System.Diagnostics.Debugger.Log(1, "Connection error", e.Message);
            }
        }
        /// <summary>
        /// Accept and swipe right gesture handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGestureRecognized(object sender, GestureEventArgs e)
        {
            switch (e.GestureType)
            {
                // Accept saves once, like the finish input.
                case GestureType.Accept:
                    if(!scoreSaved)
                        SaveScore();
                    break;

                case GestureType.SwipeRight:
                    // Selects by the hand-derived menuIndex rather than selectedEntry, though
                    // CharacterEntrySelected still takes the character from selectedEntry.
                    OnSelectEntry(menuIndex,winner);
                    break;
            }
        }

        /// <summary>
        /// Set which row is selected based on the right hand position
        /// </summary> 
        public int MenuIndex(float indexStart, float indexEnd)
        {
            float aux = 0;
            Vector2 rightHand = (winner == PlayerIndex.One) ? kinect.RightHandVectorPlayer1 : kinect.RightHandVectorPlayer2;
            Vector2 head = (winner == PlayerIndex.One) ? kinect.HeadVectorPlayer1 : kinect.HeadVectorPlayer2;
            Vector2 hip = (winner == PlayerIndex.One) ? kinect.HipVectorPlayer1 : kinect.HipVectorPlayer2;

            // Hand height maps to 1 at or past hip.Y, 0 at or before head.Y, and linearly in
            // between.
            if (rightHand.Y >= hip.Y)
                aux = 1.0f;
            else if (rightHand.Y <= head.Y)
                aux = 0;
            else
                aux = (rightHand.Y - head.Y) / (hip.Y - head.Y);

            // Lerps, floors and shifts down by one: with indexStart 1, indexEnd 31 and the hand
            // halfway (0.5), Lerp gives 16 and the result is 15, so the full range is 0 to 30.
            return (int)Math.Floor(MathHelper.Lerp(indexStart, indexEnd, aux)) - 1;
        }


        public virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            MenuEntries[entryIndex].OnSelectEntry(playerIndex);
        }
    }
}
