using LordeLix.Launcher;
using static Host.Scenes.SceneParts;

namespace Host.Scenes
{
    /// <summary>
    /// The launcher's splash: a SplashLoader with its root Canvas and the Image that shows
    /// StreamingAssets/SplashScreen.jpg.
    /// </summary>
    public static class Launcher
    {
        public static void Build(Session session)
        {
            Splash<SplashLoader>().gameObject.SetActive(true);
        }
    }
}
