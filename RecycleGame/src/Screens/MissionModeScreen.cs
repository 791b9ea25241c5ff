/*
 * Kinect screen subclass whose constructor does nothing and adds no members.
 */
namespace RecycleGame.Screens
{
    class MissionModeScreen : KinectScreen
    {
        #region Initialization
        public MissionModeScreen()
        {
        }
        #endregion
    }
}
