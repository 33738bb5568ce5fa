/*
 * Startup scene script that shows an opaque main loader and initializes statistics and
 * achievements. It also configures cross-promotion when a manifest url is set, then loads the
 * mainmenu scene one frame later.
 */
using GameData;
using System.Collections;
using UnityEngine;

public class LoaderScreen : MonoBehaviour
{
    public const string sceneName = "loader";

    /// <summary>
    /// The cross-promotion manifest's url; none leaves cross-promotion off.
    /// </summary>
    public string crossPromoManifestUrl;

    LoaderMain _loader;

    void Awake()
    {
        // Only in the first scene of the build and only in fullscreen, re-applies the current
        // display resolution.
        if (Application.loadedLevel == 0 && Screen.fullScreen)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreen);
        }
    }

    void Start()
    {
        // With no level name, the loader only turns opaque and stays on screen across the mainmenu
        // load.
        _loader = Loader.LoadMain(null, true);
        StartCoroutine(Initialize());
    }

    IEnumerator Initialize()
    {
        StatisticsManager.Initialize();
        AchievementManager.Initialize();
        if (!string.IsNullOrEmpty(crossPromoManifestUrl))
            CrossPromoManager.current.Configure(crossPromoManifestUrl);
        yield return null;
        Application.LoadLevel("mainmenu");
    }
}
