// Stand-in for Unity's scene file of the splash (build index 0): the two logos and their
// backgrounds for Splash, plus the persistent store, ads and Facebook services (IAPUtil, AdManager
// keep their object with DontDestroyOnLoad and FBUtils lives on it, so the first scene is where
// they are created once).
using UnityEngine;
using UnityEngine.UI;

namespace PlayerHost
{
    public static class SplashScene
    {
        public static void Build()
        {
            Transform canvas = Make.Rect("Canvas", null);

            // The first logo's background fades in from transparent; the logo itself scales in.
            Image evderelBgr = Make.Image("evderelBgr", canvas, 0);
            Image evderel = Make.Image("evderel", canvas, 1, "evderel logo");
            // The second logo and its background are switched on by Splash.
            Image beldavikBgr = Make.Image("beldavikBgr", canvas, 0);
            beldavikBgr.gameObject.SetActive(false);
            Image beldavikImage = Make.Image("beldavikImage", canvas, 1, "beldavik logo");
            beldavikImage.gameObject.SetActive(false);

            Splash splash = Make.Obj("Splash").AddComponent<Splash>();
            splash.evderelBgr = evderelBgr.rectTransform;
            splash.evderel = evderel.rectTransform;
            splash.beldavikBgr = beldavikBgr;
            splash.beldavikImage = beldavikImage.rectTransform;

            Services();
        }

        // The persistent services, made once: MenuScene and Scene ask for them too, for when one
        // of them is opened first (no splash).
        public static void Services()
        {
            if (IAPUtil.instance != null)
            {
                return;
            }
            GameObject go = Make.Obj("Services");
            go.AddComponent<IAPUtil>();
            go.AddComponent<AdManager>();
            go.AddComponent<FBUtils>();
        }
    }
}
