using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using RecycleGame;
using RecycleGame.Languages;
using RecycleGame.Sprites;
using RecycleGame.Gestures;
using RecycleGame.Configuration;


namespace RecycleGame.Screens
{
    /// <summary>
    /// Classe base de screen intrumentalizada para ser usada em conjunto com o Kinect.
    /// </summary>
    class KinectScreen : GameScreen
    {
        protected KinectController kinect;      // Estado atual do kinect

        protected GestureController gestureControllerPlayer1;    // Componente que faz a interpretação dos gestos
        protected GestureController gestureControllerPlayer2;    // Componente que faz a interpretação dos gestos

        /// <summary>
        /// Construtor da KinectScreen. Inicializa os gestureControllers e atualiza o status do kinect
        /// </summary>
        public KinectScreen()
        {
            kinect = KinectController.Instance;
            gestureControllerPlayer1 = new GestureController();
            gestureControllerPlayer2 = new GestureController();
        }
    }
}
