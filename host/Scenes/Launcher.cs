using LordeLix.Launcher;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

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
            GameObject root = new GameObject("SplashCanvas");
            root.AddComponent<Canvas>();
            GameObject image = new GameObject("SplashImage");
            image.transform.SetParent(root.transform);

            // Awake reads the serialized fields, so they are set while the loader's object is inactive.
            GameObject loader = new GameObject("SplashLoader");
            loader.SetActive(false);
            SplashLoader splash = loader.AddComponent<SplashLoader>();
            Engine.Set(splash, "_splashImage", image.AddComponent<Image>());
            Engine.Set(splash, "_rootObject", root);
            loader.SetActive(true);
        }
    }
}
